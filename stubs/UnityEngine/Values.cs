// Stand-in for Unity 4's value types and static services: vectors, colours, the camera, time,
// screen, pointer input, random numbers, PlayerPrefs (kept in a key=value file), scene loading,
// and the plain holders (animation, audio, sprites, text). Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector2(x / m, y / m) : zero; } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1 / m) : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black { get { return new Color(0, 0, 0, 1); } }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { LayerMask mask = new LayerMask(); mask.value = value; return mask; }
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;

		public static float Lerp(float a, float b, float t)
		{
			t = t < 0 ? 0 : t > 1 ? 1 : t;
			return a + (b - a) * t;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			World.Log(message.ToString());
		}
	}

	public static class Random
	{
		/// <summary>
		/// The sequence starts from seed 0, or from the seed World.Reset gives, so every run draws
		/// the same numbers. Unity seeds its generator differently on each launch.
		/// </summary>
		static System.Random rng = new System.Random(0);

		internal static void Seed(int seed) { rng = new System.Random(seed); }

		// the upper bound is excluded
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// The maximum is never returned, since NextDouble stays below 1, whereas Unity's float
		/// Range includes it.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Time
	{
		public static float deltaTime;
		public static int frameCount;
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool held, down;

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
	}

	public static class Application
	{
		public static string loadedLevelName;

		// the scene changes at the end of the frame
		public static void LoadLevel(string name)
		{
			World.pendingload = name;
		}
	}

	// saved values, in a key=value file when a path is set, else in memory
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		public static string path
		{
			get { return file; }
			set
			{
				file = value;
				values.Clear();
				if(file != null && File.Exists(file))
				{
					foreach(string line in File.ReadAllLines(file))
					{
						int eq = line.IndexOf('=');
						if(eq > 0)
						{
							values[line.Substring(0, eq)] = line.Substring(eq + 1);
						}
					}
				}
			}
		}

		public static IEnumerable<KeyValuePair<string, string>> All { get { return values; } }

		static void Set(string key, string value)
		{
			values[key] = value;
			// Every change is written to the file at once. Unity keeps changes in memory until the
			// game quits or PlayerPrefs.Save is called.
			Save();
		}

		static void Save()
		{
			if(file != null)
			{
				List<string> lines = new List<string>();
				foreach(KeyValuePair<string, string> pair in values)
				{
					lines.Add(pair.Key + "=" + pair.Value);
				}
				File.WriteAllLines(file, lines);
			}
		}

		static string Get(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key)
		{
			int value;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		public static float GetFloat(string key)
		{
			float value;
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		public static string GetString(string key) { return Get(key) ?? ""; }
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;

		// the scene's first active camera
		public static Camera main
		{
			get
			{
				// Neither the tag nor enabled is checked, so any camera on an active object
				// counts. Unity returns the first enabled camera tagged MainCamera.
				foreach(GameObject go in World.objects)
				{
					Camera c = go.GetComponent<Camera>();
					if(c != null && go.activeInHierarchy)
					{
						return c;
					}
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
			                   c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(p), new Vector3(0, 0, 1));
		}
	}

	// remembers the clip last played
	public sealed class Animation : Behaviour
	{
		public string lastplayed;

		/// <summary>
		/// Play always reports success, even for a clip that does not exist, whereas Unity returns
		/// false when the clip cannot be played.
		/// </summary>
		public bool Play() { lastplayed = "default"; return true; }
		public bool Play(string name) { lastplayed = name; return true; }
		public void CrossFade(string name, float fadeLength) { lastplayed = name; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;

		/// <summary>
		/// isPlaying stays true until Stop, since no clip ever runs out. In Unity it turns false
		/// when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class TextAsset : Object
	{
		public string text;

		public TextAsset(string text) { this.text = text; }
	}

	public sealed class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public sealed class TextMesh : Component
	{
		public string text;
	}

	// the sign-in stand-in: the local player is signed in; each report is printed and answered true
	public static class Social
	{
		public sealed class LocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				Debug.Log("Game Center: signed in");
				callback(true);
			}
		}

		public static readonly LocalUser localUser = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Game Center: score " + score + " to " + board);
			callback(true);
		}

		public static void ReportProgress(string achievement, double progress, Action<bool> callback)
		{
			Debug.Log("Game Center: " + achievement + " " + progress.ToString("F1", CultureInfo.InvariantCulture) + "%");
			callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
		}
	}
}
