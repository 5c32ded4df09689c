using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Loads the textures of a .bsp map from the WAD3 files beside it into bspOpenScript.s.textures,
/// which the BSP loader then uses for the map's materials.
/// </summary>
public class GenerateMapVis : MonoBehaviour
{
	public string bspPath;
	public string wadPath;
	public string mapName;

	public void FStart()
	{
		foreach (string file in Directory.GetFiles(wadPath, "*.wad"))
		{
			LoadWad(File.ReadAllBytes(file));
		}
	}

	/// <summary>
	/// Reads every mip texture (lump type 0x43) of a WAD3 file: its first mip level through its
	/// own palette, rows flipped to Unity's bottom-up order.
	/// </summary>
	public void LoadWad(byte[] _b)
	{
		if (Encoding.ASCII.GetString(_b, 0, 4) != "WAD3") return;
		int count = System.BitConverter.ToInt32(_b, 4);
		int dir = System.BitConverter.ToInt32(_b, 8);
		for (int i = 0; i < count; i++)
		{
			int entry = dir + i * 32;
			if (_b[entry + 12] != 0x43) continue;
			int pos = System.BitConverter.ToInt32(_b, entry);
			string name = Encoding.ASCII.GetString(_b, entry + 16, 16).Split('\0')[0];
			int w = System.BitConverter.ToInt32(_b, pos + 16);
			int h = System.BitConverter.ToInt32(_b, pos + 20);
			int pixels = pos + System.BitConverter.ToInt32(_b, pos + 24);
			// The palette follows the fourth mip level and its two-byte colour count.
			int palette = pos + System.BitConverter.ToInt32(_b, pos + 36) + (w / 8) * (h / 8) + 2;
			Color32[] c = new Color32[w * h];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int p = palette + _b[pixels + x + y * w] * 3;
					c[x + (h - 1 - y) * w] = new Color32(_b[p], _b[p + 1], _b[p + 2], 255);
				}
			}
			Texture2D t = new Texture2D(w, h);
			t.SetPixels32(c);
			t.Apply();
			t.name = name;
			bspOpenScript.s.textures[name] = t;
		}
	}
}
