// Stand-in for the Unity engine: meshes, materials, textures, renderers, cameras and lights.
// Rendering is the renderer's work: these keep what is set on them. Texture2D keeps real pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps meshes, materials, textures and renderer settings as plain data, while cameras and
	/// blits only fill or copy pixels in RenderTexture arrays, so a read after a render sees the
	/// background colour; the index format enum has only UInt32, where Unity also has UInt16, its
	/// default.
	/// </summary>
	public enum IndexFormat { UInt32 }

	public partial class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		readonly List<int[]> subs = new List<int[]> { new int[0] };
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0], uv3 = new Vector2[0];
		public Color[] colors = new Color[0];
		public IndexFormat indexFormat;
		public Bounds bounds;
		public Mesh() { name = ""; }
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value ?? new Vector3[0]; RecalculateBounds(); } }
		public int vertexCount => verts.Length;
		public int[] triangles { get { return subs.SelectMany(s => s).ToArray(); } set { subs.Clear(); subs.Add(value ?? new int[0]); } }
		public int subMeshCount { get { return subs.Count; } set { while (subs.Count < value) subs.Add(new int[0]); while (subs.Count > value && subs.Count > 1) subs.RemoveAt(subs.Count - 1); } }
		public int[] GetTriangles(int sub) => (int[])subs[sub].Clone();
		public void SetTriangles(int[] t, int sub) { subMeshCount = Math.Max(subMeshCount, sub + 1); subs[sub] = t ?? new int[0]; }
		/// <summary>
		/// Tangents survive Clear here, while Unity's Clear drops all vertex data, tangents
		/// included.
		/// </summary>
		public void Clear() { verts = new Vector3[0]; subs.Clear(); subs.Add(new int[0]); normals = new Vector3[0]; uv = uv2 = uv3 = new Vector2[0]; colors = new Color[0]; bounds = default; }
		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = default; return; }
			var b = new Bounds(verts[0], Vector3.zero); foreach (Vector3 v in verts) b.Encapsulate(v); bounds = b;
		}
		// Vertex normals as the area-weighted sum of the faces around each vertex.
		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			foreach (int[] t in subs)
				for (int i = 0; i + 2 < t.Length; i += 3)
				{
					Vector3 f = Vector3.Cross(verts[t[i + 1]] - verts[t[i]], verts[t[i + 2]] - verts[t[i]]);
					n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
		/// <summary>
		/// Gives all-zero tangents, one per vertex, where Unity computes them from the positions,
		/// normals and UVs.
		/// </summary>
		public void RecalculateTangents() { tangents = new Vector4[verts.Length]; }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			var v = new List<Vector3>(); var nr = new List<Vector3>(); var u = new List<Vector2>(); var tris = new List<List<int>>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int off = v.Count;
				foreach (Vector3 p in ci.mesh.verts) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
				for (int i = 0; i < ci.mesh.verts.Length; i++)
				{
					nr.Add(i < ci.mesh.normals.Length ? (useMatrices ? ci.transform.MultiplyVector(ci.mesh.normals[i]).normalized : ci.mesh.normals[i]) : Vector3.up);
					u.Add(i < ci.mesh.uv.Length ? ci.mesh.uv[i] : Vector2.zero);
				}
				int[] t = ci.mesh.GetTriangles(Math.Min(ci.subMeshIndex, ci.mesh.subMeshCount - 1)).Select(i => i + off).ToArray();
				if (mergeSubMeshes) { if (tris.Count == 0) tris.Add(new List<int>()); tris[0].AddRange(t); } else tris.Add(t.ToList());
			}
			Clear();
			if (v.Count > 65535) indexFormat = IndexFormat.UInt32;
			vertices = v.ToArray(); normals = nr.ToArray(); uv = u.ToArray();
			subMeshCount = Math.Max(1, tris.Count);
			for (int i = 0; i < tris.Count; i++) SetTriangles(tris[i].ToArray(), i);
		}
		internal override Object ShallowCopy()
		{
			var m = (Mesh)base.ShallowCopy();
			typeof(Mesh).GetField("subs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(m, subs.Select(s => (int[])s.Clone()).ToList());
			return m;
		}
	}
	public partial struct CombineInstance { public Mesh mesh; public int subMeshIndex; public Matrix4x4 transform; }

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Returns the shared mesh itself, where Unity's first read of mesh makes a copy of a mesh
		/// already set and assigns that copy.
		/// </summary>
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public partial class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		/// <summary>
		/// Always returns a new shader, even for a name no shader has, where Unity returns null.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name) { if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1; return id; }
	}

	public partial class Material : Object
	{
		readonly Dictionary<int, object> props = new Dictionary<int, object>();
		readonly HashSet<string> keywords = new HashSet<string>();
		public Shader shader;
		public int renderQueue = 2000;
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<int, object>(source.props); keywords = new HashSet<string>(source.keywords); renderQueue = source.renderQueue; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		T Get<T>(int id, T def) => props.TryGetValue(id, out object v) && v is T t ? t : def;
		public void SetColor(string n, Color c) => props[Shader.PropertyToID(n)] = c;
		public Color GetColor(string n) => Get(Shader.PropertyToID(n), Color.white);
		public void SetFloat(string n, float f) => props[Shader.PropertyToID(n)] = f;
		public void SetTexture(string n, Texture t) => props[Shader.PropertyToID(n)] = t;
		public Texture GetTexture(string n) => Get<Texture>(Shader.PropertyToID(n), null);
		public void SetTextureOffset(string n, Vector2 v) => props[Shader.PropertyToID(n + "_ST_offset")] = v;
		internal override Object ShallowCopy() => new Material(this);
	}

	namespace Rendering
	{
		public enum ShadowCastingMode { Off, On, ShadowsOnly }
	}

	public partial class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool instanced;
		public bool enabled = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		/// <summary>
		/// True whenever the renderer is enabled and active, where Unity's is true only while some
		/// camera actually sees the renderer.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; else mats = (Material[])mats.Clone(); mats[0] = value; instanced = false; } }
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; } }
		// The first read of material makes this renderer's own copies, as in Unity.
		public Material material { get { Instance(); return mats.Length > 0 ? mats[0] : null; } set { sharedMaterial = value; instanced = true; } }
		void Instance()
		{
			if (instanced) return;
			instanced = true;
			mats = mats.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
		}
		public virtual Bounds bounds
		{
			get
			{
				Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
				Bounds lb = m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.zero);
				var b = new Bounds(transform.TransformPoint(lb.center), Vector3.zero);
				for (int i = 0; i < 8; i++) b.Encapsulate(transform.TransformPoint(lb.center + Vector3.Scale(lb.extents, new Vector3((i & 1) * 2 - 1, (i >> 1 & 1) * 2 - 1, (i >> 2 & 1) * 2 - 1))));
				return b;
			}
		}
	}
	public partial class MeshRenderer : Renderer { }
	public partial class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;
		public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
		public void SetPosition(int i, Vector3 p) => points[i] = p;
	}

	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, RGBAHalf = 17 }

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	public partial class Texture2D : Texture
	{
		Color32[] pixels;
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mip chain flag is ignored and the format is only stored: pixels are always kept as
		/// one level of Color32.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Resize(width, height); this.format = format; }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color32[Math.Max(0, w * h)]; return true; }
		int Index(int x, int y, bool clamp = true)
		{
			if (wrapMode == TextureWrapMode.Repeat && !clamp) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
			else { x = Math.Max(0, Math.Min(width - 1, x)); y = Math.Max(0, Math.Min(height - 1, y)); }
			return y * width + x;
		}
		public Color GetPixel(int x, int y) => width == 0 ? Color.clear : (Color)pixels[Index(x, y, false)];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public void SetPixels(Color[] c) { for (int i = 0; i < Math.Min(c.Length, pixels.Length); i++) pixels[i] = c[i]; }
		public void SetPixels32(Color32[] c) { Array.Copy(c, pixels, Math.Min(c.Length, pixels.Length)); }
		public void Apply() { }
		// Reads what the active RenderTexture shows: a blank image, since nothing is rendered.
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, false); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			RenderTexture rt = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++) for (int x = 0; x < (int)source.width; x++)
				SetPixel(destX + x, destY + y, rt != null ? rt.Pixel((int)source.x + x, (int)source.y + y) : Color.black);
		}
		internal Color32[] Pixels => pixels;
		internal void SetAll(int w, int h, Color32[] p) { width = w; height = h; pixels = p; }
		internal override Object ShallowCopy() { var t = (Texture2D)base.ShallowCopy(); t.pixels = (Color32[])pixels.Clone(); return t; }
	}

	// PNG and JPG through StbImageSharp / StbImageWriteSharp; Unity's rows run bottom to top.
	public static partial class ImageConversion
	{
		public static byte[] EncodeToPNG(this Texture2D tex) => Encode(tex, (w, d, c, s) => w.WritePng(d, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s));
		public static byte[] EncodeToJPG(this Texture2D tex) => EncodeToJPG(tex, 75);
		public static byte[] EncodeToJPG(this Texture2D tex, int quality) => Encode(tex, (w, d, c, s) => w.WriteJpg(d, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s, quality));
		static byte[] Encode(Texture2D tex, Action<StbImageWriteSharp.ImageWriter, byte[], int, Stream> write)
		{
			int w = tex.width, h = tex.height; var data = new byte[w * h * 4];
			Color32[] p = tex.Pixels;
			for (int y = 0; y < h; y++) for (int x = 0; x < w; x++)
			{
				Color32 c = p[(h - 1 - y) * w + x]; int o = (y * w + x) * 4;
				data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a;
			}
			using var ms = new MemoryStream();
			write(new StbImageWriteSharp.ImageWriter(), data, 4, ms);
			return ms.ToArray();
		}
		public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);
		/// <summary>
		/// markNonReadable is ignored, while Unity makes the texture's pixels unreadable
		/// afterwards.
		/// </summary>
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
		{
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			var p = new Color32[img.Width * img.Height];
			for (int y = 0; y < img.Height; y++) for (int x = 0; x < img.Width; x++)
			{
				int o = (y * img.Width + x) * 4;
				p[(img.Height - 1 - y) * img.Width + x] = new Color32(img.Data[o], img.Data[o + 1], img.Data[o + 2], img.Data[o + 3]);
			}
			tex.SetAll(img.Width, img.Height, p);
			return true;
		}
	}

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, DefaultHDR = 9, RFloat = 14 }
	public partial class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth, antiAliasing = 1;
		public RenderTextureFormat format;
		public bool useMipMap;
		internal Color32[] pixels;
		public RenderTexture(RenderTexture source) : this(source.width, source.height, source.depth, source.format) { antiAliasing = source.antiAliasing; useMipMap = source.useMipMap; }
		/// <summary>
		/// Only creates the target and converts no pixels into it, unlike Unity.
		/// </summary>
		public void ConvertToEquirect(RenderTexture equirect, Camera.MonoOrStereoscopicEye eye = Camera.MonoOrStereoscopicEye.Mono) { if (!equirect.IsCreated()) equirect.Create(); }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public bool Create() { pixels = new Color32[width * height]; return true; }
		public void Release() { pixels = null; }
		public bool IsCreated() => pixels != null;
		internal Color Pixel(int x, int y) => pixels != null && x >= 0 && y >= 0 && x < width && y < height ? (Color)pixels[y * width + x] : Color.black;
	}

	public partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
	}

	public enum RenderingPath { UsePlayerSettings = -1, Forward = 1, DeferredShading = 3 }
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }
	public enum DepthTextureMode { None = 0, Depth = 1 }
	public partial class Camera : Behaviour
	{
		public static Camera current;
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public DepthTextureMode depthTextureMode;
		public RenderTexture targetTexture;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;
		// A projection whose near plane is the given camera-space plane (Lengyel's oblique clipping).
		public Matrix4x4 CalculateObliqueMatrix(Vector4 clipPlane)
		{
			Matrix4x4 m = projectionMatrix;
			Vector4 q = new Vector4((Math.Sign(clipPlane.x) + m.m02) / m.m00, (Math.Sign(clipPlane.y) + m.m12) / m.m11, -1f, (1f + m.m22) / m.m23);
			float d = 2f / (clipPlane.x * q.x + clipPlane.y * q.y + clipPlane.z * q.z + clipPlane.w * q.w);
			m.m20 = clipPlane.x * d; m.m21 = clipPlane.y * d; m.m22 = clipPlane.z * d + 1f; m.m23 = clipPlane.w * d;
			return m;
		}
		public Rect rect = new Rect(0, 0, 1, 1);
		public enum MonoOrStereoscopicEye { Mono }
		public Matrix4x4 worldToCameraMatrix => Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1)) * transform.worldToLocalMatrix;
		// A render fills the target with the background colour: nothing else is drawn.
		public void Render()
		{
			if (targetTexture == null) return;
			if (!targetTexture.IsCreated()) targetTexture.Create();
			Color32 bg = backgroundColor; for (int i = 0; i < targetTexture.pixels.Length; i++) targetTexture.pixels[i] = bg;
		}
		/// <summary>
		/// Does nothing and returns nothing, where Unity renders the faces into the texture and
		/// returns whether it worked.
		/// </summary>
		public void RenderToCubemap(RenderTexture rt) { }
	}

	public partial class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f;
	}

	public enum ReflectionProbeTimeSlicingMode { IndividualFaces }
	public partial class ReflectionProbe : Behaviour
	{
		public ReflectionProbeTimeSlicingMode timeSlicingMode;
		public Color backgroundColor;
	}

	public partial class LODGroup : Component
	{
		/// <summary>
		/// Does nothing, where Unity holds the group at that LOD level.
		/// </summary>
		public void ForceLOD(int index) { }
	}

	public enum ShadowQuality { Disable, All }
	public static partial class QualitySettings
	{
		public static ShadowQuality shadows = ShadowQuality.All;
		public static int vSyncCount = 1;
		public static bool realtimeReflectionProbes = true;
	}

	public static partial class RenderSettings
	{
		public static bool fog;
	}

	public static partial class Graphics
	{
		// Copies the source's pixels into the destination; a material pass is the renderer's work.
		public static void Blit(Texture source, RenderTexture dest)
		{
			if (dest == null) return;
			if (!dest.IsCreated()) dest.Create();
			for (int y = 0; y < dest.height; y++) for (int x = 0; x < dest.width; x++)
			{
				Color c = source is Texture2D t ? t.GetPixel(x * t.width / Math.Max(1, dest.width), y * t.height / Math.Max(1, dest.height)) : source is RenderTexture r ? r.Pixel(x * r.width / Math.Max(1, dest.width), y * r.height / Math.Max(1, dest.height)) : Color.black;
				dest.pixels[y * dest.width + x] = c;
			}
		}
		public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest);
	}
}
