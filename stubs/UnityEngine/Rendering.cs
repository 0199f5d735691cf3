// Stand-in for Unity's renderers, meshes, materials, shaders, textures, lights, GL, Graphics and Gizmos (plain state, no pixels).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine {

	// ---------------------------------------------------------------- Renderer

	public class Renderer : Component {
		// State lives in serialized fields so that Instantiate copies it.
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] internal Material[] m_Materials = new Material[0];

		// Materials this renderer copied for itself through material/materials. Not serialized: a copy of the
		// object makes its own copies again, as in Unity.
		[NonSerialized] HashSet<Material> ownMaterials;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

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

	public class MeshFilter : Component {
		[SerializeField] internal Mesh m_Mesh;

		public Mesh sharedMesh {
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}
	}

	// ---------------------------------------------------------------- Mesh

	public sealed class Mesh : Object {
		Bounds m_Bounds;

		public Mesh() {
			name = "";
		}

		public Bounds bounds {
			get { return m_Bounds; }
			set { m_Bounds = value; }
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
	}

	public class Material : Object {
		// Property values. A copy made by Object.Instantiate shares the store at first and takes its own copy on first use.
		sealed class Props {
			internal Material owner;
			internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
			internal readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
			internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

			internal Props CopyFor(Material m) {
				Props p = new Props();
				p.owner = m;
				foreach (var kv in floats) p.floats[kv.Key] = kv.Value;
				foreach (var kv in vectors) p.vectors[kv.Key] = kv.Value;
				foreach (var kv in textures) p.textures[kv.Key] = kv.Value;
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

		public void SetColor(string propertyName, Color color) {
			vectors[propertyName] = new Vector4(color.r, color.g, color.b, color.a);
		}

		public Color GetColor(string propertyName) {
			Vector4 v;
			if (vectors.TryGetValue(propertyName, out v)) return new Color(v.x, v.y, v.z, v.w);
			return propertyName == "_Color" ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string propertyName, Texture texture) {
			textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName) {
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		/// <summary>Nothing is drawn; the pass is always there.</summary>
		public bool SetPass(int pass) {
			return true;
		}
	}

	// ---------------------------------------------------------------- Textures and sprites

	public class Texture : Object {
	}

	public sealed class Texture2D : Texture {
		public Texture2D(int width, int height) {
			name = "";
		}
	}

	public sealed class RenderTexture : Texture {
	}

	public sealed class Sprite : Object {

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			Sprite s = new Sprite();
			s.name = "";
			return s;
		}
	}

	// ---------------------------------------------------------------- Light

	public sealed class Light : Behaviour {
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	// ---------------------------------------------------------------- Line and trail renderers

	public sealed class LineRenderer : Renderer {
		[SerializeField] internal List<Vector3> m_Positions = new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
		public bool useWorldSpace = true;
		public float startWidth = 1f;
		public float endWidth = 1f;

		public void SetPosition(int index, Vector3 position) {
			if (m_Positions == null) m_Positions = new List<Vector3>();
			if (index < 0 || index >= m_Positions.Count) {
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_Positions[index] = position;
		}

		public void SetWidth(float start, float end) {
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end) {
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
		public float startWidth = 1f;

		internal override Bounds Internal_WorldBounds() {
			return new Bounds(transform.position, new Vector3(startWidth, startWidth, startWidth));
		}
	}

	// ---------------------------------------------------------------- Immediate drawing (no-ops)

	public sealed class GL {
		public const int LINES = 1;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
	}

	public sealed class Graphics {
		/// <summary>Copy-through: nothing is drawn or recorded.</summary>
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public sealed class Gizmos {
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
