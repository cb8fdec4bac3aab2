// Stand-in for the Unity engine: cameras and the things that would be drawn. Nothing is drawn;
// each keeps the state that the game reads back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TransparencySortMode { Default, Perspective, Orthographic }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public bool orthographic;
		public Color backgroundColor = Color.black;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);
		public TransparencySortMode transparencySortMode;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c && c.enabled) return c;
				}
				return null;
			}
		}
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }
		public float aspect { get { return pixelHeight == 0 ? 1 : pixelWidth / pixelHeight; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		// Camera space: x right, y up, z forward, in units of the view at distance 1.
		Vector2 HalfSize(float distance)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
			return new Vector2(h * aspect, h);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector2 half = HalfSize(p.z);
			Vector3 local = new Vector3((p.x * 2 - 1) * half.x, (p.y * 2 - 1) * half.y, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfSize(local.z);
			return new Vector3((local.x / half.x + 1) / 2, (local.y / half.y + 1) / 2, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(p.x, p.y, farClipPlane));
			return new Ray(near, far - near);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
		// Whether the bounds lie partly in the view and the culling mask; corners behind the camera are left out.
		internal bool Sees(Bounds b, int layer)
		{
			if ((cullingMask & (1 << layer)) == 0) return false;
			Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = WorldToViewportPoint(b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
				if (!orthographic && p.z <= 0) continue;
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			return max.x >= 0 && min.x <= 1 && max.y >= 0 && min.y <= 1 && max.z >= nearClipPlane && min.z <= farClipPlane;
		}
		/// <summary>
		/// Does nothing here, unlike Unity, which renders the camera's view when this is called.
		/// </summary>
		public void Render() { }
	}

	public class GUILayer : Behaviour { }
	public class FlareLayer : Behaviour { }
	public class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null when no shader of
		/// that name is found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			properties = new Dictionary<string, object>(source.properties);
			name = source.name;
		}
		public Material() { }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		T Get<T>(string key, T fallback) { object v; return properties.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
		/// <summary>
		/// Here _Color and _MainTex always count as present and other names only once they are set,
		/// whatever the shader; in Unity the answer comes from the properties the shader declares.
		/// </summary>
		public bool HasProperty(string name) { return properties.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
		public void SetColor(string name, Color c) { properties[name] = c; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetTexture(string name, Texture t) { properties[name] = t; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetFloat(string name, float f) { properties[name] = f; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetTextureOffset(string name, Vector2 o) { properties[name + "_ST_offset"] = o; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 s) { properties[name + "_ST_scale"] = s; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }
	}

	public class Renderer : Component
	{
		Material[] shared = { new Material() };
		// Not copied by Instantiate: as in Unity, a copy shares the original's materials until it reads its own.
		[System.NonSerialized] bool ownsMaterials;
		public bool enabled = true, castShadows = true, receiveShadows = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; ownsMaterials = false; } }
		public Material[] sharedMaterials { get { return shared.ToArray(); } set { shared = value.ToArray(); ownsMaterials = false; } }
		// As in Unity, reading material makes this renderer's own copies.
		public Material material { get { return materials.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; ownsMaterials = true; } }
		public Material[] materials
		{
			get
			{
				if (!ownsMaterials) { shared = shared.Select(m => m == null ? null : new Material(m)).ToArray(); ownsMaterials = true; }
				return shared.ToArray();
			}
			set { shared = value.ToArray(); ownsMaterials = true; }
		}
		/// <summary>
		/// Worked out on demand from each enabled camera's bounds test, unlike Unity, where the
		/// flag tells whether the renderer was actually drawn by some camera.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy && Camera.allCameras.Any(c => c.Sees(bounds, gameObject.layer)); } }
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				world.Encapsulate(transform.TransformPoint(local.min));
				world.Encapsulate(transform.TransformPoint(local.max));
				return world;
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class ParticleRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time = 5, startWidth = 1, endWidth = 1; public bool autodestruct; }
	public class LineRenderer : Renderer
	{
		/// <summary>
		/// These three do nothing and store nothing, unlike Unity, where they set the line's
		/// points, point count and widths.
		/// </summary>
		public void SetPosition(int index, Vector3 position) { }
		public void SetVertexCount(int count) { }
		public void SetWidth(float start, float end) { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount = 1;
		public void Clear() { vertices = normals = new Vector3[0]; uv = uv2 = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			bounds = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) bounds.Encapsulate(v);
		}
		/// <summary>
		/// Every normal is set to up here, unlike Unity, which derives the normals from the
		/// triangles.
		/// </summary>
		public void RecalculateNormals() { normals = vertices.Select(v => Vector3.up).ToArray(); }
		/// <summary>
		/// The submesh argument is ignored in both methods, so all submeshes share one list of
		/// triangles, while Unity keeps a list per submesh.
		/// </summary>
		public int[] GetTriangles(int submesh) { return triangles.ToArray(); }
		public void SetTriangles(int[] t, int submesh) { triangles = t.ToArray(); }
	}
	public class MeshFilter : Component
	{
		Mesh shared;
		bool owns;
		public Mesh sharedMesh { get { return shared; } set { shared = value; owns = false; } }
		public Mesh mesh
		{
			get
			{
				if (!owns && shared != null)
				{
					// The copy leaves out uv2 and colors, which start empty, while Unity's copy of
					// the mesh keeps them.
					Mesh m = new Mesh { vertices = shared.vertices.ToArray(), normals = shared.normals.ToArray(), uv = shared.uv.ToArray(), triangles = shared.triangles.ToArray(), bounds = shared.bounds, name = shared.name };
					shared = m;
				}
				owns = true;
				return shared ?? (shared = new Mesh());
			}
			set { shared = value; owns = true; }
		}
	}

	public enum LightType { Spot, Directional, Point }
	public class Light : Behaviour
	{
		public float intensity = 1, range = 10, spotAngle = 30;
		public Color color = Color.white;
		public LightType type = LightType.Point;
	}

	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
	}
	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		/// <summary>
		/// Out-of-range coordinates are always clamped here, whereas Unity clamps or repeats them
		/// according to wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixels(Color[] colors) { pixels = colors.ToArray(); }
		public Color[] GetPixels() { return pixels.ToArray(); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
	}
	public class RenderTexture : Texture { }

	public class Font : Object { public Material material = new Material(); }
	public class TextAsset : Object
	{
		public string text = "";
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public int fontSize;
		public float characterSize = 1, lineSpacing = 1, offsetZ;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public FontStyle fontStyle;
		public bool richText = true;
	}

	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect() { return GetScreenRect(null); }
		public virtual Rect GetScreenRect(Camera camera) { return new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height, 0, 0); }
		public bool HitTest(Vector3 screenPosition) { return HitTest(screenPosition, null); }
		public bool HitTest(Vector3 screenPosition, Camera camera) { return isActiveAndEnabled && GetScreenRect(camera).Contains(screenPosition); }
	}

	// Drawn where the object's viewport position and localScale put it, moved and sized by pixelInset.
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = Color.gray;
		public Rect pixelInset;
		public RectOffset border = new RectOffset();
		public override Rect GetScreenRect(Camera camera)
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w / 2 + pixelInset.x, p.y * Screen.height - h / 2 + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Material material = new Material();
		public Color color { get { return material.color; } set { material.color = value; } }
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Vector2 pixelOffset;
		public float lineSpacing = 1;
		public bool richText = true;
	}

	public class Terrain : Behaviour
	{
		public static Terrain activeTerrain { get { return FindObjectOfType<Terrain>(); } }
		/// <summary>
		/// Gives the terrain object's own height for any position, unlike Unity, which samples the
		/// heightmap under that point.
		/// </summary>
		public float SampleHeight(Vector3 worldPosition) { return transform.position.y; }
	}
	public class Skybox : Behaviour { public Material material; }
	public class LensFlare : Behaviour { public float brightness = 1; public Color color = Color.white; }
	public class Projector : Behaviour { public Material material; }
	public class LODGroup : Component { }
}
