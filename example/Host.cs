// The host: plays Unity's and the Photon server's part for the match manager, one command a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Object = UnityEngine.Object;

/// <summary>
/// Reads script commands from standard input and echoes each one. It then runs the command against
/// the game's static state, the room, the input player and the live objects.
/// </summary>
public static class Host
{
	/// <summary>
	/// These properties are gathered by "room" commands before a start. Start copies them into the
	/// new room and then empties them, so they apply to that one room only.
	/// </summary>
	static readonly Hashtable roomProperties = new Hashtable();
	/// <summary>
	/// frame counts 0.1 s steps over every wait and is never reset, so Time.time keeps rising
	/// across scene loads. nextPlayerId starts at 3 because IDs 1 and 2 are taken by the local
	/// player and the host.
	/// </summary>
	static int frame, nextPlayerId;

	/// <summary>
	/// The static constructor runs before Main, so every scene load from the first command on
	/// reaches OnSceneLoaded.
	/// </summary>
	static Host() { SceneManager.sceneLoaded += OnSceneLoaded; }

	public static void Main()
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Run(line);
		}
	}

	public static void Run(string line)
	{
		// Anything after '#' is a comment, and runs of spaces count as one. A blank or
		// comment-only line does nothing. A command given too few words throws.
		string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// "press" lasts only until the first frame of the next wait. "hold" stays until "release".
		Player input = ReInput.players.GetPlayer(0);
		switch (words[0])
		{
			case "room": SetRoomProperty(words[1], int.Parse(words[2])); break;
			// The mode defaults to master and the player limit to 8; for example, "start client
			// 4".
			case "start": Start(words.Length > 1 ? words[1] : "master", words.Length > 2 ? int.Parse(words[2]) : 8); break;
			case "join": Join(words[1]); break;
			case "leave": Leave(words[1]); break;
			case "set": Set(Avatar(words[1]), words[2], words[3]); break;
			case "press": input.pressed.Add(words[1]); break;
			case "hold": input.held.Add(words[1]); break;
			case "release": input.held.Remove(words[1]); break;
			case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
			// The remaining words are passed as ints. For example, "call SetOption 2" invokes
			// SetOption(2) on the first active component that has a public SetOption.
			case "call": Call(words[1], words.Skip(2).Select(int.Parse).Cast<object>().ToArray()); break;
			case "show": Console.Write(Show()); break;
			default: Console.WriteLine("Unknown command: " + words[0]); break;
		}
	}

	/// <summary>A room property for the next room that is joined, and for the room we are in.</summary>
	static void SetRoomProperty(string key, int value)
	{
		roomProperties[key] = value;
		// A room already joined gets the value at once, while the copy above waits for the next
		// start.
		if (PhotonNetwork.room != null) PhotonNetwork.room.customProperties[key] = value;
	}

	/// <summary>Joins a room as master or client (a remote master is there already), or stays offline, then loads the level.</summary>
	static void Start(string mode, int maxPlayers)
	{
		PhotonNetwork.connected = mode != "offline";
		// In master and offline modes the local player has ID 1 and is master client. In client
		// mode it has ID 2 and is not.
		PhotonNetwork.player = new PhotonPlayer(mode == "client" ? 2 : 1, "me", mode != "client");
		PhotonNetwork.room = null;
		nextPlayerId = 3;
		if (PhotonNetwork.connected)
		{
			// Offline mode skips this, so there is no room and "join" or "leave" cannot be used.
			PhotonNetwork.room = new Room { maxPlayers = maxPlayers };
			PhotonNetwork.room.SetCustomProperties(roomProperties);
			PhotonNetwork.room.players.Add(PhotonNetwork.player);
			if (mode == "client")
			{
				PhotonNetwork.room.players.Add(new PhotonPlayer(1, "Host", true));
				// As a client, the room already holds Turn 0 and a TStart of the current server
				// time, as if the master had started the round.
				PhotonNetwork.room.SetTurn(0, true);
			}
		}
		roomProperties.Clear();
		// Loading runs OnSceneLoaded before this call returns, so the match is built by the time
		// the next command is read.
		PhotonNetwork.LoadLevel("Factory");
	}

	static void OnSceneLoaded(Scene scene)
	{
		Console.WriteLine("Scene " + scene.name + " loaded");
		// LoadScene has already destroyed the old objects. The Reload scene gets only a
		// ReloadManager, whose private Start is sent directly, while Loader stays empty and any
		// other name is built as a match level.
		if (scene.name == "Reload")
			Make<ReloadManager>("ReloadManager").gameObject.SendMessage("Start");
		else if (scene.name != "Loader")
			BuildMatchScene();
	}

	/// <summary>
	/// Builds the match scene as the level's inspector wires it and starts it; the other players'
	/// games then spawn their avatars.
	/// </summary>
	public static void BuildMatchScene()
	{
		// Each Make wakes its object at once, so the static lists and instances register during
		// the wiring. Start is sent only after every field is set.
		CGameManager manager = Make<CGameManager>("GameManager");
		manager.gameObject.AddComponent<Canvas>();
		manager.matchDuration = 300;
		manager.ScoreListNames = new[] { Make<TextMeshProUGUI>("ScoreNames") };
		manager.ScoreListScores = new[] { Make<TextMeshProUGUI>("ScoreScores") };
		manager.ScoreListDeaths = Make<TextMeshProUGUI>("ScoreDeaths");
		manager.ScoreListPings = Make<TextMeshProUGUI>("ScorePings");
		manager.timerUI = Make<TextMeshProUGUI>("Timer");
		manager.cheatingText = Make<TextMeshProUGUI>("CheatingText");
		manager.debugText = Make<TextMeshProUGUI>("DebugText");
		manager.waitingForPlayersT = Make<TextMeshProUGUI>("WaitingText");
		manager.waitingForPlayersT.text = "Waiting for other players...";
		manager.StatsPanel = Make<CanvasGroup>("StatsPanel");
		manager.ModeExplain = Make<CanvasGroup>("ModeExplain");
		manager.InGameMenu = Make<CanvasGroup>("InGameMenu");
		manager.PickTeamMenu = Make<CanvasGroup>("PickTeamMenu");
		manager.AimUICanvasGroup = Make<CanvasGroup>("AimUI");
		manager.modeExplainTitle = Make<TextMeshProUGUI>("ModeTitle");
		manager.modeExplainDescription = Make<TextMeshProUGUI>("ModeDescription");
		manager.modeExplainTitleInStats = Make<TextMeshProUGUI>("StatsModeTitle");
		manager.modeExplainDescriptionInStats = Make<TextMeshProUGUI>("StatsModeDescription");
		manager.clickToSpawnText = Make<TextMeshProUGUI>("ClickToSpawn");
		manager.pickNewTeamNextRoundToggle = Make<Toggle>("PickNewTeamNextRound");
		manager.wholeMap = Make<Renderer>("Map");
		// The floor is min.y = 0 - 10/2 = -5, which is the height of the spawn and king points
		// below, and the map spans -20 to 20 on x and z.
		manager.wholeMap.bounds = new Bounds(Vector3.zero, new Vector3(40, 10, 40));
		// BoxPuns.txt is read from beside the executable, and a missing file throws here.
		manager.boxPunsFile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BoxPuns.txt")));
		manager.kingOfBoxSphere = Make<KingOfTheBoxSphere>("KingZone");
		// The zone is woken first and then hidden.
		manager.kingOfBoxSphere.gameObject.SetActive(false);
		manager.kingOfBoxVisual = Make<Image>("KingVisual");
		manager.weaponButtons = new[] { Make<Button>("Weapon0"), Make<Button>("Weapon1"), Make<Button>("Weapon2") };
		manager.playerPrefab = Prefab<CPlayerManager>("Player");
		manager.boxBotPrefab = Prefab<BoxBot>("BoxBot");
		manager.fallingBoxPrefab = Prefab<EnvFallingBox>("FallingBox");
		for (int i = 0; i < 4; i++)
			Make<SpawnPoint>("SpawnPoint" + i).transform.position = new Vector3(i % 2 * 30 - 15, -5, i / 2 * 30 - 15);
		for (int i = 0; i < 3; i++)
			Make<KingOfBoxPossiblePoint>("KingPoint" + i).transform.position = new Vector3(i * 10 - 10, -5, 0);
		for (int id = 1; id <= 2; id++)
		{
			BoxRandomizer randomizer = Make<BoxRandomizer>("Boxes" + id);
			randomizer.ID = id;
			// The two randomizers have IDs 1 and 2, each with three option objects named like
			// "Boxes1Option0".
			randomizer.Options = Enumerable.Range(0, 3).Select(o => Make<Renderer>("Boxes" + id + "Option" + o).gameObject).ToArray();
		}
		Make<RuntimeMeshBatcherController>("MeshBatcher");
		Make<Pathfinder>("Pathfinder");
		Make<MixerManager>("Mixer").mixer = new AudioMixer();
		Make<AlertManager>("Alerts").topText = Make<TextMeshProUGUI>("AlertTop");
		DialogManager dialog = Make<DialogManager>("Dialog");
		dialog.panel = Make<CanvasGroup>("DialogPanel");
		dialog.title = Make<TextMeshProUGUI>("DialogTitle");
		dialog.text = Make<TextMeshProUGUI>("DialogText");
		dialog.okButton = Make<Button>("DialogOk");
		dialog.yesButton = Make<Button>("DialogYes");
		dialog.noButton = Make<Button>("DialogNo");

		// Avatars spawned after this line get Awake and OnEnable from SetActive, but they do not
		// get this Start.
		GameObject.SendMessageToAll("Start");
		if (PhotonNetwork.room != null)
			foreach (PhotonPlayer other in PhotonNetwork.room.players.Where(p => p != PhotonNetwork.player))
				SpawnAvatar(other);
	}

	static T Make<T>(string name) where T : Component, new()
	{
		// A new GameObject starts inactive, so SetActive(true) is what runs Awake and OnEnable
		// here.
		T component = new GameObject(name).AddComponent<T>();
		component.gameObject.SetActive(true);
		return component;
	}

	static T Prefab<T>(string name) where T : Component, new()
	{
		// The prefab is never activated, so Start, Update and Show skip it. Its components are
		// Transform, PhotonView and then T, in that order, and each clone copies that order.
		GameObject prefab = new GameObject(name);
		prefab.AddComponent<PhotonView>();
		PhotonNetwork.prefabs[name] = prefab;
		// The returned component belongs to the prefab, which PhotonNetwork.Spawn clones by name.
		return prefab.AddComponent<T>();
	}

	static void SpawnAvatar(PhotonPlayer owner)
	{
		// The avatar goes 2.5 above the spawn point whose nearest living player is farthest away.
		PhotonNetwork.Spawn("Player", SpawnPoint.GetIsolatedSpawnPoint().GetGroundPosition(2.5f), owner);
	}

	static void Join(string name)
	{
		// This needs a room, so it works only after a master or client start.
		PhotonPlayer other = new PhotonPlayer(nextPlayerId++, name, false);
		PhotonNetwork.room.players.Add(other);
		SpawnAvatar(other);
		// The avatar exists before the message, so handlers can find it in playersList.
		GameObject.SendMessageToAll("OnPhotonPlayerConnected", other);
	}

	static void Leave(string name)
	{
		// Only the first player with that name is removed. The avatar's OnDestroy takes it off
		// playersList before the disconnect message goes out.
		PhotonPlayer other = PhotonNetwork.room.players.Find(p => p.name == name);
		PhotonNetwork.room.players.Remove(other);
		Object.Destroy(Avatar(name));
		GameObject.SendMessageToAll("OnPhotonPlayerDisconnected", other);
	}

	/// <summary>A player's avatar by its owner's name; "me" is the local player.</summary>
	public static CPlayerManager Avatar(string name)
	{
		// This gives null when no avatar has that owner name.
		return name == "me" ? CPlayerManager.myPlayer : CPlayerManager.playersList.Find(p => p.photonView.owner.name == name);
	}

	/// <summary>A field or property of an object, as the network brings it; enums and bools by name.</summary>
	static void Set(object target, string member, string value)
	{
		// Only a public instance member is found, and a field wins over a property. For example,
		// "set Bob state Dead" goes through Enum.Parse, while "set me Team 2" converts to byte 2.
		FieldInfo field = target.GetType().GetField(member);
		PropertyInfo property = target.GetType().GetProperty(member);
		Type type = field != null ? field.FieldType : property.PropertyType;
		object parsed = type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		if (field != null) field.SetValue(target, parsed);
		else property.SetValue(target, parsed);
	}

	/// <summary>Frames of 0.1 s: the clock moves on and every live behaviour gets Update.</summary>
	static void Wait(float seconds)
	{
		// The frame count rounds to even. "wait 1" runs 10 frames, "wait 0.25" runs 2 and "wait
		// 0.04" runs none.
		for (int i = 0; i < Math.Round(seconds * 10); i++)
		{
			// The time is derived from the frame count, so it does not drift: the 15th frame reads
			// 1.5.
			Time.time = ++frame / 10f;
			GameObject.SendMessageToAll("Update");
			// Clearing after the first frame makes GetButtonDown true for exactly one Update.
			ReInput.players.GetPlayer(0).pressed.Clear();
		}
	}

	/// <summary>A click: the public method of that name on the first live component that has one.</summary>
	static void Call(string method, object[] arguments)
	{
		// The snapshot lets the called method create or destroy objects safely. Objects are
		// searched in creation order, then components in the order they were added.
		foreach (GameObject gameObject in GameObject.live.Where(go => go.activeSelf).ToArray())
			foreach (Component component in gameObject.GetComponents<Component>())
			{
				MethodInfo target = component.GetType().GetMethod(method);
				if (target != null)
				{
					target.Invoke(component, arguments);
					return;
				}
			}
		Console.WriteLine("Nothing to call " + method + " on");
	}

	/// <summary>The screen: each live, active object by name with its text, alpha or state, then the chat, music and scene.</summary>
	public static string Show()
	{
		StringBuilder screen = new StringBuilder();
		foreach (GameObject gameObject in GameObject.live.Where(go => go.activeSelf))
			foreach (Component component in gameObject.GetComponents<Component>())
			{
				string state = component switch
				{
					TextMeshProUGUI label => label.enabled && label.text != "" ? label.text : null,
					CanvasGroup group => "alpha " + group.alpha,
					Toggle toggle => "on " + toggle.isOn,
					Button button => "interactable " + button.interactable,
					CPlayerManager p => string.Format("{0}, team {1}, score {2}, deaths {3}, {4}, fire {5}, at {6}",
						p.photonView.owner.name, p.Team, p.Score, p.Deaths, p.state, p.IsOnFire, p.transform.position),
					BoxRandomizer randomizer => "option " + Array.FindIndex(randomizer.Options, option => option.activeSelf),
					BoxBot or EnvFallingBox or KingOfTheBoxSphere => "at " + component.transform.position + ", scale " + component.transform.localScale,
					_ => null
				};
				if (state != null)
					screen.AppendLine(gameObject.name + ": " + Plain(state));
			}
		screen.AppendLine("chat: " + Plain(CChat.messages));
		// The field is empty when there is no manager or it was destroyed.
		screen.AppendLine("music: " + (MixerManager.instance ? MixerManager.instance.currentSnapshot : ""));
		screen.AppendLine("scene: " + SceneManager.GetActiveScene().name);
		return screen.ToString();
	}

	/// <summary>Rich text without its tags, on one line.</summary>
	static string Plain(string text)
	{
		// For example, "<color=#00FFFF>Bob</color> joined" followed by a newline becomes "Bob
		// joined". Inner newlines become " | ".
		return Regex.Replace(text, "<[^>]+>", "").Trim().Replace(Environment.NewLine, " | ");
	}
}
