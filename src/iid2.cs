/// <summary>
/// A save record stored per entry of an item's list (ind selects the entry), found by the item's
/// id in the save and the entry index.
/// </summary>
public interface iid2
{
	uint id { get; set; }

	int ind { get; }

	bool NeedsSave(tosaveitemscript _tosave, int _ind);

	void Save(tosaveitemscript _tosave, int _ind);

	void Load(tosaveitemscript _tosave, int _ind);
}
