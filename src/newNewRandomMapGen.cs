using UnityEngine;

/// <summary>
/// Builds terrain tile meshes from terrainGenSettings heights. GenerateOne runs on the far terrain
/// thread and touches no engine object; UpdMesh applies the result on the main thread.
/// </summary>
public class newNewRandomMapGen : MonoBehaviour
{
	/// <summary>
	/// One tile: its centre p in Unity space, vertices v around it, triangles t and uv.
	/// </summary>
	[System.Serializable]
	public class MeshToGenerate
	{
		public Vector3 p;
		public Vector3[] v;
		public int[] t;
		public Vector2[] uv;
	}

	public terrainGenSettings settings;
	// The position the far terrain is built around, in Unity space.
	public Vector3 playerPos;

	/// <summary>
	/// A _resolution by _resolution grid, _vertexDist apart, centred on _center.
	/// </summary>
	public MeshToGenerate GenerateOne(int _resolution, float _vertexDist, float _halfGridSize, float _rResolution, Vector3 _center)
	{
		MeshToGenerate m = new MeshToGenerate();
		m.p = _center;
		m.v = new Vector3[_resolution * _resolution];
		m.uv = new Vector2[m.v.Length];
		m.t = new int[(_resolution - 1) * (_resolution - 1) * 6];
		Vector3d gcenter = mainscript.GlobalFromUnityPos(_center);
		int ti = 0;
		for (int y = 0; y < _resolution; y++)
		{
			for (int x = 0; x < _resolution; x++)
			{
				int i = x + y * _resolution;
				Vector3 lv = new Vector3(x * _vertexDist - _halfGridSize, 0f, y * _vertexDist - _halfGridSize);
				lv.y = (float)(settings.Height(gcenter + lv) - gcenter.y);
				m.v[i] = lv;
				m.uv[i] = new Vector2(x * _rResolution, y * _rResolution);
				if (x < _resolution - 1 && y < _resolution - 1)
				{
					m.t[ti] = i;
					m.t[ti + 1] = i + _resolution;
					m.t[ti + 2] = i + 1;
					m.t[ti + 3] = i + 1;
					m.t[ti + 4] = i + _resolution;
					m.t[ti + 5] = i + 1 + _resolution;
					ti += 6;
				}
			}
		}
		return m;
	}

	/// <summary>
	/// Puts the tile's mesh on _mf and moves _mf to the place the tile was built for.
	/// </summary>
	public void UpdMesh(MeshFilter _mf, MeshToGenerate _m)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = _m.v;
		mesh.uv = _m.uv;
		mesh.triangles = _m.t;
		// An image map colours the ground from its colour image; reading the image is main thread work.
		if (settings.imageMap != null)
		{
			Color[] colors = new Color[_m.v.Length];
			for (int i = 0; i < colors.Length; i++)
			{
				colors[i] = settings.imageMap.Texture(mainscript.GlobalFromUnityPos(_m.p + _m.v[i]));
			}
			mesh.colors = colors;
		}
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		_mf.mesh = mesh;
		_mf.transform.position = _m.p;
	}
}
