// Stand-in for the Unity 4 engine's objects: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Only what the scripts in src/ and the host call. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		// as in Unity, a destroyed object compares equal to null
		public static bool operator ==(Object a, Object b)
		{
			bool anull = ReferenceEquals(a, null) || a.destroyed;
			bool bnull = ReferenceEquals(b, null) || b.destroyed;
			if(anull || bnull)
			{
				return anull && bnull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Equals compares references only, so through Equals a destroyed object does not equal
		/// null. Unity's Equals follows the same null rule as ==.
		/// </summary>
		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		/// <summary>
		/// Only a GameObject can be cloned here, and passing a Component throws an
		/// InvalidCastException. Unity instead clones that component's whole object and returns the
		/// matching component of the copy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = World.Clone((GameObject)original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			World.AwakeTree(clone);
			return clone;
		}

		/// <summary>
		/// Anything other than a GameObject is ignored, so destroying a component leaves it in
		/// place. Unity removes that component from its object.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if(go != null)
			{
				World.destroying.Add(go);
			}
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach(GameObject go in World.objects)
			{
				if(go.activeInHierarchy && !go.destroyed)
				{
					foreach(Component c in go.components)
					{
						if(type.IsInstanceOfType(c))
						{
							return c;
						}
					}
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		public int layer;
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool prefab;
		internal bool kept;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			World.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// No OnEnable or OnDisable is sent on either change here, unlike Unity, which sends them
		/// to the object's behaviours.
		/// </summary>
		public void SetActive(bool value)
		{
			if(activeSelf == value)
			{
				return;
			}
			activeSelf = value;
			if(value)
			{
				World.AwakeTree(this);
			}
			else
			{
				World.StopTree(this);
			}
		}

		public T GetComponent<T>() where T : class
		{
			foreach(Component c in components)
			{
				T t = c as T;
				if(t != null)
				{
					return t;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach(Component c in components.ToArray())
			{
				if(c is T)
				{
					found.Add(c as T);
				}
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)Add(new T());
		}

		// the type is found by name, as in Unity 4
		public Component AddComponent(string type)
		{
			Type t = typeof(GameObject).Assembly.GetType("UnityEngine." + type) ?? typeof(GameObject).Assembly.GetType(type);
			return Add((Component)Activator.CreateInstance(t));
		}

		internal Component Add(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if(!World.loading && !prefab && activeInHierarchy)
			{
				World.Awake(c);
			}
			return c;
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
	}

	public class Component : Object
	{
		[NonSerialized] public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
		public Rigidbody2D rigidbody2D { get { return gameObject.rigidbody2D; } }
		public Collider2D collider2D { get { return gameObject.collider2D; } }
		public Camera camera { get { return gameObject.GetComponent<Camera>(); } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return World.Run(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			return World.Run(this, (IEnumerator)m.Invoke(this, args), methodName);
		}

		// stops only the coroutines started by that name
		public void StopCoroutine(string methodName)
		{
			foreach(Coroutine c in World.coroutines)
			{
				if(c.owner == this && c.name == methodName)
				{
					c.done = true;
				}
			}
		}
	}

	public sealed class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal Transform parentnode;
		internal List<Transform> children = new List<Transform>();

		// a parent's rotation and scale are not applied
		public Vector3 position
		{
			get { return parentnode == null ? localPosition : parentnode.position + localPosition; }
			set { localPosition = parentnode == null ? value : value - parentnode.position; }
		}

		public Transform parent
		{
			get { return parentnode; }
			set
			{
				Vector3 keep = position;
				if(parentnode != null)
				{
					parentnode.children.Remove(this);
				}
				parentnode = value;
				if(value != null)
				{
					value.children.Add(this);
				}
				position = keep;
			}
		}
	}
}
