/*
 * Builds terrain as square mesh tiles around a position. StoreStuff queues grid cells not yet
 * covered and records road vertices. Generate then lets Update build one queued tile per frame.
 * Each tile's vertex heights come from summed Perlin layers, pulled toward nearby road vertices.
 * DestroyAll clears everything and recomputes the tile spacing, so it runs on Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class randomterrain : MonoBehaviour
{
	[Serializable]
	public class cnoise
	{
		public float x;

		public float y;

		public float a;

		public float f;
	}

	public List<cnoise> noises;

	public bool followRoad;

	public bool random;

	public float randomRange;

	public float defY;

	public GameObject prefab;

	public float size;

	public int width;

	public float nearRoadDist;

	public float farRoadDist;

	public float roadHeight;

	public int resolution;

	public Vector3[] v;

	public int[] t;

	public Vector2[] uv;

	public Mesh m;

	private float edge;

	private float hsize;

	private float Rresolution;

	public int dwidth;

	public List<GameObject> terrains;

	public List<Vector2> terrainsPos;

	public Transform terrainParent;

	public List<Vector3> roadV;

	public float randomX;

	public float randomY;

	public bool generate;

	public int I;

	public float Randomize(Vector3 pv)
	{
		Debug.Log("Randomize");
		float height = pv.y;
		foreach (cnoise noise in noises)
		{
			// In random mode every layer is overwritten with the same random offset, which
			// DestroyAll draws.
			if (random)
			{
				noise.x = randomX;
				noise.y = randomY;
			}
			// Coordinates are divided by 1000 and multiplied by the layer's frequency; the noise
			// is centred on zero and scaled by the amplitude a.
			height += (Mathf.PerlinNoise(noise.x + pv.x / 1000f * noise.f, noise.y + pv.z / 1000f * noise.f) - 0.5f) * noise.a;
		}
		if (followRoad)
		{
			foreach (Vector3 roadVertex in roadV)
			{
				// The distance is measured on the horizontal plane only.
				float dist = Vector3.ProjectOnPlane(transform.TransformDirection(pv) - roadVertex, Vector3.up).magnitude;
				if (dist < farRoadDist)
				{
					// The blend weight is 0 at farRoadDist and 1 at nearRoadDist or closer.
					// Example: with far 50, near 10 and distance 30, the height moves halfway
					// toward the road height minus roadHeight. Road vertices are applied one after
					// another, so later ones blend over earlier ones.
					height = Mathf.Lerp(height, roadVertex.y - roadHeight, Mathf.InverseLerp(farRoadDist, nearRoadDist, dist));
				}
			}
		}
		return height;
	}

	public List<Vector3> GridCalc(Vector3 pos)
	{
		Debug.Log("GridCalc");
		List<Vector3> list = new List<Vector3>();
		for (int i = 1; i <= dwidth; i++)
		{
			for (int j = 1; j <= dwidth; j++)
			{
				// Cells snap to multiples of size around the position, with offsets from (width -
				// 1) * size down to -width * size. Example: width 2 and size 100 give offsets 100,
				// 0, -100 and -200 on each axis.
				Vector3 cell = new Vector3(Mathf.RoundToInt(pos.x / size) * size + (width * size - j * size), defY, Mathf.RoundToInt(pos.z / size) * size + (width * size - i * size));
				// Cells already queued are skipped, so repeated calls do not add the same tile
				// twice.
				if (!terrainsPos.Contains(new Vector2(cell.x, cell.z)))
				{
					list.Add(cell);
				}
			}
		}
		return list;
	}

	public void GenerateOne(Vector3 pos)
	{
		Debug.Log("GenerateOne");
		m = new Mesh();
		v = new Vector3[resolution * resolution];
		uv = new Vector2[v.Length];
		t = new int[(resolution - 1) * (resolution - 1) * 6];
		GameObject tile = UnityEngine.Object.Instantiate(prefab, new Vector3(pos.x, pos.y, pos.z), Quaternion.Euler(0f, 0f, 0f), terrainParent);
		terrains.Add(tile);
		int vi = 0;
		int ti = 0;
		for (int i = 0; i < resolution; i++)
		{
			for (int j = 0; j < resolution; j++)
			{
				// Local vertices run from -hsize to +hsize, centring the grid on the tile's
				// position.
				v[vi] = new Vector3(i * edge - hsize, 0f, j * edge - hsize);
				uv[vi] = new Vector2(j * Rresolution, i * Rresolution);
				// Height is sampled at the world point, the tile position plus the local offset,
				// so neighbouring tiles meet at matching heights.
				v[vi] = new Vector3(v[vi].x, Randomize(pos + v[vi]), v[vi].z);
				// Each vertex that is not on the last row or column starts a quad of two
				// triangles. Example: with resolution 3, vertex 0 gives triangles 0,1,3 and 1,4,3.
				if (j < resolution - 1 && i < resolution - 1)
				{
					t[ti] = vi;
					t[ti + 1] = vi + 1;
					t[ti + 2] = vi + resolution;
					t[ti + 3] = vi + 1;
					t[ti + 4] = vi + 1 + resolution;
					t[ti + 5] = vi + resolution;
					ti += 6;
				}
				vi++;
			}
		}
		// The vertices are assigned before the triangles, so the triangle indices are checked
		// against a full vertex array.
		m.vertices = v;
		m.triangles = t;
		m.uv = uv;
		m.RecalculateBounds();
		m.RecalculateNormals();
		m.RecalculateTangents();
		tile.GetComponent<MeshFilter>().mesh = m;
		// The same mesh drives both the drawing and the collider.
		tile.GetComponent<MeshCollider>().sharedMesh = m;
	}

	public void StoreStuff(Vector3 pos, List<Vector3> roadVert)
	{
		foreach (Vector3 cell in GridCalc(pos))
		{
			terrainsPos.Add(new Vector2(cell.x, cell.z));
		}
		if (followRoad)
		{
			foreach (Vector3 roadVertex in roadVert)
			{
				roadV.Add(roadVertex);
			}
		}
	}

	public void Generate()
	{
		generate = true;
	}

	private void Update()
	{
		if (generate)
		{
			// One tile per frame keeps long queues from stalling a single frame.
			if (I < terrainsPos.Count)
			{
				GenerateOne(new Vector3(terrainsPos[I].x, 0f, terrainsPos[I].y));
				I++;
			}
			else
			{
				generate = false;
			}
		}
	}

	public void AddVroad(Vector3 pv)
	{
		roadV.Add(pv);
	}

	private void Start()
	{
		DestroyAll();
	}

	public void DestroyAll()
	{
		foreach (GameObject terrain in terrains)
		{
			UnityEngine.Object.Destroy(terrain);
		}
		terrains.Clear();
		terrainsPos.Clear();
		roadV.Clear();
		I = 0;
		// edge, hsize and Rresolution are set only here, so DestroyAll must run before
		// GenerateOne; resolution must be at least 2. The last vertex index is resolution - 1, so
		// the UVs reach 1 at the far edge.
		edge = size / (resolution - 1);
		hsize = size * 0.5f;
		Rresolution = 1f / (resolution - 1);
		dwidth = width * 2;
		if (random)
		{
			randomX = UnityEngine.Random.Range(0f, randomRange);
			randomY = UnityEngine.Random.Range(0f, randomRange);
		}
	}
}
