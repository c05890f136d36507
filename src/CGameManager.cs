/*
 * Runs one networked match scene over Photon. Start syncs the map's box variants through room
 * custom properties, reads the game mode and duration from the room, and instantiates the local
 * player. Update polls Rewired input for the stats panel, the in-game menu and the mode
 * explanation, and drives the per-mode logic: falling boxes, box bots while alone, the
 * king-of-the-box zone and super-box fire. Match time comes from the room's turn start measured
 * against the server clock; once it runs out, the master loads "Reload" after a 15-second
 * countdown. The static Instance is set in Start, and the static score and fire methods depend on
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using System.Text;
using Rewired;
using TMPro;
using System.Runtime.InteropServices;
using DG.Tweening;
using Hashtable = ExitGames.Client.Photon.Hashtable;


#pragma warning disable 649
public class CGameManager : Photon.MonoBehaviour
{

	#region Public Variables
	
	/// <summary>
	/// Assigned in Start. DoTransferFire and the score-list builders dereference it, so they need
	/// Start to have run first.
	/// </summary>
	public static CGameManager Instance;

	[Tooltip("The prefab to use for representing the player")]
	public CPlayerManager playerPrefab;

	public TextMeshProUGUI[] ScoreListNames;
	public TextMeshProUGUI[] ScoreListScores;
	public TextMeshProUGUI ScoreListDeaths;
	public TextMeshProUGUI ScoreListPings;
	public TextMeshProUGUI timerUI;
	public TextMeshProUGUI cheatingText;
	public TextMeshProUGUI debugText;
	public TextMeshProUGUI waitingForPlayersT;
	/// <summary>
	/// Match length in seconds from the inspector. Start overwrites it from the room's "duration"
	/// property when one exists and mirrors it into MatchDuration.
	/// </summary>
	public float matchDuration;

    //Gamemode
    public static GameMode gameMode = GameMode.Deathmatch;

    /// <summary>
    /// Static copy read by RemainingSeconds. The 300 default applies only until Start copies the
    /// real value in.
    /// </summary>
    public static float MatchDuration = 300f;
	public static bool stickerPenalties = true;
	public static List<string> mapList = new List<string>();

    /// <summary>
    /// While true and the room holds a single player, Update spawns a box bot every 5 seconds.
    /// Start clears it when running in the editor.
    /// </summary>
    public bool AloneMinigame = true;

    public float highestMapPoint = 20f;
	/// <summary>
	/// Static mirror of highestMapPoint, copied in Start so other code can read it without going
	/// through Instance.
	/// </summary>
	public static float HighestMapPoint = 20f;
	
	public CanvasGroup StatsPanel;
	public CanvasGroup ModeExplain;
	public CanvasGroup InGameMenu;
	public CanvasGroup PickTeamMenu;
	public CanvasGroup AimUICanvasGroup;

    public TextMeshProUGUI modeExplainTitle;
    public TextMeshProUGUI modeExplainDescription;

    public TextMeshProUGUI modeExplainTitleInStats;
    public TextMeshProUGUI modeExplainDescriptionInStats;

    public TextMeshProUGUI clickToSpawnText;
    public Toggle pickNewTeamNextRoundToggle;

    public Renderer wholeMap;
	
	public LayerMask envMask;
	public LayerMask groundMask;
	/// <summary>
	/// Static mirror of groundMask, copied in Start.
	/// </summary>
	public static LayerMask GroundMask;

    public TextAsset boxPunsFile;


    public EnvFallingBox fallingBoxPrefab;
    public KingOfTheBoxSphere kingOfBoxSphere;
    public Image kingOfBoxVisual;
    #endregion


   

    #region Private Variables
    /// <summary>
    /// Lines of boxPunsFile split on '\n'. GetBoxPun indexes it directly, so a file must be
    /// assigned before any pun is requested.
    /// </summary>
    private string[] boxPuns;
    /// <summary>
    /// One reused builder per scoreboard column. Each rebuild clears it before appending, so rows
    /// never pile up across calls.
    /// </summary>
    private StringBuilder scorePingsBuilder = new StringBuilder();
	private StringBuilder scoreNamesBuilder = new StringBuilder();
	private StringBuilder scoreScoresBuilder = new StringBuilder();
	private StringBuilder scoreDeathsBuilder = new StringBuilder();

    //Team Gamemodes
    public bool TeamMode;
    public bool UseTeamSpawns;
    public bool FriendlyFire;

	/// <summary>
	/// True as soon as any listed player is on fire. Update uses it so the master only hands out
	/// fire in SuperBox when nobody has it.
	/// </summary>
	public static bool isAnyPlayerOnFire{
		get{
			for (int i = 0; i < CPlayerManager.playersList.Count; i++){
				if(CPlayerManager.playersList[i].IsOnFire){
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Counts players in PlayerState.Alive. Start picks an isolated spawn point when at least one
	/// player is alive, otherwise a random one.
	/// </summary>
	public static int LivePlayers
	{
		get
		{
			int count = 0;
			for (int i = 0; i < CPlayerManager.playersList.Count; i++)
			{
				if (CPlayerManager.playersList[i].state == PlayerState.Alive)
				{
					count++;
				}
			}
			return count;
		}
	}

    /// <summary>
    /// The setter refreshes the waiting-for-players text, so the alone-minigame tally updates on
    /// every change.
    /// </summary>
    public int BoxBotsKilled
    {
        get { return _boxBotsKilled; }
        set { _boxBotsKilled = value; UpdateWaitingMinigameScore(); }
    }

    public int DiedToBoxBots
    {
        get { return _diedToBoxBots; }
        set { _diedToBoxBots = value; UpdateWaitingMinigameScore(); }
    }

    public BoxBot boxBotPrefab;

    private float matchStarted;
	[HideInInspector]
	public float lastTimeSetOnFire;	
    private float lastTimeSpawnedRandomFallingBox;

    public static float lastTimeLockedCursor;
	
	
	/// <summary>
	/// Rewired player 0. It is fetched lazily in Initialize once ReInput reports ready.
	/// </summary>
	private Rewired.Player player;
	private GameObject instance;
	private RectTransform canvasRectTransform;
	
	/// <summary>
	/// Update makes only the button whose index equals the local player's CurrentWeapon
	/// interactable.
	/// </summary>
	public Button[] weaponButtons;
	#endregion
	#region MonoBehaviour CallBacks

	void Start(){

        if (Application.isEditor){
            AloneMinigame = false;
        }
        Canvas tempCanvas = GetComponentInChildren<Canvas>();
        if (tempCanvas!=null)
        {
            canvasRectTransform = tempCanvas.GetComponent<RectTransform>();
        }

		GroundMask = groundMask;
		HighestMapPoint = highestMapPoint;
		// Backdated 15 seconds so the 10-second "no action" check in Update has already elapsed,
		// and the music starts on "Calm" rather than "Angry".
		lastTimeFoundAction = Time.time -15;
		lastTimeCheckedRandomBoxChange = Time.time;
        StatsPanel.alpha = 0;
		matchStarted = Time.time;
		Instance = this;
		MatchDuration = matchDuration;
		lastTimeSetOnFire = Time.time;
        // Both pools are created before the connection check below, so they exist even when the
        // scene immediately leaves for Loader.
        ObjectPoolExtensions.CreatePool<BoxBot>(boxBotPrefab);
        lastTimeSpawnedRandomFallingBox = Time.time;
        ObjectPoolExtensions.CreatePool<EnvFallingBox>(fallingBoxPrefab);
		// Without a Photon connection, the room reads below cannot work. This loads Loader and
		// skips mode setup and player spawning.
		if (!PhotonNetwork.connected)
		{
			SceneManager.LoadScene("Loader");
			return;
		}

        if (boxPunsFile != null)
        {
             boxPuns = boxPunsFile.text.Split('\n');
            Debug.Log(GetBoxPun());
        }

		if (MixerManager.instance)
		{
			MixerManager.doTransition("Calm", 1f);
		}

		// The master rolls box variants and publishes them. Other clients read them 0.1 seconds
		// later, and Update re-polls every 3 seconds.
		if (PhotonNetwork.isMasterClient)
			SetRandomBoxNumbers();
		else
		{
			Invoke("DelayGetBoxNumbers", 0.1f);
		}

		if (PhotonNetwork.room.customProperties.ContainsKey("gamemode"))
		{
			// The property is unboxed straight to GameMode. SetGameModeInfo runs before TeamMode
			// is tested so the team flags are current.
			gameMode = (GameMode) PhotonNetwork.room.customProperties["gamemode"];
			Debug.Log("Game mode is " + gameMode);

            ChangeModeExplain();
            SetGameModeInfo();

			if (TeamMode){
				// Parses as (myPlayer set and Team == 0) or myPlayer missing. The team picker
				// appears when the local player has no team yet; otherwise the mode explanation
				// shows.
				if (CPlayerManager.myPlayer != null && CPlayerManager.myPlayer.Team == 0 || CPlayerManager.myPlayer == null)
				{
					PickTeamMenu.alpha = 1;
					PickTeamMenu.interactable = true;
					PickTeamMenu.blocksRaycasts = true;
				}
				else
				{
					ModeExplain.blocksRaycasts = true;
					ModeExplain.interactable = true;
					ModeExplain.alpha = 1;
				}
			}
			else
			{
				ModeExplain.blocksRaycasts = true;
				ModeExplain.interactable = true;
				ModeExplain.alpha = 1;
			}
		}

		if (PhotonNetwork.room.customProperties.ContainsKey("duration"))
		{
			// Unboxed as int, so the room must store the duration as an int.
			matchDuration = (int) PhotonNetwork.room.customProperties["duration"];
			MatchDuration = matchDuration;
		}
		

		if (playerPrefab == null)
		{ // #Tip Never assume public properties of Components are filled up properly, always check and inform the developer of it.

			Debug.LogError("<Color=Red><b>Missing</b></Color> playerPrefab Reference. Please set it up in GameObject 'Game Manager'", this);
		}
		else
		{
			// A non-null LocalPlayerInstance means the local player already exists, so a second
			// one is not instantiated.
			if (CPlayerManager.LocalPlayerInstance == null)
			{
				Debug.Log("We are Instantiating LocalPlayer from " + SceneManagerHelper.ActiveSceneName);

				// With at least one live player, it uses SpawnPoint.GetIsolatedSpawnPoint;
				// otherwise it picks a random entry of SpawnPoint.points. Either way the position
				// comes from GetGroundPosition(2.5f).
				PhotonNetwork.Instantiate(playerPrefab.name,
					LivePlayers >= 1 ? SpawnPoint.GetIsolatedSpawnPoint().GetGroundPosition(2.5f) : SpawnPoint.points[UnityEngine.Random.Range(0, 
						SpawnPoint.points.Count)].GetGroundPosition(2.5f),
					Quaternion.identity, 0);
			}
			else
			{
				
				Debug.Log("Ignoring scene load for " + SceneManagerHelper.ActiveSceneName);
			}
		}
		// Starting turn 0 with a start time makes ElapsedTimeInTurn count from now, which restarts
		// the match clock.
		if (PhotonNetwork.isMasterClient)
			PhotonNetwork.room.SetTurn(0, true);
	}
    /// <summary>
    /// Picks one random line from boxPuns. Range's upper bound is exclusive, so every index is
    /// valid.
    /// </summary>
    public string GetBoxPun()
    {
        return boxPuns[UnityEngine.Random.Range(0, boxPuns.Length)];
    }
    /// <summary>
    /// Deathmatch, OneShot, SuperBox and KingOfTheBoxes leave the team flags unchanged.
    /// CaptureTheFlag differs from TeamDeathMatch only in using team spawns.
    /// </summary>
    public void SetGameModeInfo()
    {
        switch (gameMode)
            {
                case GameMode.Deathmatch:
                    
                    break;
                case GameMode.OneShot:

                    break;
                case GameMode.SuperBox:

                    break;
                case GameMode.KingOfTheBoxes:

                    break;
                case GameMode.TeamDeathMatch:
                    TeamMode = true;
                    UseTeamSpawns = false;
                    break;
                case GameMode.CaptureTheFlag:
                    TeamMode = true;
                    UseTeamSpawns = true;
                    break;
            }
    }
    public void DelayGetBoxNumbers()
    {
        GetRandomBoxNumbers();
    }
    /// <summary>
    /// For each randomizer, picks an option index in [0, Options.Length), applies it locally and
    /// stores it under "box" + ID. For example, ID 3 with 4 options stores "box3" = 0..3.
    /// Everything goes out in a single SetCustomProperties call.
    /// </summary>
    public void SetRandomBoxNumbers()
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i < BoxRandomizer.randomizers.Count; i++)
        {
            int rngOption = UnityEngine.Random.Range(0,BoxRandomizer.randomizers[i].Options.Length);
            hash["box" + BoxRandomizer.randomizers[i].ID] = rngOption;
            BoxRandomizer.randomizers[i].SetOption(rngOption);
        }
        PhotonNetwork.room.SetCustomProperties(hash);

        // Combined meshes are split apart so the new variants can be swapped in. They are rebuilt
        // half a second later by DelayedCombineMeshes.
        if (RuntimeMeshBatcherController.instance.initCombined)
				RuntimeMeshBatcherController.instance.UncombineMeshes();
		Invoke("DelayedCombineMeshes",0.5f);
    }
    /// <summary>
    /// Applies each "box" + ID room property found. It recombines only when SetOptionByID returns
    /// true, so the 3-second poll does no mesh work when nothing reports a change.
    /// </summary>
    public void GetRandomBoxNumbers()
    {
        bool shouldRecombine = false;
        // Returns quietly with no room or no properties, for example before joining or while
        // leaving.
        if (PhotonNetwork.room == null || PhotonNetwork.room.customProperties == null) {  return;}
        for (int i = 0; i < BoxRandomizer.randomizers.Count; i++)
        {
            if (PhotonNetwork.room.customProperties.ContainsKey("box"+ BoxRandomizer.randomizers[i].ID)){
                int option = (int)PhotonNetwork.room.customProperties["box"+ BoxRandomizer.randomizers[i].ID];

                if (BoxRandomizer.SetOptionByID(BoxRandomizer.randomizers[i].ID, option)){
                    shouldRecombine = true;
                }
            }
        }


        if (shouldRecombine)
        {
        	if(RuntimeMeshBatcherController.instance.initCombined) {
        		RuntimeMeshBatcherController.instance.UncombineMeshes();
			}
        	Invoke("DelayedCombineMeshes",0.025f);
        }
       
    }
    /// <summary>
    /// Rebuilds the batched meshes, then refreshes pathfinding over the whole map's bounds when a
    /// Pathfinder exists.
    /// </summary>
    public void DelayedCombineMeshes()
    {
	    RuntimeMeshBatcherController.instance.CombineMeshes();
	    if (Pathfinder.Instance!=null)
	    {
		    UpdateMapOnce();
	    }
    }
	private void Initialize() {
		player = ReInput.players.GetPlayer(0);
        initialized = true;
    }

	#region

	private int _boxBotsKilled;
    private int _diedToBoxBots;

	#endregion
	void Update () {

		// Nothing in Update runs until Rewired is ready, including the timer, the restart
		// countdown and the SuperBox logic.
		if (!ReInput.isReady)
			return;
		if (!initialized) Initialize();

	    // The stats panel shows while Tab is held and stays up for the whole post-match countdown.
	    if (player.GetButton("Tab") || RemainingSeconds<0)
	    {
		    // The fade starts only from fully hidden, and the fade-out below only from fully
		    // shown. This keeps every frame from restarting the tween, and the scores rebuild once
		    // per opening.
		    if (StatsPanel.alpha < 0.005f)
		    {
			    StatsPanel.DOKill();
			    StatsPanel.DOFade(1, 0.35f);
			    UpdateScoreList();
		    }

            // After time runs out in team modes, the panel takes clicks so the pick-new-team
            // toggle can be used.
            if (TeamMode && RemainingSeconds < 0)
            {
                StatsPanel.interactable = true;
                StatsPanel.blocksRaycasts = true;

                if (!pickNewTeamNextRoundToggle.gameObject.activeInHierarchy)
                {
                    pickNewTeamNextRoundToggle.gameObject.SetActive(true);
                }
            }
	    }
	    else
	    {
		    if (StatsPanel.alpha > 0.999f)
		    {
			    StatsPanel.DOKill();
			    StatsPanel.DOFade(0, 0.35f);
                StatsPanel.interactable = false;
                StatsPanel.blocksRaycasts = false;
            }
        }

        // Enter only closes the menu, and only when it is open. Esc toggles it.
        if (player.GetButtonDown("Enter") && InGameMenu.interactable)
            {
                CloseInGameMenu();
            }
        if (player.GetButtonDown("Esc"))
            {
				if (InGameMenu.interactable)
                {
                    CloseInGameMenu();
                }
                else
                {
                    OpenInGameMenu();
                }
            }

	    // Once the explanation is fully visible, any of these inputs fades it out and stops it
	    // from catching clicks.
	    if (ModeExplain.alpha>0.99)
	    {
            if (Input.GetMouseButtonDown(0) || 
                player.GetButtonDown("Jump") || 
                player.GetButtonDown("Enter") ||
                player.GetButtonDown("Esc") ||
                player.GetButtonDown("Reload") ||
                player.GetButtonDown("Fire") ||
                player.GetButtonDown("Tab") ||
                player.GetButtonDown("ZoomSwitch") ||
                player.GetButtonDown("Reload") ||
                player.GetButtonDown("ChangeWeapons"))
			{
	            ModeExplain.DOKill();
				ModeExplain.DOFade(0,0.5f);
				ModeExplain.blocksRaycasts = false;
				ModeExplain.interactable = false;
			}
		}
		// Non-master clients re-read box variants every 3 seconds to pick up changes published by
		// the master.
		if (Get.IntervalElapsedSince(lastTimeCheckedRandomBoxChange,3f) && !PhotonNetwork.isMasterClient)
		{
			GetRandomBoxNumbers();
			lastTimeCheckedRandomBoxChange = Time.time;
		}
		// Bots exist only for the alone minigame, so once a second player is present they are all
		// recycled. The loop runs from the end so it stays valid if recycling removes entries from
		// BoxBot.bots.
		if (BoxBot.bots.Count>0 && CPlayerManager.playersList.Count>1)
		{
			for (int i = BoxBot.bots.Count-1; i >=0 ; i--)
			{
				BoxBot.bots[i].Recycle();	
			}	
		}

        UpdateKingOfTheBox();

        if (!Restarting)
		{
			
			// During play, the master drops a falling box every 15 seconds while at least one
			// player is present and fewer than 30 dynamic boxes exist. Yaw is random in [0,
			// 355.5).
			if (PhotonNetwork.isMasterClient && Get.IntervalElapsedSince(lastTimeSpawnedRandomFallingBox,15f) 
				&& CPlayerManager.playersList.Count >0 && EnvFallingBox.dynBoxes.Count<30)
			{
				PhotonNetwork.InstantiateSceneObject(fallingBoxPrefab.name,
                    SpawnPoint.GetRealRandomIsolatedFloorPos().Above(1),
					Quaternion.Euler(0, UnityEngine.Random.Range(0f, 355.5f), 0f), 0, null);
				lastTimeSpawnedRandomFallingBox = Time.time;
			}
			
			// lastTimeFoundAction is public and static. Music stays "Angry" while it is under 10
			// seconds old and returns to "Calm" after that.
			if (Get.IntervalElapsedSince(lastTimeFoundAction, 10))
			{
				MixerManager.doTransition("Calm", 0.25f);
			}
			else
			{
				MixerManager.doTransition("Angry", 1f);
			}
			// Spawns a pooled box bot every 5 seconds while the local client is alone and the
			// minigame is enabled.
			if (CPlayerManager.playersList.Count == 1 &&
                Get.IntervalElapsedSince(lastTimeSpawnedBoxBot, 5) && AloneMinigame)
			{
				ObjectPoolExtensions.Spawn(boxBotPrefab, SpawnPoint.GetIsolatedSpawnPoint().GetGroundPosition(2.5f));
				lastTimeSpawnedBoxBot = Time.time;
			}

            if (CPlayerManager.myPlayer != null)
			{
				for (int i = 0; i < weaponButtons.Length; i++)
				{
					weaponButtons[i].interactable = i == CPlayerManager.myPlayer.CurrentWeapon;
				}
			}
            if (pickNewTeamNextRoundToggle.gameObject.activeInHierarchy)
            {
                pickNewTeamNextRoundToggle.gameObject.SetActive(false);
            }
        }
        else
		{
			MixerManager.doTransition("Scoreboard", 1f);
			for (int i = 0; i < CPlayerManager.playersList.Count; i++)
			{
				if (CPlayerManager.playersList[i].IsFiring)
					CPlayerManager.playersList[i].IsFiring = false;
                if (CPlayerManager.playersList[i].isMoving)
                    CPlayerManager.playersList[i].isMoving = false;
            }
            if (kingOfBoxSphere.gameObject.activeInHierarchy)
                {
                    kingOfBoxSphere.gameObject.SetActive(false);
                }
            // In team modes, the cursor is freed so the toggle can be clicked. Its state is copied
            // every frame into the local player's pickTeamNextRound.
            if (TeamMode)
            {
	            Screen.lockCursor = false;
	            Cursor.visible = true;
                if (CPlayerManager.myPlayer!=null)
                {
                    CPlayerManager.myPlayer.pickTeamNextRound = pickNewTeamNextRoundToggle.isOn;
                }

                if (pickNewTeamNextRoundToggle.gameObject.activeInHierarchy)
                {
                    pickNewTeamNextRoundToggle.gameObject.SetActive(true);
                }
            }

			
		}

        // The timer UI and room checks refresh every 0.5 seconds rather than every frame.
        if (Get.IntervalElapsedSince(lastUpdatedTimer, 0.5f))
        {
			
			// Example: MatchDuration 300 and 308 seconds elapsed give -8, which shows "Restarting
			// in" 15 - 8 = 7 seconds. At 316 elapsed, -16 is below -15, so the master loads
			// "Reload".
			if (RemainingSeconds <= 0)
			{
				float restartCounterDuration = 15f;
				if (RemainingSeconds < -1f * restartCounterDuration)
				{
					timerUI.text = "Restarting!";
					if (PhotonNetwork.isMasterClient)
					{ 
						PhotonNetwork.LoadLevel("Reload");
					}
				}
				else
				{
					timerUI.text = "Time's up! Restarting in " +
					               Get.timerToString(restartCounterDuration - Mathf.Abs(RemainingSeconds));
					// The "Game" prefix test sets the game-over title and a single pun once,
					// instead of drawing a new pun every half second.
					if (!modeExplainTitleInStats.text.StartsWith("Game"))
					{
						modeExplainTitleInStats.text = "Game over!";
						modeExplainDescriptionInStats.text = GetBoxPun();
					}
                }
			}
			else
			{
                timerUI.text = Get.timerToString(RemainingSeconds);

                // Back in play, it re-enables the stats description and rewrites both explanation
                // texts.
                if (!modeExplainDescriptionInStats.gameObject.activeInHierarchy)
				{
					modeExplainDescriptionInStats.gameObject.SetActive(true);
                    ChangeModeExplain();
				}
			}
			// Remaining time above matchDuration + 5 means elapsed time is below -5, i.e. the turn
			// start is more than 5 seconds ahead of the server clock. Example: 300 and 306
			// remaining. The master then restarts the turn.
			if (RemainingSeconds > matchDuration + 5 && PhotonNetwork.isMasterClient)
	            PhotonNetwork.room.SetTurn(0, true);
	        
			// Rebuilds the variable readout only when the master player reports changed values.
			if (CPlayerManager.masterPlayer != null && CPlayerManager.masterPlayer.changedVariables)
				UpdateCheatingFeedback();

			if (CPlayerManager.playersList.Count > 1)
			{
				if (waitingForPlayersT.gameObject.activeInHierarchy)
				{ 
					waitingForPlayersT.gameObject.SetActive(false);
				}	
				if (!timerUI.enabled)
				{
					timerUI.enabled = true;
				}

			}
			else
			{
				// While a client is alone, every refresh restarts the turn, so the clock holds at
				// full length. The waiting text replaces the timer until someone joins.
				if (PhotonNetwork.room != null)
				{
					PhotonNetwork.room.SetTurn(0, true);	
				}
				
				if (!waitingForPlayersT.gameObject.activeInHierarchy)
				{ 
					waitingForPlayersT.gameObject.SetActive(true);
				}
				
				
				if (timerUI.enabled)
				{ 
					timerUI.enabled = false;
				}
				
			}
			lastUpdatedTimer = Time.time;
		}
		// In SuperBox, if nobody has been on fire for 10 seconds, the master picks a random live
		// player and sends fire to their owner ID. The timestamp resets even when no one is alive,
		// so the next attempt comes 10 seconds later.
		if (PhotonNetwork.isMasterClient && gameMode == GameMode.SuperBox 
		                                 && Get.IntervalElapsedSince(lastTimeSetOnFire, 10)
		                                 && !isAnyPlayerOnFire){
			List<CPlayerManager> alivePlayers = new List<CPlayerManager>();
			for (int i = 0; i < CPlayerManager.playersList.Count; i++)
            {
				if (CPlayerManager.playersList[i].state == PlayerState.Alive)
				{
					alivePlayers.Add(CPlayerManager.playersList[i]);
				}
			}
			if (alivePlayers.Count > 0)
				CPlayerManager.myPlayer.TransferFire(alivePlayers[UnityEngine.Random.Range(0, alivePlayers.Count)].photonView.ownerId, false);
			lastTimeSetOnFire = Time.time;

		}

	}

    /// <summary>
    /// The zone runs only in KingOfTheBoxes, during play, with more than one player; otherwise the
    /// sphere is hidden. On activation the master places it at a random KingOfBoxPossiblePoint.
    /// </summary>
    private void UpdateKingOfTheBox()
    {
        if (gameMode == GameMode.KingOfTheBoxes && !Restarting && CPlayerManager.playersList.Count > 1)
        {
            if (!kingOfBoxSphere.gameObject.activeInHierarchy)
            {
                kingOfBoxSphere.gameObject.SetActive(true);    
                if (PhotonNetwork.isMasterClient)
                {
                    kingOfBoxSphere.transform.position =
                        KingOfBoxPossiblePoint.points[UnityEngine.Random.Range(0, KingOfBoxPossiblePoint.points.Count)]
                            .transform.position;
                    lastTimeChangedKingdom = Time.time;
                }
            }

            // Every 60 seconds the master shrinks the sphere to zero over 1 second. The tween's
            // completion moves it and grows it back.
            if (Get.IntervalElapsedSince(lastTimeChangedKingdom, 60) && PhotonNetwork.isMasterClient)
            {
                kingOfBoxSphere.transform.DOKill();
                kingOfBoxSphere.transform.DOScale(Vector3.zero, 1f).SetEase(Ease.InBack)
                    .OnComplete(KingOfBoxChangePos);
                lastTimeChangedKingdom = Time.time;
            }
        }
        else
        {
            if (kingOfBoxSphere.gameObject.activeInHierarchy)
            {
                kingOfBoxSphere.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Called when the shrink tween completes. It jumps to a random point and grows to scale 15
    /// over 1 second, killing any tween still running first.
    /// </summary>
    void KingOfBoxChangePos()
    {
        kingOfBoxSphere.transform.position =
            KingOfBoxPossiblePoint.points[UnityEngine.Random.Range(0, KingOfBoxPossiblePoint.points.Count)]
                .transform.position;
        kingOfBoxSphere.transform.DOKill();
        kingOfBoxSphere.transform.DOScale(Vector3.one*15f, 1f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// Writes the title and description for the current mode into both the explanation panel and
    /// the stats panel. Modes without a case, such as CaptureTheFlag, get the placeholder text.
    /// </summary>
    public void ChangeModeExplain()
    {

        switch (gameMode)
        {
            case GameMode.Deathmatch:
                modeExplainTitle.text = "Deathmatch";
                modeExplainDescription.text =
                    "You have 5 minutes to get most kills." + Environment.NewLine +
                    "By the end the box with most kills wins!";
                break;
            case GameMode.OneShot:
                modeExplainTitle.text = "One bullet";
                modeExplainDescription.text =
                    "You only have one bullet and your weapon won't reload." + Environment.NewLine +
                    "The only way to get more bullets is to kill other players!" + Environment.NewLine +
                    "You can use your knife (1) but be careful because others can see it." + Environment.NewLine +
                    "The player with most kills by the end wins.";
                break;
            case GameMode.SuperBox:
			    modeExplainTitle.text = "Super Box";
                modeExplainDescription.text =
					"One of the boxes is the powerful super box!" + Environment.NewLine +
					"Only the super box can score points by killing." + Environment.NewLine +
					"The super box is on fire!" + Environment.NewLine +
					"Kill the super box to steal it's power." ;
                break;

            case GameMode.KingOfTheBoxes:
                modeExplainTitle.text = "King of the boxes";
                modeExplainDescription.text =
					"In the map there is a box kingdom area." + Environment.NewLine +
					"By standing alone in it you will be the king of the boxes, and you will get a point every 3 seconds." + Environment.NewLine +
					"If someone else enters the area it will become contested and won't give any points." + Environment.NewLine +
					"The kingdom area changes every once in a while.";
                break;
            case GameMode.TeamDeathMatch:
                modeExplainTitle.text = "Team Deathmatch [WIP]";
                modeExplainDescription.text =
                    "You have 5 minutes to get most kills." + Environment.NewLine +
                    "By the end the team with most kills wins!";
                break;
            default:
                modeExplainTitle.text = "Mode under construction";
                modeExplainDescription.text = "Will fill in description later";
                break;
        }
        modeExplainTitleInStats.text = modeExplainTitle.text;
        modeExplainDescriptionInStats.text = modeExplainDescription.text;
    }
    /// <summary>
    /// Builds one line listing the master player's Master* values, each label tinted cyan.
    /// </summary>
    public void UpdateCheatingFeedback()
    {
        cheatingText.text = Get.Colored("MaxHealth ", Color.cyan) + ": " + CPlayerManager.masterPlayer.MasterMaxHealth
		                    + " - " + Get.Colored("MaxAmmo ", Color.cyan) + ": " + CPlayerManager.masterPlayer.MasterMaxAmmo 
		                    + " - " + Get.Colored("PlayerSpeed ", Color.cyan) + ": " + CPlayerManager.masterPlayer.MasterPlayerSpeed
		                    + " - " + Get.Colored("ReloadTime ", Color.cyan) + ": " + CPlayerManager.masterPlayer.MasterReloadTime
		                    + " - " + Get.Colored("JumpForce ", Color.cyan) + ": " + CPlayerManager.masterPlayer.MasterJumpForce
         + " - " + Get.Colored("Gravity ", Color.cyan) + ": " + CPlayerManager.masterPlayer.MasterGravity
         + " - " + Get.Colored("ShootCooldown ", Color.cyan) + ": " + CPlayerManager.masterPlayer.MasterShootCooldown
         + " - " + Get.Colored("BulletSpeed ", Color.cyan) + ": " + CPlayerManager.masterPlayer.MasterBulletSpeed;
     
	}


	#endregion
	#region Photon Messages

	/// <summary>
	/// Rebuilds the scoreboard and posts a yellow join notice to chat for every client already in
	/// the room.
	/// </summary>
	public void OnPhotonPlayerConnected(PhotonPlayer other)
	{
		Debug.Log("OnPhotonPlayerConnected() " + other.name); // not seen if you're the player connecting
		UpdateScoreList();

		if (PhotonNetwork.isMasterClient){
			Debug.Log("OnPhotonPlayerConnected isMasterClient " + PhotonNetwork.isMasterClient);
		}

		CChat.ReceiveServerMessage(other.name + Get.ColorString(" joined the game", Color.yellow));

	}

	public void OnPhotonPlayerDisconnected(PhotonPlayer other)
	{
		Debug.Log("OnPhotonPlayerDisconnected() " + other.name); // seen when other disconnects
		UpdateScoreList();		
		
		if (PhotonNetwork.isMasterClient)
		{
			Debug.Log("OnPhotonPlayerConnected isMasterClient " + PhotonNetwork.isMasterClient);
		}
		CChat.ReceiveServerMessage(other.name + Get.ColorString(" left the game", Color.yellow));

	}
	
	/// <summary>
	/// Returns to the Loader scene whenever this client leaves the room.
	/// </summary>
	public virtual void OnLeftRoom()
	{
		SceneManager.LoadScene("Loader");
	}

	#endregion
	
	#region Public Methods

    public void LeaveRoom()
	{
		PhotonNetwork.LeaveRoom();
		// Chat history is cleared so the next room starts empty.
		CChat.messages = string.Empty;

	}
	public void QuitApplication()
	{
		Application.Quit();
	}

	/// <summary>
	/// Guards against calls before Start or with no name fields assigned, then chooses the team or
	/// free-for-all layout.
	/// </summary>
	public static void UpdateScoreList()
	{
		if (Instance != null && Instance.ScoreListNames != null)
		{
			if(Instance.TeamMode){
				ScoreListTeamMode();
			}else{
				ScoreListFreeForAll();
			}
		}
		else
		{
			Debug.Log(Get.Colored("Scorelists is null", Color.red));
		}
	}

    /// <summary>
    /// Copies playersList and sorts it by Score in descending order, since the comparison is
    /// negated. Each column gets a header row carrying the team total, the players of the leading
    /// team, a blank row, then the other team.
    /// </summary>
    private static void ScoreListTeamMode()
    {
		List<CPlayerManager> sortedList = new List<CPlayerManager>( CPlayerManager.playersList);
		sortedList.Sort(delegate(CPlayerManager s1, CPlayerManager s2)
		{
			return -1 * s1.Score.CompareTo(s2.Score);
		});

		// The team with the higher total is listed first, and Blue wins a tie. Players whose Team
		// matches neither team are not listed.
		int firstTeam = CPlayerManager.BlueTeamScore>=CPlayerManager.RedTeamScore? (int)Teams.Blue :(int) Teams.Red;
		int secondTeam = CPlayerManager.BlueTeamScore>=CPlayerManager.RedTeamScore? (int)Teams.Red :(int) Teams.Blue;
		Get.Clear(Instance.scorePingsBuilder,false);
		// The pings column has no header text, so a leading newline lines its first row up with
		// the first player in the other columns.
		Instance.scorePingsBuilder.Append(Environment.NewLine);

		bool allowRow = false;
		for (int i = 0; i < sortedList.Count; i++)
		{	
			if (sortedList[i].Team==firstTeam)
			{	
				// allowRow puts a newline only between rows, so the last row of each team block
				// has no trailing newline.
				if (allowRow)
				{
					Instance.scorePingsBuilder.Append(Environment.NewLine);
				}
				allowRow = true;
				string ping = sortedList[i].ping.ToString();
				// Ping colour: below 120 green, 120 to 219 yellow, 220 and above red. For example,
				// 150 shows yellow.
				ping = Get.Colored(ping,
					sortedList[i].ping < 120 ? Color.green
					: sortedList[i].ping <220 ? Color.yellow
					: Color.red);
				Instance.scorePingsBuilder.Append(ping);
			}
		}

		Get.Clear(Instance.scoreNamesBuilder,false);
		Instance.scoreNamesBuilder.Append(Get.Colored("[ TEAM " + (firstTeam == (int)Teams.Blue ? "BLUE ]" : "RED ]"),
			firstTeam == (int)Teams.Blue ? Color.cyan : Color.red) + Environment.NewLine);
		allowRow = false;
		for (int i = 0; i < sortedList.Count; i++)
		{	
			if (sortedList[i].Team == firstTeam)
			{	
				if (allowRow)
				{
					Instance.scoreNamesBuilder.Append(Environment.NewLine);
				}
				allowRow = true;
				Instance.scoreNamesBuilder.Append(Get.Sized(sortedList[i].coloredName, 16));
				
			}
		}

		Get.Clear(Instance.scoreScoresBuilder,false); 
		Instance.scoreScoresBuilder.Append(Get.Colored(firstTeam == (int)Teams.Blue ? CPlayerManager.BlueTeamScore.ToString() : CPlayerManager.RedTeamScore.ToString(),
			firstTeam == (int)Teams.Blue ? Color.cyan : Color.red) + Environment.NewLine);
		allowRow = false;
		for (int i = 0; i < sortedList.Count; i++)
		{	
			if (sortedList[i].Team==firstTeam)
			{	
				if (allowRow)
				{
					Instance.scoreScoresBuilder.Append(Environment.NewLine);
				}
				allowRow = true;
				Instance.scoreScoresBuilder.Append(Get.Sized(sortedList[i].Score.ToString(),16));				
			}
		}

		Get.Clear(Instance.scoreDeathsBuilder,false);
		
		Instance.scoreDeathsBuilder.Append(Get.Colored(firstTeam == (int)Teams.Blue ? CPlayerManager.BlueTeamDeaths.ToString() : CPlayerManager.RedTeamDeaths.ToString(),
			firstTeam == (int)Teams.Blue ? Color.cyan : Color.red) + Environment.NewLine);
		allowRow = false;
		for (int i = 0; i < sortedList.Count; i++)
		{	
			if (sortedList[i].Team==firstTeam)
			{	
				if (allowRow)
				{
					Instance.scoreDeathsBuilder.Append(Environment.NewLine);
				}
				allowRow = true;
				Instance.scoreDeathsBuilder.Append(Get.Sized(sortedList[i].Deaths.ToString(),16));
				
			}
		}

		// One newline ends the last first-team row, and the second one stands in for the second
		// team's header row.
		Instance.scorePingsBuilder.Append(Environment.NewLine+Environment.NewLine);
		allowRow = false;
		for (int i = 0; i < sortedList.Count; i++)
		{	
			if (sortedList[i].Team == secondTeam)
			{	
				if (allowRow)
				{
					Instance.scorePingsBuilder.Append(Environment.NewLine);
				}
				allowRow = true;
				string ping = sortedList[i].ping.ToString();
				ping = Get.Colored(ping,
					sortedList[i].ping < 120 ? Color.green
					: sortedList[i].ping <220 ? Color.yellow
					: Color.red);
				Instance.scorePingsBuilder.Append(ping);
			}
		}
		// The newline before the header ends the last first-team name row, keeping the rows
		// aligned with the other columns.
		Instance.scoreNamesBuilder.Append(Environment.NewLine + Get.Colored("[ TEAM " + (secondTeam == (int)Teams.Blue ? "BLUE ]" : "RED ]"),
			secondTeam == (int)Teams.Blue ? Color.cyan : Color.red)+ Environment.NewLine);
		allowRow = false;
		for (int i = 0; i < sortedList.Count; i++)
		{	
			if (sortedList[i].Team == secondTeam)
			{	
				if (allowRow)
				{
					Instance.scoreNamesBuilder.Append(Environment.NewLine);
				}
				allowRow = true;
				Instance.scoreNamesBuilder.Append(Get.Sized(sortedList[i].coloredName, 16));
				
			}
		}
		
		Instance.scoreScoresBuilder.Append(Environment.NewLine + Get.Colored(secondTeam == (int)Teams.Blue ? CPlayerManager.BlueTeamScore.ToString() : CPlayerManager.RedTeamScore.ToString(),
			secondTeam == (int)Teams.Blue ? Color.cyan : Color.red) + Environment.NewLine);
		allowRow = false;
		for (int i = 0; i < sortedList.Count; i++)
		{	
			if (sortedList[i].Team==secondTeam)
			{	
				if (allowRow)
				{
					Instance.scoreScoresBuilder.Append(Environment.NewLine);
				}
				allowRow = true;
				Instance.scoreScoresBuilder.Append(Get.Sized(sortedList[i].Score.ToString(),16));				
			}
		}
		Instance.scoreDeathsBuilder.Append(Environment.NewLine + Get.Colored(secondTeam == (int)Teams.Blue ? CPlayerManager.BlueTeamDeaths.ToString() : CPlayerManager.RedTeamDeaths.ToString(),
			secondTeam == (int)Teams.Blue ? Color.cyan : Color.red) + Environment.NewLine);
		allowRow = false;
		for (int i = 0; i < sortedList.Count; i++)
		{	
			if (sortedList[i].Team==secondTeam)
			{	
				if (allowRow)
				{
					Instance.scoreDeathsBuilder.Append(Environment.NewLine);
				}
				allowRow = true;
				Instance.scoreDeathsBuilder.Append(Get.Sized(sortedList[i].Deaths.ToString(),16));
				
			}
		}
		
		// Every field in the names and scores arrays gets the same text. Deaths and pings each
		// have a single field.
		for (int i = 0; i < Instance.ScoreListNames.Length; i++)
		{
			Instance.ScoreListNames[i].text = Instance.scoreNamesBuilder.ToString();
		}
		for (int i = 0; i < Instance.ScoreListScores.Length; i++)
		{
			Instance.ScoreListScores[i].text = Instance.scoreScoresBuilder.ToString() ;
		}

		Instance.ScoreListDeaths.text = Instance.scoreDeathsBuilder.ToString();
		Instance.ScoreListPings.text = Instance.scorePingsBuilder.ToString();
	}

    /// <summary>
    /// Same descending sort by Score, one row per player with no headers. Names here are not
    /// size-wrapped, unlike the team layout.
    /// </summary>
    private static void ScoreListFreeForAll()
    { 
	    List<CPlayerManager> sortedList = new List<CPlayerManager>( CPlayerManager.playersList);
	    sortedList.Sort(delegate(CPlayerManager s1, CPlayerManager s2)
	    {
		    return -1 * s1.Score.CompareTo(s2.Score);
	    });
	    
	    Get.Clear(Instance.scorePingsBuilder,false);
	    
		for (int i = 0; i < sortedList.Count; i++)
		{
			{
				if (i > 0)
				{
					Instance.scorePingsBuilder.Append(Environment.NewLine);
				}
				
				string ping = sortedList[i].ping.ToString();
				ping = Get.Colored(ping,
					sortedList[i].ping < 120 ? Color.green
					: sortedList[i].ping <220 ? Color.yellow
					: Color.red);
				Instance.scorePingsBuilder.Append(ping);
			}
		}

		Get.Clear(Instance.scoreNamesBuilder,false);
		for (int i = 0; i < sortedList.Count; i++)
		{
			{
				if (i > 0)
				{
					Instance.scoreNamesBuilder.Append(Environment.NewLine);
				}
				
				Instance.scoreNamesBuilder.Append(sortedList[i].coloredName);				
			}
		}
		
		
		
		Get.Clear(Instance.scoreScoresBuilder,false);
		for (int i = 0; i < sortedList.Count; i++)
		{
			{
				if (i > 0)
				{
					Instance.scoreScoresBuilder.Append(Environment.NewLine);
				}
				
				Instance.scoreScoresBuilder.Append(sortedList[i].Score.ToString());				
			}
		}
		Get.Clear(Instance.scoreDeathsBuilder,false);
		
		for (int i = 0; i < sortedList.Count; i++)
		{
			{
				if (i > 0)
				{
					Instance.scoreDeathsBuilder.Append(Environment.NewLine);
				}
				
				Instance.scoreDeathsBuilder.Append(sortedList[i].Deaths.ToString());				
			}
		}
		
		
		for (int i = 0; i < Instance.ScoreListNames.Length; i++)
		{
			Instance.ScoreListNames[i].text = Instance.scoreNamesBuilder.ToString();
		}
		for (int i = 0; i < Instance.ScoreListScores.Length; i++)
		{
			Instance.ScoreListScores[i].text = Instance.scoreScoresBuilder.ToString() ;
		}

		Instance.ScoreListDeaths.text = Instance.scoreDeathsBuilder.ToString();
		Instance.ScoreListPings.text = Instance.scorePingsBuilder.ToString();
    }
	
	/// <summary>
	/// Sets on fire only the player whose owner ID matches, and clears every other player; an
	/// unknown ID leaves nobody on fire. The local owner gains a point when addScore is set and
	/// sees their own alert, while others see who took it.
	/// </summary>
	public static void DoTransferFire(int setOnFireID, bool addScore)
	{
		// Resetting this holds off the master's 10-second auto-assignment in Update.
		Instance.lastTimeSetOnFire = Time.time;
		for (int i = 0; i < CPlayerManager.playersList.Count; i++)
		{
			if (CPlayerManager.playersList[i].photonView.ownerId == setOnFireID)
			{  	
				CPlayerManager.playersList[i].IsOnFire = true;
				if (CPlayerManager.playersList[i].photonView.isMine)
				{
					if (addScore)
					{
						CPlayerManager.playersList[i].Score++;
					}
					AlertManager.Alert("You're the super box!",
							Color.red, AlertType.Top, 2f);
				}
				else
				{
					AlertManager.Alert(CPlayerManager.playersList[i].coloredName
					                   + " is now the super box!", Color.red, AlertType.Top, 2f);
				}
			}
			else
			{
				CPlayerManager.playersList[i].IsOnFire = false;
			}
		}
	}

	/// <summary>
	/// ServerTimestamp and the turn start are in milliseconds. Example: a difference of 12500 gives
	/// 12.5 seconds.
	/// </summary>
	public static float ElapsedTimeInTurn
	{
		get { return (PhotonNetwork.ServerTimestamp - PhotonNetwork.room.GetTurnStart()) / 1000f; }
	}
	public static float RemainingSeconds
	{
		get { return MatchDuration - ElapsedTimeInTurn; }
	}
	/// <summary>
	/// Stays true for the whole post-match countdown until the master loads the next level.
	/// </summary>
	public static bool Restarting
	{ 
		get
		{
			return RemainingSeconds<0;
		} 
	}
	#endregion

    private void OpenInGameMenu()
    {
        // The running fade is killed first so a quick Esc toggle can't leave two tweens fighting.
        // Interactivity switches immediately rather than after the fade.
        InGameMenu.DOKill();
        InGameMenu.DOFade(1, 0.5f);
        InGameMenu.interactable = true;
        InGameMenu.blocksRaycasts = true;

    }
    public void CloseInGameMenu()
    {
        InGameMenu.DOKill();
        InGameMenu.DOFade(0, 0.5f);
        InGameMenu.interactable = false;
        InGameMenu.blocksRaycasts = false;

    }

	private float lastUpdatedTimer;
	
	private float lastTimeCheckedRandomBoxChange;
    private float lastTimeSpawnedBoxBot;
    private float lastTimeChangedKingdom;

    public static float lastTimeFoundAction = 0f;
	/// <summary>
	/// Re-raycasts the pathfinder over the renderer bounds of the whole map after the mesh rebuild.
	/// </summary>
	private void UpdateMapOnce()
    {
        Pathfinder.Instance.DynamicRaycastUpdate(wholeMap.bounds);
    }

	[NonSerialized]
	private bool initialized;
    /// <summary>
    /// Each team is capped at ceil(maxPlayers / 2). For example, 9 players gives a cap of 5, and a
    /// team already at 5 is refused with a dialog.
    /// </summary>
    public void SelectTeam(int team)
    {
        if (team == (int)Teams.Blue)
        {
            if (CPlayerManager.BluePlayers>=Mathf.CeilToInt(PhotonNetwork.room.maxPlayers*0.5f))
            {
                DialogManager.PopUpDialog("Team full", "The selected team is full",DialogManager.DialogType.OkDialog,null);
                return;
            }
        }
        if (team == (int)Teams.Red)
        {
            if (CPlayerManager.RedPlayers>=Mathf.CeilToInt(PhotonNetwork.room.maxPlayers*0.5f))
            {
                DialogManager.PopUpDialog("Team full", "The selected team is full",DialogManager.DialogType.OkDialog,null);
                return;
            }
        }
        if (CPlayerManager.myPlayer != null)
        {
            CPlayerManager.myPlayer.Team = (byte)team;
        }
        
        PickTeamMenu.alpha = 0;
        PickTeamMenu.interactable = false;
        PickTeamMenu.blocksRaycasts = false;
        // The mode text and team flags are refreshed before the explanation panel opens in place
        // of the picker.
        ChangeModeExplain();
        SetGameModeInfo();

        ModeExplain.blocksRaycasts = true;
        ModeExplain.interactable = true;
        ModeExplain.alpha = 1;

        UpdateScoreList();
    }

    /// <summary>
    /// Uses TextMeshPro size tags for the smaller lines. Called from both box-bot counter setters.
    /// </summary>
    void UpdateWaitingMinigameScore()
    {
        waitingForPlayersT.text = "Waiting for other players..." + Environment.NewLine +
                                  "<size=25>But that doesn't mean you're all alone, so watch out!!</size>"+Environment.NewLine +
                                  "<size=20>" + Get.Colored("Killed: ",Color.green) + Get.ColorString(BoxBotsKilled,Color.cyan)+Get.Colored(" Died: ",Color.yellow) + Get.ColorString(DiedToBoxBots,Color.red)+"</size>";
    }

	#region Private Methods

	void LoadArena()
	{
		// A non-master client only gets an error log here and still goes on to load.
		if (!PhotonNetwork.isMasterClient)
		{
			Debug.LogError("PhotonNetwork : Trying to Load a level but we are not the master Client");
		}

		Debug.Log("PhotonNetwork : Loading Level : " + PhotonNetwork.room.playerCount);

        LoadRandomLevel();
	}

    /// <summary>
    /// Falls back to "Factory" when the list is empty. It rerolls up to three times to avoid
    /// repeating the last level, so a repeat is still possible, and certain with one map.
    /// </summary>
    public static void LoadRandomLevel()
    {
		if(mapList.Count == 0)
			mapList.Add("Factory");
		string lvlToLoad = mapList[UnityEngine.Random.Range(0, mapList.Count)];
		if (lvlToLoad==ReloadManager.lastLevelLoaded)
		   lvlToLoad = mapList[UnityEngine.Random.Range(0, mapList.Count)];
		if (lvlToLoad==ReloadManager.lastLevelLoaded)
		    lvlToLoad = mapList[UnityEngine.Random.Range(0, mapList.Count)];
		if (lvlToLoad==ReloadManager.lastLevelLoaded)
		    lvlToLoad = mapList[UnityEngine.Random.Range(0, mapList.Count)];
		ReloadManager.lastLevelLoaded = lvlToLoad;
		PhotonNetwork.LoadLevel(ReloadManager.lastLevelLoaded);
    }

	#region Dialog methods

	public void AreYouSureQuit()
	{
		// Choosing yes calls LeaveRoom, which in turn triggers OnLeftRoom's return to Loader.
		DialogManager.PopUpDialog("Quit to menu","Are you sure you want to quit this match?",
			DialogManager.DialogType.YesNoDialog,LeaveRoom,null);
	}

	#endregion
	
	#endregion
}
