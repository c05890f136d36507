// Stand-in for Photon PUN classic and its server: one process holds the room; the host plays the
// server's part (who is in the room, the prefabs it can spawn by name) and the other players' games.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	/// <summary>A missing key reads null.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object value; return TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public class PhotonPlayer
{
	public readonly int ID;
	public readonly string name;
	public readonly bool isMasterClient;

	public PhotonPlayer(int id, string name, bool isMasterClient)
	{
		ID = id;
		this.name = name;
		this.isMasterClient = isMasterClient;
	}
}

public class Room
{
	public readonly Hashtable customProperties = new Hashtable();
	public int maxPlayers;
	/// <summary>Not PUN's: the server's list of who is in the room.</summary>
	public readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

	public int playerCount { get { return players.Count; } }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		foreach (KeyValuePair<object, object> property in propertiesToSet)
			customProperties[property.Key] = property.Value;
	}
}

public class PhotonView : Component
{
	public PhotonPlayer owner;
	public int ownerId { get { return owner == null ? 0 : owner.ID; } }
	public bool isMine { get { return owner == PhotonNetwork.player; } }
}

public static class PhotonNetwork
{
	public static bool connected;
	public static Room room;
	public static PhotonPlayer player;
	/// <summary>The prefabs that can be instantiated by name, as PUN finds them in Resources.</summary>
	public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	public static bool isMasterClient { get { return player != null && player.isMasterClient; } }
	public static int ServerTimestamp { get { return (int)(Time.time * 1000); } }

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Spawn(prefabName, position, player);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return Spawn(prefabName, position, null);
	}

	/// <summary>Not PUN's: clones a prefab for an owner; the host also spawns other players' avatars with it.</summary>
	public static GameObject Spawn(string prefabName, Vector3 position, PhotonPlayer owner)
	{
		GameObject instance = Object.Instantiate(prefabs[prefabName]);
		instance.GetComponent<PhotonView>().owner = owner;
		instance.transform.position = position;
		instance.SetActive(true);
		return instance;
	}

	public static void LoadLevel(string levelName) { SceneManager.LoadScene(levelName); }

	public static void LeaveRoom()
	{
		room = null;
		GameObject.SendMessageToAll("OnLeftRoom");
	}
}

/// <summary>The turn and its start time are kept in room properties, as PUN's turn extensions do.</summary>
public static class TurnExtensions
{
	public static void SetTurn(this Room room, int turn, bool setStartTime = false)
	{
		Hashtable turnProperties = new Hashtable();
		turnProperties["Turn"] = turn;
		if (setStartTime) turnProperties["TStart"] = PhotonNetwork.ServerTimestamp;
		room.SetCustomProperties(turnProperties);
	}

	public static int GetTurnStart(this Room room)
	{
		object start = room.customProperties["TStart"];
		return start == null ? 0 : (int)start;
	}
}

public static class SceneManagerHelper
{
	public static string ActiveSceneName { get { return SceneManager.GetActiveScene().name; } }
}
