// Stand-in for Unity's renderers, meshes, materials, shaders, textures, lights, GL, Graphics and Gizmos (plain state, no pixels).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine {

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, RFloat = 14, RHalf = 15 }

	// ---------------------------------------------------------------- Renderer

	public class Renderer : Component {
		// State lives in serialized fields so that Instantiate copies it.
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] internal Material[] m_Materials = new Material[0];
		[SerializeField] internal bool m_CastShadows = true;
		[SerializeField] internal bool m_ReceiveShadows = true;
		[SerializeField] internal int m_SortingOrder;
		[SerializeField] internal string m_SortingLayerName = "Default";

		// Materials this renderer copied for itself through material/materials. Not serialized: a copy of the
		// object makes its own copies again, as in Unity.
		[NonSerialized] HashSet<Material> ownMaterials;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool castShadows { get { return m_CastShadows; } set { m_CastShadows = value; } }
		public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

		bool IsOwn(Material m) {
			return ownMaterials != null && ownMaterials.Contains(m);
		}

		Material MakeOwn(Material m) {
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			if (ownMaterials == null) ownMaterials = new HashSet<Material>();
			ownMaterials.Add(copy);
			return copy;
		}

		/// <summary>The first material, copied for this renderer on first use (Unity's instancing). A renderer
		/// with no material gets a blank default one.</summary>
		public Material material {
			get {
				if (m_Materials == null || m_Materials.Length == 0) m_Materials = new Material[1];
				Material m = m_Materials[0];
				if (m == null) {
					m = new Material(Shader.Find("Diffuse"));
					m.name = "Default-Material (Instance)";
					if (ownMaterials == null) ownMaterials = new HashSet<Material>();
					ownMaterials.Add(m);
					m_Materials[0] = m;
					return m;
				}
				if (!IsOwn(m)) {
					m = MakeOwn(m);
					m_Materials[0] = m;
				}
				return m;
			}
			set {
				if (m_Materials == null || m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material sharedMaterial {
			get { return (m_Materials != null && m_Materials.Length > 0) ? m_Materials[0] : null; }
			set {
				if (m_Materials == null || m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] materials {
			get {
				if (m_Materials == null) m_Materials = new Material[0];
				for (int i = 0; i < m_Materials.Length; i++) {
					if (m_Materials[i] != null && !IsOwn(m_Materials[i])) m_Materials[i] = MakeOwn(m_Materials[i]);
				}
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material[] sharedMaterials {
			get { return m_Materials == null ? new Material[0] : (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>World axis-aligned box around what the renderer draws.</summary>
		public Bounds bounds {
			get { return Internal_WorldBounds(); }
		}

		internal virtual Bounds Internal_WorldBounds() {
			return Internal_ToWorld(Internal_LocalBounds(), transform);
		}

		/// <summary>The mesh's box in the object's own space: the MeshFilter's mesh, else a unit cube.</summary>
		internal virtual Bounds Internal_LocalBounds() {
			MeshFilter mf = GetComponent<MeshFilter>();
			if (mf != null && mf.sharedMesh != null) return mf.sharedMesh.bounds;
			return new Bounds(Vector3.zero, Vector3.one);
		}

		internal static Bounds Internal_ToWorld(Bounds local, Transform t) {
			Vector3 c = local.center;
			Vector3 e = local.extents;
			Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
			for (int i = 0; i < 8; i++) {
				Vector3 corner = new Vector3(
					c.x + ((i & 1) == 0 ? -e.x : e.x),
					c.y + ((i & 2) == 0 ? -e.y : e.y),
					c.z + ((i & 4) == 0 ? -e.z : e.z));
				b.Encapsulate(t.TransformPoint(corner));
			}
			return b;
		}

		/// <summary>True when the renderer is enabled, its object active, and its bounds reach into the view of
		/// some enabled camera whose culling mask holds the object's layer.</summary>
		public bool isVisible {
			get {
				if (!m_Enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
				Camera[] cams = Camera.allCameras;
				if (cams == null) return false;
				Bounds b = bounds;
				foreach (Camera cam in cams) {
					if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
					if ((cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
					if (Internal_InView(cam, b)) return true;
				}
				return false;
			}
		}

		// Box against the six planes of the camera's view. Each plane is a linear function of the point made
		// from its viewport coordinates; the box is outside when all eight corners are outside one plane.
		internal static bool Internal_InView(Camera cam, Bounds b) {
			Vector3 c = b.center;
			Vector3 e = b.extents;
			bool ortho = cam.orthographic;
			float near = cam.nearClipPlane;
			float far = cam.farClipPlane;
			int[] outside = new int[6];
			for (int i = 0; i < 8; i++) {
				Vector3 corner = new Vector3(
					c.x + ((i & 1) == 0 ? -e.x : e.x),
					c.y + ((i & 2) == 0 ? -e.y : e.y),
					c.z + ((i & 4) == 0 ? -e.z : e.z));
				Vector3 v = cam.WorldToViewportPoint(corner);
				float l, r, d, u;
				if (ortho) {
					l = v.x; r = 1f - v.x; d = v.y; u = 1f - v.y;
				} else {
					float a = (v.x - 0.5f) * v.z;
					float bb = (v.y - 0.5f) * v.z;
					l = a + 0.5f * v.z; r = 0.5f * v.z - a; d = bb + 0.5f * v.z; u = 0.5f * v.z - bb;
				}
				if (l < 0f) outside[0]++;
				if (r < 0f) outside[1]++;
				if (d < 0f) outside[2]++;
				if (u < 0f) outside[3]++;
				if (v.z < near) outside[4]++;
				if (v.z > far) outside[5]++;
			}
			for (int p = 0; p < 6; p++) if (outside[p] == 8) return false;
			return true;
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public bool updateWhenOffscreen;

		internal override Bounds Internal_LocalBounds() {
			if (sharedMesh != null) return sharedMesh.bounds;
			return new Bounds(Vector3.zero, Vector3.one);
		}
	}

	public class MeshFilter : Component {
		[SerializeField] internal Mesh m_Mesh;
		[NonSerialized] Mesh ownMesh;

		public Mesh sharedMesh {
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		/// <summary>The mesh, copied for this filter on first use as in Unity.</summary>
		public Mesh mesh {
			get {
				if (m_Mesh == null) {
					m_Mesh = new Mesh();
					ownMesh = m_Mesh;
				} else if (!ReferenceEquals(m_Mesh, ownMesh)) {
					Mesh copy = new Mesh(m_Mesh);
					copy.name = m_Mesh.name + " Instance";
					m_Mesh = copy;
					ownMesh = copy;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	// ---------------------------------------------------------------- Mesh

	public sealed class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0];
		int[] m_Triangles = new int[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		Bounds m_Bounds;

		public Mesh() {
			name = "";
		}

		internal Mesh(Mesh src) {
			name = src.name;
			m_Vertices = (Vector3[])src.m_Vertices.Clone();
			m_Triangles = (int[])src.m_Triangles.Clone();
			m_Normals = (Vector3[])src.m_Normals.Clone();
			m_Uv = (Vector2[])src.m_Uv.Clone();
			m_Colors = (Color[])src.m_Colors.Clone();
			m_Bounds = src.m_Bounds;
		}

		public Vector3[] vertices {
			get { return (Vector3[])m_Vertices.Clone(); }
			set {
				m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public int[] triangles {
			get { return (int[])m_Triangles.Clone(); }
			set {
				m_Triangles = value == null ? new int[0] : (int[])value.Clone();
				RecalculateBounds();
			}
		}

		public Vector3[] normals {
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv {
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Color[] colors {
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		public int vertexCount {
			get { return m_Vertices.Length; }
		}

		public Bounds bounds {
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}

		public void RecalculateBounds() {
			if (m_Vertices.Length == 0) {
				m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			for (int i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
			m_Bounds = b;
		}

		public void RecalculateNormals() {
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3) {
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
				Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		public void Clear() {
			m_Vertices = new Vector3[0];
			m_Triangles = new int[0];
			m_Normals = new Vector3[0];
			m_Uv = new Vector2[0];
			m_Colors = new Color[0];
			m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void MarkDynamic() {
		}
	}

	// ---------------------------------------------------------------- Shader and Material

	public sealed class Shader : Object {
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		// Property names the shader's source declares (empty for shaders looked up by name).
		internal readonly HashSet<string> declared = new HashSet<string>();

		Shader() {
		}

		/// <summary>Every name is found: the shader of that name, one object per name.</summary>
		public static Shader Find(string name) {
			if (name == null) return null;
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null) {
				s = new Shader();
				s.name = name;
				found[name] = s;
			}
			return s;
		}

		// A shader made from ShaderLab source: the name after `Shader "`, and the names in its Properties block.
		internal static Shader Internal_FromSource(string source) {
			Shader s = new Shader();
			s.name = "";
			if (source != null) {
				Match m = Regex.Match(source, "Shader\\s*\"([^\"]*)\"");
				if (m.Success) s.name = m.Groups[1].Value;
				Match p = Regex.Match(source, "Properties\\s*\\{");
				if (p.Success) {
					int depth = 1, i = p.Index + p.Length, start = i;
					while (i < source.Length && depth > 0) {
						if (source[i] == '{') depth++;
						else if (source[i] == '}') depth--;
						i++;
					}
					foreach (Match n in Regex.Matches(source.Substring(start, i - start), "(?:^|[\\s\\]])(_?[A-Za-z][A-Za-z0-9_]*)\\s*\\(\\s*\""))
						s.declared.Add(n.Groups[1].Value);
				}
			}
			return s;
		}

		public bool isSupported {
			get { return true; }
		}

		internal static void Internal_Reset() {
			found.Clear();
		}
	}

	public class Material : Object {
		// Property values. A copy made by Object.Instantiate shares the store at first and takes its own copy on first use.
		sealed class Props {
			internal Material owner;
			internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
			internal readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
			internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
			internal readonly Dictionary<string, Vector2> texOffsets = new Dictionary<string, Vector2>();
			internal readonly Dictionary<string, Vector2> texScales = new Dictionary<string, Vector2>();

			internal Props CopyFor(Material m) {
				Props p = new Props();
				p.owner = m;
				foreach (var kv in floats) p.floats[kv.Key] = kv.Value;
				foreach (var kv in vectors) p.vectors[kv.Key] = kv.Value;
				foreach (var kv in textures) p.textures[kv.Key] = kv.Value;
				foreach (var kv in texOffsets) p.texOffsets[kv.Key] = kv.Value;
				foreach (var kv in texScales) p.texScales[kv.Key] = kv.Value;
				return p;
			}
		}

		Shader m_Shader;
		Props m_Props;

		Props P {
			get {
				if (m_Props == null) m_Props = new Props { owner = this };
				else if (!ReferenceEquals(m_Props.owner, this)) m_Props = m_Props.CopyFor(this);
				return m_Props;
			}
		}

		Dictionary<string, float> floats { get { return P.floats; } }
		Dictionary<string, Vector4> vectors { get { return P.vectors; } }
		Dictionary<string, Texture> textures { get { return P.textures; } }
		Dictionary<string, Vector2> texOffsets { get { return P.texOffsets; } }
		Dictionary<string, Vector2> texScales { get { return P.texScales; } }

		Material() {
		}

		public Material(string contents) {
			m_Shader = Shader.Internal_FromSource(contents);
			name = "";
		}

		public Material(Shader shader) {
			m_Shader = shader;
			name = "";
		}

		public Material(Material source) {
			name = source.name;
			CopyFrom(source);
		}

		void CopyFrom(Material source) {
			m_Shader = source.m_Shader;
			m_Props = source.P.CopyFor(this);
		}

		public void CopyPropertiesFromMaterial(Material mat) {
			Shader keep = m_Shader;
			CopyFrom(mat);
			m_Shader = keep;
		}

		public Shader shader {
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		/// <summary>"_Color"; white until set.</summary>
		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>"_MainTex".</summary>
		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset {
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale {
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		public int passCount {
			get { return 1; }
		}

		/// <summary>True when the property was set on this material or its shader's source declares it.</summary>
		public bool HasProperty(string propertyName) {
			if (propertyName == null) return false;
			if (floats.ContainsKey(propertyName) || vectors.ContainsKey(propertyName) || textures.ContainsKey(propertyName)) return true;
			return m_Shader != null && m_Shader.declared.Contains(propertyName);
		}

		public void SetFloat(string propertyName, float value) {
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName) {
			float f;
			return floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetInt(string propertyName, int value) {
			floats[propertyName] = value;
		}

		public int GetInt(string propertyName) {
			return (int)GetFloat(propertyName);
		}

		public void SetColor(string propertyName, Color color) {
			vectors[propertyName] = new Vector4(color.r, color.g, color.b, color.a);
		}

		public Color GetColor(string propertyName) {
			Vector4 v;
			if (vectors.TryGetValue(propertyName, out v)) return new Color(v.x, v.y, v.z, v.w);
			return propertyName == "_Color" ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 0f);
		}

		public void SetVector(string propertyName, Vector4 vector) {
			vectors[propertyName] = vector;
		}

		public Vector4 GetVector(string propertyName) {
			Vector4 v;
			if (vectors.TryGetValue(propertyName, out v)) return v;
			return propertyName == "_Color" ? new Vector4(1f, 1f, 1f, 1f) : new Vector4(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string propertyName, Texture texture) {
			textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName) {
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) {
			texOffsets[propertyName] = offset;
		}

		public Vector2 GetTextureOffset(string propertyName) {
			Vector2 v;
			return texOffsets.TryGetValue(propertyName, out v) ? v : new Vector2(0f, 0f);
		}

		public void SetTextureScale(string propertyName, Vector2 scale) {
			texScales[propertyName] = scale;
		}

		public Vector2 GetTextureScale(string propertyName) {
			Vector2 v;
			return texScales.TryGetValue(propertyName, out v) ? v : new Vector2(1f, 1f);
		}

		/// <summary>Nothing is drawn; the pass is always there.</summary>
		public bool SetPass(int pass) {
			return true;
		}
	}

	// ---------------------------------------------------------------- Textures and sprites

	public class Texture : Object {
		[SerializeField] internal int m_Width;
		[SerializeField] internal int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;
		public float mipMapBias;
	}

	public sealed class Texture2D : Texture {
		Color[] pixels;
		TextureFormat m_Format;
		bool m_Mipmap;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			name = "";
			m_Width = width;
			m_Height = height;
			m_Format = format;
			m_Mipmap = mipmap;
			pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(1f, 1f, 1f, 1f);
		}

		public TextureFormat format {
			get { return m_Format; }
		}

		public int mipmapCount {
			get { return m_Mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1; }
		}

		public void SetPixel(int x, int y, Color color) {
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			pixels[y * m_Width + x] = color;
		}

		public Color GetPixel(int x, int y) {
			if (m_Width <= 0 || m_Height <= 0) return new Color(0f, 0f, 0f, 0f);
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return pixels[y * m_Width + x];
		}

		public void SetPixels(Color[] colors) {
			if (colors == null) return;
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		public Color[] GetPixels() {
			return (Color[])pixels.Clone();
		}

		public void Apply() {
		}

		public void Apply(bool updateMipmaps) {
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) {
		}
	}

	public sealed class RenderTexture : Texture {
		static RenderTexture s_Active;
		[NonSerialized] bool created;

		public int depth;
		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) {
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
			name = "";
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture active {
			get { return s_Active; }
			set { s_Active = value; }
		}

		public static RenderTexture GetTemporary(int width, int height) {
			return new RenderTexture(width, height, 0);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) {
			return new RenderTexture(width, height, depthBuffer);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) {
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp) {
			if (temp != null) temp.created = false;
		}

		public bool Create() {
			created = true;
			return true;
		}

		public void Release() {
			created = false;
		}

		public bool IsCreated() {
			return created;
		}

		public void DiscardContents() {
		}

		internal static void Internal_Reset() {
			s_Active = null;
		}
	}

	public sealed class Sprite : Object {
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100f;
		public Vector4 border;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			Sprite s = new Sprite();
			s.name = "";
			s.texture = texture;
			s.rect = rect;
			s.pivot = pivot;
			s.pixelsPerUnit = pixelsPerUnit;
			return s;
		}

		public Rect textureRect {
			get { return rect; }
		}

		public Bounds bounds {
			get {
				float ppu = pixelsPerUnit == 0f ? 1f : pixelsPerUnit;
				Vector3 size = new Vector3(rect.width / ppu, rect.height / ppu, 0f);
				Vector3 center = new Vector3((rect.width * 0.5f - pivot.x * rect.width) / ppu, (rect.height * 0.5f - pivot.y * rect.height) / ppu, 0f);
				return new Bounds(center, size);
			}
		}
	}

	// ---------------------------------------------------------------- Light

	public sealed class Light : Behaviour {
		public LightType type = LightType.Point;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows = LightShadows.None;
		public float shadowStrength = 1f;
		public int cullingMask = -1;
		public Texture cookie;
	}

	// ---------------------------------------------------------------- Line and trail renderers

	public sealed class LineRenderer : Renderer {
		[SerializeField] internal List<Vector3> m_Positions = new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
		public bool useWorldSpace = true;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public Color startColor = new Color(1f, 1f, 1f, 1f);
		public Color endColor = new Color(1f, 1f, 1f, 1f);

		public void SetVertexCount(int count) {
			if (m_Positions == null) m_Positions = new List<Vector3>();
			if (count < 0) count = 0;
			while (m_Positions.Count > count) m_Positions.RemoveAt(m_Positions.Count - 1);
			while (m_Positions.Count < count) m_Positions.Add(new Vector3(0f, 0f, 0f));
		}

		public void SetPosition(int index, Vector3 position) {
			if (m_Positions == null) m_Positions = new List<Vector3>();
			if (index < 0 || index >= m_Positions.Count) {
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_Positions[index] = position;
		}

		/// <summary>Reads back a point (later Unity API; for the host and tests).</summary>
		public Vector3 GetPosition(int index) {
			return m_Positions[index];
		}

		public int positionCount {
			get { return m_Positions == null ? 0 : m_Positions.Count; }
			set { SetVertexCount(value); }
		}

		public void SetWidth(float start, float end) {
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end) {
			startColor = start;
			endColor = end;
		}

		internal override Bounds Internal_WorldBounds() {
			if (m_Positions == null || m_Positions.Count == 0) return new Bounds(transform.position, Vector3.zero);
			Bounds b = new Bounds(Point(0), Vector3.zero);
			for (int i = 1; i < m_Positions.Count; i++) b.Encapsulate(Point(i));
			float w = Mathf.Max(startWidth, endWidth);
			return new Bounds(b.center, b.size + new Vector3(w, w, w));
		}

		Vector3 Point(int i) {
			return useWorldSpace ? m_Positions[i] : transform.TransformPoint(m_Positions[i]);
		}
	}

	public sealed class TrailRenderer : Renderer {
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool autodestruct;
		public float minVertexDistance = 0.1f;

		internal override Bounds Internal_WorldBounds() {
			return new Bounds(transform.position, new Vector3(startWidth, startWidth, startWidth));
		}
	}

	// ---------------------------------------------------------------- Immediate drawing (no-ops)

	public sealed class GL {
		public const int TRIANGLES = 4;
		public const int TRIANGLE_STRIP = 5;
		public const int QUADS = 7;
		public const int LINES = 1;
		public const int LINE_STRIP = 2;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Vertex(Vector3 v) { }
		public static void Color(Color c) { }
		public static void TexCoord2(float x, float y) { }
		public static void TexCoord(Vector3 v) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void LoadIdentity() { }
		public static void LoadPixelMatrix() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void MultMatrix(Matrix4x4 mat) { }
		public static void Viewport(Rect pixelRect) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public sealed class Graphics {
		/// <summary>Copy-through: nothing is drawn or recorded.</summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void Blit(Texture source, Material mat) { }
		public static void Blit(Texture source, Material mat, int pass) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
	}

	public sealed class Gizmos {
		static Color s_Color = new Color(1f, 1f, 1f, 1f);

		public static Color color {
			get { return s_Color; }
			set { s_Color = value; }
		}

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }

		internal static void Internal_Reset() {
			s_Color = new Color(1f, 1f, 1f, 1f);
		}
	}
}
