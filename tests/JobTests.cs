/*
 * Drives the game through the host's text commands and checks the visible results, one test per
 * job. Run splits a script on ';', hands each piece in order to Host.Run, and returns Host.Show's
 * screen text. Assertions then read that text or the live objects reached through the static
 * managers. The assembly attribute below runs tests one at a time, because they share those
 * statics and the active scene.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, driven as the host drives the game: commands, frames, buttons and clicks.
/// </summary>
public class JobTests
{
	/// <summary>Runs host commands separated by ';' and returns the screen.</summary>
	public static string Run(string commands)
	{
		// Pieces go to Host.Run exactly as split, in script order, so later commands see the state
		// left by earlier ones.
		foreach (string command in commands.Split(';'))
			Host.Run(command);
		return Host.Show();
	}

	/// <summary>
	/// Instance is read again on every use, so after a level reload this returns the new manager
	/// rather than the one a test stored earlier.
	/// </summary>
	static CGameManager Game { get { return CGameManager.Instance; } }

	[Fact]
	public void MatchStartReadsTheRoomAndSpawnsTheLocalPlayer()
	{
		// Game mode 2 is expected to show the "Super Box" explanation, and the room's duration
		// becomes MatchDuration.
		Run("room gamemode 2; room duration 120; start");
		Assert.Equal("Super Box", Game.modeExplainTitle.text);
		Assert.Equal(1, Game.ModeExplain.alpha);
		Assert.Equal(120, CGameManager.MatchDuration);
		Assert.Contains(CPlayerManager.myPlayer, CPlayerManager.playersList);
		Run("start offline");
		Assert.Equal("Loader", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void MasterPublishesTheBoxLayoutAndAClientAppliesIt()
	{
		Run("start");
		foreach (BoxRandomizer randomizer in BoxRandomizer.randomizers)
			Assert.True(randomizer.Options[(int)PhotonNetwork.room.customProperties["box" + randomizer.ID]].activeSelf);
		Assert.True(RuntimeMeshBatcherController.instance.initCombined);
		Assert.Contains("Boxes1: option 2", Run("room box1 2; start client"));
		// Changing the room value while the client is already running is picked up within the 3.1
		// seconds waited.
		Assert.Contains("Boxes1: option 1", Run("room box1 1; wait 3.1"));
	}

	[Fact]
	public void ClockWaitsAloneCountsDownAndRestartsTheLevel()
	{
		// Cleared first so the check near the end only passes if this test's restart loaded a
		// level.
		ReloadManager.lastLevelLoaded = null;
		Run("room duration 30; start; wait 1");
		CGameManager game = Game;
		Assert.False(game.timerUI.enabled);
		Assert.True(game.waitingForPlayersT.gameObject.activeSelf);
		Run("join Bob; wait 1");
		// After one second of a 30-second match the clock reads 0:29, or 0:28 if the count began
		// slightly earlier.
		Assert.Matches("^0:2[89]$", game.timerUI.text);
		Run("wait 30");
		Assert.StartsWith("Time's up! Restarting in ", game.timerUI.text);
		Assert.Equal(1, game.StatsPanel.alpha);
		Assert.Equal("Game over!", game.modeExplainTitleInStats.text);
		Assert.Contains(game.modeExplainDescriptionInStats.text, File.ReadAllLines("BoxPuns.txt"));
		// The 16-second restart countdown runs out. The level reloads into a new manager, and both
		// players carry over.
		Run("wait 16");
		Assert.NotSame(game, Game);
		Assert.Equal("Factory", ReloadManager.lastLevelLoaded);
		Assert.Equal(2, CPlayerManager.playersList.Count);
	}

	[Fact]
	public void TabShowsTheScoreboardBestFirst()
	{
		string screen = Run("room gamemode 0; start; join Bob; set Bob Score 3; hold Tab; wait 0.1; release Tab");
		Assert.Equal(1, Game.StatsPanel.alpha);
		// Bob's score of 3 beats the local player's 0, so he is listed first.
		Assert.Contains("ScoreNames: Bob | me", screen);
		Assert.Contains("ScoreScores: 3 | 0", screen);
		Run("wait 0.1");
		Assert.Equal(0, Game.StatsPanel.alpha);
	}

	[Theory, InlineData(1), InlineData(2)]
	public void SelectTeamRefusesAFullTeamAndTakesTheOther(int full)
	{
		// full is 1 or 2, and 3 - full is the other team, so 1 gives 2 and 2 gives 1. Bob and Ann
		// both go onto team full.
		Run("room gamemode 4; start master 4; join Bob; set Bob Team " + full + "; join Ann; set Ann Team " + full);
		Assert.Equal(1, Game.PickTeamMenu.alpha);
		Assert.Contains("DialogTitle: Team full", Run("call SelectTeam " + full));
		// After a refusal the local player stays on team 0, with no team chosen.
		Assert.Equal(0, CPlayerManager.myPlayer.Team);
		Run("call SelectTeam " + (3 - full));
		Assert.Equal(3 - full, CPlayerManager.myPlayer.Team);
		Assert.Equal(0, Game.PickTeamMenu.alpha);
		Assert.Equal(1, Game.ModeExplain.alpha);
	}

	[Fact]
	public void NextRoundToggleComesAtTheEndOfATeamMatch()
	{
		Run("room gamemode 4; room duration 30; start; call SelectTeam 1; join Bob; wait 1");
		Assert.False(Game.pickNewTeamNextRoundToggle.gameObject.activeSelf);
		Run("wait 30");
		Assert.True(Game.pickNewTeamNextRoundToggle.gameObject.activeSelf);
		Game.pickNewTeamNextRoundToggle.isOn = true;
		Run("wait 0.1");
		Assert.True(CPlayerManager.myPlayer.pickTeamNextRound);
	}

	[Fact]
	public void MenuOpensAndClosesAndQuittingLeavesTheRoom()
	{
		Run("start; join Bob; press Esc; wait 0.1");
		Assert.True(Game.InGameMenu.interactable);
		Run("press Enter; wait 0.1");
		Assert.False(Game.InGameMenu.interactable);
		Assert.Contains("DialogTitle: Quit to menu", Run("call AreYouSureQuit"));
		Assert.Contains("scene: Loader", Run("call Yes"));
		Assert.Null(PhotonNetwork.room);
		Assert.Equal("", CChat.messages);
	}

	[Fact]
	public void QuitApplicationEndsTheProgram()
	{
		// The host runs in a child dotnet process fed through standard input, so the quit it
		// triggers ends that process rather than the test run.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Host).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
		using (Process host = Process.Start(start))
		{
			host.StandardInput.Write("start\ncall QuitApplication\nshow\n");
			// Closing input marks the end of the script, so ReadToEnd can finish once the child
			// exits.
			host.StandardInput.Close();
			string output = host.StandardOutput.ReadToEnd();
			host.WaitForExit();
			Assert.Contains("Application quit", output);
			// No screen is printed, so the "show" after the quit never ran.
			Assert.DoesNotContain("scene:", output);
		}
	}

	[Fact]
	public void ModeExplanationWaitsForAButton()
	{
		Run("room gamemode 0; start; wait 0.1");
		Assert.Equal(1, Game.ModeExplain.alpha);
		Run("press Jump; wait 0.1");
		Assert.Equal(0, Game.ModeExplain.alpha);
		Assert.False(Game.ModeExplain.interactable);
	}

	[Fact]
	public void SuperBoxFireIsGivenAfterTenSecondsWithoutScore()
	{
		// At 9.5 seconds nobody holds the fire. One more second passes the ten-second mark, and
		// exactly one player gets it without scoring.
		Run("room gamemode 2; start; join Bob; wait 9.5");
		Assert.False(CGameManager.isAnyPlayerOnFire);
		Run("wait 1");
		Assert.Single(CPlayerManager.playersList, p => p.IsOnFire);
		Assert.All(CPlayerManager.playersList, p => Assert.Equal(0, p.Score));
	}

	[Fact]
	public void KingZoneShowsWithTwoPlayersAndMovesEveryMinute()
	{
		Run("room gamemode 3; start; wait 0.1");
		Transform zone = Game.kingOfBoxSphere.transform;
		Assert.False(zone.gameObject.activeSelf);
		Run("join Bob; wait 0.1");
		Assert.True(zone.gameObject.activeSelf);
		Assert.Contains(KingOfBoxPossiblePoint.points, p => p.transform.position.Equals(zone.position));
		Run("wait 60.1");
		Assert.Equal(15, zone.localScale.x);
	}

	[Fact]
	public void MasterDropsABoxEveryFifteenSecondsUpToThirty()
	{
		// Boxes drop at 15-second intervals. At 14.9 seconds there are none, and at 15.1 there is
		// one. Another 465 seconds reaches 480.1, when 32 drops would be due, but the count stays
		// at 30.
		Run("room duration 1000; start; join Bob; wait 14.9");
		Assert.Empty(EnvFallingBox.dynBoxes);
		Run("wait 0.2");
		Assert.Single(EnvFallingBox.dynBoxes);
		Run("wait 465");
		Assert.Equal(30, EnvFallingBox.dynBoxes.Count);
		// As a client the game drops nothing, and the list starts empty after the restart.
		Run("start client; wait 15.1");
		Assert.Empty(EnvFallingBox.dynBoxes);
	}

	[Fact]
	public void BotsPlayWithALonePlayerUntilSomeoneJoins()
	{
		Run("start; wait 5.1");
		Assert.NotEmpty(BoxBot.bots);
		Game.BoxBotsKilled = 2;
		Game.DiedToBoxBots = 1;
		Assert.Contains("Killed: 2 Died: 1", Host.Show());
		Run("join Bob; wait 0.1");
		Assert.Empty(BoxBot.bots);
	}

	[Fact]
	public void MusicTurnsAngryOnActionAndToTheScoreboardAtTheEnd()
	{
		Run("room duration 20; start; join Bob");
		Assert.Equal("Calm", MixerManager.instance.currentSnapshot);
		// Console output is captured for one second of firing so that the music change can be
		// counted. It must be announced once, not once per frame.
		TextWriter console = Console.Out, music = new StringWriter();
		Console.SetOut(music);
		Run("set me IsFiring true; wait 1");
		Console.SetOut(console);
		Assert.Single(Regex.Matches(music.ToString(), "Music: Angry"));
		Assert.Equal("Angry", MixerManager.instance.currentSnapshot);
		// About ten seconds after firing the music returns to calm. Eleven more seconds passes the
		// 20-second match, and the scoreboard music plays.
		Run("wait 9.1");
		Assert.Equal("Calm", MixerManager.instance.currentSnapshot);
		Run("wait 11");
		Assert.Equal("Scoreboard", MixerManager.instance.currentSnapshot);
	}

	[Fact]
	public void JoinAndLeaveAreToldInTheChat()
	{
		Assert.Contains("Bob joined the game | Bob left the game", Run("start; join Bob; leave Bob"));
		Assert.Single(CPlayerManager.playersList);
	}

	[Fact]
	public void ChangedMasterValuesAreShown()
	{
		// A changed master value stays hidden until changedVariables is set.
		Run("start; set me MasterMaxHealth 250; wait 0.6");
		Assert.Equal("", Game.cheatingText.text);
		Assert.Contains("MaxHealth : 250 - MaxAmmo : 0", Run("set me changedVariables true; wait 0.6"));
	}

	[Fact]
	public void OnlyTheCurrentWeaponButtonIsInteractable()
	{
		Run("start; set me CurrentWeapon 1; wait 0.1");
		// CurrentWeapon counts from zero, so 1 is the second of the three buttons.
		Assert.Equal(new[] { false, true, false }, Game.weaponButtons.Select(b => b.interactable));
	}
}
