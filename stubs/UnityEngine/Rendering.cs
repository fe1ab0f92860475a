// Stand-in for UnityEngine's renderers, meshes, materials, textures, sprites and particle systems: they hold values, nothing is drawn (engine stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width;

		public int width { get { return m_Width; } }
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Only the width is kept; height, format and mipChain are dropped.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			m_Width = width;
		}

		// The host draws no screen, so there are no pixels to read back.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		/// <summary>
		/// Does nothing here, where Unity uploads the texture's pixel changes to the GPU.
		/// </summary>
		public void Apply()
		{
		}
	}

	public class Sprite : Object
	{
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		readonly Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Texture mainTexture
		{
			get
			{
				Texture texture;
				textures.TryGetValue("_MainTex", out texture);
				return texture;
			}
			set { textures["_MainTex"] = value; }
		}

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			offsets[name] = value;
		}
	}

	public class Mesh : Object
	{
		/// <summary>
		/// These are plain fields, so an array read from them is the mesh's own and editing it in
		/// place changes the mesh, unlike Unity, whose mesh properties hand out and take copies.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		/// <summary>
		/// Changes only through RecalculateBounds, Clear or CombineMeshes; Unity also recomputes
		/// the bounds when triangles are assigned.
		/// </summary>
		public Bounds bounds;

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			bounds = new Bounds();
			if (vertices.Length == 0)
				return;
			bounds = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices)
				bounds.Encapsulate(v);
		}

		// Appends every instance's mesh, moved by its matrix, into this one.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector3> n = new List<Vector3>();
			List<Vector2> u = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance part in combine)
			{
				if (part.mesh == null)
					continue;
				int first = v.Count;
				foreach (Vector3 p in part.mesh.vertices)
					v.Add(part.transform.MultiplyPoint3x4(p));
				foreach (Vector3 p in part.mesh.normals)
					n.Add(part.transform.MultiplyVector(p).normalized);
				u.AddRange(part.mesh.uv);
				foreach (int i in part.mesh.triangles)
					t.Add(first + i);
			}
			vertices = v.ToArray();
			normals = n.ToArray();
			uv = u.ToArray();
			triangles = t.ToArray();
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		/// <summary>
		/// Returns the shared mesh itself; Unity's mesh getter first gives the filter its own copy,
		/// so edits made here reach every filter that shares the mesh.
		/// </summary>
		public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[1];
		[SerializeField] Bounds m_LocalBounds;
		bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// Bounds in the renderer's own space; a MeshRenderer uses its mesh's bounds when the mesh has vertices.
		public Bounds localBounds { get { return m_LocalBounds; } set { m_LocalBounds = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); }
		}

		// Like the engine, reading material(s) first gives this renderer its own copies of the shared materials.
		public Material material
		{
			get { return materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); }
		}

		void SetFirst(Material value)
		{
			if (m_Materials.Length == 0)
				m_Materials = new Material[1];
			m_Materials[0] = value;
		}

		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < m_Materials.Length; i++)
						m_Materials[i] = m_Materials[i] == null ? null : new Material(m_Materials[i]);
					instanced = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = (Material[])value.Clone(); instanced = true; }
		}

		// World-space box around the transformed corners of the local bounds.
		public Bounds bounds
		{
			get
			{
				Bounds local = m_LocalBounds;
				MeshFilter filter = this is MeshRenderer ? GetComponent<MeshFilter>() : null;
				if (filter != null && filter.sharedMesh != null && filter.sharedMesh.vertices.Length > 0)
					local = filter.sharedMesh.bounds;
				Vector3 lo = local.min, hi = local.max;
				Bounds world = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> positions = new List<Vector3>();
		Color startColor = Color.white;
		Color endColor = Color.white;
		float startWidth = 1f;
		float endWidth = 1f;

		public void SetPosition(int index, Vector3 position)
		{
			while (positions.Count <= index)
				positions.Add(Vector3.zero);
			positions[index] = position;
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	// Particles are not simulated: the system emits while enabled (when not looping, for its duration) until
	// its emission is turned off, and its last particles live startLifetime seconds longer.
	public class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Loop = true;
		[SerializeField] float m_StartLifetime = 5f;
		[SerializeField] float m_StartSize = 1f;
		[SerializeField] bool m_Emission = true;
		float startTime;
		float emitEnd = float.NegativeInfinity;

		public struct EmissionModule
		{
			internal ParticleSystem system;

			public bool enabled
			{
				get { return system.m_Emission; }
				set
				{
					system.EndEmission();
					system.m_Emission = value;
				}
			}
		}

		public float duration { get { return m_Duration; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public EmissionModule emission { get { return new EmissionModule { system = this }; } }

		bool Emitting { get { return m_onEnabled && (m_Loop || Time.time < startTime + m_Duration) && m_Emission; } }

		// Moves the end of emission up to now (or to the end of a one-shot run) while emitting.
		void EndEmission()
		{
			if (m_onEnabled && m_Emission)
				emitEnd = Mathf.Max(emitEnd, m_Loop ? Time.time : Mathf.Min(Time.time, startTime + m_Duration));
		}

		// Not a real count: 1 while particles are still alive, else 0.
		public int particleCount
		{
			get
			{
				EndEmission();
				return Emitting || Time.time < emitEnd + m_StartLifetime ? 1 : 0;
			}
		}

		public bool IsAlive()
		{
			return particleCount > 0;
		}

		void OnEnable()
		{
			startTime = Time.time;
		}

		void OnDisable()
		{
			emitEnd = float.NegativeInfinity;
		}
	}
}
