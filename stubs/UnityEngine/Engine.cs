// Stand-in for the Unity engine (UnityEngine): the player loop that the host (example/) and the
// tests drive frame by frame, with scenes, resources, input, time and the host's effects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> gObjects = new List<GameObject>();
		internal static List<Object> gDoomed = new List<Object>();
		internal static List<IEnumerator> gRoutines = new List<IEnumerator>();
		internal static bool gMakingAssets, gLoading;
		static Dictionary<string, Action> gScenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, Func<Object>> gMakers = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, Object> gLoaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static string gNextLevel;
		internal static HashSet<KeyCode> gHeld = new HashSet<KeyCode>(), gWasHeld = new HashSet<KeyCode>();
		// The first finger, as the mouse calls see it: y counts up from the bottom of the screen.
		internal static bool gTouching, gWasTouching;
		internal static Vector3 gTouchAt;
		static Queue<Event> gEvents = new Queue<Event>();
		internal static List<string> gDrawing = new List<string>();
		internal static float gAngle;

		// Each line of a host effect (levels, logs, addresses, resolution, quality, quit, errors).
		public static event Action<string> HostLine;
		public static List<string> Drawn = new List<string>();
		public static List<string> Errors = new List<string>();
		public static string PrefsPath = "PlayerPrefs.prefs";
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static IEnumerable<GameObject> Objects { get { return gObjects.Where(o => !o.destroyed); } }

		internal static void Report(string nLine) { HostLine?.Invoke(nLine); }

		public static void Scene(string nName, Action nBuild) { gScenes[nName] = nBuild; }
		public static void Resource(string nPath, Func<Object> nMake) { gMakers[nPath] = nMake; }

		// Assets are built once, outside the scene, the first time they are asked for.
		internal static Object Load(string nPath)
		{
			if (!gLoaded.ContainsKey(nPath) && gMakers.ContainsKey(nPath))
			{
				gMakingAssets = true;
				try { gLoaded[nPath] = gMakers[nPath](); }
				finally { gMakingAssets = false; }
			}
			return gLoaded.TryGetValue(nPath, out Object lObj) ? lObj : null;
		}

		public static void Reset()
		{
			gObjects.Clear(); gDoomed.Clear(); gRoutines.Clear(); gLoaded.Clear(); gEvents.Clear();
			gHeld.Clear(); gWasHeld.Clear(); gTouching = gWasTouching = false; Drawn.Clear(); Errors.Clear(); gNextLevel = null;
		}

		public static void LoadLevel(string nName) { gNextLevel = nName; }

		static void DoLoad(string nName)
		{
			foreach (GameObject lObj in gObjects.ToList())
			{
				if (!lObj.keep && lObj.transform.parent == null) Object.DestroyImmediate(lObj);
			}
			if (!gScenes.ContainsKey(nName)) { Report("error: no level " + nName); return; }
			Report("level: " + nName);
			List<GameObject> lKept = gObjects.ToList();
			gLoading = true;
			try { gScenes[nName](); }
			finally { gLoading = false; }
			foreach (GameObject lObj in gObjects.Except(lKept).ToList()) Awaken(lObj);
		}

		internal static void Awaken(GameObject nObj)
		{
			foreach (Component lComp in nObj.components.ToList()) Call(lComp, "Awake");
		}

		internal static void Call(Component nComp, string nMethod)
		{
			for (System.Type t = nComp.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				MethodInfo lMethod = t.GetMethod(nMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
				if (lMethod == null) continue;
				try { lMethod.Invoke(nComp, null); }
				catch (TargetInvocationException e) { Fail(e.InnerException); }
				return;
			}
		}

		static void Fail(Exception e)
		{
			Errors.Add(e.ToString());
			Report("exception: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? string.Empty).Split('\n')[0].Trim());
		}

		static List<MonoBehaviour> Live()
		{
			return gObjects.Where(o => o.active && !o.destroyed).SelectMany(o => o.components)
				.OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed).ToList();
		}

		// One frame: Start, Update, coroutines, LateUpdate, a GUI pass for each input event and
		// one to draw, then the frame's destroys and level load.
		public static void Frame(float nDelta)
		{
			Time.deltaTime = nDelta;
			Time.time += nDelta;
			List<MonoBehaviour> lAll = Live();
			foreach (MonoBehaviour b in lAll.Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in lAll.Where(b => !b.destroyed)) Call(b, "Update");
			foreach (IEnumerator lRoutine in gRoutines.ToList())
			{
				WWW lWait = lRoutine.Current as WWW;
				if (lWait != null && !lWait.isDone) continue;
				try { if (!lRoutine.MoveNext()) gRoutines.Remove(lRoutine); }
				catch (Exception e) { gRoutines.Remove(lRoutine); Fail(e); }
			}
			foreach (MonoBehaviour b in Live().Where(b => b.started)) Call(b, "LateUpdate");
			gEvents.Enqueue(new Event { type = EventType.Repaint });
			while (gEvents.Count > 0)
			{
				Event.current = gEvents.Dequeue();
				gDrawing.Clear();
				foreach (MonoBehaviour b in Live().Where(b => b.started))
				{
					gAngle = 0;
					GUI.color = Color.white;
					Call(b, "OnGUI");
				}
			}
			Drawn = new List<string>(gDrawing);
			Event.current = new Event();
			foreach (Object lObj in gDoomed.ToList()) Object.DestroyImmediate(lObj);
			gDoomed.Clear();
			gWasHeld = new HashSet<KeyCode>(gHeld);
			gWasTouching = gTouching;
			if (gNextLevel != null) { string lLevel = gNextLevel; gNextLevel = null; DoLoad(lLevel); }
		}

		public static void Hold(KeyCode nKey) { gHeld.Add(nKey); }
		public static void Release(KeyCode nKey) { gHeld.Remove(nKey); }
		public static void Touch(float nX, float nY) { gTouchAt = new Vector3(nX, nY, 0); gTouching = true; }
		public static void Lift() { gTouching = false; }
		public static void Click(string nText) { gEvents.Enqueue(new Event { type = EventType.MouseUp, clicked = nText }); }
		public static void Type(char nChar) { gEvents.Enqueue(new Event { type = EventType.KeyDown, character = nChar }); }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	public enum KeyCode { None, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow }

	public static class Input
	{
		public static bool GetKey(KeyCode nKey) { return Engine.gHeld.Contains(nKey); }
		public static bool GetKeyDown(KeyCode nKey) { return Engine.gHeld.Contains(nKey) && !Engine.gWasHeld.Contains(nKey); }
		public static Vector3 mousePosition { get { return Engine.gTouchAt; } }
		public static bool GetMouseButton(int nButton) { return nButton == 0 && Engine.gTouching; }
		public static bool GetMouseButtonDown(int nButton) { return GetMouseButton(nButton) && !Engine.gWasTouching; }
	}

	public enum RuntimePlatform { LinuxPlayer, WindowsEditor, Android }

	public static class Application
	{
		public static bool runInBackground;
		public static string absoluteURL { get { return string.Empty; } }
		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static void LoadLevel(string nName) { Engine.LoadLevel(nName); }
		/// <summary>
		/// Only reports the address here, whereas Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string nUrl) { Engine.Report("open url: " + nUrl); }
		/// <summary>
		/// Only reports a line in this stub; Unity closes the player.
		/// </summary>
		public static void Quit() { Engine.Report("quit"); }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768, sleepTimeout = -1;
		public static void SetResolution(int nWidth, int nHeight, bool nFull)
		{
			width = nWidth;
			height = nHeight;
			Engine.Report("resolution: " + nWidth + "x" + nHeight + (nFull ? " fullscreen" : string.Empty));
		}
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Only reports the level; Unity switches the active quality settings.
		/// </summary>
		public static void SetQualityLevel(int nLevel, bool nExpensive) { Engine.Report("quality: " + nLevel); }
	}

	public static class Debug
	{
		public static void Log(object nText) { Engine.Report("log: " + nText); }
	}

	public static class Resources
	{
		public static Object Load(string nPath) { return Engine.Load(nPath); }
	}

	// Kept in a file of key=value lines, so that a saved nickname survives a restart.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> Read()
		{
			if (!File.Exists(Engine.PrefsPath)) return new Dictionary<string, string>();
			return File.ReadAllLines(Engine.PrefsPath).Where(l => l.Contains('='))
				.ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
		}
		public static bool HasKey(string nKey) { return Read().ContainsKey(nKey); }
		public static string GetString(string nKey) { return Read().TryGetValue(nKey, out string v) ? v : string.Empty; }
		/// <summary>
		/// Every call rewrites the file at once, and every read goes back to the file, whereas
		/// Unity keeps prefs in memory and writes them on PlayerPrefs.Save or on quit.
		/// </summary>
		public static void SetString(string nKey, string nValue)
		{
			Dictionary<string, string> lAll = Read();
			lAll[nKey] = nValue;
			File.WriteAllLines(Engine.PrefsPath, lAll.Select(p => p.Key + "=" + p.Value));
		}
	}
}
