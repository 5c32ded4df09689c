/*
 * Paints a road over a sand-coloured square texture shown on a renderer. Start creates the texture
 * and a copied material and asks for a first draw. Update redraws only while refresh is set,
 * reseeding rs from seed, running CalcRoad and uploading colors.
 */
using System;
using UnityEngine;
using TMPro;

public class testtexturedrawscript : MonoBehaviour
{
	public float roadlengthInKm;

	public bool refresh;

	public Texture2D texture;

	public Material material;

	public new Renderer renderer;

	public int resolution;

	public Color C_road;

	public Color C_sand;

	private Color[] colors;

	public float scale;

	public float power;

	public int octave;

	public float persistence;

	public float lacunarity;

	public int seed;

	private System.Random rnd;

	public float[] rs;

	private int currentPix;

	private void Start()
	{
		texture = new Texture2D(resolution, resolution);
		material = new Material(material);
		renderer.material = material;
		material.mainTexture = texture;
		refresh = true;
	}

	private void Update()
	{
		if (refresh)
		{
			refresh = false;
			rs = new float[octave];
			// CalcRoad makes resolution squared colors, so a texture of another size is replaced
			// before SetPixels.
			if (texture.width != resolution)
			{
				Destroy(texture);
				texture = new Texture2D(resolution, resolution);
				material.mainTexture = texture;
			}
			rnd = new System.Random(seed);
			for (int i = 0; i < rs.Length; i++)
			{
				// Next gives -100000 to 99999, so each value runs from -1 to 0.99999.
				rs[i] = (float)rnd.Next(-100000, 100000) * 1E-05f;
			}
			CalcRoad();
			texture.SetPixels(colors);
			texture.Apply();
		}
	}

	public void CalcRoad()
	{
		colors = new Color[resolution * resolution];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = C_sand;
		}
		// Each pass paints currentPix and up to two neighbours on each side, skipping indices
		// outside the checked range.
		for (int j = resolution - 1; j >= 0; j--)
		{
			colors[currentPix] = C_road;
			if (currentPix - 1 > 0)
			{
				colors[currentPix - 1] = C_road;
			}
			if (currentPix - 2 > 0)
			{
				colors[currentPix - 2] = C_road;
			}
			if (currentPix + 1 < colors.Length)
			{
				colors[currentPix + 1] = C_road;
			}
			if (currentPix + 2 < colors.Length)
			{
				colors[currentPix + 2] = C_road;
			}
		}
	}
}
