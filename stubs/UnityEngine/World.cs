// Stand-in for the Unity 4 engine's player loop: the one shared world of scene objects, the
// frame loop (starts, fixed steps with physics, updates, tweens, coroutines, end of frame),
// messages by reflection, coroutines, the pointer and scene loading. This is the stand-in's own
// entry for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal double wake;
		internal int frame;
	}

	public static class World
	{
		public const float FrameTime = 1f / 60f;
		public const float FixedTime = 0.02f;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Behaviour> starting = new List<Behaviour>();
		internal static List<GameObject> destroying = new List<GameObject>();
		internal static bool loading;
		internal static string pendingload;
		internal static double scaledtime, unscaledtime;
		static double fixedgathered;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		// the host's scene builder, called with the scene's name
		public static Action<string> SceneLoader;
		// script errors, logged and passed over as in Unity
		public static List<string> Errors = new List<string>();
		public static Action<string> Log = Console.WriteLine;

		public static IEnumerable<GameObject> Objects { get { return objects; } }

		// empties the world between tests or runs
		public static void Reset(int seed)
		{
			objects.Clear();
			coroutines.Clear();
			starting.Clear();
			destroying.Clear();
			Errors.Clear();
			Tweens.Clear();
			Physics2D.contacts.Clear();
			pendingload = null;
			loading = false;
			scaledtime = unscaledtime = fixedgathered = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.held = Input.down = false;
			Random.Seed(seed);
		}

		// a prefab is kept out of the scene: no messages, no physics
		public static GameObject Prefab(GameObject go)
		{
			go.prefab = true;
			objects.Remove(go);
			foreach(Transform child in go.transform.children.ToArray())
			{
				Prefab(child.gameObject);
			}
			return go;
		}

		public static void LoadScene(string name)
		{
			loading = true;
			Application.loadedLevelName = name;
			SceneLoader(name);
			loading = false;
			foreach(GameObject go in objects.ToArray())
			{
				if(go.transform.parent == null)
				{
					AwakeTree(go);
				}
			}
		}

		// runs whole frames for that much game time
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for(int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		public static void Press(float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.held = true;
			Input.down = true;
		}

		public static void Move(float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0);
		}

		public static void Release()
		{
			Input.held = false;
			Input.down = false;
		}

		public static void Frame()
		{
			Time.frameCount++;
			// Every frame lasts exactly FrameTime of unscaled time, whereas Unity measures the
			// real time since the last frame.
			Time.deltaTime = FrameTime * Time.timeScale;
			scaledtime += Time.deltaTime;
			unscaledtime += FrameTime;

			foreach(Behaviour b in starting.ToArray())
			{
				if(b.destroyed || b.gameObject.destroyed)
				{
					starting.Remove(b);
				}
				else if(b.enabled && b.gameObject.activeInHierarchy)
				{
					starting.Remove(b);
					b.started = true;
					Send(b, "Start", null);
				}
			}

			fixedgathered += Time.deltaTime;
			while(fixedgathered >= FixedTime - 1e-6)
			{
				fixedgathered -= FixedTime;
				SendAll("FixedUpdate");
				Physics2D.Step(FixedTime);
			}

			SendAll("Update");

			Tweens.Advance(Time.deltaTime, FrameTime);

			foreach(Coroutine c in coroutines.ToArray())
			{
				// Only WaitForSeconds delays a coroutine. Any other yielded value, including a
				// Coroutine returned by StartCoroutine, resumes it on the next frame, whereas
				// Unity waits for a yielded coroutine to finish.
				if(!c.done && c.frame != Time.frameCount && (c.wake < 0 || scaledtime >= c.wake - 1e-6))
				{
					Step(c);
				}
			}
			coroutines.RemoveAll(c => c.done);

			Input.down = false;
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach(GameObject go in destroying.ToArray())
			{
				DestroyTree(go);
			}
			destroying.Clear();

			if(pendingload != null)
			{
				string name = pendingload;
				pendingload = null;
				foreach(GameObject go in objects.ToArray())
				{
					if(go.transform.parent == null && !go.kept)
					{
						DestroyTree(go);
					}
				}
				Physics2D.contacts.Clear();
				LoadScene(name);
			}
		}

		static void DestroyTree(GameObject go)
		{
			// No OnDisable or OnDestroy is sent to the destroyed behaviours, unlike Unity, which
			// calls them.
			go.destroyed = true;
			objects.Remove(go);
			foreach(Component c in go.components)
			{
				c.destroyed = true;
			}
			StopTree(go);
			foreach(Transform child in go.transform.children)
			{
				DestroyTree(child.gameObject);
			}
		}

		internal static GameObject Clone(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject root = CloneTree(original, null, map);
			root.name = original.name + "(Clone)";
			foreach(KeyValuePair<object, object> pair in map)
			{
				if(pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			return root;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(original.name);
			go.layer = original.layer;
			go.activeSelf = original.activeSelf;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.rotation = original.transform.rotation;
			go.transform.localScale = original.transform.localScale;
			if(parent != null)
			{
				go.transform.parentnode = parent;
				parent.children.Add(go.transform);
			}
			map[original] = go;
			map[original.transform] = go.transform;
			foreach(Component c in original.components)
			{
				if(!(c is Transform))
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.gameObject = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			}
			foreach(Transform child in original.transform.children)
			{
				CloneTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		// fields that point into the original's hierarchy point to the clone's counterparts
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for(Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields are copied too unless they are marked NonSerialized. Unity's
					// Instantiate leaves private fields without SerializeField at their defaults.
					if((f.Attributes & FieldAttributes.NotSerialized) != 0)
					{
						continue;
					}
					object value = f.GetValue(from);
					object mapped;
					if(value is Object && map.TryGetValue(value, out mapped))
					{
						value = mapped;
					}
					else if(value is Object[])
					{
						Array items = (Array)((Array)value).Clone();
						for(int i = 0; i < items.Length; i++)
						{
							object item = items.GetValue(i);
							if(item != null && map.TryGetValue(item, out mapped))
							{
								items.SetValue(mapped, i);
							}
						}
						value = items;
					}
					// Lists, and arrays of elements that are not Objects, are assigned as the same
					// object, so the original and the clone share them. Unity's Instantiate gives
					// the clone its own serialized copy.
					f.SetValue(to, value);
				}
			}
		}

		// first activation runs Awake; Start waits for the next frame
		internal static void AwakeTree(GameObject go)
		{
			if(loading || go.prefab || !go.activeInHierarchy)
			{
				return;
			}
			foreach(Component c in go.components.ToArray())
			{
				Awake(c);
			}
			foreach(Transform child in go.transform.children.ToArray())
			{
				AwakeTree(child.gameObject);
			}
		}

		internal static void Awake(Component c)
		{
			Behaviour b = c as Behaviour;
			if(b != null && !b.awoken)
			{
				b.awoken = true;
				starting.Add(b);
				Send(b, "Awake", null);
			}
		}

		// deactivation stops the coroutines of the object and its children
		internal static void StopTree(GameObject go)
		{
			foreach(Coroutine c in coroutines)
			{
				if(c.owner.gameObject == go || c.owner.gameObject.destroyed)
				{
					c.done = true;
				}
			}
			foreach(Transform child in go.transform.children)
			{
				StopTree(child.gameObject);
			}
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.name = name;
			if(!owner.gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
				c.done = true;
				return c;
			}
			Step(c);
			if(!c.done)
			{
				coroutines.Add(c);
			}
			return c;
		}

		static void Step(Coroutine c)
		{
			c.frame = Time.frameCount;
			try
			{
				if(!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
			}
			catch(Exception e)
			{
				c.done = true;
				Error(e);
				return;
			}
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.wake = wait == null ? -1 : scaledtime + wait.seconds;
		}

		static void SendAll(string message)
		{
			foreach(GameObject go in objects.ToArray())
			{
				if(!go.destroyed && go.activeInHierarchy)
				{
					foreach(Component c in go.components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if(b != null && b.started && b.enabled)
						{
							Send(b, message, null);
						}
					}
				}
			}
		}

		// sends a message to each enabled behaviour of an active object
		internal static void Deliver(GameObject go, string message, object arg)
		{
			if(go.destroyed || !go.activeInHierarchy)
			{
				return;
			}
			foreach(Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if(b != null && b.enabled && b.awoken)
				{
					Send(b, message, new object[] { arg });
				}
			}
		}

		static void Send(Behaviour b, string message, object[] args)
		{
			Type type = b.GetType();
			MethodInfo m;
			if(!messages.TryGetValue((type, message), out m))
			{
				m = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[(type, message)] = m;
			}
			if(m == null)
			{
				return;
			}
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
			}
			catch(TargetInvocationException e)
			{
				Error(e.InnerException);
			}
		}

		static void Error(Exception e)
		{
			Errors.Add(e.ToString());
			Log(e.GetType().Name + ": " + e.Message);
		}
	}
}
