using System;
using System.Collections.Generic;
using UnityEngine;

public enum PlayerState { Alive, Dead }

/// <summary>
/// Team 0 is no team.
/// </summary>
public enum Teams { Blue = 1, Red = 2 }

/// <summary>
/// A player's avatar, with the state the network keeps in step. Every avatar is listed while it
/// lives; the local player's own is myPlayer, the master client's is masterPlayer.
/// </summary>
public class CPlayerManager : Photon.MonoBehaviour
{
	public static List<CPlayerManager> playersList = new List<CPlayerManager>();
	public static GameObject LocalPlayerInstance;
	public static CPlayerManager myPlayer;
	public static CPlayerManager masterPlayer;

	public PlayerState state;
	public byte Team;
	public int Score;
	public int Deaths;
	public int ping;
	public int CurrentWeapon;
	public bool IsOnFire;
	public bool isMoving;
	public bool pickTeamNextRound;

	// The master client's game settings, and whether they differ from the defaults.
	public bool changedVariables;
	public float MasterMaxHealth;
	public float MasterMaxAmmo;
	public float MasterPlayerSpeed;
	public float MasterReloadTime;
	public float MasterJumpForce;
	public float MasterGravity;
	public float MasterShootCooldown;
	public float MasterBulletSpeed;

	private bool isFiring;

	/// <summary>
	/// Firing is action: the music turns angry.
	/// </summary>
	public bool IsFiring
	{
		get { return isFiring; }
		set
		{
			isFiring = value;
			if (value) CGameManager.lastTimeFoundAction = Time.time;
		}
	}

	public static int BluePlayers { get { return TeamSum(Teams.Blue, p => 1); } }
	public static int RedPlayers { get { return TeamSum(Teams.Red, p => 1); } }
	public static int BlueTeamScore { get { return TeamSum(Teams.Blue, p => p.Score); } }
	public static int RedTeamScore { get { return TeamSum(Teams.Red, p => p.Score); } }
	public static int BlueTeamDeaths { get { return TeamSum(Teams.Blue, p => p.Deaths); } }
	public static int RedTeamDeaths { get { return TeamSum(Teams.Red, p => p.Deaths); } }

	/// <summary>
	/// The owner's name in its team's colour.
	/// </summary>
	public string coloredName
	{
		get
		{
			return Get.Colored(photonView.owner.name,
				Team == (byte)Teams.Blue ? Color.cyan : Team == (byte)Teams.Red ? Color.red : Color.white);
		}
	}

	void Awake()
	{
		playersList.Add(this);
		if (photonView.isMine)
		{
			LocalPlayerInstance = gameObject;
			myPlayer = this;
		}
		if (photonView.owner.isMasterClient)
			masterPlayer = this;
	}

	void OnDestroy()
	{
		playersList.Remove(this);
		if (myPlayer == this)
		{
			myPlayer = null;
			LocalPlayerInstance = null;
		}
		if (masterPlayer == this)
			masterPlayer = null;
	}

	/// <summary>
	/// Sets the player with that owner on fire in every game of the room.
	/// </summary>
	public void TransferFire(int ownerId, bool addScore)
	{
		CGameManager.DoTransferFire(ownerId, addScore);
	}

	private static int TeamSum(Teams team, Func<CPlayerManager, int> value)
	{
		int sum = 0;
		for (int i = 0; i < playersList.Count; i++)
		{
			if (playersList[i].Team == (byte)team)
				sum += value(playersList[i]);
		}
		return sum;
	}
}
