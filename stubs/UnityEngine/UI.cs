// Stand-in for the Unity engine's UI packages: UnityEngine.Events, UnityEngine.UI,
// UnityEngine.EventSystems and TMPro. Drawing is the renderer's work: these keep what is set on
// them, and their events (Button.onClick, Slider, Toggle, Dropdown, InputField) invoke listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 a);
	public delegate void UnityAction<T0, T1>(T0 a, T1 b);
	public partial class UnityEventBase { }
	[Serializable]
	public partial class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction a) => calls.Add(a);
		public void RemoveListener(UnityAction a) => calls.Remove(a);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}
	[Serializable]
	public partial class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) => calls.Add(a);
		public void RemoveListener(UnityAction<T0> a) => calls.Remove(a);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 v) { foreach (UnityAction<T0> a in calls.ToArray()) a(v); }
	}
}

namespace UnityEngine.EventSystems
{
	public partial class UIBehaviour : MonoBehaviour { public virtual bool IsActive() => isActiveAndEnabled; }
	public partial class BaseEventData { public GameObject selectedObject; }
	public enum PointerButton { Left, Right, Middle }
	public partial class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem es) { }
		public Vector2 position, delta;
		public PointerButton button;
		public GameObject pointerEnter, pointerPress;
		public int clickCount;
	}
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData e); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData e); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData e); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData e); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }
	public partial class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		public GameObject firstSelectedGameObject;
		public bool sendNavigationEvents = true;
		public int pixelDragThreshold = 10;
		void Awake() { if (current == null) current = this; }
		public void SetSelectedGameObject(GameObject go)
		{
			GameObject old = currentSelectedGameObject;
			if (old == go) return;
			currentSelectedGameObject = go;
			if (old != null) foreach (IDeselectHandler h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(new BaseEventData());
			if (go != null) foreach (ISelectHandler h in go.GetComponents<ISelectHandler>()) h.OnSelect(new BaseEventData { selectedObject = go });
		}
		public void SetSelectedGameObject(GameObject go, BaseEventData d) => SetSelectedGameObject(go);
		public bool IsPointerOverGameObject() => false;
	}
	public partial class BaseInputModule : UIBehaviour { }
	public partial class StandaloneInputModule : BaseInputModule { }
	public partial class EventTrigger : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public partial class CanvasScaler : UIBehaviour { public float scaleFactor = 1f; public Vector2 referenceResolution = new Vector2(800, 600); }
	public partial class BaseRaycaster : UIBehaviour { }
	public partial class GraphicRaycaster : BaseRaycaster { }
	public partial class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
		public void CrossFadeColor(Color c, float duration, bool ignoreTimeScale, bool useAlpha) { color = c; }
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
	}
	public partial class MaskableGraphic : Graphic { public bool maskable = true; }
	public partial class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool supportRichText = true, resizeTextForBestFit;
		public float lineSpacing = 1f;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public float preferredWidth => text.Length * fontSize * 0.5f;
		public float preferredHeight => fontSize * 1.2f * (text.Count(c => c == '\n') + 1);
	}
	public partial class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite, overrideSprite;
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1f;
		public bool preserveAspect, fillClockwise = true;
		public int fillOrigin;
		public void SetNativeSize() { if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size; }
	}
	public partial class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }
	public partial class Shadow : UIBehaviour { public Color effectColor = new Color(0, 0, 0, 0.5f); public Vector2 effectDistance = new Vector2(1, -1); public bool useGraphicAlpha = true; }
	public partial class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	public partial class RectMask2D : UIBehaviour { }

	public partial struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, selectedColor = Color.white, disabledColor = Color.gray, colorMultiplier = 1f, fadeDuration = 0.1f };
	}
	public partial struct Navigation { public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 } public Mode mode; public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight; }
	public partial class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
	{
		public bool interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Graphic targetGraphic;
		public Navigation navigation;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
		public virtual void OnSelect(BaseEventData e) { }
		public virtual void OnDeselect(BaseEventData e) { }
		public bool IsInteractable() => interactable && isActiveAndEnabled;
	}
	public partial class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public partial class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public virtual void OnPointerClick(PointerEventData e) { if (IsInteractable()) onClick.Invoke(); }
		public virtual void OnSubmit(BaseEventData e) { if (IsInteractable()) onClick.Invoke(); }
	}
	public partial class Toggle : Selectable, IPointerClickHandler
	{
		public partial class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public Graphic graphic;
		public ToggleGroup group;
		bool on;
		public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(on); } }
		public void SetIsOnWithoutNotify(bool v) { on = v; }
		public virtual void OnPointerClick(PointerEventData e) { if (IsInteractable()) isOn = !isOn; }
	}
	public partial class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }
	public partial class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		public partial class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue, maxValue = 1f;
		public bool wholeNumbers;
		public Direction direction;
		public RectTransform fillRect, handleRect;
		float current;
		float Clamp(float v) { v = Mathf.Clamp(v, minValue, maxValue); return wholeNumbers ? Mathf.Round(v) : v; }
		public float value { get { return current; } set { float v = Clamp(value); if (v == current) return; current = v; onValueChanged.Invoke(v); } }
		public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, current); } set { this.value = Mathf.Lerp(minValue, maxValue, value); } }
		public void SetValueWithoutNotify(float v) { current = Clamp(v); }
	}
	public partial class Scrollbar : Selectable
	{
		public partial class ScrollEvent : UnityEvent<float> { }
		public ScrollEvent onValueChanged = new ScrollEvent();
		float current; public float size = 0.2f; public int numberOfSteps;
		public float value { get { return current; } set { float v = Mathf.Clamp01(value); if (v == current) return; current = v; onValueChanged.Invoke(v); } }
	}
	public partial class ScrollRect : UIBehaviour
	{
		public partial class ScrollRectEvent : UnityEvent<Vector2> { }
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true;
		public float scrollSensitivity = 1f;
		public Scrollbar verticalScrollbar, horizontalScrollbar;
		Vector2 pos;
		public Vector2 normalizedPosition { get { return pos; } set { pos = value; onValueChanged.Invoke(value); } }
		public float verticalNormalizedPosition { get { return pos.y; } set { normalizedPosition = new Vector2(pos.x, value); } }
		public float horizontalNormalizedPosition { get { return pos.x; } set { normalizedPosition = new Vector2(value, pos.y); } }
		public Vector2 velocity;
		public void StopMovement() { velocity = Vector2.zero; }
	}
	public partial class Dropdown : Selectable
	{
		public partial class OptionData { public string text; public Sprite image; public OptionData() { } public OptionData(string t) { text = t; } public OptionData(string t, Sprite i) { text = t; image = i; } }
		public partial class DropdownEvent : UnityEvent<int> { }
		public DropdownEvent onValueChanged = new DropdownEvent();
		public List<OptionData> options = new List<OptionData>();
		public Text captionText, itemText;
		int current;
		public int value { get { return current; } set { int v = Math.Max(0, Math.Min(value, options.Count - 1)); if (v == current) return; current = v; RefreshShownValue(); onValueChanged.Invoke(v); } }
		public void SetValueWithoutNotify(int v) { current = v; RefreshShownValue(); }
		public void AddOptions(List<string> o) { options.AddRange(o.Select(s => new OptionData(s))); }
		public void AddOptions(List<OptionData> o) { options.AddRange(o); }
		public void ClearOptions() { options.Clear(); current = 0; }
		public void RefreshShownValue() { if (captionText != null) captionText.text = current < options.Count ? options[current].text : ""; }
		public void Show() { }
		public void Hide() { }
	}
	public partial class InputField : Selectable
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public partial class OnChangeEvent : UnityEvent<string> { }
		public partial class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public SubmitEvent onSubmit = new SubmitEvent();
		public Text textComponent;
		public Graphic placeholder;
		public ContentType contentType;
		public LineType lineType;
		public int characterLimit, caretPosition;
		public bool readOnly;
		string current = "";
		public bool isFocused { get; private set; }
		public string text { get { return current; } set { string v = value ?? ""; if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit); if (v == current) return; current = v; if (textComponent != null) textComponent.text = v; onValueChanged.Invoke(v); } }
		public void SetTextWithoutNotify(string v) { current = v ?? ""; }
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { if (isFocused) { isFocused = false; onEndEdit.Invoke(current); } }
		public override void OnSelect(BaseEventData e) { isFocused = true; }
		public override void OnDeselect(BaseEventData e) => DeactivateInputField();
	}

	public partial class LayoutElement : UIBehaviour { public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1; public bool ignoreLayout; }
	public partial class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); public TextAnchor childAlignment; }
	public partial class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; public bool childControlWidth, childControlHeight, childForceExpandWidth = true, childForceExpandHeight = true; }
	public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public partial class GridLayoutGroup : LayoutGroup { public Vector2 cellSize = new Vector2(100, 100), spacing; public int constraintCount = 2; }
	public partial class ContentSizeFitter : UIBehaviour { public enum FitMode { Unconstrained, MinSize, PreferredSize } public FitMode horizontalFit, verticalFit; }
	public static partial class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform r) { } public static void MarkLayoutForRebuild(RectTransform r) { } }
}

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public partial class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public float scaleFactor = 1f, planeDistance = 100f;
		public int sortingOrder;
		public bool overrideSorting, pixelPerfect;
		public static void ForceUpdateCanvases() { }
	}
	public partial class CanvasGroup : Behaviour { public float alpha = 1f; public bool interactable = true, blocksRaycasts = true, ignoreParentGroups; }
	public partial class CanvasRenderer : Component { public void SetAlpha(float a) { alpha = a; } public float GetAlpha() => alpha; float alpha = 1f; }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }
	public partial class Font : Object { public Font() { } public Font(string name) { this.name = name; } public static string[] GetOSInstalledFontNames() => new[] { "Sans" }; }
	public partial class RectOffset { public int left, right, top, bottom; public RectOffset() { } public RectOffset(int l, int r, int t, int b) { left = l; right = r; top = t; bottom = b; } }
}

