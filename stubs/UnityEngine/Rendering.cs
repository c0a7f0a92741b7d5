// Stand-in for the Unity engine (UnityEngine.dll): rendering components and assets (renderers,
// materials, shaders, textures, meshes, cameras, lights, colliders, physics rays). They hold their
// state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it does
		/// not know. So two calls with the same name give two distinct objects, which do not
		/// compare equal.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public int maximumLOD { get; set; } = 1000;
	}

	public class Material : Object {
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		internal Material Copy() {
			Material m = new Material(shader) { name = name, renderQueue = renderQueue };
			foreach (KeyValuePair<string, object> kv in m_Props) m.m_Props[kv.Key] = kv.Value;
			return m;
		}
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		T Get<T>(string p, T def) { object v; return m_Props.TryGetValue(p, out v) && v is T ? (T)v : def; }
		/// <summary>
		/// This is true only for a property set on this material. Unity answers from the shader,
		/// whether or not a value was set.
		/// </summary>
		public bool HasProperty(string p) { return m_Props.ContainsKey(p); }
		public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }
		public void SetColor(string p, Color c) { m_Props[p] = c; }
		public float GetFloat(string p) { return Get(p, 0f); }
		public void SetFloat(string p, float v) { m_Props[p] = v; }
		public void SetVector(string p, Vector4 v) { m_Props[p] = v; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Texture GetTexture(string p) { return Get<Texture>(p, null); }
		public void SetTexture(string p, Texture t) { m_Props[p] = t; }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_offset", Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST_scale", Vector2.one); } set { SetTextureScale("_MainTex", value); } }
		public void SetTextureOffset(string p, Vector2 v) { m_Props[p + "_ST_offset"] = v; }
		public void SetTextureScale(string p, Vector2 v) { m_Props[p + "_ST_scale"] = v; }
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// Reads the size from a PNG or JPEG header.
		public bool LoadImage(byte[] data) {
			int w, h;
			if (data == null || !ImageSize.Read(data, out w, out h)) return false;
			width = w;
			height = h;
			return true;
		}
	}

	public class RenderTexture : Texture { }

	public class Sprite : Object { }

	public class Renderer : Component {
		Material[] m_Materials = new Material[0];
		bool m_Instanced;
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public bool useLightProbes { get; set; }
		/// <summary>
		/// This is always a zero-size box at the transform's position. Unity's renderer bounds
		/// enclose the drawn mesh in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material sharedMaterial {
			get {
				// A placeholder's renderer holds a blank material with a blank texture, as a prefab's
				// renderer holds one with its texture.
				if (m_Materials.Length == 0 && gameObject != null && gameObject.IsPlaceholder)
					m_Materials = new[] { new Material((Shader)null) { mainTexture = new Texture2D(1, 1) } };
				return m_Materials.Length > 0 ? m_Materials[0] : null;
			}
			set { m_Materials = new[] { value }; m_Instanced = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; m_Instanced = false; } }
		// Gives this renderer its own copy of the material, as Unity does.
		public Material material {
			get {
				if (m_Materials.Length == 0) m_Materials = new[] { new Material((Shader)null) };
				if (!m_Instanced && m_Materials[0] != null) { m_Materials[0] = m_Materials[0].Copy(); m_Instanced = true; }
				return m_Materials[0];
			}
			set { m_Materials = new[] { value }; m_Instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer {
		public Transform rootBone { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}

	public class SpriteRenderer : Renderer {
		public Color color { get; set; } = Color.white;
	}

	// A line of two positions until told otherwise, as Unity's.
	public class LineRenderer : Renderer {
		Vector3[] m_Positions = new Vector3[2];
		internal float m_StartWidth = 1f, m_EndWidth = 1f;
		internal Color m_StartColor = Color.white, m_EndColor = Color.white;
		public void SetVertexCount(int count) { Array.Resize(ref m_Positions, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
		public void SetColors(Color start, Color end) { m_StartColor = start; m_EndColor = end; }
	}

	public class TrailRenderer : Renderer { }

	public class Mesh : Object {
		/// <summary>
		/// The getter returns the stored array itself, and the setter keeps the array it is given.
		/// Unity returns and takes copies, so here changing an element of the returned array
		/// changes the mesh.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
		public void RecalculateBounds() {
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component {
		Mesh m_Mesh;
		/// <summary>
		/// There is no shared mesh to copy from. This gives the mesh last set, or a new blank one.
		/// Unity's mesh property instead makes a copy of the shared mesh on first use.
		/// </summary>
		public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2 }

	// A simple camera model: orthographic size or field of view maps the world around the camera's
	// position onto the screen; the camera looks down +z without rotation.
	public class Camera : Behaviour {
		/// <summary>
		/// This is never null here. When no enabled camera is tagged MainCamera, one is made,
		/// whereas Unity returns null.
		/// </summary>
		public static Camera main {
			get {
				foreach (Object o in Loop.FindLive(typeof(Camera), false)) {
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				}
				// The scene is not written: its main camera is a placeholder made on demand.
				GameObject go = new GameObject("Main Camera");
				go.m_Placeholder = true;
				go.tag = "MainCamera";
				return go.AddComponent<Camera>();
			}
		}
		public bool isOrthoGraphic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		const float nearClipPlane = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		float aspect { get { return pixelHeight > 0 ? pixelWidth / pixelHeight : 1f; } }
		Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		float pixelWidth { get { return rect.width * Screen.width; } }
		float pixelHeight { get { return rect.height * Screen.height; } }

		// Half the height of the visible area at a distance in front of the camera.
		float HalfHeight(float distance) {
			return isOrthoGraphic ? orthographicSize : Math.Abs(distance) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 local = p - transform.position;
			float hh = HalfHeight(local.z), hw = hh * aspect;
			return new Vector3(hw == 0 ? 0.5f : 0.5f + local.x / (2f * hw), hh == 0 ? 0.5f : 0.5f + local.y / (2f * hh), local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float hh = HalfHeight(v.z), hw = hh * aspect;
			return transform.position + new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z);
		}
		Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) {
			Rect r = pixelRect;
			return new Vector3(r.width == 0 ? 0 : (s.x - r.x) / r.width, r.height == 0 ? 0 : (s.y - r.y) / r.height, s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
		Ray ViewportPointToRay(Vector3 v) {
			if (isOrthoGraphic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), Vector3.forward);
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
	}

	public class Light : Behaviour {
		public float intensity { get; set; } = 1f;
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		// No physics scene: rays hit nothing.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds {
			get {
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				Vector3 e = size * 0.5f;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}


	public class MeshCollider : Collider { }

	public class TerrainCollider : Collider { }

	public static class Physics {
		// No physics scene: a ray hits the collider the player taps (Host.Tap) while the tap lasts, if
		// its object's layer is in the mask (a camera's ray: the layers the camera sees), else nothing.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			Collider tapped = Host.Pointed;
			hitInfo = new RaycastHit { m_Collider = tapped != null && (layerMask & (1 << tapped.gameObject.layer)) != 0 ? tapped : null };
			return hitInfo.m_Collider != null;
		}
	}

	// The layers a project has by default; others are unknown (-1).
	public struct LayerMask {
		static readonly string[] s_Builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(s_Builtin, layerName); }
	}

	// Reads width/height from PNG and JPEG headers.
	static class ImageSize {
		internal static bool Read(byte[] d, out int w, out int h) {
			w = h = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') {
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8) {
				int i = 2;
				while (i + 9 < d.Length) {
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}
}
