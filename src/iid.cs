/// <summary>
/// A save record stored once per item, found by the item's id in the save.
/// </summary>
public interface iid
{
	uint id { get; set; }

	bool NeedsSave(tosaveitemscript _tosave);

	void Save(tosaveitemscript _tosave);

	void Load(tosaveitemscript _tosave);
}
