/*
 * Unity component with only public fields and no methods, so it just holds values that the
 * inspector or other components set and read.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class newgenhelperscript : MonoBehaviour
{
	public int maxRnd;

	public int res;

	public float size;

	public int roadCount;

	public bool stuffGenerateEnabled;

	public bool destroyEnabled;

	public int ToGenStuffCount;

	public int StuffCacheCount;

	public bool refreshholes;

	public List<string> s = new List<string>();
}
