// Stand-in for the Unity engine's UI packages: UnityEngine.Events, UnityEngine.UI,
// UnityEngine.EventSystems and TMPro. Drawing is the renderer's work: these keep what is set on
// them, and their events (Button.onClick, Slider, Toggle, Dropdown, InputField) invoke listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 a);
	public delegate void UnityAction<T0, T1>(T0 a, T1 b);
	public partial class UnityEventBase { }
	[Serializable]
	public partial class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) => calls.Add(a);
		public void Invoke(T0 v) { foreach (UnityAction<T0> a in calls.ToArray()) a(v); }
	}
}

namespace UnityEngine.EventSystems
{
	public partial class UIBehaviour : MonoBehaviour { }
	public partial class BaseEventData { public GameObject selectedObject; }
	public interface IEventSystemHandler { }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData e); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData e); }
	public partial class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		void Awake() { if (current == null) current = this; }
		public void SetSelectedGameObject(GameObject go)
		{
			GameObject old = currentSelectedGameObject;
			if (old == go) return;
			currentSelectedGameObject = go;
			if (old != null) foreach (IDeselectHandler h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(new BaseEventData());
			if (go != null) foreach (ISelectHandler h in go.GetComponents<ISelectHandler>()) h.OnSelect(new BaseEventData { selectedObject = go });
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public partial class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}
	public partial class MaskableGraphic : Graphic { }
	public partial class Text : MaskableGraphic
	{
		public string text = "";
	}
	public partial class Image : MaskableGraphic
	{
		public Sprite sprite;
	}
	public partial class Shadow : UIBehaviour { }

	public partial class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
	{
		public virtual void OnSelect(BaseEventData e) { }
		public virtual void OnDeselect(BaseEventData e) { }
	}
	public partial class Toggle : Selectable
	{
		public partial class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;
		public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(on); } }
		public void SetIsOnWithoutNotify(bool v) { on = v; }
	}
	public partial class Slider : Selectable
	{
		public partial class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue, maxValue = 1f;
		public bool wholeNumbers;
		float current;
		float Clamp(float v) { v = Mathf.Clamp(v, minValue, maxValue); return wholeNumbers ? Mathf.Round(v) : v; }
		public float value { get { return current; } set { float v = Clamp(value); if (v == current) return; current = v; onValueChanged.Invoke(v); } }
		public void SetValueWithoutNotify(float v) { current = Clamp(v); }
	}
	public partial class Dropdown : Selectable
	{
		public partial class OptionData { public string text; public OptionData() { } public OptionData(string t) { text = t; } }
		public partial class DropdownEvent : UnityEvent<int> { }
		public DropdownEvent onValueChanged = new DropdownEvent();
		public List<OptionData> options = new List<OptionData>();
		public Text captionText;
		int current;
		public int value { get { return current; } set { int v = Math.Max(0, Math.Min(value, options.Count - 1)); if (v == current) return; current = v; RefreshShownValue(); onValueChanged.Invoke(v); } }
		/// <summary>
		/// The index is stored here without the clamp to the options range that the value setter
		/// applies. Unity's SetValueWithoutNotify clamps it as well.
		/// </summary>
		public void SetValueWithoutNotify(int v) { current = v; RefreshShownValue(); }
		/// <summary>
		/// Here AddOptions and ClearOptions leave captionText as it was, while Unity's versions of
		/// both call RefreshShownValue.
		/// </summary>
		public void AddOptions(List<string> o) { options.AddRange(o.Select(s => new OptionData(s))); }
		public void ClearOptions() { options.Clear(); current = 0; }
		public void RefreshShownValue() { if (captionText != null) captionText.text = current < options.Count ? options[current].text : ""; }
	}
}

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, WorldSpace }
	public partial class Canvas : Behaviour
	{
		public RenderMode renderMode;
	}
}

namespace TMPro
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;

	public partial class TMP_Text : MaskableGraphic
	{
		string current = "";
		public virtual string text { get { return current; } set { current = value ?? ""; } }
		public float fontSize = 36f;
		public bool enableKerning = true;
	}
	public partial class TextMeshProUGUI : TMP_Text { }
	public partial class TextMeshPro : TMP_Text { }
	public partial class TMP_InputField : Selectable
	{
		public partial class OnChangeEvent : UnityEngine.Events.UnityEvent<string> { }
		public partial class SubmitEvent : UnityEngine.Events.UnityEvent<string> { }
		public partial class SelectionEvent : UnityEngine.Events.UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public SubmitEvent onSubmit = new SubmitEvent();
		public SelectionEvent onSelect = new SelectionEvent(), onDeselect = new SelectionEvent();
		public TMP_Text textComponent;
		public int characterLimit;
		string current = "";
		public bool isFocused { get; private set; }
		public string text
		{
			get { return current; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == current) return;
				current = v; if (textComponent != null) textComponent.text = v; onValueChanged.Invoke(v);
			}
		}
		/// <summary>
		/// In this stub isFocused turns true at once, whereas TextMesh Pro's ActivateInputField
		/// only marks the field to be activated on its next update.
		/// </summary>
		public void ActivateInputField() { if (!isFocused) { isFocused = true; onSelect.Invoke(current); } }
		/// <summary>
		/// The clearSelection argument is ignored in this stub.
		/// </summary>
		public void DeactivateInputField(bool clearSelection = false) { if (isFocused) { isFocused = false; onDeselect.Invoke(current); onEndEdit.Invoke(current); } }
		public override void OnSelect(BaseEventData e) => ActivateInputField();
		public override void OnDeselect(BaseEventData e) => DeactivateInputField();
	}
}
