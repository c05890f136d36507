/*
 * Tests the smaller rules the jobs rely on: timer text, interval edges, box options, spawn choice,
 * level choice, team ordering, fire transfer and player counts. Most tests set up a room through
 * JobTests.Run, then call one static directly and check its result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static JobTests;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
	[Fact]
	public void TimerTextAndIntervalEdge()
	{
		// Seconds are truncated, so 75.9 gives 75, shown as 1:15. Minutes are not capped at one
		// digit.
		Assert.Equal("0:00", Get.timerToString(0));
		Assert.Equal("1:15", Get.timerToString(75.9f));
		Assert.Equal("10:00", Get.timerToString(600));
		// Time.time is set here and restored at the end so that other tests keep the real clock.
		float now = Time.time;
		Time.time = 10;
		// At time 10, a gap equal to the 5-second interval counts as elapsed, and half a second
		// short does not.
		Assert.True(Get.IntervalElapsedSince(5, 5));
		Assert.False(Get.IntervalElapsedSince(5.5f, 5));
		Time.time = now;
	}

	[Fact]
	public void BoxOptionChangesOnlyOnceAndAnUnchangedClientKeepsItsMeshes()
	{
		Run("room box1 1; start client");
		// Setting the option already in force returns false, and only a real change returns true.
		Assert.False(BoxRandomizer.SetOptionByID(1, 1));
		Assert.True(BoxRandomizer.SetOptionByID(1, 2));
		Assert.False(BoxRandomizer.SetOptionByID(1, 2));
		// The room keeps option 2, which the client already shows, so no recombine sets the flag
		// again.
		RuntimeMeshBatcherController.instance.initCombined = false;
		Run("room box1 2; wait 3.1");
		Assert.False(RuntimeMeshBatcherController.instance.initCombined);
	}

	[Fact]
	public void IsolatedSpawnPointIsFarthestFromLivePlayers()
	{
		// Bob is dead, so his position at points[3] is ignored. The farthest point from the local
		// player at points[0] wins.
		Run("start; join Bob; set Bob state Dead");
		SpawnPoint[] points = SpawnPoint.points.ToArray();
		CPlayerManager.myPlayer.transform.position = points[0].transform.position;
		Host.Avatar("Bob").transform.position = points[3].transform.position;
		Assert.Same(points[3], SpawnPoint.GetIsolatedSpawnPoint());
	}

	[Fact]
	public void RandomLevelIsFactoryWithoutAMapList()
	{
		Run("start");
		CGameManager.mapList.Clear();
		CGameManager.LoadRandomLevel();
		Assert.Equal("Factory", SceneManager.GetActiveScene().name);
		CGameManager.mapList.Clear();
		CGameManager.mapList.Add("Arena");
		CGameManager.LoadRandomLevel();
		Assert.Equal("Arena", SceneManager.GetActiveScene().name);
		// Cleared again because mapList is static and would carry into later tests.
		CGameManager.mapList.Clear();
	}

	[Fact]
	public void TeamScoreboardPutsTheLeaderFirstWithItsOwnTotals()
	{
		Run("room gamemode 4; start; call SelectTeam 1; set me Deaths 4; join Bob; set Bob Team 2; set Bob Score 3; set Bob Deaths 7");
		CGameManager.UpdateScoreList();
		string screen = Host.Show();
		// Each team header row carries that team's totals. Red leads 3 to 0.
		Assert.Contains("ScoreNames: [ TEAM RED ] | Bob | [ TEAM BLUE ] | me", screen);
		Assert.Contains("ScoreScores: 3 | 3 | 0 | 0", screen);
		Assert.Contains("ScoreDeaths: 7 | 7 | 4 | 4", screen);
		Run("set Bob Score 0");
		CGameManager.UpdateScoreList();
		screen = Host.Show();
		// With both teams at 0, blue is listed first.
		Assert.Contains("ScoreNames: [ TEAM BLUE ] | me | [ TEAM RED ] | Bob", screen);
		Assert.Contains("ScoreDeaths: 4 | 4 | 7 | 7", screen);
	}

	[Fact]
	public void TransferFireScoresOnlyTheLocalAvatarAndOnlyWithAddScore()
	{
		Run("room gamemode 2; start; join Bob");
		CPlayerManager me = CPlayerManager.myPlayer, bob = Host.Avatar("Bob");
		// With false, the local avatar takes the fire without scoring.
		CGameManager.DoTransferFire(me.photonView.ownerId, false);
		Assert.True(me.IsOnFire);
		Assert.Equal(0, me.Score);
		Assert.Contains("AlertTop: You're the super box!", Host.Show());
		CGameManager.DoTransferFire(bob.photonView.ownerId, true);
		Assert.False(me.IsOnFire);
		// Bob gains no score even with true, because only the local avatar scores.
		Assert.Equal(0, bob.Score);
		Assert.Contains("AlertTop: Bob is now the super box!", Host.Show());
		CGameManager.DoTransferFire(me.photonView.ownerId, true);
		Assert.Equal(1, me.Score);
	}

	[Fact]
	public void LivePlayersAndFireCountTheList()
	{
		Run("start; join Bob");
		Assert.Equal(2, CGameManager.LivePlayers);
		Assert.False(CGameManager.isAnyPlayerOnFire);
		Run("set Bob state Dead; set Bob IsOnFire true");
		// LivePlayers skips the dead, while isAnyPlayerOnFire still counts Bob's flag.
		Assert.Equal(1, CGameManager.LivePlayers);
		Assert.True(CGameManager.isAnyPlayerOnFire);
	}
}
