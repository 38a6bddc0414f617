/*
 * Drives a bird through key and touch input using Play and checks the results against
 * goodyScript's static position and camera fields and against the drawn screen text. Each test
 * starts single-player with Play.Start, which leaves the bird at the origin with every person
 * deactivated. It then holds a key, touches the screen or waits for a number of seconds, each of
 * which Play turns into ceil(seconds × 30) frames of 1/30 s. The asserts give ranges rather than
 * exact values wherever the result depends on flight speeds.
 */
using UnityEngine;
using Xunit;

public class FlightTests
{
	[Fact]
	public void ArrowKeysSteerClimbGlideLandAndWalk()
	{
		using (Play p = new Play())
		{
			p.Start("Crow", "cityscape");
			Vector3 lStart = goodyScript.gPos;
			// Ten idle frames must leave the bird exactly where Start put it, so no drift or
			// gravity acts on a bird standing on the ground.
			p.Frames(10);
			Assert.Equal(lStart, goodyScript.gPos);

			// One second of the down arrow is 30 frames; it has to lift the bird above 3.5 and
			// also carry it forward past z 5, so climbing moves the bird ahead as well as up.
			p.Hold(KeyCode.DownArrow, 1);
			Assert.True(goodyScript.gPos.y > 3.5f);
			Assert.True(goodyScript.gPos.z > 5);
			float lHigh = goodyScript.gPos.y;
			// Turning with the right arrow for a second moves the bird sideways and costs height.
			// It also leaves the camera yaw at roughly a quarter turn, between 80 and 100.
			p.Hold(KeyCode.RightArrow, 1);
			Assert.True(goodyScript.gPos.x > 1);
			Assert.True(goodyScript.gPos.y < lHigh);
			Assert.InRange(goodyScript.gCamRot.y, 80, 100);

			// After five seconds with no key held, the bird glides back to y 0 with its lives
			// unchanged, so a slow descent counts as a landing rather than a crash.
			p.Wait(5);
			Assert.Equal(0, goodyScript.gPos.y);
			Assert.Contains("Lives: 3", p.Screen);
			Vector3 lLanded = goodyScript.gPos;
			// On the ground the up arrow walks instead of diving: height stays 0 and one second
			// covers 1.5 to 2.5 units.
			p.Hold(KeyCode.UpArrow, 1);
			Assert.Equal(0, goodyScript.gPos.y);
			Assert.InRange((goodyScript.gPos - lLanded).magnitude, 1.5f, 2.5f);
		}
	}

	[Fact]
	public void OnAndroidTheDialSteersATapPoosAndTheChatButtonOpensTheLine()
	{
		using (Play p = new Play(RuntimePlatform.Android))
		{
			p.Start("Crow", "cityscape");
			Assert.Contains("<dial>", p.Screen);
			// The dial's centre is 110 px in from the bottom-right corner; a touch there does nothing.
			float lX = Screen.width - 110;
			p.Touch(lX, 110, 0.5f);
			Assert.Equal(new Vector3(0, 0, 0), goodyScript.gPos);
			// A finger 50 px below the dial's centre acts like the down arrow and climbs.
			p.Touch(lX, 60, 1);
			Assert.True(goodyScript.gPos.y > 3.5f);
			// A finger 76 px right of the centre turns the bird like the right arrow, within the
			// same camera yaw range as the keyboard test.
			p.Touch(lX + 76, 110, 1);
			Assert.True(goodyScript.gPos.x > 1);
			Assert.InRange(goodyScript.gCamRot.y, 80, 100);
			Assert.Contains("Poo: 20", p.Screen);
			// A short tap away from the dial drops one poo, taking the count from 20 to 19.
			p.Touch(100, 400, 0.1f);
			Assert.Contains("Poo: 19", p.Screen);
			p.Click("Chat");
			// "text: _" is the open chat line with its cursor.
			Assert.Contains("text: _", p.Screen);
		}
	}

	[Fact]
	public void DivingIntoTheGroundHurts()
	{
		using (Play p = new Play())
		{
			p.Start("Crow", "cityscape");
			// The bird climbs 8 units, and the up arrow held for 3 s then dives it into the
			// ground. The crash costs a life (3 to 2) and leaves 10 feathers in the scene.
			p.Fly(8);
			p.Hold(KeyCode.UpArrow, 3);
			Assert.Contains("You banged into the Ground", p.Screen);
			Assert.Contains("Lives: 2", p.Screen);
			Assert.Equal(10, Play.Find<featherScript>().Count);
		}
	}

	[Fact]
	public void TheWorldWrapsAroundTheBird()
	{
		using (Play p = new Play())
		{
			p.Start("Crow", "cityscape");
			// The results fit a 160-unit wrap on x and z: 100 − 160 = −60, −90 + 160 = 70 and −85
			// + 160 = 75, while z 10 is already inside and stays as it is.
			Assert.Equal(new Vector3(-60, 0, 10), GameScript.RepeatPos(new Vector3(100, 0, 10)));
			Assert.Equal(new Vector3(70, 0, 75), GameScript.RepeatPos(new Vector3(-90, 0, -85)));
			Assert.True(GameScript.IsRisky(new Vector3(75, 0, 0)));
			Assert.False(GameScript.IsRisky(new Vector3(70, 0, 70)));
			// The bird jumps to z 150, and two frames are enough for every building to be placed
			// within 80 of it (70 to 230) and for the sky to sit exactly on the bird.
			goodyScript.gPos = new Vector3(0, 0, 150);
			p.Frames(2);
			foreach (BuildingScript b in Play.Find<BuildingScript>())
			{
				Assert.InRange(b.transform.position.z, 70, 230);
			}
			Assert.Equal(goodyScript.gPos, Play.Find<SkyScript>()[0].transform.position);
		}
	}
}
