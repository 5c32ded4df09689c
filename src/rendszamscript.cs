using TMPro;
using UnityEngine;

/// <summary>
/// A licence plate: shows S on its text. A plate that was not given a text at start gets a random
/// one (three letters and three digits).
/// </summary>
public class rendszamscript : MonoBehaviour
{
	public string S;
	public TextMeshPro text;
	/// <summary>
	/// True once the text is set from a save, a peer or at start.
	/// </summary>
	public bool same;
	public tosaveitemscript tosave;

	private void Start()
	{
		if (!same)
		{
			string s = "";
			for (int i = 0; i < 3; i++)
			{
				s += (char)('A' + Random.Range(0, 26));
			}
			Same(s + "-" + Random.Range(0, 1000).ToString("000"));
		}
	}

	public void Same(string _s)
	{
		S = _s;
		text.text = _s;
		same = true;
	}

	public void SendMulti()
	{
		syncScript.s.SendLicensePlate(this);
	}
}
