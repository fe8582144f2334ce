// Stand-in for the Unity engine (not the engine): the scene objects the scripts use, GameObject,
// Component, MonoBehaviour and Transform, kept in EngineHost's scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		internal bool destroyed;

		public static void Destroy(Object obj)
		{
			if ((object)obj != null)
				EngineHost.toDestroy.Add(obj);
		}

		/// <summary>
		/// Clones a GameObject with its children and components; the clone has no parent and keeps
		/// the original's world position.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = (GameObject)original;
			GameObject clone = Clone(source);
			clone.name = source.name + "(Clone)";
			clone.transform.position = source.transform.position;
			return clone;
		}

		static GameObject Clone(GameObject source)
		{
			GameObject clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.activeSelf = source.activeSelf;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components.Skip(1))
				component.CopyTo(clone.AddComponent(component.GetType()));
			for (int i = 0; i < source.transform.childCount; i++)
			{
				Transform child = source.transform.GetChild(i);
				GameObject childClone = Clone(child.gameObject);
				childClone.transform.parent = clone.transform;
				childClone.transform.localPosition = child.localPosition;
				childClone.transform.localRotation = child.localRotation;
				childClone.transform.localScale = child.localScale;
			}
			return clone;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;

		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)AddComponent(typeof(Transform));
			EngineHost.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour script)
				EngineHost.scripts.Add(script);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public static GameObject Find(string name)
		{
			return EngineHost.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		/// <summary>
		/// What a clone keeps: a script's public fields; renderers override this.
		/// </summary>
		internal virtual void CopyTo(Component target)
		{
			foreach (var field in GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
				field.SetValue(target, field.GetValue(this));
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class Transform : Component
	{
		Vector3 local = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localSize = Vector3.one;
		Transform parentTransform;
		List<Transform> children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localSize; } set { localSize = value; } }

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localSize : Vector3.Scale(parentTransform.lossyScale, localSize); }
		}

		public Vector3 position
		{
			get
			{
				if (parentTransform == null)
					return local;
				return parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, local);
			}
			set
			{
				if (parentTransform == null)
					local = value;
				else
					local = Divide(Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), parentTransform.lossyScale);
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>
		/// Reparenting keeps the world position, rotation and scale, as Unity's parent setter does.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (value == this)
					return;
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
				localSize = parentTransform == null ? worldScale : Divide(worldScale, parentTransform.lossyScale);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void Rotate(Vector3 eulers)
		{
			localRot = localRot * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
		}

		internal List<Transform> Children { get { return children; } }

		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
	}
}
