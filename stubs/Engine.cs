// Stand-in for the Unity engine's own running, which has no API of its own: the frame loop, coroutines
// and scene loading. The host (example/) and the tests start it with Launch and run it with Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Builds the scene of that name: the host does what a scene file would.</summary>
		public static Action<string> buildScene;
		/// <summary>What the game does that a player sees or hears: objects shown, sounds, addresses, settings, scenes.</summary>
		public static Action<string> report = line => { };
		/// <summary>Seconds that LoadLevelAsync takes.</summary>
		public static float loadTime;
		public static readonly List<GameObject> objects = new List<GameObject>();

		internal const float frameTime = 0.02f;
		internal static double time, realTime;
		static readonly List<Routine> routines = new List<Routine>();
		static string nextScene;
		static double loadAt;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public double due;
		}

		/// <summary>A new start of the app: the clock at 0, nothing stored, and the first scene.</summary>
		public static void Launch(string scene)
		{
			time = realTime = 0;
			Time.timeScale = 1;
			PlayerPrefs.prefs.Clear();
			Load(scene);
		}

		/// <summary>One frame, as Unity runs it, on active objects only.</summary>
		public static void Frame()
		{
			foreach (MonoBehaviour b in Live())
				if (!b.started && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			if (Time.timeScale > 0)
				Send("FixedUpdate");
			Send("Update");
			List<MonoBehaviour> live = Live();
			foreach (Routine routine in routines.ToArray())
				if (time >= routine.due - 1e-6 && live.Contains(routine.owner))
				{
					routines.Remove(routine);
					Run(routine.owner, routine.steps);
				}
			Send("LateUpdate");
			time += frameTime * Time.timeScale;
			realTime += frameTime;
			if (nextScene != null && realTime >= loadAt - 1e-6)
				Load(nextScene);
		}

		static List<MonoBehaviour> Live()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
		}

		static void Send(string method)
		{
			foreach (MonoBehaviour b in Live())
				if (b.started && b.gameObject.activeInHierarchy)
					Call(b, method, null);
		}

		/// <summary>Runs a coroutine up to its next yield, and has it go on when that is due (WaitForSeconds in game time).</summary>
		internal static void Run(MonoBehaviour owner, IEnumerator steps)
		{
			if (steps.MoveNext())
			{
				WaitForSeconds wait = steps.Current as WaitForSeconds;
				routines.Add(new Routine { owner = owner, steps = steps, due = time + (wait == null ? 0 : wait.seconds) });
			}
		}

		internal static object Call(object target, string method, object arg)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
		}

		/// <summary>A scene load takes effect at the end of the frame in which it is due (in real time).</summary>
		internal static void LoadAfter(string scene, float seconds)
		{
			nextScene = scene;
			loadAt = realTime + seconds;
		}

		static void Load(string scene)
		{
			objects.Clear();
			routines.Clear();
			nextScene = null;
			Application.loadedLevelName = scene;
			report("scene loaded: " + scene);
			buildScene(scene);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public void StartCoroutine(string methodName) { Engine.Run(this, (IEnumerator)Engine.Call(this, methodName, null)); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Run(this, Repeat(methodName, time, repeatRate)); }

		IEnumerator Repeat(string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			while (true)
			{
				Engine.Call(this, methodName, null);
				yield return new WaitForSeconds(repeatRate);
			}
		}
	}
}
