/// <summary>
/// Serializable summary of a save, and Copy overwrites every field from another instance.
/// </summary>
[System.Serializable]
public class saveproperties
{
	public string date;

	public int seed;

	public float driven;

	public string version;

	public int startCar;

	public int currentCar;

	public gamemodesettingsscript.mapClass map;

	public void Copy(saveproperties _from)
	{
		// With no source, only map is reset to its default, and the other fields keep their
		// current values.
		if (_from == null)
		{
			map = default(gamemodesettingsscript.mapClass);
			return;
		}
		date = _from.date;
		seed = _from.seed;
		driven = _from.driven;
		version = _from.version;
		startCar = _from.startCar;
		currentCar = _from.currentCar;
		map = _from.map;
	}
}
