using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Debug drawing (the console's bacon setting): lines and labels in the world, drawn anew each
/// frame. Vector3d positions are global and are placed through mainscript.UnityPosFromGlobal;
/// Vector3 positions are Unity positions. A line's last value is its width, a label's its size.
/// </summary>
public class deguScript : MonoBehaviour
{
	public static deguScript s;
	private List<LineRenderer> lines = new List<LineRenderer>();
	private List<TextMeshPro> texts = new List<TextMeshPro>();
	private int lineCount;
	private int textCount;

	private void Awake()
	{
		s = this;
	}

	private static void Need()
	{
		if (s == null)
		{
			new GameObject("deguScript").AddComponent<deguScript>();
		}
	}

	public static void Line(Vector3d _from, Vector3d _to, Color _color, float _width)
	{
		Line(mainscript.UnityPosFromGlobal(_from), mainscript.UnityPosFromGlobal(_to), _color, _width);
	}

	public static void Line(Vector3 _from, Vector3 _to, Color _color, float _width)
	{
		Need();
		if (s.lineCount == s.lines.Count)
		{
			LineRenderer n = new GameObject("line").AddComponent<LineRenderer>();
			n.transform.parent = s.transform;
			n.positionCount = 2;
			s.lines.Add(n);
		}
		LineRenderer l = s.lines[s.lineCount++];
		l.gameObject.SetActive(true);
		l.SetPosition(0, _from);
		l.SetPosition(1, _to);
		l.startColor = l.endColor = _color;
		l.startWidth = l.endWidth = _width;
	}

	public static void Text(Vector3d _pos, string _text, Color _color, float _size)
	{
		Text(mainscript.UnityPosFromGlobal(_pos), _text, _color, _size);
	}

	public static void Text(Vector3 _pos, string _text, Color _color, float _size)
	{
		Need();
		if (s.textCount == s.texts.Count)
		{
			TextMeshPro n = new GameObject("text").AddComponent<TextMeshPro>();
			n.transform.parent = s.transform;
			s.texts.Add(n);
		}
		TextMeshPro t = s.texts[s.textCount++];
		t.gameObject.SetActive(true);
		t.transform.position = _pos;
		t.text = _text;
		t.color = _color;
		t.fontSize = _size;
	}

	// What was drawn this frame stays for rendering; what was not is hidden, and the next frame
	// draws from the start of the pools again.
	private void LateUpdate()
	{
		for (int i = lineCount; i < lines.Count; i++)
		{
			lines[i].gameObject.SetActive(false);
		}
		for (int i = textCount; i < texts.Count; i++)
		{
			texts[i].gameObject.SetActive(false);
		}
		lineCount = 0;
		textCount = 0;
	}
}
