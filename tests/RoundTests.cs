/*
 * Drives the round frame by frame and checks what the player sees: the HUD clock and ammo, the
 * opening spawns, the bonus for clearing a wave, game over, restart, the music and cursor toggles,
 * the controls help and the portal panel. Each test assumes the round's starting state and reads
 * its results from the HUD text, the message line, the on-screen button list and page messages.
 */
using UnityEngine;
using System.Linq;
using Xunit;

public class RoundTests : Play {

	[Fact]
	public void HudCountsDownOnceASecondAndShowsAmmo () {
		// By now 130 frames have run, about 297.83 s are left, and the clock shows only whole
		// seconds.
		Host.Frames(110);
		Assert.Equal("Time:297\nScore:0\nBest:0\nships:18\nLaser:100\nRocket:10\n\n", Hud);
		// The text trails the clock: 53 frames later less than 297 s are left but it still reads
		// 297, and the refresh on the next frame shows 296.
		Host.Frames(53);
		Assert.StartsWith("Time:297", Hud);
		Host.Frame();
		Assert.StartsWith("Time:296", Hud);
	}

	[Fact]
	public void TimeBonusNeverGoesBelowZero () {
		// Backdating the start by 400 s takes the elapsed time past the 300 s round, so only the
		// clamp keeps the bonus from going negative; 61 frames allow one HUD refresh.
		SetField(game, "timeStart", Time.time - 400f);
		Host.Frames(61);
		Assert.Equal(0f, game.timeBonus);
		Assert.StartsWith("Time:0\n", Hud);
	}

	[Fact]
	public void RoundSpawnsShipsPickupsAndEnemies () {
		Assert.Equal(18, Named("SphereShip(Clone)").Length);
		Assert.Equal(10, Named("CubePickup(Clone)").Length);
		Assert.Equal(19, Named("SphereEnemy(Clone)").Length);
	}

	[Fact]
	public void ClearingTheShipsAddsTheWholeSecondsLeftAndSubmitsTheScore () {
		Host.Frames(110);
		GameObject[] ships = GameObject.FindGameObjectsWithTag("Ship");
		// Setting health below zero kills every ship on its next update, which clears the wave.
		foreach (GameObject ship in ships) ship.GetComponent<ScriptShip>().health = -1;
		// 130 frames in, 297.83 s of the 300 are left, and only the 297 whole seconds count.
		string page = Page(1);
		// Each whole second left is worth 50 points: 297 * 50 = 14850.
		Assert.Equal(297 * 50, game.bestScore);
		Assert.Contains("page: kongregate.stats.submit score " + (297 * 50), page);
		// The kill count reads 0 after the clear, not 18.
		Assert.Equal(0, game.shipsKilled);
		Host.Frames(60);
		// Destroyed objects compare equal to null through Unity's overloaded equality, so this
		// shows the old ships are gone and 18 new ones stand in their place.
		Assert.All(ships, ship => Assert.True(ship == null));
		Assert.Equal(18, GameObject.FindGameObjectsWithTag("Ship").Length);
		Assert.Contains("Best:" + (297 * 50), Hud);
	}

	[Fact]
	public void FewerThanTenBlocksIsGameOver () {
		// Keeping 9 blocks leaves one fewer than the ten the round needs.
		foreach (GameObject block in GameObject.FindGameObjectsWithTag("Block").Skip(9)) Object.Destroy(block);
		Host.Frames(122);
		Assert.True(game.gameOver);
		Assert.Equal("GAME OVER", Message);
		Assert.EndsWith("GAME OVER", Hud);
	}

	[Fact]
	public void RestartReloadsTheLevelAndKeepsTheKeptObjectsSingle () {
		GameObject oldBlock = GameObject.FindGameObjectsWithTag("Block")[0];
		// The score is set first so that its reset to 0 after the reload can be seen.
		game.score = 120;
		Host.Click("Restart(Tab to toggle cursor)");
		Host.Frames(25);
		Assert.True(oldBlock == null);
		// Each object kept across the reload must appear once, not beside a copy from the new
		// scene.
		foreach (string kept in new[] { "GameManager", "PlayerCube", "MainCamera", "GUITextScore", "GUITextMessage", "DirectionalLight1", "AimKill", "SphereGrapple", "PlaneFX", "KongregateAPI" })
			Assert.Single(Named(kept));
		Assert.Same(game, Get<GameManager>("GameManager"));
		Assert.Equal(0, game.score);
		Assert.Equal(80, GameObject.FindGameObjectsWithTag("Block").Length);
		Assert.Equal(18, GameObject.FindGameObjectsWithTag("Ship").Length);
		Assert.Equal(10, Named("CubePickup(Clone)").Length);
	}

	[Fact]
	public void MusicButtonTogglesTheMusicVolume () {
		// The music is the third AudioSource among the player's children, so this index depends on
		// their order.
		AudioSource music = player.GetComponentsInChildren<AudioSource>()[2];
		Host.Click("Music On");
		Host.Frames(2);
		Assert.Equal(0f, music.volume);
		Assert.Contains("[Music Off]", Host.screen);
		Host.Click("Music Off");
		Host.Frames(2);
		Assert.Equal(1f, music.volume);
		Assert.Contains("[Music On]", Host.screen);
	}

	[Fact]
	public void TabTogglesTheCursorLock () {
		Assert.True(Screen.lockCursor);
		Host.Frame(KeyCode.Tab);
		Host.Frames(5);
		Assert.False(Screen.lockCursor);
		Host.Frame(KeyCode.Tab);
		Host.Frame();
		Assert.True(Screen.lockCursor);
	}

	[Fact]
	public void ControlHelpShowsOnTheFirstRoundUntilE () {
		Assert.StartsWith("Controls\nPress and hold 'E'", Message);
		Host.Frame(KeyCode.E);
		Assert.Equal(string.Empty, Message);
	}

	[Fact]
	public void PortalPanelConnectsAndSubmitsTheTestStatistic () {
		Assert.Contains("Not Connected", Host.screen);
		// The load message is split on '|' into user id, user name and token, as the panel lines
		// below show.
		GameObject.Find("KongregateAPI").SendMessage("OnKongregateAPILoaded", "7|tester|abc");
		// The counter reads 0 after the minus, and the two pluses take it to 2, which is submitted
		// under the typed name.
		Host.Click("-");
		Host.Frame();
		Assert.Equal(new[] { "Connected!", "UserID: 7", "UserName: tester", "gameAuthToken: abc", "<stat>", "[-]", "0", "[+]" },
			Host.screen.Skip(2).Take(8));
		Host.Click("+");
		Host.Frame();
		Host.Click("+");
		Host.Type("kills");
		Host.Frame();
		Host.Click("Sumbit Statistic");
		Assert.Contains("page: kongregate.stats.submit kills 2", Page(1));
	}
}