namespace TMPro
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;

	public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Midline = 4610 }
	[Flags] public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }
	public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }
	public partial class TMP_FontAsset : UnityEngine.Object { }
	public partial class TMP_Text : MaskableGraphic
	{
		string current = "";
		public virtual string text { get { return current; } set { current = value ?? ""; } }
		public float fontSize = 36f, fontSizeMin = 18f, fontSizeMax = 72f, characterSpacing, lineSpacing, wordSpacing;
		public bool enableKerning = true, enableAutoSizing, enableWordWrapping = true, richText = true, isRightToLeftText;
		public TMP_FontAsset font;
		public FontStyles fontStyle;
		public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
		public TextOverflowModes overflowMode;
		public Color faceColor = Color.white, outlineColor = Color.black;
		public float outlineWidth;
		public int maxVisibleCharacters = 99999, pageToDisplay = 1;
		public Vector4 margin;
		public float preferredWidth => current.Length * fontSize * 0.5f;
		public float preferredHeight => fontSize * 1.2f * (current.Count(c => c == '\n') + 1);
		public void SetText(string t) { text = t; }
		public void SetText(string format, float a) { text = format.Replace("{0}", a.ToString()); }
		public void ForceMeshUpdate() { }
		public TMP_TextInfo textInfo => new TMP_TextInfo { characterCount = current.Length, lineCount = current.Count(c => c == '\n') + 1 };
		public Vector2 GetPreferredValues(string t) => new Vector2(t.Length * fontSize * 0.5f, fontSize * 1.2f);
	}
	public partial class TMP_TextInfo { public int characterCount, lineCount, pageCount = 1; }
	public partial class TextMeshProUGUI : TMP_Text { }
	public partial class TextMeshPro : TMP_Text { public UnityEngine.Renderer renderer => GetComponent<UnityEngine.Renderer>(); }
	public partial class TMP_InputField : Selectable
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public partial class OnChangeEvent : UnityEngine.Events.UnityEvent<string> { }
		public partial class SubmitEvent : UnityEngine.Events.UnityEvent<string> { }
		public partial class SelectionEvent : UnityEngine.Events.UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public SubmitEvent onSubmit = new SubmitEvent();
		public SelectionEvent onSelect = new SelectionEvent(), onDeselect = new SelectionEvent();
		public TMP_Text textComponent;
		public Graphic placeholder;
		public ContentType contentType;
		public LineType lineType;
		public int characterLimit, caretPosition, stringPosition;
		public bool readOnly, richText = true, resetOnDeActivation = true, restoreOriginalTextOnEscape = true;
		public float pointSize = 14f;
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
		public void SetTextWithoutNotify(string v) { current = v ?? ""; if (textComponent != null) textComponent.text = current; }
		public void ActivateInputField() { if (!isFocused) { isFocused = true; onSelect.Invoke(current); } }
		public void DeactivateInputField(bool clearSelection = false) { if (isFocused) { isFocused = false; onDeselect.Invoke(current); onEndEdit.Invoke(current); } }
		public override void OnSelect(BaseEventData e) => ActivateInputField();
		public override void OnDeselect(BaseEventData e) => DeactivateInputField();
		public void MoveTextEnd(bool shift) { caretPosition = stringPosition = current.Length; }
	}
	public partial class TMP_Dropdown : Selectable
	{
		public partial class OptionData { public string text; public UnityEngine.Sprite image; public OptionData() { } public OptionData(string t) { text = t; } }
		public partial class DropdownEvent : UnityEngine.Events.UnityEvent<int> { }
		public DropdownEvent onValueChanged = new DropdownEvent();
		public List<OptionData> options = new List<OptionData>();
		public TMP_Text captionText, itemText;
		int current;
		public int value { get { return current; } set { int v = Math.Max(0, Math.Min(value, options.Count - 1)); if (v == current) return; current = v; RefreshShownValue(); onValueChanged.Invoke(v); } }
		public void SetValueWithoutNotify(int v) { current = v; RefreshShownValue(); }
		public void AddOptions(List<string> o) { options.AddRange(o.Select(s => new OptionData(s))); }
		public void ClearOptions() { options.Clear(); current = 0; }
		public void RefreshShownValue() { if (captionText != null) captionText.text = current < options.Count ? options[current].text : ""; }
	}
}
