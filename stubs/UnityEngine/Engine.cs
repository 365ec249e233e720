// Stand-in for the Unity engine's player loop and clock: runs one frame at a time on the calling thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class InvokeCall
		{
			public MonoBehaviour owner;
			public string methodName;
			public float time;
			public int frame;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<InvokeCall> invokes = new List<InvokeCall>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static string levelToLoad;
		internal static bool quit;
		// Raised with the level's name once a level has loaded, for the start to build what the level's scene holds.
		public static event Action<string> levelLoaded;
		// The start's data of the game's missing prefabs: for a component of a placeholder, what its prefab holds beyond blanks, by a
		// field's name (the class that the field's object carries, an array's length, a value) or by a child part's name (its class).
		public static Func<Component, IEnumerable<KeyValuePair<string, object>>> prefabData;
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		// One frame: pending Starts, Update, due coroutines and invokes, LateUpdate, end-of-frame destroys and level load.
		public static void RunFrame()
		{
			Time.Advance();
			for (bool more = true; more;)
			{
				more = false;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (mb.started)
						continue;
					mb.started = more = true;
					Call(mb, "Start", null);
				}
			}
			SendToStarted("Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy))
					c.done = true;
				if (!c.done && c.Ready())
					c.Step();
			}
			coroutines.RemoveAll(c => c.done);
			foreach (InvokeCall i in invokes.ToArray())
			{
				if (i.time > Time.time || i.frame == Time.frameCount || !invokes.Remove(i) || i.owner.destroyed)
					continue;
				if (!Call(i.owner, i.methodName, null))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.methodName + " couldn't be called.");
			}
			SendToStarted("LateUpdate");
			foreach (var d in destroyQueue.ToArray())
			{
				if (d.Value > Time.time)
					continue;
				destroyQueue.Remove(d);
				Object.DestroyImmediate(d.Key);
			}
			if (levelToLoad != null)
			{
				Application.loadedLevelName = levelToLoad;
				levelToLoad = null;
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.keepOnLoad)
						go.DestroyNow();
				levelLoaded?.Invoke(Application.loadedLevelName);
			}
			if (quit)
			{
				PlayerPrefs.Save();
				Environment.Exit(0);
			}
		}

		// Update or LateUpdate: to each started behaviour that still runs when its turn comes.
		static void SendToStarted(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && !mb.destroyed && mb.enabled_ && mb.gameObject.activeInHierarchy)
					Call(mb, message, null);
		}

		static MonoBehaviour[] Behaviours()
		{
			return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(mb => mb.enabled_ && mb.awoken && !mb.destroyed).ToArray();
		}

		// The game leaves the screen, as on a phone: OnApplicationPause(true) to every behaviour of the active objects.
		public static void Pause()
		{
			foreach (MonoBehaviour mb in Behaviours())
				Call(mb, "OnApplicationPause", true);
		}

		// A restart of the program: every object goes at once, no call is pending, PlayerPrefs are read again from their file.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null)
					go.DestroyNow();
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			levelToLoad = null;
			Application.loadedLevelName = "";
			Application.platform = RuntimePlatform.LinuxPlayer;
			Time.timeScale = 1;
			Time.captureFramerate = 0;
			Resources.cache.Clear();
			PlayerPrefs.values = null;
		}

		// Stands for an asset file that isn't here: Resources.Load of the path gives this object, kept out of the scene, until Reset.
		public static void AddAsset(string path, GameObject asset)
		{
			objects.Remove(asset);
			asset.isAsset = true;
			Resources.cache[(path, typeof(GameObject))] = asset;
		}

		public static string playerPrefsPath
		{
			get { return PlayerPrefs.path; }
			set
			{
				PlayerPrefs.path = value;
				PlayerPrefs.values = null;
			}
		}

		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null);
		}

		// The methods of that name declared nearest to the runtime type (public or not), as the engine finds its messages.
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				found = new MethodInfo[0];
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && found.Length == 0; t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
				methods[(type, name)] = found;
			}
			MethodInfo none = found.FirstOrDefault(m => m.GetParameters().Length == 0);
			MethodInfo one = found.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			return value != null ? one ?? none : none ?? one;
		}

		// Calls a message by name; an exception is logged and the caller goes on. A returned IEnumerator runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value);
			if (m == null)
				return false;
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator routine)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}
	}

	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrame;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		// As in the engine, a capture frame rate makes each frame last 1/captureFramerate of game time, however long it really takes.
		public static int captureFramerate { get; set; }

		internal static void Advance()
		{
			double now = clock.Elapsed.TotalSeconds;
			unscaledDeltaTime = captureFramerate > 0 ? 1f / captureFramerate : (float)Math.Min(now - lastFrame, maximumDeltaTime);
			lastFrame = now;
			deltaTime = unscaledDeltaTime * timeScale;
			time += deltaTime;
			frameCount++;
		}
	}
}
