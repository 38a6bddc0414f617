/*
 * Plays levels through the Play harness and checks world behaviour, the game-over flow, chat
 * filtering and the editor mesh builders. Each using block starts a fresh Play session, and tests
 * drive it by placing objects or setting goodyScript.gPos. They then advance time with Frames or
 * Wait and assert on the Screen text, the Host log and scene objects. PlayerPrefs and the static
 * state of GameScript and ProfanityScript are touched directly, so later assertions depend on the
 * steps before them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	[Fact]
	public void BinsCarsSeaTreesAndSnowDoTheirPart()
	{
		using (Play p = new Play())
		{
			p.Start("Pigeon", "cityscape");
			BinScript lBin = BinScript.gBins[0];
			// Puts goodyScript.gPos half a unit below and behind the first bin so it overlaps it
			// within two frames.
			goodyScript.gPos = lBin.transform.position + new Vector3(0, -0.5f, 0.5f);
			p.Frames(2);
			Assert.Matches("(in|from) a bin", p.Screen);
			Assert.Equal(5, Play.Find<TrashScript>().Count);
			Assert.Equal(1, lBin.pAudio.plays);
			// Waiting three seconds and checking the play count again shows that a single visit
			// sounds the bin once.
			p.Wait(3);
			Assert.Equal(1, lBin.pAudio.plays);

			goodyScript.gPos = new Vector3(0, 0, 0);
			CarScript lCar = Play.Find<CarScript>()[0];
			// The car sits at x = -3 and is turned 90 degrees about y so it faces +x, toward gPos
			// at the origin.
			Play.Put(lCar, new Vector3(-3, 0.5f, 0));
			lCar.transform.rotation = Quaternion.Euler(0, 90, 0);
			p.Wait(4);
			// The crash message may reach the Host log or the Screen, so both are searched.
			Assert.Contains("You got hit by a car", string.Join("\n", p.Host.Concat(new[] { p.Screen })));
		}
		using (Play p = new Play())
		{
			p.Start("Robin", "islands");
			p.Frames(5);
			// The Robin gets wet on the islands level, while the Seagull block below still shows
			// three lives there.
			Assert.Contains("You (a Robin) can't swim", p.Screen);
			Assert.True(goodyScript.gWet);
		}
		using (Play p = new Play())
		{
			p.Start("Seagull", "islands");
			p.Frames(5);
			Assert.Contains("Lives: 3", p.Screen);
		}
		using (Play p = new Play())
		{
			p.Start("Crow", "hillscape");
			// A far corner of the hills, so the first tree stays rendered while the sixth is
			// culled.
			goodyScript.gPos = new Vector3(-50, 0, 30);
			p.Frames(2);
			MeshRenderer[] lTrees = Play.Find<TreeScript>().Select(t => (MeshRenderer)t.GetComponent("MeshRenderer")).ToArray();
			Assert.True(lTrees[0].enabled);
			Assert.False(lTrees[5].enabled);
		}
		using (Play p = new Play())
		{
			p.Start("Crow", "snowscape");
			p.Frames(5);
			Assert.Equal(20, Engine.Objects.Count(o => o.name == "SnowFlake"));
			// Every flake must lie within 21 units of goodyScript.gPos.
			Assert.All(Engine.Objects.Where(o => o.name == "SnowFlake"), f => Assert.True((f.transform.position - goodyScript.gPos).magnitude < 21));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void LosingAllLivesEndsTheGameAndTheScoreIsSubmitted()
	{
		using (Play p = new Play())
		{
			p.Start("Crow", "cityscape");
			GameScript.UpdateScore(120);
			// Each of the three hurts is followed by a 3.1 second wait before the next one.
			for (int i = 0; i < 3; i++)
			{
				goodyScript.Hurt("got hit by a test");
				p.Wait(3.1f);
			}
			Assert.Contains("level: GameOver", p.Host);
			Assert.Contains("Oh dear, your bird flew away!", p.Screen);
			Assert.Contains("120 points", p.Screen);
			p.Click("Submit");
			p.Type("Flyer 9");
			p.Click("Go");
			int lScore = p.Host.IndexOf("web site: score recorded: flylikeabird3 Flyer 9 120");
			int lHall = p.Host.IndexOf("open url: http://www.melvatro.com/gameheroes.php?game=flylikeabird3");
			// Both log lines must exist, and the recorded score must come before the hall-of-fame
			// page opens.
			Assert.InRange(lScore, 0, lHall - 1);
			Assert.Equal("Flyer 9", PlayerPrefs.GetString("FlyLikeABirdName"));
			p.Click("Re-play");
			Assert.Contains("level: Titles", p.Host);
			Assert.Contains("[Single-player]", p.Screen);
		}
	}

	[Fact]
	public void TabOpensAChatLineAndReturnSendsItCleaned()
	{
		using (Play p = new Play())
		{
			p.Start("Crow", "cityscape");
			GameScript.SetName("Jo");
			p.Press(KeyCode.Tab);
			p.Type("what a bloody day");
			Assert.Contains("text: what a bloody day_", p.Screen);
			p.Press(KeyCode.Return);
			// The name is shown lower-cased and the filtered word is starred.
			Assert.Contains("jo: what a ****** day", p.Screen);
			Assert.Contains("text: _", p.Screen);
			p.Press(KeyCode.Tab);
			Assert.DoesNotContain("text:", p.Screen);
		}
	}

	[Fact]
	public void TheProfanityListComesFromTheWebSite()
	{
		using (Play p = new Play())
		{
			// Matching ignores case and works word by word: "DAMN" is starred, "d*mn" is not, and
			// output is lower-cased.
			Assert.Equal("you d*mn ****", ProfanityScript.CleanRudeness("You d*mn DAMN"));
			Assert.Equal("a **** and a crap", ProfanityScript.CleanRudeness("a crap and a crap"));
			p.Click("Multi-player", "Robin");
			p.Type("bloody1");
			Assert.Contains("text: bloody1_", p.Screen);
			p.Click("Log in");
			p.Click("Stop");
			Assert.Equal("******1", PlayerPrefs.GetString("FlyLikeABirdName"));
		}
	}

	[Fact]
	public void EditorToolsBuildLandTilesAndAFencePanel()
	{
		using (Play p = new Play())
		{
			Texture2D lMap = new Texture2D(4, 4);
			// The red channel rises with x: 0, 1/3, 2/3, 1.
			for (int x = 0; x < 4; x++) for (int y = 0; y < 4; y++) lMap.SetPixel(x, y, new Color(x / 3f, 0, 0));
			GameObject lLand = new GameObject("Land");
			BuildLandScript lBuild = lLand.AddComponent<BuildLandScript>();
			lBuild.pBitPrefab = (GameObject)Resources.Load("Prefabs/LandBitPrefab");
			lBuild.pLandTexture = lMap;
			lBuild.pSegs = new Vector2(2, 2);
			lBuild.pUnit = 10;
			lBuild.pHeight = 30;
			lBuild.Build = true;
			lLand.SendMessage("OnDrawGizmosSelected");
			Assert.False(lBuild.Build);
			// With pSegs 2 by 2 there are four tiles, each a 3 by 3 vertex grid (9 vertices, 8
			// triangles, 24 indices).
			Assert.Equal(4, lBuild.pLandBits.Length);
			Mesh lTile = lBuild.pLandBits[1].GetComponent<MeshFilter>().mesh;
			Assert.Equal(9, lTile.vertices.Length);
			Assert.Equal(24, lTile.triangles.Length);
			Mesh lFirst = lBuild.pLandBits[0].GetComponent<MeshFilter>().mesh;
			Assert.Equal(0, lFirst.vertices.Min(v => v.y), 3);
			// Tile 0 samples red up to 2/3, so heights reach 2/3 × 30 = 20, and tile 1 reaches red
			// 1, giving 30.
			Assert.Equal(20, lFirst.vertices.Max(v => v.y), 3);
			Assert.Equal(30, lTile.vertices.Max(v => v.y), 3);
			Assert.Null(lBuild.pLandBits[1].GetComponent("LandScript"));

			GameObject lPost = new GameObject("Post"), lNext = new GameObject("Next");
			lNext.transform.position = new Vector3(3, 0, 0);
			FenceScript lFence = lPost.AddComponent<FenceScript>();
			lFence.pNextRung = lNext.AddComponent<FenceScript>();
			lFence.pHeight = 2;
			lFence.pDoIt = true;
			lPost.SendMessage("OnDrawGizmosSelected");
			Mesh lPanel = lPost.GetComponent<MeshFilter>().mesh;
			Assert.Equal(8, lPanel.vertices.Length);
			// Vertex 3 is the next post's position (3, 0, 0) raised by pHeight 2.
			Assert.Equal(new Vector3(3, 2, 0), lPanel.vertices[3]);
			Assert.Same(lPanel, lPost.GetComponent<MeshCollider>().sharedMesh);
		}
	}
}
