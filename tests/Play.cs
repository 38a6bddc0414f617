using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the host does: the first scene, then frames of 1/30 s, clicks, keys and typing.
public class Play : IDisposable
{
	public List<string> Host = new List<string>();

	public Play(RuntimePlatform nPlatform = RuntimePlatform.LinuxPlayer)
	{
		Engine.Reset();
		Engine.PrefsPath = Path.GetTempFileName();
		Engine.Platform = nPlatform;
		Engine.HostLine += Host.Add;
		UnityEngine.Random.gSource = new System.Random(7);
		GameScript.SetName(string.Empty);
		Assets.Register();
		Application.LoadLevel(Assets.FirstScene);
		Frames(3);
	}

	public void Dispose()
	{
		Engine.HostLine -= Host.Add;
		File.Delete(Engine.PrefsPath);
	}

	public void Frames(int nCount) { for (int i = 0; i < nCount; i++) Engine.Frame(1f / 30f); }
	public void Wait(float nSeconds) { Frames((int)Math.Ceiling(nSeconds * 30)); }
	public string Screen { get { return string.Join("\n", Engine.Drawn); } }
	public void Click(params string[] nTexts) { foreach (string t in nTexts) { Engine.Click(t); Frames(3); } }
	public void Type(string nText) { foreach (char c in nText) Engine.Type(c); Frames(2); }
	public void Press(KeyCode nKey) { Engine.Hold(nKey); Frames(1); Engine.Release(nKey); Frames(1); }
	public void Hold(KeyCode nKey, float nSeconds) { Engine.Hold(nKey); Wait(nSeconds); Engine.Release(nKey); }
	// A finger held at a screen point (pixels, y up from the bottom), then lifted.
	public void Touch(float nX, float nY, float nSeconds) { Engine.Touch(nX, nY); Wait(nSeconds); Engine.Lift(); Frames(1); }

	// Single-player: a species and a landscape, then the bird standing still on the ground.
	public void Start(string nSpecies, string nLand)
	{
		Click("Single-player", nSpecies, nLand);
		Frames(2);
		Assert.Equal("Play", GameScript.gState);
		foreach (folkScript f in Find<folkScript>()) f.gameObject.active = false;
		goodyScript.gPos = new Vector3(0, 0, 0);
		Frames(1);
	}

	// Lifts the bird into the air, still.
	public void Fly(float nHeight)
	{
		Hold(KeyCode.DownArrow, nHeight / goodyScript.gThis.pClimbSpeed);
	}

	public static List<T> Find<T>() where T : Component
	{
		return Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
	}

	public static T Put<T>(T nThing, Vector3 nAt) where T : Component
	{
		nThing.transform.position = nAt;
		typeof(T).GetField("pPos", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)?.SetValue(nThing, nAt);
		return nThing;
	}
}
