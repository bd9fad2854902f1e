// Stand-in for the Unity engine, which can't be had here: the members that the game (src/), the host
// (example/) and the tests call, doing plain work. Its frame loop and scene loading are in Engine.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 up { get { return new Vector2(0, 1); } }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		/// <summary>The unsigned angle between the two, in degrees.</summary>
		public static float Angle(Vector2 from, Vector2 to)
		{
			float lengths = Distance(from, new Vector2()) * Distance(to, new Vector2());
			return lengths == 0 ? 0 : (float)Math.Acos(Mathf.Clamp((from.x * to.x + from.y * to.y) / lengths, -1, 1)) * Mathf.Rad2Deg;
		}

		public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
	}

	/// <summary>Kept as its Euler angles in degrees.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
		public static bool Approximately(float a, float b) { return Math.Abs(a - b) < 1e-6f; }
	}

	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active != value)
				Engine.report((value ? "shown: " : "hidden: ") + name);
			active = value;
		}

		public T GetComponent<T>() where T : Component { return (T)components.Find(c => c is T); }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		/// <summary>Calls the method on every component of this object that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
				Engine.Call(component, methodName, value);
		}

		/// <summary>The first active object of that name; "a/b" is a "b" whose parent is an "a".</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			return Engine.objects.Find(o => o.activeInHierarchy && o.IsAt(path, path.Length - 1));
		}

		bool IsAt(string[] path, int i)
		{
			return name == path[i] && (i == 0 || transform.parent != null && transform.parent.gameObject.IsAt(path, i - 1));
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>Positions follow the parent's position; a rotation is the object's own.</summary>
	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion rotation;

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		/// <summary>The world's up turned by the rotation (about z, then x, then y, as Unity turns).</summary>
		public Vector3 up
		{
			get
			{
				Vector3 e = rotation.eulerAngles * (1 / Mathf.Rad2Deg);
				double sx = Math.Sin(e.x), cx = Math.Cos(e.x), sy = Math.Sin(e.y), cy = Math.Cos(e.y), sz = Math.Sin(e.z), cz = Math.Cos(e.z);
				return new Vector3((float)(cz * sx * sy - sz * cy), (float)(cz * cx), (float)(sz * sy + cz * sx * cy));
			}
		}
	}

	public class Rigidbody : Component
	{
		public float mass;
		public Vector3 centerOfMass;
		public bool isKinematic;
	}

	public class Collider : Component { }

	/// <summary>Plain values: nothing simulates the wheel, and the host sets rpm.</summary>
	public class WheelCollider : Collider
	{
		public float radius, suspensionDistance, steerAngle, motorTorque, brakeTorque, rpm;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public static class Physics
	{
		/// <summary>The whole world is flat ground at y = 0; direction is a unit vector, as transform.up is.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			float distance = origin.y / -direction.y;
			hitInfo = new RaycastHit { point = origin + direction * distance };
			return distance >= 0 && distance <= maxDistance;
		}
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		public bool isPlaying { get { return playing && enabled; } }

		/// <summary>A disabled source doesn't play.</summary>
		public void Play()
		{
			if (!enabled)
				return;
			playing = true;
			Engine.report("sound started: " + gameObject.name);
		}

		public void Pause() { Halt("paused"); }
		public void Stop() { Halt("stopped"); }

		void Halt(string how)
		{
			if (playing)
				Engine.report("sound " + how + ": " + gameObject.name);
			playing = false;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Camera : Behaviour
	{
		/// <summary>World x and y are taken as screen pixels.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}

	public class Texture { }

	public class Texture2D : Texture
	{
		/// <summary>A blank placeholder: the game has no art here.</summary>
		public Texture2D(int width, int height) { }
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.frameTime * timeScale; } }
	}

	public static class Input
	{
		/// <summary>Set by the host: the device's tilt.</summary>
		public static Vector3 acceleration;
	}

	/// <summary>Kept in memory, so each launch of the host starts with none.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key) { object value; return prefs.TryGetValue(key, out value) && value is int ? (int)value : 0; }
		public static string GetString(string key) { object value; return prefs.TryGetValue(key, out value) && value is string ? (string)value : ""; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		static void Set(string key, object value)
		{
			object old;
			if (!prefs.TryGetValue(key, out old) || !old.Equals(value))
				Engine.report("pref " + key + " = " + value);
			prefs[key] = value;
		}
	}

	public static class Application
	{
		public static string loadedLevelName;

		public static void LoadLevel(string name) { Engine.LoadAfter(name, 0); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.LoadAfter(name, Engine.loadTime);
			return new AsyncOperation();
		}

		/// <summary>Only reports the address: there is no browser or store here.</summary>
		public static void OpenURL(string url) { Engine.report("opened " + url); }
	}

	public class AsyncOperation { }

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
