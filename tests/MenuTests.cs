/*
 * Walks the title menus by clicking button captions through Play, with three frames after each
 * click. Results are checked in the drawn screen text and in the Host lines, where the engine logs
 * level loads, settings, links and quitting. The tests cover the default platform, the Android
 * menu and starting a game.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TitleMenuLeadsToEachScreenAndBack()
	{
		using (Play p = new Play())
		{
			Assert.Contains("level: titles", p.Host);
			Assert.Contains("Welcome to Fly like a bird3", p.Screen);
			p.Click("Instructions");
			Assert.Contains("Space to poo/nest/egg", p.Screen);
			// Each caption is clicked in turn, so this goes back from Instructions, opens Options
			// and then Resolution.
			p.Click("Back", "Options", "Resolution");
			Assert.Contains("Not for Internet Explorer users.", p.Screen);
			p.Click("Back");
			Assert.Contains("[Quality]", p.Screen);
			// Picking 800x600 and Fastest reaches the host as a fullscreen resolution and quality
			// level 1.
			p.Click("Resolution", "800x600", "Quality", "Fastest");
			Assert.Contains("resolution: 800x600 fullscreen", p.Host);
			Assert.Contains("quality: 1", p.Host);
			p.Click("Back", "More games");
			Assert.Contains("open url: http://www.melvatro.com/", p.Host);
			Assert.Contains("[Single-player]", p.Screen);
		}
	}

	[Fact]
	public void AndroidHasQuitAndTheBackKey()
	{
		using (Play p = new Play(RuntimePlatform.Android))
		{
			Assert.Contains("[Quit]", p.Screen);
			Assert.DoesNotContain("[Options]", p.Screen);
			p.Click("Instructions");
			Assert.Contains("Use the dial to control your bird", p.Screen);
			// On Android the Escape key goes back one screen, and it does not quit from the title
			// menu; only the Quit button does.
			p.Press(KeyCode.Escape);
			p.Frames(2);
			Assert.Contains("[Quit]", p.Screen);
			Assert.DoesNotContain("quit", p.Host);
			p.Click("Quit");
			Assert.Contains("quit", p.Host);
		}
	}

	[Fact]
	public void ChoosingBirdAndWorldStartsTheGame()
	{
		using (Play p = new Play())
		{
			// Going Back after choosing Eagle and picking Eagle again shows that Back from the
			// landscape list returns to the bird choice and keeps the game going.
			p.Click("Single-player", "Eagle", "Back", "Eagle", "snowscape");
			p.Frames(2);
			Assert.Contains("level: snowscape", p.Host);
			Assert.Equal("Eagle", GameScript.gMySpecies);
			Assert.NotNull(goodyScript.gThis);
			// A fresh snowscape holds one of each food kind and one twig, and ten people. The
			// eagle's scale is 1.4, and no engine errors were logged while loading.
			Assert.Single(Play.Find<FoodScript>());
			Assert.Single(Play.Find<FoodVegScript>());
			Assert.Single(Play.Find<FoodMeatScript>());
			Assert.Single(Play.Find<twigScript>());
			Assert.Equal(10, Play.Find<folkScript>().Count);
			Assert.Equal(1.4f, goodyScript.gThis.transform.localScale.x, 3);
			Assert.Empty(Engine.Errors);
		}
	}
}
