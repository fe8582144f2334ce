// Stand-in for the Unity engine (not the engine): no renderer is rebuilt; renderers, materials,
// meshes, sprites, the camera and audio sources only keep their state. Resources answers what the
// host registered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { rect = rect };
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> values = new Dictionary<string, object>();

		public int renderQueue;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			values = new Dictionary<string, object>(source.values);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return (Texture)Get("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetFloat(string property, float value) { values[property] = value; }
		public void SetColor(string property, Color value) { values[property] = value; }
		public void SetTexture(string property, Texture value) { values[property] = value; }
		public Color GetColor(string property) { return (Color)(Get(property) ?? Color.white); }

		object Get(string property)
		{
			values.TryGetValue(property, out object value);
			return value;
		}
	}

	public class Renderer : Component
	{
		Material assigned;
		bool ownCopy;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		/// <summary>
		/// The first read after an assignment gives this renderer its own copy of what was assigned.
		/// </summary>
		public Material material
		{
			get
			{
				if (!ownCopy)
				{
					assigned = assigned == null ? new Material() : new Material(assigned);
					ownCopy = true;
				}
				return assigned;
			}
			set
			{
				assigned = value;
				ownCopy = false;
			}
		}

		internal override void CopyTo(Component target)
		{
			Renderer copy = (Renderer)target;
			copy.enabled = enabled;
			copy.sortingOrder = sortingOrder;
			copy.material = assigned;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		internal override void CopyTo(Component target)
		{
			base.CopyTo(target);
			((SpriteRenderer)target).sprite = sprite;
			((SpriteRenderer)target).color = color;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }
		public Vector3[] normals { get; private set; }

		/// <summary>
		/// Each vertex normal is the normalized sum of the faces that use it.
		/// </summary>
		public void RecalculateNormals()
		{
			normals = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 a = vertices[triangles[i]];
				Vector3 e1 = vertices[triangles[i + 1]] - a;
				Vector3 e2 = vertices[triangles[i + 2]] - a;
				Vector3 face = new Vector3(e1.y * e2.z - e1.z * e2.y, e1.z * e2.x - e1.x * e2.z, e1.x * e2.y - e1.y * e2.x);
				for (int k = 0; k < 3; k++)
					normals[triangles[i + k]] += face;
			}
			for (int i = 0; i < normals.Length; i++)
				normals[i].Normalize();
		}
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}

	public static class Resources
	{
		static Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

		/// <summary>
		/// The host registers its placeholders under the paths the scripts load.
		/// </summary>
		public static void Add(string path, Object asset)
		{
			if (!assets.ContainsKey(path))
				assets[path] = new List<Object>();
			assets[path].Add(asset);
		}

		public static Object Load(string path, Type type)
		{
			return All(path).FirstOrDefault(type.IsInstanceOfType);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return All(path).OfType<T>().ToArray();
		}

		internal static void Clear()
		{
			assets.Clear();
		}

		static IEnumerable<Object> All(string path)
		{
			return assets.TryGetValue(path, out List<Object> list) ? list : Enumerable.Empty<Object>();
		}
	}
}
