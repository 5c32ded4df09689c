/*
 * Serializable, method-free set of text fields for showing a save's properties, holding the map's
 * name instead of the map.
 */
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class savepropertiesdisplay
{
	public string date;

	public string seed;

	public string driven;

	public string version;

	public string startCar;

	public string currentCar;

	public string mapName;
}
