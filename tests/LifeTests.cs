/*
 * Tests eating, pooing, being caught, nest building and the egg, chick and fledgling cycle, each
 * in its own single-player Play. Things are placed with Play.Put, which sets both the transform
 * and the script's private pPos so the script keeps the new spot. The test then runs frames or
 * waits seconds and reads the screen text, goodyScript's statics and the Find lookups on each
 * script. The Nest helper builds a finished nest first for the tests that need eggs.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class LifeTests
{
	/// <summary>
	/// Half a unit ahead of the origin, where Play.Start leaves the bird, so a thing put here is
	/// reached within two frames.
	/// </summary>
	static readonly Vector3 Near = new Vector3(0, 0, 0.5f);

	[Fact]
	public void FoodIsEatenOnlyAsTheDietAllowsAndTheArrowPointsToIt()
	{
		using (Play p = new Play())
		{
			p.Start("Pigeon", "hillscape");
			Assert.Contains("<TreatArrow", p.Screen);
			// A pigeon ignores meat, so the meat stays put and the score stays 0. Vegetables are
			// eaten: score 20, poo 30, the food moves elsewhere and the peck animation plays.
			Play.Put(FoodMeatScript.gThis, Near);
			p.Frames(2);
			Assert.Equal(Near, FoodMeatScript.gThis.transform.position);
			Assert.Contains("Score: 0", p.Screen);

			Play.Put(FoodVegScript.gThis, Near);
			p.Frames(2);
			Assert.Contains("Score: 20", p.Screen);
			Assert.Contains("Poo: 30", p.Screen);
			Assert.Contains("You got some ", p.Screen);
			Assert.NotEqual(Near, FoodVegScript.gThis.transform.position);
			Assert.Equal("peck", ((Animation)goodyScript.gThis.GetComponent("Animation")).playing);
		}
	}

	[Fact]
	public void PooCostsOneAndScoresOnAWalkingPerson()
	{
		using (Play p = new Play())
		{
			p.Start("Seagull", "cityscape");
			// Space on the ground drops nothing. Once the bird is 4 units up it drops a poo for
			// one point of poo, and a person placed 3 units below is hit within 10 frames: score
			// 20, one sound and the stunned animation.
			p.Press(KeyCode.Space);
			Assert.Empty(Play.Find<PooScript>());
			p.Fly(4);
			folkScript lFolk = Play.Find<folkScript>()[0];
			lFolk.gameObject.active = true;
			Play.Put(lFolk, goodyScript.gPos + new Vector3(0, -3, 0));
			p.Press(KeyCode.Space);
			Assert.Contains("Poo: 19", p.Screen);
			p.Frames(10);
			Assert.Contains("Score: 20", p.Screen);
			Assert.Contains("Good shot!", p.Screen);
			Assert.Equal(1, ((AudioSource)lFolk.GetComponent("AudioSource")).plays);
			Assert.Equal("stunned", ((Animation)lFolk.GetComponent("Animation")).playing);

			// Taking 19 empties the store from 19 to 0, so Space now only shows the out-of-poo
			// message. UpdatePoo returns −1 when asked to go below zero, and adding 80 returns 50
			// rather than 79 or 80, so the store is capped at 50.
			goodyScript.UpdatePoo(-19);
			p.Press(KeyCode.Space);
			Assert.Contains("You're out of poo, find some food", p.Screen);
			Assert.Equal(-1, goodyScript.UpdatePoo(-1));
			Assert.Equal(50, goodyScript.UpdatePoo(80));
		}
	}

	[Fact]
	public void PeopleCatchTheBirdThenWalkOnAndAreStunnedByHits()
	{
		using (Play p = new Play())
		{
			p.Start("Robin", "cityscape");
			folkScript lFolk = Play.Find<folkScript>()[0];
			lFolk.gameObject.active = true;
			// A person placed just above and ahead of the bird catches it once (lives 3 to 2). Two
			// more seconds cost no further life, and the person has walked more than a unit away
			// by then.
			Play.Put(lFolk, new Vector3(0, 1, 0.5f));
			p.Frames(2);
			Assert.Contains("You got caught by a ", p.Screen);
			Assert.Contains("Lives: 2", p.Screen);
			p.Frames(60);
			Assert.Contains("Lives: 2", p.Screen);
			Assert.True((lFolk.transform.position - new Vector3(0, 1, 0.5f)).magnitude > 1);

			// Hurt stuns the person: it stands still for 3 s and is moving again by 5 s.
			lFolk.Hurt();
			Vector3 lStunned = lFolk.transform.position;
			p.Wait(3);
			Assert.Equal(lStunned, lFolk.transform.position);
			p.Wait(2);
			Assert.NotEqual(lStunned, lFolk.transform.position);
		}
	}

	[Fact]
	public void TwigBuildsANestThatLosesTwigsOverTime()
	{
		using (Play p = new Play())
		{
			p.Start("Crow", "cityscape");
			// Picking up the twig sets gHaveTwig. Space then builds a nest under the bird's own ID
			// and uses the twig.
			Play.Put(twigScript.gThis, Near);
			p.Frames(2);
			Assert.True(goodyScript.gHaveTwig);
			Assert.Contains("Carrying a twig", p.Screen);
			p.Press(KeyCode.Space);
			p.Frames(1);
			NestScript lNest = NestScript.FindNest(GameScript.gID);
			Assert.NotNull(lNest);
			Assert.False(goodyScript.gHaveTwig);
			Assert.Contains("Twigs added!", p.Screen);
			// Setting gHaveTwig again before each frame adds another twig while the bird stands at
			// its nest; three more complete it, with bit 4 shown and bit 5 still hidden.
			for (int i = 0; i < 3; i++)
			{
				goodyScript.gHaveTwig = true;
				p.Frames(1);
			}
			Assert.True(lNest.IsReady());
			Assert.Contains("Nest complete!", p.Screen);
			Assert.True(lNest.gNestBits[4].active);
			Assert.False(lNest.gNestBits[5].active);

			// Just over 120 s unbuilds the nest by one step, hiding bit 4. Three more 120 s spans
			// leave it standing and a fourth breaks it, consistent with one twig lost every 120 s.
			p.Wait(121);
			Assert.False(lNest.IsReady());
			Assert.False(lNest.gNestBits[4].active);
			p.Wait(120 * 3);
			Assert.NotNull(NestScript.FindNest(GameScript.gID));
			p.Wait(120);
			Assert.Null(NestScript.FindNest(GameScript.gID));
			Assert.Contains("Your nest is broken!", p.Screen);
		}
	}

	// A complete nest of the bird's own, built where it stands.
	static NestScript Nest(Play p)
	{
		// Sets gHaveTwig directly rather than picking a twig up, so the nest is built wherever the
		// bird stands.
		goodyScript.gHaveTwig = true;
		p.Press(KeyCode.Space);
		NestScript lNest = NestScript.FindNest(GameScript.gID);
		for (int i = 0; i < 4; i++)
		{
			goodyScript.gHaveTwig = true;
			p.Frames(1);
		}
		Assert.True(lNest.IsReady());
		return lNest;
	}

	[Fact]
	public void AWarmedEggHatchesAndAChickFedInTimeFledges()
	{
		using (Play p = new Play())
		{
			p.Start("Robin", "cityscape");
			Nest(p);
			// Space at a finished nest lays an egg for 10 poo (20 to 10), and the egg starts warm.
			// It has cooled after 30 s and has hatched 152 s later, bringing the score to 60.
			p.Press(KeyCode.Space);
			Assert.Contains("Poo: 10", p.Screen);
			Assert.Contains("You laid an egg in your nest", p.Screen);
			Assert.Contains("Your Egg is warm now", p.Screen);
			p.Wait(30);
			Assert.Contains("Your Egg is cooling down", p.Screen);
			p.Wait(152);
			Assert.Null(EggScript.Find(GameScript.gID));
			ChickScript lChick = ChickScript.Find(GameScript.gID);
			Assert.NotNull(lChick);
			Assert.Contains("Score: 60", p.Screen);

			// Each round adds 10 poo, so Space always has something to feed the chick with, then
			// waits 30 s. After six feedings the chick has grown up, the score is 90 and a
			// fledgling exists.
			for (int i = 0; i < 6; i++)
			{
				goodyScript.UpdatePoo(10);
				p.Press(KeyCode.Space);
				Assert.Contains("Your Chick is fed now", p.Screen);
				if (i == 5) goodyScript.gPos = new Vector3(10, 0, 0);
				p.Wait(30);
			}
			Assert.Null(ChickScript.Find(GameScript.gID));
			Assert.Contains("Your Chick has grown up!", p.Screen);
			Assert.Contains("Score: 90", p.Screen);
			FledglingScript lFledge = FledglingScript.Find(GameScript.gID);
			Assert.NotNull(lFledge);

			Assert.Contains("Lives: 3", p.Screen);
			// With the bird back near the nest, 11 s later the fledgling is gone and the bird has
			// gained a life (3 to 4).
			goodyScript.gPos = new Vector3(0, 0, 0.5f);
			p.Wait(11);
			Assert.Null(FledglingScript.Find(GameScript.gID));
			Assert.Contains("Lives: 4", p.Screen);
		}
	}

	[Fact]
	public void EggsAndChicksLeftAloneDie()
	{
		using (Play p = new Play())
		{
			p.Start("Starling", "cityscape");
			Nest(p);
			p.Press(KeyCode.Space);
			// Moving 20 units away leaves the egg alone; after 61 s it breaks, leaving one
			// timed-destroy object.
			goodyScript.gPos = new Vector3(20, 0, 0);
			p.Wait(61);
			Assert.Null(EggScript.Find(GameScript.gID));
			Assert.Contains("Your Egg is broken", p.Screen);
			Assert.Single(Play.Find<TimedDestroyScript>());

			// Builds a chick from the same Hashtable form that network events use, with positions
			// as strings; left alone for 31 s, it is gone.
			Hashtable lData = new Hashtable { { "chickid", GameScript.gID }, { "species", "Starling" }, { "age", 0 }, { "px", "0" }, { "py", "0" }, { "pz", "0" } };
			ChickScript.NewChick(lData);
			p.Wait(31);
			Assert.Null(ChickScript.Find(GameScript.gID));
			Assert.Contains("Your chick is gone", p.Screen);
		}
	}

	[Fact]
	public void AnEggLaidAwayFromTheNestFallsAndCanHitPeople()
	{
		using (Play p = new Play())
		{
			p.Start("Eagle", "hillscape");
			Nest(p);
			// The bird is 30 units from its nest and 6 up, with a person 5 below. Laying here
			// drops a falling egg, which hits the person within 20 frames: score 40, and the egg
			// is removed.
			goodyScript.gPos = new Vector3(30, 0, 0);
			p.Fly(6);
			folkScript lFolk = Play.Find<folkScript>()[0];
			lFolk.gameObject.active = true;
			Play.Put(lFolk, goodyScript.gPos + new Vector3(0, -5, 0));
			p.Press(KeyCode.Space);
			Assert.Contains("Your egg is falling!", p.Screen);
			p.Frames(20);
			Assert.Contains("Egged with Style!", p.Screen);
			Assert.Contains("Score: 40", p.Screen);
			Assert.Null(EggScript.Find(GameScript.gID));
		}
	}
}
