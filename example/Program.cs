// The host's part: loads the first scene and runs the frames of the engine stand-in, 1/30 s each,
// paced to the clock (unpaced with --fast). Typed commands come in on standard input, one a line;
// the screen comes out as text.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Steps the game at a fixed 1/30 s a frame. In paced mode frames run in real time while no command
/// waits; with --fast they run only as commands ask. The screen is printed after click, type, press
/// and screen.
/// </summary>
public static class Program
{
	/// <summary>
	/// Every call to Engine.Frame advances the game by this much, and Frames turns seconds into a
	/// count of these steps.
	/// </summary>
	const float Step = 1f / 30f;
	static bool gFast;
	/// <summary>
	/// The wall-clock time at which the next paced frame is due. It starts at launch and moves one
	/// Step ahead per frame.
	/// </summary>
	static DateTime gNext = DateTime.Now;

	public static void Main(string[] nArgs)
	{
		gFast = nArgs.Contains("--fast");
		int lEditor = Array.IndexOf(nArgs, "--editor");
		int lServer = Array.IndexOf(nArgs, "--server");
		// The file name is taken from the argument after --editor, so that flag must not come
		// last. The editor tools then run alone, and no scene or input loop is started.
		if (lEditor >= 0) { Editor(nArgs[lEditor + 1]); return; }
		MUSScript.pServer = lServer >= 0 ? nArgs[lServer + 1] : "127.0.0.1:5055";
		Engine.Platform = nArgs.Contains("--android") ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		// Lines the engine sends to the host are printed to standard output.
		Engine.HostLine += Console.WriteLine;
		Assets.Register();
		Application.LoadLevel(Assets.FirstScene);

		// Standard input is read on its own thread and queued here, so the main loop can keep
		// running frames while no command is waiting.
		BlockingCollection<string> lLines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string l;
			while ((l = Console.In.ReadLine()) != null) lLines.Add(l);
			// Marking the queue complete at end of input is what lets the main loop finish.
			lLines.CompleteAdding();
		}) { IsBackground = true }.Start();

		// Two frames run before any command is read, so the first scene has stepped once a command
		// arrives.
		Run(2);
		while (true)
		{
			string lLine;
			// With --fast, TryTake with -1 blocks until a line comes or input ends, so no frames
			// pass between commands. Paced, it returns at once, and an empty queue runs one more
			// frame.
			if (gFast ? !lLines.TryTake(out lLine, -1) : !lLines.TryTake(out lLine))
			{
				// IsCompleted is true only once adding has stopped and the queue is empty, so
				// queued commands still run after input ends.
				if (lLines.IsCompleted) break;
				Run(1);
				continue;
			}
			if (!Command(lLine.Trim())) break;
		}
	}

	static void Run(int nFrames)
	{
		for (int i = 0; i < nFrames; i++)
		{
			if (!gFast)
			{
				gNext = gNext.AddSeconds(Step);
				TimeSpan lWait = gNext - DateTime.Now;
				// If the frame is behind schedule, the due time is reset to now instead of being
				// caught up. For example, after a 50 ms stall the next frame is due 1/30 s from
				// now, not at once.
				if (lWait > TimeSpan.Zero) Thread.Sleep(lWait);
				else gNext = DateTime.Now;
			}
			Engine.Frame(Step);
		}
	}

	/// <summary>
	/// Rounds up, so a part of a frame counts as a whole one: 0.05 s is 1.5 frames and runs 2.
	/// </summary>
	static int Frames(string nSeconds) { return (int)Math.Ceiling(float.Parse(nSeconds) / Step); }

	static KeyCode Key(string nName)
	{
		KeyCode lKey;
		// Names are matched without regard to case. If a name fails, it is tried again with
		// "Arrow" added, so "left" gives LeftArrow. If both fail, the key is KeyCode's default
		// value.
		if (!Enum.TryParse(nName, true, out lKey)) Enum.TryParse(nName + "Arrow", true, out lKey);
		return lKey;
	}

	static bool Command(string nLine)
	{
		// Splits the line into the command word and the rest, which may hold spaces, as the text
		// for type does.
		string[] lWords = nLine.Split(' ', 2);
		string lRest = lWords.Length > 1 ? lWords[1] : string.Empty;
		switch (lWords[0])
		{
			case "click": Engine.Click(lRest); Run(3); Show(); break;
			case "type": foreach (char c in lRest) Engine.Type(c); Run(2); Show(); break;
			// The key is held for one frame and then released, so scripts see both the press and
			// the release before the screen is shown.
			case "press": Engine.Hold(Key(lRest)); Run(1); Engine.Release(Key(lRest)); Run(2); Show(); break;
			// Needs KEY and SECONDS; a missing part throws out of the loop. It shows no screen
			// afterwards.
			case "hold":
				string[] lHold = lRest.Split(' ');
				Engine.Hold(Key(lHold[0]));
				Run(Frames(lHold[1]));
				Engine.Release(Key(lHold[0]));
				break;
			case "touch":
				string[] lTouch = lRest.Split(' ');
				Engine.Touch(float.Parse(lTouch[0]), float.Parse(lTouch[1]));
				Run(Frames(lTouch[2]));
				// After the lift one more frame runs, so scripts see the touch end.
				Engine.Lift();
				Run(1);
				break;
			case "wait": Run(Frames(lRest)); break;
			case "screen": Show(); break;
			case "look": Look(); break;
			case "quit": return false;
			case "": break;
			default: Console.WriteLine("commands: click TEXT, type TEXT, press KEY, hold KEY SECONDS, touch X Y SECONDS, wait SECONDS, screen, look, quit"); break;
		}
		return true;
	}

	static void Show()
	{
		Console.WriteLine("--- screen ---");
		foreach (string l in Engine.Drawn) Console.WriteLine(l);
		Console.WriteLine("--------------");
	}

	// The stand-in for the 3D view: the scripted objects, nearest first, with the bearing from the
	// bird's heading (0 ahead, negative to the left).
	static void Look()
	{
		// With no bird loaded this is the default zero vector.
		Vector3 lBird = goodyScript.gPos;
		foreach (GameObject o in Engine.Objects.Where(o => o.active && o.components.Any(c => c is MonoBehaviour))
			.OrderBy(o => (o.transform.position - lBird).magnitude))
		{
			Vector3 d = o.transform.position - lBird;
			// Atan2(x, z) gives the angle from +z toward +x; subtracting the camera's yaw makes it
			// relative to the view.
			double lBearing = Math.Atan2(d.x, d.z) * Mathf.Rad2Deg - goodyScript.gCamRot.y;
			// Wraps the angle to -180..180. The +540 keeps the value positive, since C#'s % keeps
			// the sign: 270 gives (810 % 360) - 180 = -90.
			lBearing = ((lBearing % 360) + 540) % 360 - 180;
			string lScripts = string.Join(",", o.components.OfType<MonoBehaviour>().Select(c => c.GetType().Name));
			Console.WriteLine(o.name + " (" + lScripts + ") at " + o.transform.position + ", " + d.magnitude.ToString("0.0") + " away, bearing " + lBearing.ToString("0"));
		}
	}

	// The editor tools: land tiles from a heightmap (rows of numbers 0 to 255), and a fence panel.
	static void Editor(string nFile)
	{
		// Blank lines are dropped, and values may be split by spaces, tabs or commas. The map's
		// width comes from the first row.
		string[][] lRows = File.ReadAllLines(nFile).Where(l => l.Trim() != string.Empty)
			.Select(l => l.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
		Texture2D lMap = new Texture2D(lRows[0].Length, lRows.Length);
		for (int y = 0; y < lRows.Length; y++)
			for (int x = 0; x < lRows[y].Length; x++) { float v = int.Parse(lRows[y][x]) / 255f; lMap.SetPixel(x, y, new Color(v, v, v)); }
		// Registration comes before Resources.Load, which needs the prefab to be registered.
		Assets.Register();

		GameObject lLand = new GameObject("Land");
		BuildLandScript lBuild = lLand.AddComponent<BuildLandScript>();
		lBuild.pBitPrefab = (GameObject)Resources.Load("Prefabs/LandBitPrefab");
		lBuild.pLandTexture = lMap;
		lBuild.pSegs = new Vector2(2, 2);
		lBuild.pUnit = 16;
		lBuild.pHeight = 20;
		lBuild.Build = true;
		// The builder is reached only through this message, so its fields and the Build flag must
		// be set before it is sent.
		lLand.SendMessage("OnDrawGizmosSelected");
		foreach (GameObject lBit in lBuild.pLandBits) Report("tile at " + lBit.transform.position, lBit);

		GameObject lPost = new GameObject("Post1"), lNext = new GameObject("Post2");
		lNext.transform.position = new Vector3(4, 0, 0);
		FenceScript lFence = lPost.AddComponent<FenceScript>();
		// The panel runs from Post1 to the post 4 units along x, which is its pNextRung.
		lFence.pNextRung = lNext.AddComponent<FenceScript>();
		lFence.pHeight = 1.5f;
		lFence.pDoIt = true;
		lPost.SendMessage("OnDrawGizmosSelected");
		Report("fence panel", lPost);
	}

	static void Report(string nWhat, GameObject nObj)
	{
		// The object needs a MeshFilter. An empty vertex list makes Min throw.
		Mesh m = nObj.GetComponent<MeshFilter>().mesh;
		Console.WriteLine(nWhat + ": " + m.vertices.Length + " vertices, heights " + m.vertices.Min(v => v.y).ToString("0.0") + " to "
			+ m.vertices.Max(v => v.y).ToString("0.0") + ", " + m.triangles.Length / 3 + " triangles");
	}
}
