/*
 * Holds the game's shared settings and session state in one persistent singleton object, and
 * drives idle behaviour and focus handling each frame. The Instance getter finds or spawns the
 * object, marks it to survive scene loads, loads the scene portrait sprites, and then serves every
 * static helper. LateUpdate clears the "last scene" flags, toggles the cursor, and runs two idle
 * timers: one starts the menu trailer, the other returns to the main menu. Character choices are
 * stored as a built-in ID plus an optional custom mod ID, and the getters prefer the custom one.
 * LoadScene, UpdateMultiplayerWinLoseType and PrepareNewHint mix scene loading, multiplayer result
 * bookkeeping and hint selection into this same shared state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Google2u;

public class GameSettings : MonoBehaviour 
{
	/// <summary>
	/// These flags only gate Debug.Log output. ShowOtherLogs covers portrait loading and unloading,
	/// and Awake uses ShowPhotonLogs to set the Photon log level to Full.
	/// </summary>
	[HeaderAttribute("Debug Console Logs:")]
	public bool ShowFadeLogs = false;	//this settings shouldnt change
	public bool ShowPhotonLogs = false;	//this settings shouldnt change
	public bool ShowMultiplayerLogs = false;	//this settings shouldnt change
	public bool ShowLoadResourceLogs = false;	//this settings shouldnt change
	public bool ShowSoundPlayLogs = false;	//this settings shouldnt change
	public bool ShowAtomsLogs = false;	//this settings shouldnt change
	public bool ShowWorkshopLogs = false;	//this settings shouldnt change
	public bool ShowUnloadAssetsLogs = false;	//this settings shouldnt change
	public bool ShowOtherLogs = false;	//this settings shouldnt change

	/// <summary>
	/// The thresholds are seconds of unscaled time, and a threshold of 0 switches its timer off
	/// because LateUpdate checks for a value above 0. A counter of -1 means its timer has fired,
	/// and it stops counting until something sets it back to 0.
	/// </summary>
	public float TimeOfInactiveToBackToMain = 0;
	public float TimeOfInactiveToBackToMainCounter = 0;
	public float TimeOfInactiveToStartTrailer = 0;
	public float TimeOfInactiveToStartTrailerCounter = 0;

	[HeaderAttribute("Only For Debuging:")]
	public bool TestGrammarAtomContainerInGame = false;
	public bool ButtonsHinting = false;
	public bool HideLogPanelInGame = false;
	public bool ShowConnectorsInLogPanels = false;
	public bool ShowFullScoreInLogPanels = false;
	public bool UnlockAllComebacks = false;

	public GameObject NetController;

#region 1. Singleton Instance:
	
	/// <summary>
	/// Cached singleton, filled on the first read of Instance and reused after that.
	/// </summary>
	private static GameSettings _Instance;
	
    /// <summary>
    /// Lookup order is the cached field, then a scene object named "GameSettings", then the
    /// "GameSettings" prefab from Resources. Returns null when none of these exist.
    /// </summary>
    public static GameSettings Instance
    {
        get
        {
            if (_Instance == null) 
			{
				GameObject gs = GameObject.Find("GameSettings");			
				
				if (!gs)
				{
					UnityEngine.Object newInst = Resources.Load("GameSettings");
					if (newInst) 
					{
						gs = Instantiate(newInst, Vector3.zero, Quaternion.identity) as GameObject;
						if (gs)
						{
							// Instantiate gives the copy a "(Clone)" name suffix, so renaming it
							// lets later GameObject.Find calls locate it.
							gs.name = "GameSettings";
							DontDestroyOnLoad(gs);
						}
					}
				}

				if (gs)
				{
					// _Instance must be set before ReloadScenePortraits runs. That method reads
					// Instance again, and the cached field makes that read return at once instead
					// of searching again.
					_Instance = gs.GetComponent<GameSettings>();
					
					ReloadScenePortraits();
					_Instance.LoadIcons();

					DontDestroyOnLoad(_Instance);
				}
			}
			
            return _Instance;
        }
    }
	
	/// <summary>
	/// Fills ScenePortraits with every sprite under the Resources path, replacing the array that
	/// was there before.
	/// </summary>
	public static void ReloadScenePortraits()
	{
		if (Instance.ShowOtherLogs) Debug.Log("ReloadScenePortraits()");
		_Instance.ScenePortraits = Resources.LoadAll<Sprite>("GFX/Scenes/Scenes");
	}
	
	/// <summary>
	/// Walks the array from the end, clears each slot and unloads each sprite. It keeps the texture
	/// of the first live sprite it meets (the highest index) and unloads that texture at the end,
	/// so the portraits are handled as sharing one atlas.
	/// </summary>
	public static void UnloadScenePortraits()
	{
		if (Instance.ShowOtherLogs) Debug.Log("UnloadScenePortraits()");
		
		Texture2D atlasTexture = null;
		if (_Instance.ScenePortraits != null)
		{
			for (int i = _Instance.ScenePortraits.Length - 1; i >= 0; i--)
			{
				Sprite s = _Instance.ScenePortraits[i];
				if (s)
				{
					_Instance.ScenePortraits[i] = null;
					if (atlasTexture == null)
					{
						atlasTexture = s.texture;
					}

					Resources.UnloadAsset(s);
				}
			}
		}
		// Setting the array to null makes GetScenePortrait reload the sprites on its next call.
		_Instance.ScenePortraits = null;
		
		if (atlasTexture != null)
		{
			Resources.UnloadAsset(atlasTexture);
		}
	}

	/// <summary>
	/// Reloads the portraits lazily when the array is null or empty. An index outside 0..Length-1
	/// logs an error and returns null; with 5 portraits, index 5 returns null.
	/// </summary>
	public Sprite GetScenePortrait(int index)
	{
		if (ScenePortraits == null || ScenePortraits.Length <= 0)
		{
			ReloadScenePortraits();
		}

		if (ScenePortraits != null && ScenePortraits.Length > 0 && index >= 0 && index < ScenePortraits.Length)
		{
			return ScenePortraits[index];
		}

		Debug.LogError("Portrait doesn't exist at index: " + index);
		return null;
	}
#endregion

#region 2. Settings:
#region Main Game Settings:

	[HeaderAttribute("Main Game Settings:")]
	public EGameType GameType = EGameType.SINGLEPLAYER;
	public bool DoRematchAfterFight = false;
	public bool ChangeSceneAfterFight = false;
	public bool ChangeCharacterAfterFight = false;

	public ESinglePlayerGameType SinglePlayerGameType = ESinglePlayerGameType.TUTORIAL_BASIC;
	
	public float InEditorMenuSpeed = 3;
	public float InEditorGameSpeed = 3;

	public GameState.GameData.StageData CurrentCampaignStage;
	
	public int CurrentCampaignStageIndex = -1;
	public EOnlineMultiPlayerGameType OnlineMultiPlayerGameType = EOnlineMultiPlayerGameType.PUBLIC;
	public int NewGrammarIteration = 0;

	[HideInInspector]
	public int NetGentelmanIndex = 0;

	/// <summary>
	/// Static, so it lives outside the instance and keeps its value across scene loads.
	/// </summary>
	public static bool IsSomeFreshNewUnlock = false;

	/// <summary>
	/// Keeps the screen from sleeping. The custom cursor is only applied while both the application
	/// and any overlay focus allow it.
	/// </summary>
	private void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		if (IsAppFocus)
		{
			SetCustomCursor();
		}

		LastWasSelectionScene = false;

		if (ShowPhotonLogs) PhotonNetwork.logLevel = PhotonLogLevel.Full;
	}

	/// <summary>
	/// True only while both controllers exist and the round is paused. Online multiplayer never
	/// counts as paused, even when Paused is set.
	/// </summary>
	public bool IsGamePaused()
	{
		return SceneController.Instance && GameBaseController.Instance && GameBaseController.Instance.Paused && 
			Instance.GameType != GameSettings.EGameType.MULTIPLAYER;
	}

	/// <summary>
	/// The three scene flags are cleared on any frame where their scene's controller is missing, so
	/// they only stay true while that scene is loaded.
	/// </summary>
	private void LateUpdate()
	{
		if (!SceneController.Instance)
		{
			LastSceneWasInGame = false;
		}

		if (!WinLoseController.Instance)
		{
			LastSceneWasInWinLose = false;
		}

		if (!MultiJoiningButtonPanel.MultiJoiningButtonPanelInstance)
		{
			LastSceneWasInMultiJoining = false;
		}

		// The cursor shows after mouse movement, or when the last input was neither gamepad nor
		// touch. A hidden cursor is locked after gamepad input but stays unlocked after touch. The
		// state is only written when visibility actually changes.
		if (Input.mousePresent)
		{
			bool showCursor = OSInputController.Instance.WasSomeMouseMove() ||
			                  (OSInputController.Instance.LastInputType != OSInputController.InputType.Gamepad &&
			                   OSInputController.Instance.LastInputType != OSInputController.InputType.Touch);
			if (Cursor.visible != showCursor)
			{
				Cursor.visible = showCursor;
				if (!showCursor && OSInputController.Instance.LastInputType != OSInputController.InputType.Touch)
				{
					Cursor.lockState = CursorLockMode.Locked;
				}
				else
				{
					Cursor.lockState = CursorLockMode.None;
				}
			}
		}

		FullscreenToggler.UpdateFullscreenResolution();

		// Both idle timers below only run once a trailer object has existed at some point.
		if (!TrailerMovie.WasInstance)
		{
			return;
		}

		// Input only resets counters that are counting up. A counter at -1 is above neither check,
		// so input does not re-arm a timer that has already fired.
		if (TimeOfInactiveToBackToMainCounter > 0 || TimeOfInactiveToStartTrailerCounter > 0)
		{
			if (OSInputController.Instance.WasSomeInput())
			{
				TimeOfInactiveToBackToMainCounter = 0;
				TimeOfInactiveToStartTrailerCounter = 0;
			}
		}

		// The trailer timer only runs on the main menu start state with no splash showing, and the
		// back-to-menu counter is held at 0 there. For example, with a threshold of 60 the trailer
		// starts after 60 idle seconds and the counter becomes -1. Leaving this state sets the
		// counter back to 0.
		if ((!SplashMovie.Instance || !SplashMovie.Instance.gameObject.GetActive()) &&
		    MainMenuButtonPanel.MainMenuButtonPanelInstance &&
		    MainMenuButtonPanel.MainMenuButtonPanelInstance.State == MainMenuButtonPanel.MenuState.MENUSTARTED)
		{
			TimeOfInactiveToBackToMainCounter = 0;
			if (TimeOfInactiveToStartTrailer > 0 && TimeOfInactiveToStartTrailerCounter >= 0)
			{
				TimeOfInactiveToStartTrailerCounter += Time.unscaledDeltaTime;
				if (TimeOfInactiveToStartTrailerCounter >= TimeOfInactiveToStartTrailer)
				{
					TimeOfInactiveToStartTrailerCounter = -1;
					if (TrailerMovie.Instance)
					{
						TrailerMovie.Instance.ShowTrailer();
					}
				}
			}
		}
		else
		{
			TimeOfInactiveToStartTrailerCounter = 0;
		}

		// The back-to-menu timer counts outside the splash, either when no start controller exists
		// or when the menu panel is in another state. In a game scene it only advances during a
		// round and is zeroed between rounds.
		if (TimeOfInactiveToBackToMain > 0)
		{
			if ((!SplashMovie.Instance || !SplashMovie.Instance.gameObject.GetActive()) &&
			    (!NewStartController.Instance ||
			     (MainMenuButtonPanel.MainMenuButtonPanelInstance &&
			      MainMenuButtonPanel.MainMenuButtonPanelInstance.State != MainMenuButtonPanel.MenuState.MENUSTARTED)))
			{
				if (TimeOfInactiveToBackToMainCounter >= 0)
				{
					if (SceneController.Instance)
					{
						if (GameBaseController.Instance.IsDuringRound())
						{
							TimeOfInactiveToBackToMainCounter += Time.unscaledDeltaTime;
						}
						else
						{
							TimeOfInactiveToBackToMainCounter = 0;
						}
					}
					else
					{
						TimeOfInactiveToBackToMainCounter += Time.unscaledDeltaTime;
					}

					// When the timer fires, the game switches to single player and marks the
					// counter spent. If the menu panel exists, it jumps back to the start state;
					// otherwise it saves, drops the network connection and loads "menu".
					if (TimeOfInactiveToBackToMainCounter >= TimeOfInactiveToBackToMain)
					{
						Instance.GameType = EGameType.SINGLEPLAYER;
						TimeOfInactiveToBackToMainCounter = -1;

						if (MainMenuButtonPanel.MainMenuButtonPanelInstance)
						{
							// Seeding the trailer counter shortens the next trailer wait. With a
							// back-to-menu threshold of 120 and a trailer threshold of 180, the
							// trailer starts 60 s after returning to the menu. The value 200 used
							// for the credits fires the trailer on the next frame when its
							// threshold is 200 or less.
							if (MainMenuButtonPanel.MainMenuButtonPanelInstance.State == MainMenuButtonPanel.MenuState.CREDITS)
							{
								TimeOfInactiveToStartTrailerCounter = 200;
							}
							else
							{
								TimeOfInactiveToStartTrailerCounter = TimeOfInactiveToBackToMain;
							}

							MainMenuButtonPanel.MainMenuButtonPanelInstance.SwitchState(MainMenuButtonPanel.MenuState.MENUSTARTED, null);
						}
						else
						{
							if (SceneController.Instance)
							{
								SoundManager.Instance.StopSceneAmbience();
							}

							GameState.Instance.Save();

							if (OSNetController.Instance)
							{
								OSNetController.Get().Disconnect();
								Instance.DestroyNetController();
							}

							// The idle return loads the menu without a fade, and with
							// showLoadingScreenAfterLevel set to false.
							Instance.StartWithFadeIn = false;
							Instance.LoadScene("menu", false);
						}
					}
				}
			}
			else
			{
				TimeOfInactiveToBackToMainCounter = 0;
			}
		}
	}

	private void ShowTrailer()
	{
	}

	public string DefaultAIStrategy = "predicate_cont";

	public int TimerThreshold = 10;

	/// <summary>
	/// Each character slot is a pair of IDs. The private built-in ID names the base character, and
	/// the custom ID, when not empty, names a workshop mod and takes precedence in the getters. The
	/// opponent's built-in ID starts empty, unlike the local slots.
	/// </summary>
	private string _GentelmanOneId = "Potter";
	private string _CustomGentelmanOneId = string.Empty;
	public string GentelmanOneName = string.Empty;

	private string _NetMyGentelmanId = "Potter";
	private string _NetMyCustomGentelmanId = string.Empty;

	private string _GentelmanTwoId = "Potter";
	private string _CustomGentelmanTwoId = string.Empty;
	public string GentelmanTwoName = string.Empty;

	private string _NetOpponentGentelmanId = string.Empty;
	private string _NetOpponentCustomGentelmanId = string.Empty;

	public string SceneId = "WestWorld";
	public string NetMySceneId = "WestWorld";
	public string NetOpponentSceneId = string.Empty;
	public string NetOpponentPlatform = string.Empty;
	public string NetOpponentMatchVer = string.Empty;

	[Header("Photon Multiplayer Game Version")]
	public string TutorialSceneId = "Gym";
	public string TutorialGentelmanOneID = "Potter";
	public string TutorialGentelmanOneName = "Potter Fluffy Gun";
	public string TutorialGentelmanOneSprite = string.Empty;
	public string TutorialGentelmanTwoID = "Marilyn";
	public string TutorialGentelmanTwoName = "Marilyn Morphineus";
	public string TutorialGentelmanTwoSprite = "marilyn_morphineus2k_sprite";
	public string ShowCreditsAfterUnlockGentelmanID = "Fork";

	[Header("Photon Multiplayer Game Version")]
	public string PhotonMultiVer = "1.00";
	public List<MatchVerDesc> MultiVerDiffDesc = new List<MatchVerDesc>();

	[Header("Internal MatchMaking Version")]
	public string CurrentMatchVer = "1.00";
	public List<MatchVerDesc> MatchVerDiffDesc = new List<MatchVerDesc>();

	/// <summary>
	/// Serializable so that version notes can be edited in the inspector. Each entry ties a version
	/// string to a description (a text area 3 to 12 lines tall) and to lists of newly added
	/// character and scene IDs.
	/// </summary>
	[Serializable]
	public class MatchVerDesc
	{
		public string ForMatchVer = string.Empty;
		[TextArea(3,12)]
		public string DiffDesc;
		public List<string> NewCharacters = new List<string>();
		public List<string> NewScenes = new List<string>();
	}

	/// <summary>
	/// Unity serializes enum fields as their integer values, so the explicit numbers keep values
	/// already saved in the inspector pointing at the same members.
	/// </summary>
	public enum EGameType
	{
		SINGLEPLAYER = 0,
		LOCAL_MULTIPLAYER = 1,
		MULTIPLAYER = 2,
		WORKSHOP = 3,
	}

	public enum EOnlineMultiPlayerGameType
	{
		PUBLIC = 0,
		PRIVATE = 1,
	}

	public enum ESinglePlayerGameType
	{
		TUTORIAL_BASIC = 0,
		TUTORIAL_ADVANCED = 1,
		INSTANT = 2,
		STORY = 3,
	}

	public bool EnableVO = false;

	public AnimationCurve ShakeCurve;

	public string MultiOpponentNickName = string.Empty;

	public int MultiOpponentWinsCount = 0;
	public int MultiOpponentLosesCount = 0;
	public int MultiOpponentAbandonedCount = 0;
	public int MultiOpponentRankingPlace = 0;

	/// <summary>
	/// Static multiplayer handshake flags. ResetMultiplayerData clears the first three but not the
	/// two "Fresh"/"After" flags below.
	/// </summary>
	public static bool OpponentIsReadyToReceiving = false;
	public static bool DoOnRemoteOpponentState = false;
	public static bool DoOnRemoteOpponentIsReadyToStart = false;

	public static bool IsFreshRemoteOpponentState = false;
	public static bool WasUpdateOpponentMultiStateAfterLoadScene = false;

	/// <summary>
	/// Hidden session flags for the win/lose screen. ResetMultiplayerData clears all of them except
	/// HandshakeReceived.
	/// </summary>
	[HideInInspector]
	public bool HandshakeReceived = false;
	[HideInInspector]
	public bool WinLoseRematchReceived = false;
	[HideInInspector]
	public bool WinLoseRandomRematchReceived = false;
	[HideInInspector]
	public bool WinLoseILeft = false;
	[HideInInspector]
	public bool WinLoseILeftInGame = false;
	[HideInInspector]
	public bool WinLosePlayerLeft = false;
	[HideInInspector]
	public bool WinLosePlayerLeftInGame = false;
	[HideInInspector]
	public bool WinLoseDisconnected = false;

	[HideInInspector]
	public string WinLoseAvailableScenes = string.Empty;

	/// <summary>
	/// LoadScene sets this to true only for scenes listed in SceneList, and to false for all other
	/// scenes.
	/// </summary>
	public bool DuringLoadingScene = false;
	public bool IsShowingCreditsAfterLastUnlock = false;

	public bool AndCarryOn = false;

	public Texture2D CursorTexture = null;
	
	public bool TwitchEnabled = false;
	public bool RemoteTwitch = false;
	[HideInInspector]
	public int SingleStoryModeRole = 0;

	public GameObject SnowFlakesPrefab = null;
	public bool SnowFlakesEnabled = false;

	/// <summary>
	/// Null after UnloadScenePortraits. GetScenePortrait refills it on demand.
	/// </summary>
	private Sprite[] ScenePortraits;
#endregion

#region Sprites:
	public Sprite CustomModIconSprite = null;
	public Sprite SteamModIconSprite = null;
	public Sprite SteamModBrokenIconSprite = null;

	public Sprite ModVisibleIconSprite = null;
	public Sprite ModInvisibleIconSprite = null;
	public Sprite ModDamagedIconSprite = null;

	public Sprite ButtonFrameOnClickSprite = null;
	
	//ui sprites: same as in mesh text component so not take to build from here
	public Color DefaultBackgroundColor;
	public Color FontColorNormal;
	public Color FontColorHighlighted;
	public Color FontColorPressed;
	public Color FontColorDisabled;
	public Color FontColorChosedGood;
	public Color FontColorChosedWrong;
#endregion

#region Atom Hover Effect:

	public Vector3 AtomHoverRescale;

#endregion

#region Interface settings:
#region Interface: Start Screen:
	
	public int MediumHitThreshold = 10;
	public int CriticalHitThreshold = 12;
	public int NearDeathThreshold = 10;
	public bool AlwaysCeilScore = true;

	public int GentelmenOneHP = 15;
	public int GentelmenTwoHP = 15;

	public float VulnerabilityMultiplayer = 2f;
	public float SceneRestrictedAtomMultiplayer = 1.5f;
	public float GentelmanRestrictedAtomMultiplayer = 1.5f;
	public int MinCloseGroupAtoms = 2;

	public float NotifierTimeout = 1.0f;
	public float IntroOutroLag = 0.35f;

	public float BasePointsMultiplier = 2;	// Sentence Points = Base Points Multiplier x Depth Level
	public float SubstanceGroupPoints = 2;	// extra SG points
	public float FlavourGroupPoints = 1;	// extra FG points
	public int FailPoints = 3;				// Wrong Link Points	// Penalty Points = Fail Points x Multiplier Points	
	public int FailPointsMultiplierEveryNextFail = 2;

	public float PortraitsOffset = 250;
	public float PortraitsOffsetSpeed = 0.3f;

	/// <summary>
	/// The three AND-count defaults add up to 1.0 (0.1 + 0.65 + 0.25).
	/// </summary>
	public float AndNoPropability = 0.1f;			// couple AND
	public float AndOnePropability = 0.65f;
	public float AndTwoPropability = 0.25f;
	public float AndOnHandPropability = 0.25f;
	public float ButInsteadAndPropability = 0.25f;

	public float TwitchBaseScore = 10.0f;

	public List<Sprite> Icons = new List<Sprite>();

	public float TimeoutDisableUITime = 1.0f;
	public float PauseBetweenTurns = 1.0f;

	public bool StartWithFadeIn = true;

	/// <summary>
	/// Last value passed to OnApplicationPause.
	/// </summary>
	private bool ApplicationPausedStatus = true;
	
	#endregion

	public WinLoseController.WinLose WinLoseType = WinLoseController.WinLose.SINGLE_LOSE;

	/// <summary>
	/// Target ratio of silly hints to serious hints, plus the tolerance around it. PrepareNewHint
	/// clamps both to 0..1 on every call.
	/// </summary>
	public float TargetHintRatioSillyToSirious = 0.2f;
	public float MaxHintRatioSpread = 0.02f;

	public StringList SeriousHints = new StringList();
	public StringList SillyHints = new StringList();

	/// <summary>
	/// These four properties are thin wrappers over the private fields below. Awake clears
	/// LastWasSelectionScene, and LateUpdate clears the other three whenever their scene's
	/// controller is missing.
	/// </summary>
	public bool LastWasSelectionScene
	{
		get
		{
			return MyLastWasSelectionScene;
		}

		set
		{
			MyLastWasSelectionScene = value;
		}
	}

	public bool LastSceneWasInGame
	{
		get
		{
			return MyLastSceneWasInGame;
		}

		set
		{
			MyLastSceneWasInGame = value;
		}
	}

	public bool LastSceneWasInWinLose
	{
		get
		{
			return MyLastSceneWasInWinLose;
		}

		set
		{
			MyLastSceneWasInWinLose = value;
		}
	}

	public bool LastSceneWasInMultiJoining
	{
		get
		{
			return MyLastSceneWasInMultiJoining;
		}

		set
		{
			MyLastSceneWasInMultiJoining = value;
		}
	}

	private bool MyLastWasSelectionScene = false;
	private bool MyLastSceneWasInGame = false;
	private bool MyLastSceneWasInWinLose = false;
	private bool MyLastSceneWasInMultiJoining = false;

	public int FreshFinishedConditionsInLastGame = 0;
	public int FreshUnlockedComebacksInLastGame = 0;

	public WinLoseController.WinLoseFinalWinner FinalWinner = WinLoseController.WinLoseFinalWinner.NONE;

	[HideInInspector]
	public string CurrentHintString = string.Empty; 

	/// <summary>
	/// -1 means no ratio has been measured yet. PrepareNewHint only computes it once both totals
	/// are above 1, and after that it keeps the last computed value.
	/// </summary>
	private float CurrentHintRatio = -1.0f;
	private int TotalSiriousHints = 0;
	private int TotalSillyHints = 0;
	private int LastUsedSeriousHintID = -1;
	private int LastUsedSillyHintID = -1;

	/// <summary>
	/// An empty ID passes through as empty. A non-empty ID must resolve to a character row with a
	/// name; otherwise an error is logged and empty is stored, so the getters fall back to the
	/// built-in ID.
	/// </summary>
	private static void SetCustomGentelmanID(string customGentelmanID, out string forCustomString)
	{
		if (customGentelmanID.Length > 0)
		{
			GentelmenListRow customCharacterRow = GentelmenListManager.GetGentelmanDesc(customGentelmanID, false);
			if (customCharacterRow == null || customCharacterRow._Name.Length <= 0)
			{
				Debug.LogError("No custom gentelmanID! " + customGentelmanID);
				forCustomString = string.Empty;
				return;
			}
		}

		forCustomString = customGentelmanID;
	}

	/// <summary>
	/// Splits one ID into a built-in and a custom ID. A built-in ID gives ("Potter", ""). For any
	/// other ID, the owned character mods are searched by internal ID: a match stores the mod's
	/// base character as built-in and the validated mod ID as custom. An ID with no match is stored
	/// as if it were built-in, with an empty custom part.
	/// </summary>
	private static void SetGentelmanIDs(string gentelmanID, out string forBuiltInString, out string forCustomString)
	{
		forBuiltInString = string.Empty;
		forCustomString = string.Empty;

		bool wasFound = false;
		if (!GentelmenListManager.IsBuiltInGentelman(gentelmanID))
		{
			foreach (WorkshopController.WorkshopMod mod in WorkshopController.Instance.AllOwnedCharacterMods)
			{
				if (mod._InternalData.ID == gentelmanID)
				{
					wasFound = true;
					forBuiltInString = mod._CharacterData._ModedCharacterNameID;
					forCustomString = gentelmanID;

					// The custom ID is re-run through validation, which may overwrite the value
					// just assigned with empty.
					SetCustomGentelmanID(gentelmanID, out forCustomString);
					break;
				}
			}
		}

		if (!wasFound)
		{
			forBuiltInString = gentelmanID;
			forCustomString = string.Empty;
		}
	}

			public string GetCustomGentelmanOneId()
			{
				return _CustomGentelmanOneId;
			}

			/// <summary>
			/// With onlyBuiltIn set, the base character ID is returned even when a mod is selected.
			/// This is used where stats are keyed by base character.
			/// </summary>
			public string GetGentelmanOneId(bool onlyBuiltIn = false)
			{
				if (onlyBuiltIn)
				{
					return _GentelmanOneId;
				}

				return (_CustomGentelmanOneId.Length > 0 ? _CustomGentelmanOneId : _GentelmanOneId);
			}

			/// <summary>
			/// The built-in ID is stored unchecked; only the custom ID is validated.
			/// </summary>
			public void SetGentelmanOneId(string builtInID, string customID)
			{
				_GentelmanOneId = builtInID;
				SetCustomGentelmanID(customID, out _CustomGentelmanOneId);
			}

			public void SetGentelmanOneId(string gentelmanID)
			{
				SetGentelmanIDs(gentelmanID, out _GentelmanOneId, out _CustomGentelmanOneId);
			}

	public string GetMyCustomNetGentelmanId()
	{
		return _NetMyCustomGentelmanId;
	}

	/// <summary>
	/// Same precedence rule as the local slots: a non-empty custom ID wins unless onlyBuiltIn is
	/// set.
	/// </summary>
	public string GetMyNetGentelmanId(bool onlyBuiltIn = false)
	{
		if (onlyBuiltIn)
		{
			return _NetMyGentelmanId;
		}

		return (_NetMyCustomGentelmanId.Length > 0 ? _NetMyCustomGentelmanId : _NetMyGentelmanId);
	}

	public void SetMyNetGentelmanId(string builtInID, string customID)
	{
		_NetMyGentelmanId = builtInID;
		SetCustomGentelmanID(customID, out _NetMyCustomGentelmanId);
	}

	public string GetCustomGentelmanTwoId()
	{
		return _CustomGentelmanTwoId;
	}

	public string GetGentelmanTwoId(bool onlyBuiltIn = false)
	{
		if (onlyBuiltIn)
		{
			return _GentelmanTwoId;
		}

		return (_CustomGentelmanTwoId.Length > 0 ? _CustomGentelmanTwoId : _GentelmanTwoId);
	}

	public void SetGentelmanTwoId(string builtInID, string customID)
	{
		_GentelmanTwoId = builtInID;
		SetCustomGentelmanID(customID, out _CustomGentelmanTwoId);
	}

	/// <summary>
	/// Resolves a single ID that may be either a built-in character or an owned mod; see
	/// SetGentelmanIDs.
	/// </summary>
	public void SetGentelmanTwoId(string gentelmanID)
	{
		SetGentelmanIDs(gentelmanID, out _GentelmanTwoId, out _CustomGentelmanTwoId);
	}

	public string GetOpponentNetGentelmanId(bool onlyBuiltIn = false)
	{
		if (onlyBuiltIn)
		{
			return _NetOpponentGentelmanId;
		}

		return (_NetOpponentCustomGentelmanId.Length > 0 ? _NetOpponentCustomGentelmanId : _NetOpponentGentelmanId);
	}

	/// <summary>
	/// Called with the opponent's two IDs. A custom ID that does not resolve locally is stored as
	/// empty, so the opponent falls back to the built-in character.
	/// </summary>
	public void SetOpponentNetGentelmanId(string builtInID, string customID)
	{
		_NetOpponentGentelmanId = builtInID;
		SetCustomGentelmanID(customID, out _NetOpponentCustomGentelmanId);
	}

	/// <summary>
	/// Sets WinLoseType and adjusts the saved multiplayer stats after a match. It bails out with an
	/// error unless both controllers exist and two players are in the game. The checks run in
	/// order: a finished match with a winner, then abandonment, then disconnection, then the normal
	/// win/lose outcome.
	/// </summary>
	public void UpdateMultiplayerWinLoseType()
	{
		if (!GameBaseController.Instance)
		{
			Debug.LogError("No GameBaseController.Instance!");
			return;
		}

		if (!SceneController.Instance)
		{
			Debug.LogError("No SceneController.Instance!");
			return;
		}

		if (!SceneController.Instance.AreTwoPlayersInGame())
		{
			Debug.LogError("SceneController.Instance.AreTwoPlayersInGame() == false!");
			return;
		}

		bool isGameFinishedAndIsSomeWinner = false;

		if (SceneController.Instance && GameBaseController.Instance.IsGameFinished() && GameBaseController.Instance.GetWinnerIndex() != -1)
		{
			Debug.Log("isGameFinishedAndIsSomeWinner!");
			isGameFinishedAndIsSomeWinner = true;
		}

		// Abandonment only decides the result when the match did not end with a winner.
		if (!isGameFinishedAndIsSomeWinner && (GameBaseController.Instance.IsAbandoned() || GameBaseController.Instance.IsOpponentAbandoned()))
		{
			Instance.WinLoseType = WinLoseController.WinLose.MULTIPLAYER_ABANDONED;

			if (GameBaseController.Instance.IsAbandonedInGame())
			{
			}
			else
			{
				// AbandonedWasIncrement means an abandon was counted in advance. Since the match
				// resolved this way, that count is taken back.
				if (SceneController.Instance && GameBaseController.Instance.AbandonedWasIncrement)
				{
					GameState.Instance.GetData().MultiAbandonedCount -= 1;
					GameState.Instance.Data.WasStatsChanges = true;
				}

				if (GameBaseController.Instance.IsOpponentAbandonedInGame())
				{
					if (Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
					{
						// Stats per character and per scene are only recorded for online
						// MULTIPLAYER, keyed by the base character ID. The global win count below
						// is raised in every game type.
						GameState.Instance.GetData().GetOrGreateGentelman(GetMyNetGentelmanId(true)).GetOrCreateOnlineMultiStats(SceneId).TotalWins++;
						GameState.Instance.LastGameStats.TotalWins++;
					}

					GameState.Instance.GetData().MultiWinsCount++;
					GameState.Instance.Data.WasStatsChanges = true;

					if (SceneController.Instance)
					{
						Instance.FinalWinner = WinLoseController.WinLoseFinalWinner.ME;
					}
				}
			}
		}
		else if (!isGameFinishedAndIsSomeWinner && GameBaseController.Instance.IsDisconnected())
		{
			Instance.WinLoseType = WinLoseController.WinLose.MULTIPLAYER_DISCONNECTED;

			if (SceneController.Instance && GameBaseController.Instance.AbandonedWasIncrement)
			{
				GameState.Instance.GetData().MultiAbandonedCount -= 1;
				GameState.Instance.Data.WasStatsChanges = true;
			}
		}
		else
		{
			int localPlayerIndex = -1;
				
			// Exact type comparison, so a subclass of either controller leaves the index at -1,
			// and the method returns after logging.
			if (GameBaseController.Instance.GetType() == typeof(MultiMasterGameController))
			{
				localPlayerIndex = ((MultiMasterGameController)GameBaseController.Instance).LocalPlayerIndex;
			}
			else if (GameBaseController.Instance.GetType() == typeof(MultiSlaveGameController))
			{
				localPlayerIndex = ((MultiSlaveGameController)GameBaseController.Instance).LocalPlayerIndex;
			}

			if (localPlayerIndex == -1)
			{
				Debug.LogError("localPlayerIndex == -1 because GameBaseController.Instance.GetType() = " + GameBaseController.Instance.GetType());
				
				return;
			}
			
			Instance.WinLoseType = GameBaseController.Instance.GetWinnerIndex() == localPlayerIndex ? WinLoseController.WinLose.MULTIPLAYER_WIN : WinLoseController.WinLose.MULTIPLAYER_LOSE;

			// In this branch, stats only change when an abandon was counted in advance. The
			// pre-counted abandon is then replaced by a win or a loss.
			if (SceneController.Instance && GameBaseController.Instance.AbandonedWasIncrement)
			{
				GameState.Instance.GetData().MultiAbandonedCount--;
				GameState.Instance.Data.WasStatsChanges = true;
			
				if (Instance.WinLoseType == WinLoseController.WinLose.MULTIPLAYER_WIN)
				{
					if (Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
					{
						GameState.Instance.GetData().GetOrGreateGentelman(GetMyNetGentelmanId(true)).GetOrCreateOnlineMultiStats(SceneId).TotalWins++;
						GameState.Instance.LastGameStats.TotalWins++;
					}

					GameState.Instance.GetData().MultiWinsCount++;
					GameState.Instance.Data.WasStatsChanges = true;
				
					Instance.FinalWinner = WinLoseController.WinLoseFinalWinner.ME;
				}
				else if (Instance.WinLoseType == WinLoseController.WinLose.MULTIPLAYER_LOSE)
				{
					if (Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
					{
						GameState.Instance.GetData().GetOrGreateGentelman(GetMyNetGentelmanId(true)).GetOrCreateOnlineMultiStats(SceneId).TotalLost++;
						GameState.Instance.LastGameStats.TotalLost++;
					}

					GameState.Instance.GetData().MultiLosesCount++;
					GameState.Instance.Data.WasStatsChanges = true;
				
					Instance.FinalWinner = WinLoseController.WinLoseFinalWinner.OPPONENT;
				}
			}
		}
	}

	/// <summary>
	/// Scrolls scroll_rect so that selectedObject is fully inside the viewport, and does nothing
	/// unless the object has a RectTransform. ForceUpdateCanvases first makes the layout rects
	/// current.
	/// </summary>
	public void UpdateScrollRectToCurrentSelection(ScrollRect scroll_rect, GameObject selectedObject)
	{
		if (scroll_rect && selectedObject && scroll_rect.content && scroll_rect.viewport && selectedObject.transform.GetType() == typeof(RectTransform))
		{
			Canvas.ForceUpdateCanvases();
			
			RectTransform selectedTransform = (RectTransform)selectedObject.transform;
			bool foundRightParent = false;
			// The counter is decremented before each check, so the walk looks at no more than 9
			// parents when searching for the direct child of the content.
			int maxParentsVerifyCounter = 10;
			while (true)
			{
				foundRightParent = false;
				
				--maxParentsVerifyCounter;
				if (maxParentsVerifyCounter <= 0)
				{
					break;
				}

				if (!selectedTransform.parent)
				{
					break;
				}

				if (selectedTransform.parent == scroll_rect.content.transform)
				{
					foundRightParent = true;
					break;
				}
				else
				{
					selectedTransform = (RectTransform)selectedTransform.parent;
				}
			}

			if (selectedTransform)
			{
				if (foundRightParent)
				{
					float addingOffset = selectedTransform.rect.height;

					// If the content has scrolled past the item's top, it is moved back so the
					// item's top edge sits at the viewport top.
					float checkedOffset = Mathf.Abs(selectedTransform.localPosition.y);
					foundRightParent = false;
					if (scroll_rect.content.anchoredPosition.y > checkedOffset)
					{
						if (checkedOffset <= 0)
						{
							checkedOffset = Mathf.Max(checkedOffset - 5, 0);
						}
						else
						{
							checkedOffset = Mathf.Max(checkedOffset, 0);
						}

						scroll_rect.content.anchoredPosition = new Vector2(scroll_rect.content.anchoredPosition.x, checkedOffset);
						foundRightParent = true;
					}
					else
					{
						// Item bottom minus viewport height gives the scroll needed to show the
						// bottom edge. For an item at y -300 with height 50 in a 200-high
						// viewport, this is 350 - 200 = 150. The last item gets 5 extra units,
						// capped at the content height.
						checkedOffset = Mathf.Abs(selectedTransform.localPosition.y - addingOffset) - scroll_rect.viewport.rect.height;
						if (scroll_rect.content.anchoredPosition.y < checkedOffset)
						{
							if (Mathf.Abs(selectedTransform.localPosition.y - addingOffset) >= scroll_rect.content.rect.height - addingOffset)
							{
								checkedOffset = Mathf.Min(checkedOffset + 5, scroll_rect.content.rect.height);
							}
							else
							{
								checkedOffset = Mathf.Min(checkedOffset, scroll_rect.content.rect.height);
							}

							scroll_rect.content.anchoredPosition = new Vector2(scroll_rect.content.anchoredPosition.x, checkedOffset);
							foundRightParent = true;
						}
					}

					if (foundRightParent)
					{
						// Zeroing the velocity stops inertia from dragging the content away from
						// the position just set.
						scroll_rect.velocity = new Vector2(0, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Chooses serious or silly hints, then picks one hint from the chosen list and stores its
	/// localized text. The ratio rule overrides the random roll once totals exist. With target 0.2
	/// and spread 0.02, 3 silly against 10 serious gives 0.3, which is above 0.22 and forces a
	/// serious hint.
	/// </summary>
	public void PrepareNewHint()
	{
		bool isSiriousHint = true;
		StringList activeHintList = SeriousHints;
		int lastUsedID = LastUsedSeriousHintID;

		TargetHintRatioSillyToSirious = Mathf.Clamp(TargetHintRatioSillyToSirious, 0.0f, 1.0f);
		MaxHintRatioSpread = Mathf.Clamp(MaxHintRatioSpread, 0.0f, 1.0f);

		if (TotalSillyHints > 1 && TotalSiriousHints > 1)
		{
			CurrentHintRatio = ((float)TotalSillyHints/(float)TotalSiriousHints);
		}

		bool decidedSilly = (UnityEngine.Random.value <= TargetHintRatioSillyToSirious);
		if (CurrentHintRatio != -1.0f)
		{
			if (CurrentHintRatio > TargetHintRatioSillyToSirious + MaxHintRatioSpread)
			{
				decidedSilly = false;
			}
			else if (CurrentHintRatio < TargetHintRatioSillyToSirious - MaxHintRatioSpread)
			{
				decidedSilly = true;
			}
		}

		if (decidedSilly)
		{
			activeHintList = SillyHints;
			isSiriousHint = false;
			lastUsedID = LastUsedSillyHintID;
		}

		// The counters advance even when the chosen list is empty, so the ratio tracks choices,
		// not hints actually shown.
		if (isSiriousHint)
		{
			++TotalSiriousHints;
		}
		else
		{
			++TotalSillyHints;
		}

		if (activeHintList.List.Count > 0)
		{
			int hintID = 0;

			int setHintIDMaxProtectCounter = 10;
			// A two-item list alternates between its items. A longer list redraws while the draw
			// repeats the last hint, and once the counter runs out a repeat is allowed. A one-item
			// list always uses index 0.
			if (activeHintList.List.Count == 2 && lastUsedID >= 0)
			{
				hintID = 1 - lastUsedID;
			}
			else if (activeHintList.List.Count >= 2)
			{
				while ((hintID = UnityEngine.Random.Range(0, activeHintList.List.Count)) == lastUsedID)
				{
					--setHintIDMaxProtectCounter;
					if (setHintIDMaxProtectCounter < 0)
					{
						break;
					}
				}
			}


			hintID = Mathf.Clamp(hintID, 0, activeHintList.List.Count - 1);
			// The list holds localization keys, not display text, and they are looked up under the
			// "Hints/" prefix.
			CurrentHintString = I2.Loc.ScriptLocalization.Get("Hints/" + activeHintList.List[hintID]);

			if (isSiriousHint)
			{
				LastUsedSeriousHintID = hintID;
			}
			else
			{
				LastUsedSillyHintID = hintID;
			}
		}
		else
		{
			CurrentHintString = string.Empty;
		}
	}

	/// <summary>
	/// Clears the opponent data, the handshake flags and the win/lose signals between online
	/// matches. It leaves HandshakeReceived and the character IDs untouched.
	/// </summary>
	public void ResetMultiplayerData()
	{
		MultiOpponentNickName = string.Empty;
		MultiOpponentWinsCount = 0;
		MultiOpponentLosesCount = 0;
		MultiOpponentAbandonedCount = 0;
		MultiOpponentRankingPlace = 0;

		OpponentIsReadyToReceiving = false;
		DoOnRemoteOpponentState = false;
		DoOnRemoteOpponentIsReadyToStart = false;

		GentelmanOneName = string.Empty;
		GentelmanTwoName = string.Empty;

		WinLoseILeft = false;
		WinLoseILeftInGame = false;
		WinLoseRematchReceived = false;
		WinLoseRandomRematchReceived = false;
		WinLosePlayerLeft = false;
		WinLosePlayerLeftInGame = false;
		WinLoseDisconnected = false;

		WinLoseAvailableScenes = string.Empty;
		FinalWinner = WinLoseController.WinLoseFinalWinner.NONE;
	}

	/// <summary>
	/// Closes the first visible confirm box, checked in order: the canvas box, the start screen
	/// box, the workshop exit box, then any active box. On Android TV and mobile the first three
	/// are accepted; elsewhere they are declined. Returns true whenever a box was found, even if no
	/// button was invoked.
	/// </summary>
	public static bool TryCloseConfirmBox()
	{
		if (CanvasController.Instance && CanvasController.Instance.ConfirmBox && CanvasController.Instance.ConfirmBox.gameObject.GetActive())
		{
			if (CheckIsAndroidTV() || Application.isMobilePlatform)
			{
				ConfirmBox confirmBox = CanvasController.Instance.ConfirmBox.GetComponent<ConfirmBox>();
				if (confirmBox)
				{
					confirmBox.AcceptButton.onClick.Invoke();
				}
			}
			else
			{
				ConfirmBox confirmBox = CanvasController.Instance.ConfirmBox.GetComponent<ConfirmBox>();
				if (confirmBox)
				{
					confirmBox.DeclineButton.onClick.Invoke();
				}
			}

			return true;
		}
		else if (NewStartController.Instance && NewStartController.Instance.ConfirmBox && NewStartController.Instance.ConfirmBox.gameObject.GetActive())
		{
			if (CheckIsAndroidTV() || Application.isMobilePlatform)
			{
				ConfirmBox confirmBox = NewStartController.Instance.ConfirmBox.GetComponent<ConfirmBox>();
				if (confirmBox)
				{
					confirmBox.AcceptButton.onClick.Invoke();
				}
			}
			else
			{
				ConfirmBox confirmBox = NewStartController.Instance.ConfirmBox.GetComponent<ConfirmBox>();
				if (confirmBox)
				{
					confirmBox.DeclineButton.onClick.Invoke();
				}
			}

			return true;
		}
		else if (WorkshopEditorController.Instance && WorkshopEditorController.Instance.ExitWithoutSaveConfirmBox &&
		         WorkshopEditorController.Instance.ExitWithoutSaveConfirmBox.gameObject.GetActive())
		{
			if (CheckIsAndroidTV() || Application.isMobilePlatform)
			{
				WorkshopEditorController.Instance.ExitWithoutSaveConfirmBox.AcceptButton.onClick.Invoke();
			}
			else
			{
				WorkshopEditorController.Instance.ExitWithoutSaveConfirmBox.DeclineButton.onClick.Invoke();
			}

			return true;
		}
		else if (ConfirmBox.ActiveInstance)
		{
			// For the generic box, the decline button is used when it is the main button and
			// visible. Accept is used only when it is the sole visible button, and decline
			// otherwise.
			if (ConfirmBox.ActiveInstance.DeclineIsMainButton)
			{
				if (ConfirmBox.ActiveInstance.DeclineButton.gameObject.GetActive())
				{
					ConfirmBox.ActiveInstance.DeclineButton.onClick.Invoke();
				}
			}
			else if (ConfirmBox.ActiveInstance.AcceptButton.gameObject.GetActive() && !ConfirmBox.ActiveInstance.DeclineButton.gameObject.GetActive())
			{
				ConfirmBox.ActiveInstance.AcceptButton.onClick.Invoke();
			}
			else
			{
				ConfirmBox.ActiveInstance.DeclineButton.onClick.Invoke();
			}

			return true;
		}

		return false;
	}

	private bool IsApplicationFocus = true;
	private bool IsOverlayFocus = false;
	/// <summary>
	/// True only when the application has focus and no overlay has taken it.
	/// </summary>
	public bool IsAppFocus
	{
		get
		{
			return (IsApplicationFocus && !IsOverlayFocus);
		}
	}

	/// <summary>
	/// On losing focus, it asks the audio refresh to force-process the music and ambient volume
	/// variables; on regaining focus it passes null. It does nothing when GameState does not exist
	/// yet.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		IsApplicationFocus = focusStatus;
		UpdateScrrenLockState();

		if (GameState.IsInstance())
		{
			List<string> forceProcessVariablesId = null;
			if (!IsApplicationFocus)
			{
				forceProcessVariablesId = new List<string>();
				forceProcessVariablesId.Add("MusicVolume");
				forceProcessVariablesId.Add("AmbientVolume");
			}
			GameState.Instance.RefreshAudioSettings(forceProcessVariablesId);
		}
	}

	public void OnOverlayFocus(bool focusStatus)
	{
		IsOverlayFocus = focusStatus;
		UpdateScrrenLockState();
	}

	/// <summary>
	/// Losing either kind of focus auto-pauses a running round, except in online multiplayer or
	/// with Twitch enabled. With a mouse present, the screen locker and the default cursor track
	/// combined focus, while the cursor lock follows application focus alone.
	/// </summary>
	private void UpdateScrrenLockState()
	{
		bool isFocused = !IsOverlayFocus && IsApplicationFocus;

		if (!isFocused && CanvasController.Instance)
		{
			if (GameBaseController.Instance && !GameBaseController.Instance.Paused)
			{
				if (Instance.GameType != EGameType.MULTIPLAYER)
				{
					if (!Instance.TwitchEnabled)
					{
						CanvasController.Instance.OnPause();
					}
				}
			}
		}

		if (Input.mousePresent)
		{
			if (isFocused)
			{
				ScreenLocker.Instance.Hide();
				SetCustomCursor();
			}
			else
			{
				ScreenLocker.Instance.Show();
				Cursor.SetCursor(null, new Vector2(0, 0), CursorMode.Auto);
			}

			if (IsApplicationFocus)
			{
				Cursor.lockState = CursorLockMode.None;
			}
			else
			{
				Cursor.lockState = CursorLockMode.Locked;
			}
		}
	}

	private void SetCustomCursor()
	{
		Cursor.SetCursor(CursorTexture, new Vector2(0, 0), CursorMode.Auto);
	}

	/// <summary>
	/// Treats pausing as losing focus. Pausing also disconnects Photon and applies the same
	/// auto-pause rules as UpdateScrrenLockState.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		ApplicationPausedStatus = pauseStatus;
		OnApplicationFocus(!pauseStatus);
		Debug.Log("OnApplicationPause: " + pauseStatus);
			
		// Records Time.time for both pause and resume calls.
		LastOnApplicationPauseTime = Time.time;
		
		if (pauseStatus)
		{
			if (PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
			}
		}

		if (pauseStatus && CanvasController.Instance && GameBaseController.Instance)
		{
			if (!GameBaseController.Instance.Paused)
			{
				if (Instance.GameType != EGameType.MULTIPLAYER)
				{
					if (!Instance.TwitchEnabled)
					{
						CanvasController.Instance.OnPause();
					}
				}
			}
		}
	}

	private float LastOnApplicationPauseTime = -1.0f;


#region For Online Scenario:
	/// <summary>
	/// Network-instantiates the "NetController" prefab on first use in group 0 and reuses it
	/// afterwards. DestroyNetController clears the field so the next call creates a new one.
	/// </summary>
	public GameObject GetNetController()
	{
		if (NetController == null)
		{
			NetController = PhotonNetwork.Instantiate("NetController", Vector3.zero, Quaternion.identity, 0);
		}
		return NetController;
	}

	public void DestroyNetController()
	{
		if (NetController != null)
		{
			PhotonNetwork.Destroy(NetController);
			NetController = null;
		}
	}
#endregion

	/// <summary>
	/// Scenes listed in SceneList are handled as game scenes: credits music stops, portraits are
	/// unloaded and DuringLoadingScene is set. All other scenes reload portraits instead. Mods are
	/// reloaded when the atlas must be regenerated: always when the workshop controller is disabled
	/// or mobile-only regeneration is off, and in tutorials.
	/// </summary>
	public void LoadScene(string name, bool showLoadingScreenAfterLevel = true)
	{
		Debug.Log("LoadScene: " + name);

		bool isSceneFound = false;
		foreach (SceneListRow row in SceneList.Instance.Rows)
		{
			if (row._UnitySceneName == name)
			{
				isSceneFound = true;
				break;
			}
		}

		bool isTutorial = false;
		if ((Instance.GameType == EGameType.SINGLEPLAYER))
		{
			if ((Instance.SinglePlayerGameType == ESinglePlayerGameType.TUTORIAL_BASIC) ||
			    (Instance.SinglePlayerGameType == ESinglePlayerGameType.TUTORIAL_ADVANCED))
			{
				isTutorial = true;
			}
		}

		if (isSceneFound)
		{
			if (CreditsMusic.IsInstance())
			{
				CreditsMusic.Get().Destroy();
			}

			UnloadScenePortraits();

			Instance.DuringLoadingScene = true;
			Debug.Log("is DuringLoadingScene");

			// Reloading the scene that is already loaded skips the mod reset.
			bool forceResetAssets = Application.loadedLevelName == name;
			if (!forceResetAssets && WorkshopController.Instance && WorkshopController.Instance.RegenerateAtlas)
			{
				if (!WorkshopController.Instance.enabled ||
				    !WorkshopController.Instance.RegenerateGentelmanAtlasOnlyOnMobile ||
				    isTutorial)
				{
					Debug.Log("LoadScene Reset Gentelmen Assets...");
					WorkshopController.Instance.ReloadMods(true);
				}
			}
		}
		else
		{
			ReloadScenePortraits();

			// When leaving a game scene for a scene not in the list, mods are reloaded without the
			// reset flag. If the workshop controller is disabled, the animators are also loaded
			// again.
			if (SceneController.Instance && WorkshopController.Instance && WorkshopController.Instance.RegenerateAtlas)
			{
				if (!WorkshopController.Instance.enabled ||
				    !WorkshopController.Instance.RegenerateGentelmanAtlasOnlyOnMobile
				    || isTutorial)
				{
					WorkshopController.Instance.ReloadMods(false);

					if (!WorkshopController.Instance.enabled && OSAnimationManager.Instance)
					{
						OSAnimationManager.Instance.LoadAllAnimators();
					}
				}
			}

			Instance.DuringLoadingScene = false;
		}

		// The two workshop scenes request a mod reload for every source, and differ only in the
		// boolean argument.
		if (name == "workshop_main_menu")
		{
			WorkshopController.Instance.ReloadModsIfNeeded(WorkshopController.EModSource.MAX_COUNT, false);
		}
		else if (name == "workshop_editor")
		{
			WorkshopController.Instance.ReloadModsIfNeeded(WorkshopController.EModSource.MAX_COUNT, true);
		}

		// Stops every running tween before the scene is replaced.
		LeanTween.cancelAll(false);

		if (!isSceneFound && LoadingScreen.Instance.CutMachine.gameObject.GetActive())
		{
			LoadingScreen.Instance.CutMachineIsDuringHiding = false;
			LoadingScreen.Instance.DoHideInNextFrame = true;
		}

		LoadingScreen.Instance.ShowLoadingScreenAfterLevel = showLoadingScreenAfterLevel;
		UnityEngine.SceneManagement.SceneManager.LoadScene(name);

		// Loading any scene other than "menu" re-arms both idle timers. An idle return to "menu"
		// seeds the trailer counter with the back-to-menu threshold, the same way LateUpdate does.
		if (name != "menu")
		{
			TimeOfInactiveToBackToMainCounter = 0;
			TimeOfInactiveToStartTrailerCounter = 0;
		}
		else if (TimeOfInactiveToBackToMainCounter == -1 && TimeOfInactiveToStartTrailerCounter < TimeOfInactiveToBackToMain)
		{
			TimeOfInactiveToStartTrailerCounter = TimeOfInactiveToBackToMain;
		}
	}

	private static bool WasCheckIsAndroidTV = false;
	private static bool IsAndroidTV = false;

	/// <summary>
	/// On Android, asks the UiModeManager for the current mode type and compares it with
	/// UI_MODE_TYPE_TELEVISION. The answer is cached after the first query. Other platforms always
	/// get false, and nothing is cached for them.
	/// </summary>
	public static bool CheckIsAndroidTV()
	{
		if (!WasCheckIsAndroidTV && Application.platform == RuntimePlatform.Android)
		{
			IsAndroidTV = false;

			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context");
			AndroidJavaObject uiModeService = contextClass.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
			AndroidJavaObject uiModeManager = currentActivity.Call<AndroidJavaObject>("getSystemService", uiModeService);
			int result = uiModeManager.Call<int>("getCurrentModeType");

			AndroidJavaClass configClass = new AndroidJavaClass("android.content.res.Configuration");
			int uiModeTypeTelevision = configClass.GetStatic<int>("UI_MODE_TYPE_TELEVISION");
			if (uiModeTypeTelevision == result)
			{
				IsAndroidTV = true;
			}
			else
			{
				IsAndroidTV = false;
			}

			WasCheckIsAndroidTV = true;
		}

		return IsAndroidTV;
	}
#endregion
#endregion

	private void LoadIcons()
	{
	}

	/// <summary>
	/// Matches sprite names case-insensitively and returns the first match, skipping null entries.
	/// If nothing matches, it logs an error and returns null.
	/// </summary>
	public Sprite GetIcon(string iconName)
	{
		foreach (Sprite icon in Icons)
		{
			if (icon && icon.name.ToLower() == iconName.ToLower())
			{
				return icon;
			}
		}

		Debug.LogError("GetIcon Fail! - " + iconName);
		return null;
	}

	public bool IsTutorial()
	{
		return (GameType == GameSettings.EGameType.SINGLEPLAYER) &&
		       ((SinglePlayerGameType == ESinglePlayerGameType.TUTORIAL_BASIC) ||
		        SinglePlayerGameType == ESinglePlayerGameType.TUTORIAL_ADVANCED);
	}

	/// <summary>
	/// Story mode counts as tournament, and only in single player.
	/// </summary>
	public bool IsTournament()
	{
		return (GameType == GameSettings.EGameType.SINGLEPLAYER) && (SinglePlayerGameType == ESinglePlayerGameType.STORY);
	}

	/// <summary>
	/// Either local or remote Twitch counts, but tutorials are always excluded.
	/// </summary>
	public bool IsTwitch()
	{
		return (TwitchEnabled || RemoteTwitch) && !IsTutorial();
	}

	public bool IsMacAppStore()
	{
		return GameState.Instance.MacAppStore;
	}
}
