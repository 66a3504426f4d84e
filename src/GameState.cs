/*
 * Keeps all persistent progress in one GameData object. Awake loads it from a file under a
 * platform-specific folder, where it is stored as Base64 text of its JSON. Save writes it back
 * either at once or after a delay that NotifySaveState arms and LateUpdate counts down. On mobile,
 * cloud storage callbacks parse the remote copy and merge it into the local data, keeping larger
 * counters and the union of lists. Achievement definitions and comeback unlocks are then
 * recomputed and the result saved again. Character and scene unlocks compare finished-game counts
 * with table thresholds. Campaign setup stores a random scene and opponent per stage, and reward
 * rules are parsed from text such as "Type(Min:1, Max:3)".
 */
#pragma warning disable 109
#pragma warning disable 618

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using I2.Loc;
using UnityEngine;
using AchieveThatInternal;
using Google2u;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Leaderboards;
using Trollpants.CloudOnce.QuickStart;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

// This script must be attached to a GameObject.

public class GameState : MonoBehaviour {
  // Static singleton property
  static private GameState _Instance;
  /// <summary>
  /// Set to true by Awake and never reset in this class, so it reports whether any instance has
  /// woken during this run.
  /// </summary>
  public static bool WasAwake;
  public static bool KillingApp = false;
  public static bool KillingAppBySteam = false;

  /// <summary>
  /// Awake sets this to false after setup has run, so any value set in the inspector is overwritten
  /// at startup.
  /// </summary>
  public bool SteamEnabled;
  public bool SteamWorkshopEnabled;
  public bool GOGGalaxyEnabled;
  public bool MacAppStore;

  public string MacAppStoreLeaderboardID = string.Empty;
  private ILeaderboard MacLeaderboard;

  /// <summary>
  /// Stays false until the leaderboard load callback in UpdateGlobalRankingPlace finishes, and is
  /// reset to false on every sign-in change. NetSentMyState uses it to tell "not loaded yet" apart
  /// from "loaded but unranked".
  /// </summary>
  [HideInInspector] public bool LoadedRankPlace;
  /// <summary>
  /// One of two gates for cloud upload in Save. It becomes true after a cloud copy has been parsed
  /// and merged, and false again whenever the signed-in player ID changes, so a new account's data
  /// is loaded before anything is uploaded over it.
  /// </summary>
  [HideInInspector] public bool WasFirstSuccessfullCloudLoad;
  /// <summary>
  /// The second cloud-upload gate. It is set on quit, and on Android when a successful cloud load
  /// returns no progress, so local data can be uploaded even though nothing was merged this
  /// session.
  /// </summary>
  [HideInInspector] public bool ForceSaveInCloud;

  /// <summary>
  /// Marked NonSerialized and kept outside Data, so it is neither serialized with the component nor
  /// written to the save file.
  /// </summary>
  [NonSerialized] public GameData.GameStatsData LastGameStats = new GameData.GameStatsData(); // don't save this!

  /// <summary>
  /// Consumed in LateUpdate, which clears it before calling UpdateRankPlaceUI, so any number of
  /// requests in one frame cause a single refresh.
  /// </summary>
  [HideInInspector] public bool DoUpdateRankPlaceUI;
  private bool WasSendAchievementStates;
  /// <summary>
  /// Cleared on every sign-in change and filled later by the asynchronous LoadUsers callback, so it
  /// can be empty for a while after sign-in.
  /// </summary>
  [HideInInspector] public string CloudSignedUserID = string.Empty;
  /// <summary>
  /// The last player ID seen by OnSignedInChanged. A difference from the current cloud player ID
  /// (including the first sign-in, when this is still empty) resets the cloud gates and starts a
  /// fresh cloud load.
  /// </summary>
  private string CloudSignedPlayerID = string.Empty;

  public bool ShowCloudDebug = true;

  public bool StateLoadAndSaveLog = true;

  /// <summary>
  /// Read only by Save: while it is true and the player has never signed in, Save turns
  /// AutoSignToCloud off before writing.
  /// </summary>
  public bool WasCloudInitialized;
  private bool QuittingApp;

  /// <summary>
  /// The whole persistent state. Setup replaces it on load, cloud callbacks merge into it, and Save
  /// serializes it with JsonUtility.
  /// </summary>
  public GameData Data;

  /// <summary>
  /// Together with SaveFileName this gives the file name "progress.oss" inside the directory
  /// returned by GetSaveDir. TryMakeSaveBackup reuses SaveFileName for backup names.
  /// </summary>
  private string SaveFileExtension = ".oss";
  private string SaveFileName = "progress";
  /// <summary>
  /// A negative value means no save is pending. Zero or more is the remaining delay, which
  /// LateUpdate counts down before calling Save.
  /// </summary>
  private float TimeToSaveState = -1f;

  /// <summary>
  /// Rebuilt from scratch by UpdateAvailableScenes: table scenes that are neither hidden nor
  /// locked, followed by the IDs in Data.ScenesUnlocked.
  /// </summary>
  public StringList AvailableScenes = new StringList();
  /// <summary>
  /// SetVisible clears and rebuilds VisibleGentelman, while VisibleScenes is only ever added to, by
  /// SetVisible and UnlockScene.
  /// </summary>
  public List<string> VisibleGentelman = new List<string>();
  public List<string> VisibleScenes = new List<string>();

  /// <summary>
  /// The SingleMode table row for the current campaign stage, assigned by SetupScene.
  /// CheckCanCollectNewReward logs an error and returns if it is still null, so SetupScene must run
  /// first.
  /// </summary>
  private SingleModeRow SingleModeStage;

  // ========================

  public static bool IsInstance() {
    // Checks for an existing instance without the lookup and prefab instantiation that the
    // Instance getter performs.
    return (_Instance != null);
  }

  public bool IsApplicationQuitting() {
    return QuittingApp;
  }

  // Public static getter for singleton instance
  public static GameState Instance {
    // The getter never assigns _Instance itself; only Awake does. It first looks for an object
    // named "GameState", then instantiates the "GameState" prefab from Resources. For an active
    // prefab, Instantiate runs Awake before returning, so the first call already yields the new
    // instance. If neither the object nor the prefab exists, the result is null.
    get {
      if (_Instance == null) {
        GameObject go = GameObject.Find("GameState");
        if (!go) {
          UnityEngine.Object prefab = Resources.Load("GameState");
          if (prefab) {
            go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
          }
        }
      }
      return _Instance;
    }
  }

  /// <summary>
  /// The order matters here: _Instance and DontDestroyOnLoad are set before Setup, so the loaded
  /// Data survives scene changes. Setup loads Data before the cloud handlers are attached, because
  /// those handlers merge into Data. On iOS and Android, each handler is removed and then added
  /// again, so running this wiring twice leaves a single subscription.
  /// </summary>
  void Awake() {
    WasAwake = true;
    Application.runInBackground = true;
    if (Application.isMobilePlatform) {
      // A value of -1 leaves the frame rate to the platform default on mobile; other platforms are
      // capped at 60.
      Application.targetFrameRate = -1;
    }
    else {
      Application.targetFrameRate = 60;
    }
    // Renaming the object to "GameState" lets a later GameObject.Find in the Instance getter
    // locate this object instead of instantiating another prefab.
    name = "GameState";
    _Instance = this;
    DontDestroyOnLoad(this);
    DontDestroyOnLoad(gameObject);

    GentelmenListManager.Ini();

    Setup(); // ========== SETUP ================

    switch (Application.platform) {
      case RuntimePlatform.IPhonePlayer:
      case RuntimePlatform.Android: {
        if (_Instance.ShowCloudDebug) {
          Debug.Log("Prepare cloud storage");
        }

        // Cloud events are wired only when the InitializeCloudOnce component is present and
        // enabled on this object; otherwise the game runs with local saves only.
        var initializeCloudOnce = Instance.GetComponent<Trollpants.CloudOnce.QuickStart.InitializeCloudOnce>();
        if (initializeCloudOnce && initializeCloudOnce.enabled) {
          Trollpants.CloudOnce.Cloud.OnNewCloudValues -= Instance.OnNewCloudValues;
          Trollpants.CloudOnce.Cloud.OnNewCloudValues += Instance.OnNewCloudValues;

          Trollpants.CloudOnce.Cloud.OnCloudLoadComplete -= Instance.OnCloudLoadComplete;
          Trollpants.CloudOnce.Cloud.OnCloudLoadComplete += Instance.OnCloudLoadComplete;

          Trollpants.CloudOnce.Cloud.OnSignedInChanged -= Instance.OnSignedInChanged;
          Trollpants.CloudOnce.Cloud.OnSignedInChanged += Instance.OnSignedInChanged;

          Trollpants.CloudOnce.Cloud.OnSignInFailed += () => {
            Debug.LogError("!!! Trollpants.CloudOnce.Cloud.OnSignInFailed");
          };

          // Called after every handler is attached, so events raised while the cloud layer
          // initializes already reach OnNewCloudValues, OnCloudLoadComplete and OnSignedInChanged.
          initializeCloudOnce.Ini();
        }
      }
        break;
    }

    // Arms a save roughly one second of counted time after startup, so even freshly created data
    // is written to disk early in the session.
    NotifySaveState(1f);
    SteamEnabled = false;
  }

  /// <summary>
  /// Runs three jobs each frame: a rank UI refresh if one was requested, the countdown for a
  /// delayed save, and a one-time sign-in check for sessions that were already signed in before
  /// OnSignedInChanged was subscribed.
  /// </summary>
  void LateUpdate() {
    if (DoUpdateRankPlaceUI) {
      DoUpdateRankPlaceUI = false;
      UpdateRankPlaceUI();
    }

    if (TimeToSaveState >= 0) {
      // Unscaled time keeps the countdown running while the time scale is 0. Each frame subtracts
      // at most 1/60 s, so long frames stretch the delay. For example, at 30 fps a 1-second delay
      // loses about 0.0167 per frame and the save fires after about 60 frames, roughly two real
      // seconds.
      TimeToSaveState -= Mathf.Clamp(Time.unscaledDeltaTime, 0f, 1f / 60f);

      if (TimeToSaveState < 0f) {
        Save();
        TimeToSaveState = -1f;
      }
    }

    // OnSignedInChanged sets WasFirstOnSignedInChanged, and so does the call here. Once either has
    // happened, this polling stops, and it calls OnSignedInChanged(true) at most once.
    if (InitializeCloudOnce.Instance && InitializeCloudOnce.Instance.enabled) {
      if (!WasFirstOnSignedInChanged) {
        if (Trollpants.CloudOnce.Cloud.IsSignedIn) {
          OnSignedInChanged(true);
          WasFirstOnSignedInChanged = true;
        }
      }
    }
  }

  /// <summary>
  /// Sends the local player's nickname, win, loss and abandon counts and a rank code to every other
  /// client. The rank code is the real place when it is positive. Otherwise it is 0 if the
  /// leaderboard has loaded (unranked) and -2 if it has not loaded yet. GetNewTextForRankPlce reads
  /// these codes on the receiving side.
  /// </summary>
  public void NetSentMyState(PhotonView netControllerPhotonView) {
    if (netControllerPhotonView != null) {
      netControllerPhotonView.RPC("OnOpponentState", PhotonTargets.Others, Data.MultiNickName, Data.MultiWinsCount, Data.MultiLosesCount, Data.MultiAbandonedCount,
                (Data.GlobalRankingPlace <= 0) ? ((LoadedRankPlace) ? 0 : -2) : Data.GlobalRankingPlace);
    }
  }

  /// <summary>
  /// Runs only while signed in. The scores arrive asynchronously, and the callback copies the rank
  /// of the entry whose userID matches the cloud PlayerID. If no entry matches or the list is
  /// empty, GlobalRankingPlace keeps its old value. LoadedRankPlace is still set to true, and the
  /// UI is refreshed in every case.
  /// </summary>
  public void UpdateGlobalRankingPlace() {
    if (Trollpants.CloudOnce.Cloud.IsSignedIn) {
      MultiplayerScores.LoadScores(new Action<IScore[]>((scores) => {
        if (scores.Length > 0) {
          Debug.Log("Got " + scores.Length + " scores. Search my by PlayerID: " + Trollpants.CloudOnce.Cloud.PlayerID);

          foreach (var score in scores) {
            if (score.userID == Trollpants.CloudOnce.Cloud.PlayerID) {
              if (score.rank <= 100) {
                Debug.Log("User " + score.userID + " is in first 100");
              }
              if (Data.GlobalRankingPlace != score.rank) {
                Data.GlobalRankingPlace = score.rank;
              }
              break;
            }
          }
        } else {
          Debug.Log("No scores loaded");
        }
        LoadedRankPlace = true;
        UpdateRankPlaceUI();
      }));
    }
  }

  /// <summary>
  /// Pushes the current rank text to whichever of the three UI singletons exist at the moment;
  /// missing ones are skipped, so this can run from any scene.
  /// </summary>
  public void UpdateRankPlaceUI() {
    if (MainMenuButtonPanel.MainMenuButtonPanelInstance) {
      MainMenuButtonPanel.MainMenuButtonPanelInstance.UpdatePlayerDescScoreText();
    }

    if (MultiJoiningButtonPanel.MultiJoiningButtonPanelInstance) {
      MultiJoiningButtonPanel.MultiJoiningButtonPanelInstance.UpdateMultiStatsUI(
          MultiJoiningButtonPanel.MultiJoiningButtonPanelInstance.LeftPortraitPanel);
    }

    if (GameController.GCInstance) {
      GameController.GCInstance.UpdateMultiStatsUI(false, true);
    }
  }

  /// <summary>
  /// Builds a label such as "7# " followed by the localized PLACE text. For the local player, the
  /// "no place" text appears only once the leaderboard has loaded. For the opponent it appears only
  /// for the -2 code from NetSentMyState. Every other non-positive case returns an empty string.
  /// </summary>
  public string GetNewTextForRankPlce(bool myPlayer) {
    if (myPlayer) {
      if (Data.GlobalRankingPlace > 0) {
        return Data.GlobalRankingPlace + "# " + ScriptLocalization.Get("OnlineMulti/PLACE");
      }
      else {
        if (LoadedRankPlace) {
          return ScriptLocalization.Get("OnlineMulti/NO_PLACE");
        }
      }
    }
    else {
      if (GameSettings.Instance.MultiOpponentRankingPlace > 0) {
        return GameSettings.Instance.MultiOpponentRankingPlace + "# " + ScriptLocalization.Get("OnlineMulti/PLACE");
      }
      else {
        if (GameSettings.Instance.MultiOpponentRankingPlace == -2) {
          return ScriptLocalization.Get("OnlineMulti/NO_PLACE");
        }
      }
    }

    return string.Empty;
  }

  /// <summary>
  /// Reacts only to the cloud key "progress". The cloud copy is JSON with double quotes stored as
  /// '|' (see Save), so swapping them back restores the JSON. Merging instead of replacing keeps
  /// local progress the cloud copy lacks. After a merge, achievement definitions and comeback
  /// unlocks are recomputed and Save runs. Because WasFirstSuccessfullCloudLoad is now true, that
  /// save can also upload the merged result.
  /// </summary>
  private void OnNewCloudValues(string[] values) {
    if (values == null) {
      return;
    }

    if (ShowCloudDebug) {
      Debug.Log("OnNewCloudValues: " + values.Length);
    }
    foreach (var value in values) {
      if (value == "progress" && CloudVariables.progress != String.Empty && CloudVariables.progress != null) {
        if (ShowCloudDebug) {
          Debug.Log("OnNewCloudValues DESERIALIZE:" + CloudVariables.progress.Length);
        }
        var cldProgress = CloudVariables.progress.Replace('|', '"');
        GameData newData = GetGameDataFromString(cldProgress);

        if (newData != null) {
          bool wasSuccessfulMerge = Data.Merge(newData);
          if (ShowCloudDebug) {
            Debug.Log("Save merging success: " + wasSuccessfulMerge);
            Debug.Log("Set WasFirstSuccessfullCloudLoad to true from " + WasFirstSuccessfullCloudLoad);
          }
          WasFirstSuccessfullCloudLoad = true;
          FixAchievementsInState();
          FixComebacksInState();
          Save();
        }
        else {
          if (ShowCloudDebug) {
            Debug.Log("new state is null");
          }
        }
      }
    }
  }

  /// <summary>
  /// Handles the initial cloud load. A failed load (result false) changes nothing. A successful
  /// load with progress merges it as OnNewCloudValues does, but without calling
  /// FixComebacksInState. A successful load with an empty progress value sets ForceSaveInCloud on
  /// Android only, so the next Save seeds the cloud with the local data.
  /// </summary>
  private void OnCloudLoadComplete(bool result) {
    if (ShowCloudDebug) {
      Debug.Log("OnCloudLoadComplete: " + result);
    }
    if (result) {
      if (CloudVariables.progress != null && CloudVariables.progress != String.Empty) {
        var cldProgress = CloudVariables.progress.Replace('|', '"');
        if (ShowCloudDebug) {
          Debug.Log("CloudVariables.progress:" + cldProgress.Length);
        }
        GameData newData = GetGameDataFromString(cldProgress);

        if (newData != null) {
          bool wasSuccessfulMerge = Data.Merge(newData);
          if (ShowCloudDebug) {
            Debug.Log("Save merging success: " + wasSuccessfulMerge);
            Debug.Log("Set WasFirstSuccessfullCloudLoad to true from " + WasFirstSuccessfullCloudLoad);
          }
          WasFirstSuccessfullCloudLoad = true;
          FixAchievementsInState();
          Save();
        }
        else {
          if (ShowCloudDebug) {
            Debug.Log("new state is null");
          }
        }
      }
      else
      if (Application.platform == RuntimePlatform.Android) {
        ForceSaveInCloud = true;
      }
    }
  }

  /// <summary>
  /// Derives four achievements from campaign results. For every built-in character it sums the
  /// finished reward conditions across all stages. A character with at least 15 counts as finished,
  /// and the method also tracks the highest single total and the grand total. For example, totals
  /// of 15, 9 and 4 give one finished character, a highest of 15 and a sum of 28. That unlocks
  /// THE_COLLECTOR, sets the two character-count achievements to 1 step and sets THE_MAGIC_NUMBER
  /// to 28 steps.
  /// </summary>
  public void CheckParrotsAchievements() {
    if (!AchieveThat.Get()) return;

    int wasFinishedCount = 0;
    int wasFounded = 0;
    int wasHighestScore = 0;
    foreach (var gentelmanID in Data.Gentelmans.Keys) {
      // Only characters that GentelmenListManager reports as built in are counted; every other key
      // in Data.Gentelmans is ignored here.
      if (!GentelmenListManager.IsBuiltInGentelman(gentelmanID)) {
        continue;
      }

      var gData = Data.Gentelmans[gentelmanID];
      int totalCombos = 0;
      foreach (var stage in gData.CampaignStageData) {
        totalCombos += stage.FinishedConditions.List.Count;
      }

      if (totalCombos >= 15) {
        wasFinishedCount++;
      }
      wasHighestScore = Mathf.Max(wasHighestScore, totalCombos);
      wasFounded += totalCombos;
    }

    if (wasFinishedCount > 0) {
      AchieveThat.Get().Achievements.SetSteps("THE_COLLECTOR", 15);
      AchieveThat.Get().Achievements.Unlock("THE_COLLECTOR");
    }
    else {
      if (wasHighestScore > 0) {
        ATAchievements.Achievement theCollector = AchieveThat.Get().Achievements.GetAchievementSavedState("THE_COLLECTOR");
        // Progress is written only when no saved state exists, or when the achievement is not
        // unlocked and its stored steps are lower. Steps therefore never move backwards, and
        // unlocked achievements are not touched. The same rule is repeated for each of the other
        // three achievements.
        if (theCollector == null || ((theCollector.State != ATAchievements.Achievement.STATE.UNLOCKED) && (theCollector.CurrentSteps < wasHighestScore)))
          AchieveThat.Get().Achievements.SetSteps("THE_COLLECTOR", wasHighestScore);
      }
    }

    if (wasFinishedCount >= 3) {
      AchieveThat.Get().Achievements.SetSteps("THE_CAST_OF_PARROTS", 3);
      AchieveThat.Get().Achievements.Unlock("THE_CAST_OF_PARROTS");
    }
    else {
      if (wasFinishedCount > 0) {
        ATAchievements.Achievement theCastOf = AchieveThat.Get().Achievements.GetAchievementSavedState("THE_CAST_OF_PARROTS");
        if (theCastOf == null || ((theCastOf.State != ATAchievements.Achievement.STATE.UNLOCKED) && (theCastOf.CurrentSteps < wasFinishedCount)))
          AchieveThat.Get().Achievements.SetSteps("THE_CAST_OF_PARROTS", wasFinishedCount);
      }
    }

    if (wasFinishedCount >= 6) {
      AchieveThat.Get().Achievements.SetSteps("A_PARROT_STUDDED_GALA", 6);
      AchieveThat.Get().Achievements.Unlock("A_PARROT_STUDDED_GALA");
    }
    else {
      if (wasFinishedCount > 0) {
        ATAchievements.Achievement aParrotStudded = AchieveThat.Get().Achievements.GetAchievementSavedState("A_PARROT_STUDDED_GALA");
        if (aParrotStudded == null || ((aParrotStudded.State != ATAchievements.Achievement.STATE.UNLOCKED) && (aParrotStudded.CurrentSteps < wasFinishedCount)))
          AchieveThat.Get().Achievements.SetSteps("A_PARROT_STUDDED_GALA", wasFinishedCount);
      }
    }

    if (wasFounded >= 69) {
      AchieveThat.Get().Achievements.SetSteps("THE_MAGIC_NUMBER", 69);
      AchieveThat.Get().Achievements.Unlock("THE_MAGIC_NUMBER");
    }
    else {
      if (wasFounded > 0) {
        ATAchievements.Achievement theMagicNumber = AchieveThat.Get().Achievements.GetAchievementSavedState("THE_MAGIC_NUMBER");
        if (theMagicNumber == null || ((theMagicNumber.State != ATAchievements.Achievement.STATE.UNLOCKED) && (theMagicNumber.CurrentSteps < wasFounded)))
          AchieveThat.Get().Achievements.SetSteps("THE_MAGIC_NUMBER", wasFounded);
      }
    }
  }

  /// <summary>
  /// Copies the name, description, XP value, total steps and type of every saved achievement from
  /// the matching definition on the ATFakeSarver component of the AchieveThat prefab. Only those
  /// five fields are overwritten. Entries that are null, have an empty ID or have no matching
  /// definition are left as they are. Setup and both cloud callbacks call this, so definitions
  /// stored in old saves or cloud copies follow the current prefab.
  /// </summary>
  private void FixAchievementsInState() {
    if (!AchieveThat.Get()) {
      return;
    }

    var fakeServer = AchieveThat.Get().FakeSarverPrefab.GetComponent<ATFakeSarver>();
    if (fakeServer) {
      foreach (var achievement in Data.Achievements) {
        if (achievement != null) {
          if (achievement.ID.Length > 0) {
            var fakeServerAchievement = fakeServer.GetAchievement(achievement.ID);
            if (fakeServerAchievement != null) {
              if (achievement.Name != fakeServerAchievement.Name) {
                achievement.Name = fakeServerAchievement.Name;
                Debug.Log("Fix Name in Achievement: " + achievement.ID);
              }
              if (achievement.Description != fakeServerAchievement.Description) {
                achievement.Description = fakeServerAchievement.Description;
                Debug.Log("Fix Description in Achievement: " + achievement.ID);
              }
              if (achievement.XpValue != fakeServerAchievement.XpValue) {
                achievement.XpValue = fakeServerAchievement.XpValue;
                Debug.Log("Fix XpValue in Achievement: " + achievement.ID);
              }
              if (achievement.TotalSteps != fakeServerAchievement.TotalSteps) {
                achievement.TotalSteps = fakeServerAchievement.TotalSteps;
                Debug.Log("Fix TotalSteps in Achievement: " + achievement.ID);
              }

              if (achievement.Type != fakeServerAchievement.Type) {
                achievement.Type = fakeServerAchievement.Type;
                Debug.Log("Fix Type in Achievement: " + achievement.ID);
              }
            }
          }
        }
      }
    }
  }

  public void FixStatsInGameState() {
  }

  private void PerformFixStatsInGameState() {
    // do nothing
  }

  /// <summary>
  /// Shared with LateUpdate: once set, the polling there stops calling OnSignedInChanged.
  /// </summary>
  private bool WasFirstOnSignedInChanged;
  /// <summary>
  /// Records that sign-in has been seen and persists AutoSignToCloud. A save is scheduled half a
  /// second later, but only when that flag actually changed. When the player ID differs from the
  /// last one seen, both cloud gates are reset and, if signed in, a cloud load starts. Its result
  /// arrives later through OnCloudLoadComplete or OnNewCloudValues.
  /// </summary>
  private void OnSignedInChanged(bool isSignedIn) {
    WasFirstOnSignedInChanged = true;
    if (ShowCloudDebug) {
      Debug.Log("OnSignedInChanged isSignedIn: " + isSignedIn);
    }


    Data.WasFirstSignedIn = true;
    if (Data.AutoSignToCloud != isSignedIn) {
      Data.AutoSignToCloud = isSignedIn;
      NotifySaveState(0.5f);
    }

    if (CloudSignedPlayerID != Trollpants.CloudOnce.Cloud.PlayerID) {
      if (ShowCloudDebug) {
        Debug.Log("CloudSignedPlayerID != Trollpants.CloudOnce.Cloud.PlayerID");
        Debug.Log("Set WasFirstSuccessfullCloudLoad to false from " + WasFirstSuccessfullCloudLoad);
      }
      CloudSignedPlayerID = Trollpants.CloudOnce.Cloud.PlayerID;
      WasFirstSuccessfullCloudLoad = false;
      ForceSaveInCloud = false;
      WasSendAchievementStates = false;

      if (isSignedIn) {
        if (ShowCloudDebug) {
          Debug.Log("Try Trollpants.CloudOnce.Cloud.Storage.Load()");
        }

        Trollpants.CloudOnce.Cloud.Storage.Load();
      }
    }

    // Takes the platform display name only while no nickname is stored, so a name already set
    // through SetPlayerName is never overwritten here.
    if (Data.MultiNickName == string.Empty) {
      if (Trollpants.CloudOnce.Cloud.PlayerDisplayName != string.Empty) {
        SetPlayerName(Trollpants.CloudOnce.Cloud.PlayerDisplayName);
      }
    }

    CloudSignedUserID = string.Empty;
    // The user lookup is asynchronous. CloudSignedUserID stays empty until the callback runs, and
    // when several profiles come back the last one's ID is kept.
    if (isSignedIn && CloudSignedPlayerID.Length > 0) {
      string[] users = { CloudSignedPlayerID };
      Trollpants.CloudOnce.Cloud.LoadUsers(users, new Action<IUserProfile[]>((user) => {
        for (int i = 0; i < user.Length; i++) {
          CloudSignedUserID = user[i].id;
          Debug.Log("Current Trollpants.CloudOnce.Cloud UserID: " + CloudSignedUserID);
        }
      }));
    }
    // Reset before the reload, so NetSentMyState reports -2 and the own rank label stays empty
    // until the new leaderboard results arrive.
    LoadedRankPlace = false;
    UpdateGlobalRankingPlace();
  }

  /// <summary>
  /// Changes only the in-memory data; the name reaches disk and the cloud with the next Save.
  /// </summary>
  public void SetPlayerName(string nickName) {
    Debug.Log("SetPlayerName: " + nickName);
    Data.MultiNickName = nickName;
  }

  public GameData GetData() {
    return Data;
  }

  public void  Touch() {}

  /// <summary>
  /// Loads Data, or creates empty data when the path is empty, the directory is missing or no save
  /// file exists. This method does not create the directory; Save does. Achievement definitions are
  /// refreshed only when parsing returns a non-null result. The three calls at the end read Data,
  /// so they must come after loading.
  /// </summary>
  private void Setup() {
    Debug.Log("=== LOAD SAVE ===");
    string saveDir = GetSaveDir();
    if (saveDir == string.Empty || !Directory.Exists(saveDir)) {
      if (saveDir == string.Empty) {
        Debug.LogError("Initialize new Data because not save path!");
      }
      Initialize();
    }
    else {
      string pathToLoad = Path.Combine(saveDir, SaveFileName + SaveFileExtension);
      if (File.Exists(pathToLoad)) {
        Debug.Log("Reading game state from " + pathToLoad);
        Data = GetGameDataFromString(File.ReadAllText(pathToLoad), pathToLoad);
        if (Data != null) {
          FixAchievementsInState();
        }
      }
      else {
        Initialize();
      }
    }

    UpdateAvailableScenes();
    SetVisible();
    RefreshAudioSettings();
  }

  private void Initialize() {
    Data = new GameData();
  }

  /// <summary>
  /// Besides rebuilding AvailableScenes, this records match-count snapshots. MatchVerDiffDesc is
  /// walked from last to first: once the current version's entry has been passed, each earlier
  /// entry gets the current local and online finished-duel counts stored under its version key. For
  /// example, with versions [A, B, C] and B current, only A gets a snapshot. The ContainsKey checks
  /// mean each snapshot is written once and keeps the counts from the first run that recorded it.
  /// </summary>
  private void UpdateAvailableScenes() {
    AvailableScenes.Clear();
    for (int i = 0; i < SceneList.Instance.rowNames.Length; i++) {
      if (!SceneList.Instance.Rows[i]._Hidden && !SceneList.Instance.Rows[i]._Locked) {
        AvailableScenes.Add(SceneList.Instance.rowNames[i]);
      }
    }
    AvailableScenes.List.AddRange(Data.ScenesUnlocked.List);

    if (GameSettings.Instance.MatchVerDiffDesc != null) {
      bool isOlderMatchVer = false;
      for (int j = GameSettings.Instance.MatchVerDiffDesc.Count - 1; j >= 0; j--) {
        string matchVer = GameSettings.Instance.MatchVerDiffDesc[j].ForMatchVer;
        if (matchVer == GameSettings.Instance.CurrentMatchVer) {
          isOlderMatchVer = true;
        }
        else if (isOlderMatchVer) {
          if (!Data.LocalMultiFinishedMatchesBeforeUpdate.ContainsKey(matchVer)) {
            Data.LocalMultiFinishedMatchesBeforeUpdate.Add(matchVer, Data.LocalMultiFinishedDuelsCount);
          }
          if (!Data.OnlineMultiFinishedMatchesBeforeUpdate.ContainsKey(matchVer)) {
            Data.OnlineMultiFinishedMatchesBeforeUpdate.Add(matchVer, Data.OnlineMultiFinishedDuelsCount);
          }
        }
      }
    }
  }

  /// <summary>
  /// Adds scenes that are not hidden or are unlocked; scenes are never removed here. The character
  /// list is rebuilt from scratch: characters that are not hidden or are unlocked, are available in
  /// game, and are not in HiddenMods. The HiddenMods rule does not apply when the game type is
  /// WORKSHOP.
  /// </summary>
  public void SetVisible() {
    for (int i = 0; i < SceneList.Instance.rowNames.Length; i++) {
      var sceneId = SceneList.Instance.rowNames[i];
      if (!SceneList.Instance.Rows[i]._Hidden || Data.ScenesUnlocked.Contains(sceneId)) {
        if (!VisibleScenes.Contains(sceneId)) {
          VisibleScenes.Add(sceneId);
        }
      }
    }

    VisibleGentelman.Clear();
    string[] gentelmanNames = GentelmenListManager.GetGentelmanNames();
    for (int i = 0; i < gentelmanNames.Length; i++) {
      var gentelmanId = gentelmanNames[i];
      if (!GentelmenListManager.GetGentelmanDescByIndex(i)._Hidden || Data.GentelmanUnlocked.Contains(gentelmanId)) {
        if (!GentelmenListManager.IsGentelmanAvailableInGame(gentelmanId)) {
          continue;
        }
        if (GameSettings.Instance.GameType != GameSettings.EGameType.WORKSHOP && Data.HiddenMods.Contains(gentelmanId)) {
          continue;
        }
        if (!VisibleGentelman.Contains(gentelmanId)) {
          VisibleGentelman.Add(gentelmanId);
        }
      }
    }
  }


  /// <summary>
  /// The save payload, serialized with JsonUtility both for the file and for the cloud. Only public
  /// or SerializeField fields of serializable types are kept. The concrete dictionary subclasses
  /// give the serializer non-generic types to work with.
  /// </summary>
  [Serializable]
  public class GameData {
    [Serializable]
    public class  DictionaryString2Int : SerializableDictionary<string, int> {}

    [Serializable]
    public class  DictionaryString2Float : SerializableDictionary<string, float> {}

    [Serializable]
    public class  DictionaryString2String : SerializableDictionary<string, string> {}

    [Serializable]
    public class  DictionaryString2List : SerializableDictionary<string, StringList> {}

    /// <summary>
    /// Wraps a list of ints so it can be a value in the serializable dictionaries; it holds reward
    /// condition indices and comeback strength indices.
    /// </summary>
    [Serializable]
    public class IntList {
      [SerializeField] public List<int> List = new List<int>();

      public void Add(int elem) {
        List.Add(elem);
      }

      public bool Contains(int elem) {
        return List.Contains(elem);
      }

      public void Clear() {
        List.Clear();
      }
    }

    [Serializable]
    public class  DictionaryString2IntList : SerializableDictionary<string, IntList> {}

    [Serializable]
    public class  DictionaryScene2GameStatsData : SerializableDictionary<string, GameStatsData> {}

    [Serializable]
    public class  DictionaryString2Gentelman : SerializableDictionary<string, GentelmanData> {}

    /// <summary>
    /// Counters for one scene in one mode. Times are floats, and a ShortestTimeInFinishedGame of 0
    /// or less means no finished game has been recorded yet.
    /// </summary>
    [Serializable]
    public class GameStatsData {
      public int TotalPlays;
      public int TotalWins;
      public int TotalLost;
      public int TotalCliffhangers;
      public float TotalTimeInGame;
      public float ShortestTimeInFinishedGame;
      public float LongestTimeInFinishedGame;
      public int BestInsultScore;
      public int TotalCombos;
      public int TotalComebacksUsed;

      public void Clear() {
        TotalPlays = 0;
        TotalWins = 0;
        TotalLost = 0;
        TotalCliffhangers = 0;
        TotalTimeInGame = 0f;
        ShortestTimeInFinishedGame = 0f;
        LongestTimeInFinishedGame = 0f;
        BestInsultScore = 0;
        TotalCombos = 0;
        TotalComebacksUsed = 0;
      }

      /// <summary>
      /// Takes the larger value of every counter. The shortest time keeps the smaller positive
      /// value, with 0 or less treated as unset. For example, a local value of 0 and an incoming 42
      /// give 42. A local 30 and an incoming 0 stay 30, and 30 against 25 gives 25.
      /// </summary>
      public void Merge(GameStatsData statsData) {
          TotalPlays = Mathf.Max(TotalPlays, statsData.TotalPlays);
          TotalWins = Mathf.Max(TotalWins, statsData.TotalWins);
          TotalLost = Mathf.Max(TotalLost, statsData.TotalLost);
          TotalCliffhangers = Mathf.Max(TotalCliffhangers, statsData.TotalCliffhangers);
          TotalTimeInGame = Mathf.Max(TotalTimeInGame, statsData.TotalTimeInGame);
          if (ShortestTimeInFinishedGame <= 0f) {
              ShortestTimeInFinishedGame = statsData.ShortestTimeInFinishedGame;
          }
          else
          if (statsData.ShortestTimeInFinishedGame > 0f) {
              ShortestTimeInFinishedGame = Mathf.Min(ShortestTimeInFinishedGame, statsData.ShortestTimeInFinishedGame);
          }
          LongestTimeInFinishedGame = Mathf.Max(LongestTimeInFinishedGame, statsData.LongestTimeInFinishedGame);
          BestInsultScore = Mathf.Max(BestInsultScore, statsData.BestInsultScore);
          TotalCombos = Mathf.Max(TotalCombos, statsData.TotalCombos);
          TotalComebacksUsed = Mathf.Max(TotalComebacksUsed, statsData.TotalComebacksUsed);
      }
    }

    /// <summary>
    /// One campaign stage of one character. FinishedConditions holds indices into that stage's
    /// _RewardBy list, numbered as conditionId in CheckCanCollectNewReward. FreshFinishedConditions
    /// receives the same index when it is first earned.
    /// </summary>
    [Serializable]
    public class StageData {
      public bool IsFinished;
      public string SceneID = string.Empty;
      public string OpponentGentelmanID = string.Empty;
      public IntList FreshFinishedConditions = new IntList();
      public IntList FinishedConditions = new IntList();
      public GameStatsData StageStats = new GameStatsData();

      /// <summary>
      /// The local scene and opponent win unless they are empty; this fills in stages that
      /// MergeDictionaryString2Gentelman added as empty padding. Stats take maximums, and both
      /// condition lists become the union of the two sides without duplicates.
      /// </summary>
      public void Merge(StageData stageData) {
        if (SceneID.Length <= 0) {
          SceneID = stageData.SceneID;
        }
        if (OpponentGentelmanID.Length <= 0) {
          OpponentGentelmanID = stageData.OpponentGentelmanID;
        }

        StageStats.Merge(stageData.StageStats);

      foreach (var condition in stageData.FinishedConditions.List) {
        if (!FinishedConditions.Contains(condition)) {
          FinishedConditions.Add(condition);
        }
      }
      foreach (var condition in stageData.FreshFinishedConditions.List) {
        if (!FreshFinishedConditions.Contains(condition)) {
          FreshFinishedConditions.Add(condition);
        }
      }
      }
    }

    /// <summary>
    /// Per-character progress. UnlockedComebackStage and UnlockedComebackStrength are written by
    /// FixComebacksInState. FreshUnlockedComebacks is keyed by the stage number as a string, for
    /// example "2". CampaignStageData is indexed by campaign stage.
    /// </summary>
    [Serializable]
    public class GentelmanData {
      public int TournamentReplaysCount;
      public float TournamentTime;
      public int TournamentBestInsultScore;
      public int UnlockedComebackStrength;
      public int UnlockedComebackStage;
      public DictionaryString2IntList FreshUnlockedComebacks = new DictionaryString2IntList();
      public DictionaryScene2GameStatsData LocalMultiStats = new DictionaryScene2GameStatsData();
      public DictionaryScene2GameStatsData OnlineMultiStats = new DictionaryScene2GameStatsData();
      public DictionaryScene2GameStatsData InstantSingleStats = new DictionaryScene2GameStatsData();
      public List<StageData> CampaignStageData = new List<StageData>();

      /// <summary>
      /// Adds an empty stats entry for the scene on first use, so callers can always update the
      /// returned object without checking for it; the two methods below follow the same pattern for
      /// their maps.
      /// </summary>
      public GameStatsData GetOrCreateLocalMultiStats(string sceneID) {
          if (!LocalMultiStats.ContainsKey(sceneID)) {
              LocalMultiStats.Add(sceneID, new GameStatsData());
          }
          return LocalMultiStats[sceneID];
      }

      public GameStatsData GetOrCreateOnlineMultiStats(string sceneID) {
          if (!OnlineMultiStats.ContainsKey(sceneID)) {
              OnlineMultiStats.Add(sceneID, new GameStatsData());
          }
          return OnlineMultiStats[sceneID];
      }

      public GameStatsData GetOrCreateInstantSingleStats(string sceneID) {
          if (!InstantSingleStats.ContainsKey(sceneID)) {
              InstantSingleStats.Add(sceneID, new GameStatsData());
          }
          return InstantSingleStats[sceneID];
      }
    }

    //saved
    public int SingleFinishedDuelsCount;
    public int LocalMultiFinishedDuelsCount;
    public int OnlineMultiFinishedDuelsCount;
    public int MultiWinsCount;
    public int MultiLosesCount;
    public int MultiAbandonedCount;
    public bool WasStatsChanges;
    public int CurrentMultiHighScore;
    public int LastMultiHighScore;
    public int MultiHighScoreDiff;
    /// <summary>
    /// A positive value is a leaderboard place, where lower is better; 0 or less means none is
    /// known. Merge keeps the smaller positive place.
    /// </summary>
    public int GlobalRankingPlace;
    public int LastGlobalRankingPlace;

    //saved

    public bool WasFirstSignedIn;

    [SerializeField] public StringList GentelmanFinished = new StringList();
    [SerializeField] public StringList GentelmanUnlocked = new StringList();
    [SerializeField] public StringList ScenesUnlocked = new StringList();
    [SerializeField] public StringList NewUnlocks = new StringList();
    [SerializeField] public StringList HiddenMods = new StringList();
    /// <summary>
    /// Duel-count snapshots keyed by match version, written by UpdateAvailableScenes and subtracted
    /// by the multiplayer unlock checks. Merge does not combine these, so they always keep their
    /// local values.
    /// </summary>
    [SerializeField] public DictionaryString2Int LocalMultiFinishedMatchesBeforeUpdate = new DictionaryString2Int();
    [SerializeField] public DictionaryString2Int OnlineMultiFinishedMatchesBeforeUpdate = new DictionaryString2Int();

    [SerializeField] public List<ATAchievements.Achievement> Achievements = new List<ATAchievements.Achievement>();

    /// <summary>
    /// Maps a mixer parameter name to its stored value. SetAudioSetting writes it and
    /// RefreshAudioSettings applies it.
    /// </summary>
    [SerializeField] public DictionaryString2Float AudioSettings = new DictionaryString2Float();
    [SerializeField] public DictionaryString2Gentelman Gentelmans = new DictionaryString2Gentelman();

    public bool CanSkipSplashScreen;
    public bool TutorialPrompted;
    public bool HideSteamModOnlinePrompt;
    public bool HideCustomModOnlinePrompt;
    public bool HideLockedModPrompt;
    public bool HideWorkshopBackupVOPrompt;
    public bool WorkshopIconsDescPrompted;
    public bool WorkshopDeleteSkinPrompted;
    public bool WorkshopNewSkinPrompted;
    public bool WorkshopDeleteVoicePrompted;
    public bool WorkshopNewVoicePrompted;
    public bool WorkshopFirstRecordPrompted;

    public string MultiNickName = string.Empty;
    /// <summary>
    /// Mirrors the last sign-in state reported by OnSignedInChanged and is turned off on quit or
    /// save if no sign-in was ever seen.
    /// </summary>
    public bool AutoSignToCloud = true;

    public string LastUsedVOBackupPath = string.Empty;

    // Twitch Details
    public string TwitchChannel = string.Empty;
    public string TwitchLogin = string.Empty;
    public string TwitchOAuth = string.Empty;
    public int    TwitchDelay = 30;

    /// <summary>
    /// An empty ID returns null instead of creating an entry, so callers must handle null; any
    /// other ID gets an empty GentelmanData on first use.
    /// </summary>
    public GentelmanData GetOrGreateGentelman(string gentelmanID) {
      if (gentelmanID.Length <= 0) {
        return null;
      }
      if (!Gentelmans.ContainsKey(gentelmanID)) {
        Gentelmans.Add(gentelmanID, new GentelmanData());
      }
      return Gentelmans[gentelmanID];
    }

    /// <summary>
    /// Scenes missing from the target are added as the same GameStatsData object held by the
    /// source, not a copy; scenes on both sides merge through GameStatsData.Merge. Nothing happens
    /// when the source is null or Equals the target.
    /// </summary>
    private static void MergeDictionaryScene2GameStatsData(DictionaryScene2GameStatsData target, DictionaryScene2GameStatsData source) {
        if (target == null) {
            target = new DictionaryScene2GameStatsData();
        }
        if (source != null && !target.Equals(source)) {
            foreach (var sceneID in source.Keys) {
                if (!target.ContainsKey(sceneID)) {
                    target.Add(sceneID, source[sceneID]);
                } else {
                    target[sceneID].Merge(source[sceneID]);
                }
            }
        }
    }

    /// <summary>
    /// Combines a parsed copy into this one. Lists are unioned, audio values keep the larger
    /// number, and characters are merged field by field. Achievements are matched by ID and merged
    /// through their own Merge, and unmatched ones are appended. Counters keep the larger value.
    /// Fields not handled here, such as flags, prompts and HiddenMods, keep their local values. The
    /// return value is false only when some achievement's Merge reported failure.
    /// </summary>
    public bool Merge(GameData newData) {
      Debug.Log("Merge Data");

      bool wasSuccessfulMerge = true;

      MergeStringList(GentelmanFinished, newData.GentelmanFinished);
      MergeStringList(GentelmanUnlocked, newData.GentelmanUnlocked);
      MergeStringList(ScenesUnlocked,    newData.ScenesUnlocked);
      MergeStringList(NewUnlocks,        newData.NewUnlocks);

      MergeDictionaryString2Float(AudioSettings, newData.AudioSettings);
      MergeDictionaryString2Gentelman(Gentelmans, newData.Gentelmans);

      if (Achievements == null) {
        Achievements = new List<ATAchievements.Achievement>();
      }

      if (newData.Achievements != null) {
        foreach (var achievement in newData.Achievements) {
          bool doContains = false;
          foreach (var savedAchievement in Achievements) {
            // A saved achievement with an empty ID never matches, so an incoming achievement with
            // an empty ID is always appended.
            if (savedAchievement.ID.Length > 0) {
              if (savedAchievement.ID == achievement.ID) {
                if (!savedAchievement.Merge(achievement)) {
                  wasSuccessfulMerge = false;
                }
                doContains = true;
                break;
              }
            }
          }

          if (!doContains) {
            Achievements.Add(achievement);
          }
        }
      }

      // An existing local nickname always wins; the incoming one is used only when the local one
      // is empty.
      if (MultiNickName.Length <= 0) {
        MultiNickName = newData.MultiNickName;
        Debug.Log("MultiNickName: " + MultiNickName);
      }

      SingleFinishedDuelsCount = Mathf.Max(SingleFinishedDuelsCount, newData.SingleFinishedDuelsCount);
      LocalMultiFinishedDuelsCount = Mathf.Max(LocalMultiFinishedDuelsCount, newData.LocalMultiFinishedDuelsCount);
      OnlineMultiFinishedDuelsCount = Mathf.Max(OnlineMultiFinishedDuelsCount, newData.OnlineMultiFinishedDuelsCount);
      MultiWinsCount = Mathf.Max(MultiWinsCount, newData.MultiWinsCount);
      MultiLosesCount = Mathf.Max(MultiLosesCount, newData.MultiLosesCount);
      MultiAbandonedCount = Mathf.Max(MultiAbandonedCount, newData.MultiAbandonedCount);
      CurrentMultiHighScore = Mathf.Max(CurrentMultiHighScore, newData.CurrentMultiHighScore);
      LastMultiHighScore = Mathf.Max(LastMultiHighScore, newData.LastMultiHighScore);
      // A positive incoming place replaces a local 0 or is compared with the local value, and the
      // smaller one is kept. For example, a local 0 and an incoming 12 give 12, a local 8 and an
      // incoming 12 stay 8, and an incoming 0 changes nothing.
      if (newData.GlobalRankingPlace > 0) {
        if (GlobalRankingPlace == 0) {
          GlobalRankingPlace = newData.GlobalRankingPlace;
        }
        else {
          GlobalRankingPlace = Mathf.Min(GlobalRankingPlace, newData.GlobalRankingPlace);
        }
      }

      if (newData.LastGlobalRankingPlace > 0) {
        if (LastGlobalRankingPlace == 0) {
          LastGlobalRankingPlace = newData.LastGlobalRankingPlace;
        }
        else {
          LastGlobalRankingPlace = Mathf.Min(LastGlobalRankingPlace, newData.LastGlobalRankingPlace);
        }
      }

      return wasSuccessfulMerge;
    }

    /// <summary>
    /// Appends every element of the source that the target lacks, keeping source order. The
    /// Contains check also stops duplicates within the source from being added twice.
    /// </summary>
    private static void MergeStringList(StringList target, StringList list) {
        if (target == null) {
            target = new StringList();
        }
        if (list != null && !target.Equals(list)) {
            foreach (var elem in list.List) {
                if (!target.Contains(elem)) {
                    target.Add(elem);
                }
            }
        }
    }

    private static void MergeDictionaryString2Int(DictionaryString2Int target, DictionaryString2Int string2Int) {
        if (target == null) {
            target = new DictionaryString2Int();
        }
        if (string2Int != null && !target.Equals(string2Int)) {
            foreach (var key in string2Int.Keys) {
                if (!target.ContainsKey(key)) {
                    target.Add(key, string2Int[key]);
                }
                else
                if (string2Int[key] > target[key]) {
                    target[key] = string2Int[key];
                }
            }
        }
    }

    /// <summary>
    /// For each key, the value is added if missing or raised if the source is larger. For example,
    /// a key at -10 locally and -5 in the source ends at -5. Keys that exist only locally are kept.
    /// </summary>
    private static void MergeDictionaryString2Float(DictionaryString2Float target, DictionaryString2Float string2Float) {
        if (target == null) {
            target = new DictionaryString2Float();
        }
        if (string2Float != null && !target.Equals(string2Float)) {
            foreach (var key in string2Float.Keys) {
                if (!target.ContainsKey(key)) {
                    target.Add(key, string2Float[key]);
                }
                else if (string2Float[key] > target[key]) {
                    target[key] = string2Float[key];
                }
            }
        }
    }

    private static void MergeDictionaryString2List(DictionaryString2List target, DictionaryString2List string2List) {
        if (target == null) {
            target = new DictionaryString2List();
        }
        if (string2List != null && !target.Equals(string2List)) {
            foreach (var key in string2List.Keys) {
                if (!target.ContainsKey(key)) {
                    target.Add(key, string2List[key]);
                }
                else {
                    foreach (var elem in string2List[key].List) {
                        if (!target[key].Contains(elem)) {
                            target[key].Add(elem);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Characters that exist only in the source are added as the source objects. For characters on
    /// both sides, tournament numbers take maximums. Comeback progress is compared by stage first:
    /// equal stages keep the larger strength, a higher source stage replaces both values, and a
    /// higher local stage stays. For example, local stage 2 strength 3 and source stage 3 strength
    /// 0 give stage 3 strength 0.
    /// </summary>
    private static void MergeDictionaryString2Gentelman(DictionaryString2Gentelman target, DictionaryString2Gentelman source) {
        if (target == null) {
            target = new DictionaryString2Gentelman();
        }
        if (source != null && !target.Equals(source)) {
            foreach (var gentelmanID in source.Keys) {
                if (!target.ContainsKey(gentelmanID)) {
                    target.Add(gentelmanID, source[gentelmanID]);
                } else {
                    target[gentelmanID].TournamentBestInsultScore = Mathf.Max(target[gentelmanID].TournamentBestInsultScore,
                            source[gentelmanID].TournamentBestInsultScore);
                    target[gentelmanID].TournamentTime = Mathf.Max(target[gentelmanID].TournamentTime, source[gentelmanID].TournamentTime);
                    target[gentelmanID].TournamentReplaysCount = Mathf.Max(target[gentelmanID].TournamentReplaysCount, source[gentelmanID].TournamentReplaysCount);

                    if (target[gentelmanID].UnlockedComebackStage == source[gentelmanID].UnlockedComebackStage) {
                        target[gentelmanID].UnlockedComebackStrength = Mathf.Max(target[gentelmanID].UnlockedComebackStrength,
                            source[gentelmanID].UnlockedComebackStrength);
                    }
                    else {
                        if (target[gentelmanID].UnlockedComebackStage < source[gentelmanID].UnlockedComebackStage) {
                            target[gentelmanID].UnlockedComebackStrength = source[gentelmanID].UnlockedComebackStrength;
                            target[gentelmanID].UnlockedComebackStage = source[gentelmanID].UnlockedComebackStage;
                        }
                    }

                    // The target's stage list is padded with empty stages until it is as long as
                    // the source's, so every source stage has a partner at the same index. The
                    // pairwise StageData.Merge below then fills the empty padding from the source.
                    var diffStagesCount = source[gentelmanID].CampaignStageData.Count - target[gentelmanID].CampaignStageData.Count;
                    if (diffStagesCount > 0) {
                        for (int i = 0; i < diffStagesCount; i++) {
                            var stage = new StageData();
                            target[gentelmanID].CampaignStageData.Add(stage);
                        }
                    }

                    MergeDictionaryScene2GameStatsData(target[gentelmanID].LocalMultiStats, source[gentelmanID].LocalMultiStats);
                    MergeDictionaryScene2GameStatsData(target[gentelmanID].OnlineMultiStats, source[gentelmanID].OnlineMultiStats);
                    MergeDictionaryScene2GameStatsData(target[gentelmanID].InstantSingleStats, source[gentelmanID].InstantSingleStats);

                    for (int i = 0; i < target[gentelmanID].CampaignStageData.Count; i++) {
                        if (i < source[gentelmanID].CampaignStageData.Count) {
                            target[gentelmanID].CampaignStageData[i].Merge(source[gentelmanID].CampaignStageData[i]);
                        }
                    }
                }
            }
        }
    }
  }


  /// <summary>
  /// Returns the folder that holds the save file, or an empty string when no Android path can be
  /// found. Setup and Save both treat an empty result as "no save path". The root folder name is
  /// "Documents" on iOS and the game's own folder name on every other platform.
  /// </summary>
  public string GetSaveDir() {
    string steamRootFolder = (Application.platform != RuntimePlatform.IPhonePlayer) ? "OhSirTheHollywoodRoast" : "Documents";

    if (Application.platform == RuntimePlatform.Android) {
      string dirPath = Application.persistentDataPath;

      Debug.LogError("Before GetSaveDir path = " + dirPath);

      // trying to fix for lenovo phones
      if ((dirPath == null) || (dirPath.Length <= 0)) {
        try {
          string appDataPath = "";
          IntPtr contextClass = AndroidJNI.FindClass("android/content/ContextWrapper");
          IntPtr fileDir = AndroidJNIHelper.GetMethodID(contextClass, "getFilesDir", "()Ljava/io/File;");
          using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
          using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
            IntPtr filesDir = AndroidJNI.CallObjectMethod(jo.GetRawObject(), fileDir, new jvalue[0]);
            IntPtr fileClass = AndroidJNI.FindClass("java/io/File");
            IntPtr getPath = AndroidJNIHelper.GetMethodID(fileClass, "getAbsolutePath", "()Ljava/lang/String;");
            appDataPath = AndroidJNI.CallStringMethod(filesDir, getPath, new jvalue[0]);

            // Fallback to static path if Java method fails
            if (appDataPath != null) {
              Debug.Log("Java GetSaveDir - Got internal path: " + appDataPath);
            }
            else {
              appDataPath = "/data/data/" + Application.bundleIdentifier + "/files";
              Debug.Log("Java GetSaveDir - Using fallback path: " + appDataPath);
            }

            dirPath = appDataPath;
          }
        }
        catch (Exception e) {
          Debug.Log(e.ToString());
        }
      }

      if (dirPath == string.Empty) {
        Debug.LogError("GetSaveDir return NO_PATH !");
        return string.Empty; // NO PATH
      }
      dirPath = dirPath.Replace("\\", "/");

      Debug.LogError("After GetSaveDir path = " + dirPath);

      // The last path segment is dropped before the root folder is appended, so the save folder
      // sits beside the files directory rather than inside it. For example,
      // "/data/user/0/app/files" becomes "/data/user/0/app/" followed by the root folder name.
      int lastSplash = dirPath.LastIndexOf('/');
      if (lastSplash >= 0) {
        dirPath = dirPath.Substring(0, dirPath.LastIndexOf('/'));
      }

      Debug.LogError("Final GetSaveDir path = " + Path.Combine(dirPath, steamRootFolder));

      return Path.Combine(dirPath, steamRootFolder);
    }
    else if (Application.platform == RuntimePlatform.LinuxPlayer) {
      return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), steamRootFolder);
    }
    else {
      return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), steamRootFolder);
    }
  }

  /// <summary>
  /// gentelmenFinished is compared with each character's and scene's _ToUnlock threshold. A
  /// character threshold of 0 or -1 is never unlocked here; any other value unlocks once the count
  /// reaches it, so 3 finished tournaments unlock a character whose threshold is 3. Scenes are
  /// considered only when locked or hidden, not yet unlocked and with a positive threshold.
  /// </summary>
  public void CheckUnlock(int gentelmenFinished) {
    for (int i = 0; i < GentelmenListManager.GetGentelmanList(false, false).Count; i++) {
      var gentelmenDesc = GentelmenListManager.GetGentelmanDescByIndex(i);
      string gentelmanId = GentelmenListManager.GetGentelmanNameByIndex(i);
      if (gentelmenDesc._ToUnlock != 0) {
        if (gentelmenDesc._ToUnlock <= gentelmenFinished) {
          if (gentelmenDesc._ToUnlock != -1) {
            if (!Data.GentelmanUnlocked.Contains(gentelmanId)) {
              UnlockGentelman(gentelmanId);
            }
          }
        }
      }
    }

    for (int i = 0; i < Google2u.SceneList.Instance.Rows.Count; i++) {
      var scene = Google2u.SceneList.Instance.Rows[i];
      string sceneId = Google2u.SceneList.Instance.rowNames[i];
      if (!Data.ScenesUnlocked.Contains(sceneId)) {
        if (scene._Locked || scene._Hidden) {
          if (scene._ToUnlock > 0) {
            if (scene._ToUnlock <= gentelmenFinished) {
              UnlockScene(sceneId);
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Characters with a _MultiUnlock threshold of 0 or more unlock once the combined local and
  /// online finished duels reach it. If the character is listed in NewCharacters of the current
  /// match version or an earlier one (the nearest such version is taken), duels counted in that
  /// version's snapshot are subtracted. For example, 50 duels, a snapshot of 20 + 10 and a
  /// threshold of 25 leave 20, so the character stays locked.
  /// </summary>
  public void CheckMultiGenetlmanToUnlock() {
    for (int i = 0; i < GentelmenListManager.GetGentelmanList(false, false).Count; i++) {
      var gentelmenDesc = GentelmenListManager.GetGentelmanDescByIndex(i);
      if (gentelmenDesc != null) {
        var gentelmanId = GentelmenListManager.GetGentelmanNameByIndex(i);
        if (gentelmanId != string.Empty) {
          if (!Data.GentelmanUnlocked.Contains(gentelmanId)) {
            if (gentelmenDesc._MultiUnlock >= 0) {
              var allMatchesCount = Data.LocalMultiFinishedDuelsCount + Data.OnlineMultiFinishedDuelsCount;

              var allMatchesCountAfterMatchVer = allMatchesCount;
              if (Data.OnlineMultiFinishedMatchesBeforeUpdate.Count > 0) {
                if (GameSettings.Instance.MatchVerDiffDesc != null) {
                  string excludeForMatchVer = string.Empty;
                  bool goExclude = false;
                  for (int j = GameSettings.Instance.MatchVerDiffDesc.Count - 1; j >= 0; j--) {
                    if (GameSettings.Instance.MatchVerDiffDesc[j].ForMatchVer == GameSettings.Instance.CurrentMatchVer) {
                      goExclude = true;
                    }
                    if (goExclude) {
                      if (GameSettings.Instance.MatchVerDiffDesc[j].NewCharacters.Contains(gentelmanId)) {
                        excludeForMatchVer = GameSettings.Instance.MatchVerDiffDesc[j].ForMatchVer;
                        break;
                      }
                    }
                  }
                  // The subtraction happens only when both snapshot dictionaries hold an entry for
                  // the found version; otherwise the full combined count is compared with the
                  // threshold.
                  if (excludeForMatchVer.Length > 0) {
                    if (Data.LocalMultiFinishedMatchesBeforeUpdate.ContainsKey(excludeForMatchVer)
                        && Data.OnlineMultiFinishedMatchesBeforeUpdate.ContainsKey(excludeForMatchVer)) {
                      allMatchesCountAfterMatchVer = allMatchesCount
                        - (Data.LocalMultiFinishedMatchesBeforeUpdate[excludeForMatchVer]
                          + Data.OnlineMultiFinishedMatchesBeforeUpdate[excludeForMatchVer]);
                    }
                  }
                }
              }

              if (allMatchesCountAfterMatchVer >= gentelmenDesc._MultiUnlock) {
                UnlockGentelman(gentelmanId);
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// The scene version of CheckMultiGenetlmanToUnlock: a _MultiUnlock threshold of 0 or more is
  /// compared with the combined duel count, minus the snapshot of the nearest current-or-earlier
  /// version whose NewScenes lists this scene.
  /// </summary>
  public void CheckMultiScenesToUnlock() {
    for (int i = 0; i < Google2u.SceneList.Instance.Rows.Count; i++) {
      var scene = Google2u.SceneList.Instance.Rows[i];
      var sceneId = Google2u.SceneList.Instance.rowNames[i];
      if (!Data.ScenesUnlocked.Contains(sceneId)) {
        if (scene._MultiUnlock >= 0) {
          var allMatchesCount = Data.LocalMultiFinishedDuelsCount + Data.OnlineMultiFinishedDuelsCount;

          var allMatchesCountAfterMatchVer = allMatchesCount;
          if (Data.OnlineMultiFinishedMatchesBeforeUpdate.Count > 0) {
            if (GameSettings.Instance.MatchVerDiffDesc != null) {
              string excludeForMatchVer = string.Empty;
              bool goExclude = false;
              for (int j = GameSettings.Instance.MatchVerDiffDesc.Count - 1; j >= 0; j--) {
                if (GameSettings.Instance.MatchVerDiffDesc[j].ForMatchVer == GameSettings.Instance.CurrentMatchVer) {
                  goExclude = true;
                }
                if (goExclude) {
                  if (GameSettings.Instance.MatchVerDiffDesc[j].NewScenes.Contains(sceneId)) {
                    excludeForMatchVer = GameSettings.Instance.MatchVerDiffDesc[j].ForMatchVer;
                    break;
                  }
                }
              }
              if (excludeForMatchVer.Length > 0) {
                if (Data.LocalMultiFinishedMatchesBeforeUpdate.ContainsKey(excludeForMatchVer)
                    && Data.OnlineMultiFinishedMatchesBeforeUpdate.ContainsKey(excludeForMatchVer)) {
                  allMatchesCountAfterMatchVer = allMatchesCount
                    - (Data.LocalMultiFinishedMatchesBeforeUpdate[excludeForMatchVer]
                      + Data.OnlineMultiFinishedMatchesBeforeUpdate[excludeForMatchVer]);
                }
              }
            }
          }

          if (allMatchesCountAfterMatchVer >= scene._MultiUnlock) {
            UnlockScene(sceneId);
          }
        }
      }
    }
  }

  public bool IsGentelmanUnlocked(string gentelmanId) {
    return Data.GentelmanUnlocked.Contains(gentelmanId);
  }

  public bool IsSceneUnlocked(string sceneId) {
    return Data.ScenesUnlocked.Contains(sceneId);
  }

  public bool IsNewUnlock(string id) {
    return Data.NewUnlocks.Contains(id);
  }

  public bool HasFinishedTournament(string gentelmanId) {
    return Data.GentelmanFinished.Contains(gentelmanId);
  }

  /// <summary>
  /// The unlock and the "new" marker are recorded only the first time; repeated calls change
  /// nothing in Data. AvailableScenes is rebuilt on every call, which also re-runs the snapshot
  /// step, a no-op for versions already recorded. Neither unlock method saves; the change reaches
  /// disk with the next Save.
  /// </summary>
  public void UnlockScene(string sceneId) {
    if (!Data.ScenesUnlocked.Contains(sceneId)) {
      Data.ScenesUnlocked.Add(sceneId);
      Data.NewUnlocks.Add(sceneId);
      GameSettings.IsSomeFreshNewUnlock = true;
    }

    if (!VisibleScenes.Contains(sceneId)) {
      VisibleScenes.Add(sceneId);
    }
    UpdateAvailableScenes();
  }

  /// <summary>
  /// Same bookkeeping as UnlockScene, but only the character list is extended; nothing derived from
  /// scenes needs rebuilding.
  /// </summary>
  public void UnlockGentelman(string gentelmanId) {
    if (!Data.GentelmanUnlocked.Contains(gentelmanId)) {
      Data.GentelmanUnlocked.Add(gentelmanId);
      Data.NewUnlocks.Add(gentelmanId);
      GameSettings.IsSomeFreshNewUnlock = true;
    }

    if (!VisibleGentelman.Contains(gentelmanId)) {
      VisibleGentelman.Add(gentelmanId);
    }
  }

  /// <summary>
  /// Each bound below 0 is treated as absent, and the value passes only when every bound that is
  /// present holds; with all three absent it passes. For example, min 2, max 4 and a value of 3
  /// pass both tests, while a value of 5 passes only one of two and fails. The equality test
  /// compares floats exactly.
  /// </summary>
  private bool MatchParameter(float value2Check, float MinValue, float MaxValue, float EqualValue) {
    int wasTested = 0;
    int wasPassed = 0;
    if (MinValue >= 0.0f) {
      wasTested++;
      if (value2Check >= MinValue) {
        wasPassed++;
      }
    }

    if (MaxValue >= 0.0f) {
      wasTested++;
      if (value2Check <= MaxValue) {
        wasPassed++;
      }
    }

    if (EqualValue >= 0.0f) {
      wasTested++;
      if (value2Check == EqualValue) {
        wasPassed++;
      }
    }

    if (wasPassed >= wasTested) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Works only in single-player story mode and needs SetupScene to have set SingleModeStage.
  /// ConditionsTexts is rebuilt on every call, so calling with updateState false only produces the
  /// descriptions. With updateState true, each condition that is met is recorded through
  /// CollectNewReward under its position in _RewardBy. Reordering the reward rows in the table
  /// therefore changes which saved index means which condition.
  /// </summary>
  public void CheckCanCollectNewReward(int stageIndex, bool updateState = true) {
    if (GameSettings.Instance.GameType != GameSettings.EGameType.SINGLEPLAYER
        || GameSettings.Instance.SinglePlayerGameType != GameSettings.ESinglePlayerGameType.STORY) {
      return;
    }

    ConditionsTexts.Clear();

    int conditionId = 0;

    if (SingleModeStage == null) {
      Debug.LogError("SingleModeStage == null");
      return;
    }

    foreach (var rewordBy in SingleModeStage._RewardBy) {
      var conditionString = rewordBy;
      string conditionDesc = rewordBy;

      float minvalue = -1f;
      float maxvalue = -1f;
      float eqvalue = -1f;

      // Each rule reads like "HPDiffernce(Min:50, Max:80)". The text before '(' becomes the type,
      // and each comma-separated "Name:Value" pair is sorted by whether its name contains Min, Max
      // or Equal, in that order. Values are parsed with the invariant culture, and a malformed
      // number throws FormatException, which aborts the whole loop.
      var parameterSplited = conditionString.TrimStart(' ').TrimEnd(' ').Split('(');
      var conditionType = parameterSplited[0].TrimStart(' ').TrimEnd(' ');
      if (parameterSplited.Length > 1) {
        var parameters = parameterSplited[1].Split(',');
        foreach (var para in parameters) {
          var parameter = para.TrimStart(' ').TrimEnd(' ').TrimEnd(')').Split(':');
          var parameterType = parameter[0].TrimStart(' ').TrimEnd(' ');
          if (parameter.Length > 1) {
            var parameterValue = parameter[1].TrimStart(' ').TrimEnd(' ');
            if (parameterValue.Length > 0) {
              float floatParameterValue = float.Parse(parameterValue, CultureInfo.InvariantCulture);
              if (parameterType.Contains("Min")) {
                minvalue = floatParameterValue;
              }
              else if (parameterType.Contains("Max")) {
                maxvalue = floatParameterValue;
              }
              else if (parameterType.Contains("Equal")) {
                eqvalue = floatParameterValue;
              }
            }
          }
        }
      }

      int playerId = 0;
      string gentelmenOneId = GameSettings.Instance.GetGentelmanOneId(true);
      if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER) {
        playerId = PhotonNetwork.isMasterClient ? 0 : 1;
        if (playerId == 1) {
          gentelmenOneId = GameSettings.Instance.GetGentelmanTwoId(true);
        }
      }

      bool doCondition = false;

      // The type is matched with Contains and the first matching branch wins, in the order
      // written. An unknown type still adds its raw rule text as a description but can never be
      // met. Every type requires the tracked player to be the winner.
      if (conditionType.Contains("GameWin")) {
        conditionDesc = ScriptLocalization.Get("CampaignConditions/WIN_AT_LEAST_ONE_ROUND");
        if (updateState) {
          if (GameBaseController.Instance.GetWinnerIndex() == playerId) {
            doCondition = true;
          }
        }
      }
      else
      if (conditionType.Contains("HPDiffernce")) {
        conditionDesc = ScriptLocalization.Get("CampaignConditions/HP_DIFFERENCE");
        if (minvalue >= 0.0f) {
          conditionDesc = conditionDesc.Replace("[VALUE]", minvalue.ToString());
        }
        if (maxvalue >= 0.0f) {
          conditionDesc += " less than " + maxvalue;
        }
        if (updateState) {
          if (GameBaseController.Instance.GetWinnerIndex() == playerId) {
            // The HP lead is the tracked player's HP minus the other player's HP, with
            // (playerId+1)%2 picking the other of two players. For example, 80 against 30 gives
            // 50, which meets "Min:50".
            var hPDiff = GameBaseController.Instance.Players[playerId].GetCurrentHP()
                         - GameBaseController.Instance.Players[(playerId+1)%2].GetCurrentHP();
            if (MatchParameter(hPDiff, minvalue, maxvalue, eqvalue)) doCondition = true;
          }
        }
      }
      else
      if (conditionType.Contains("Rounds2Win")) {
        conditionDesc = ScriptLocalization.Get("CampaignConditions/ROUNDS_TO_WIN");
        // Both min and max write into the same [VALUE] placeholder, so max fills it only when no
        // min has already replaced it.
        if (minvalue >= 0.0f) {
          conditionDesc = conditionDesc.Replace("[VALUE]", minvalue.ToString());
        }
        if (maxvalue >= 0.0f) {
          conditionDesc = conditionDesc.Replace("[VALUE]", maxvalue.ToString());
        }
        if (eqvalue >= 0.0f) {
          conditionDesc += " " + eqvalue + "";
        }
        if (updateState) {
          if (GameBaseController.Instance.GetWinnerIndex() == playerId) {
            if (MatchParameter(GameBaseController.Instance.RoundsCount, minvalue, maxvalue, eqvalue)) {
              doCondition = true;
            }
          }
        }
      }
      else
      if (conditionType.Contains("BestInsultScore")) {
        conditionDesc = ScriptLocalization.Get("CampaignConditions/BEST_INSULT_SCORE");
        if (minvalue >= 0.0f) {
          conditionDesc = conditionDesc.Replace("[VALUE]", minvalue.ToString());
        }
        if (maxvalue >= 0.0f) {
          conditionDesc += " less than " + maxvalue;
        }
        if (eqvalue >= 0.0f) {
          conditionDesc += " equal " + eqvalue;
        }

        if (updateState) {
          if (GameBaseController.Instance.GetWinnerIndex() == playerId) {
            if (MatchParameter(GameBaseController.Instance.Players[playerId].GetTopPointsToInflict(), minvalue, maxvalue, eqvalue)) {
              doCondition = true;
            }
          }
        }
      }
      else
      if (conditionType.Contains("TotalComebacksUsed")) {
        // The singular text is chosen only when the minimum is exactly 1; every other case uses
        // the plural text.
        if (minvalue == 1) {
          conditionDesc = ScriptLocalization.Get("CampaignConditions/COMEBACKS_USED_ONE");
        }
        else {
          conditionDesc = ScriptLocalization.Get("CampaignConditions/COMEBACKS_USED");
        }


        if (minvalue >= 0.0f) {
          conditionDesc = conditionDesc.Replace("[VALUE]", minvalue.ToString());
        }
        if (maxvalue >= 0.0f) {
          conditionDesc += " less or equal " + maxvalue;
        }
        if (eqvalue >= 0.0f) {
          conditionDesc += " equal " + eqvalue;
        }

        if (updateState) {
          if (GameBaseController.Instance.GetWinnerIndex() == playerId) {
            if (MatchParameter(GameBaseController.Instance.Players[playerId].TotalComebacksUsed, minvalue, maxvalue, eqvalue)) {
              doCondition = true;
            }
          }
        }
      }
      else
      if (conditionType.Contains("ComboLength")) {
        conditionDesc = ScriptLocalization.Get("CampaignConditions/COMBO_LENGTH");
        if (minvalue >= 0.0f) {
          conditionDesc = conditionDesc.Replace("[VALUE]", minvalue.ToString());
        }
        if (maxvalue >= 0.0f) {
          conditionDesc += " less than " + maxvalue;
        }
        if (eqvalue >= 0.0f) {
          conditionDesc += " equal " + eqvalue;
        }

        if (updateState) {
          if (GameBaseController.Instance.GetWinnerIndex() == playerId) {
            if (MatchParameter(GameBaseController.Instance.Players[playerId].GetTopCombosCount(), minvalue, maxvalue, eqvalue)) {
              doCondition = true;
            }
          }
        }
      }

      // The description is added whether or not the condition is met, so ConditionsTexts always
      // has one entry per reward rule, in rule order.
      ConditionsTexts.Add(conditionDesc);

      if (updateState) {
        if (doCondition) {
          CollectNewReward(gentelmenOneId, stageIndex, conditionId);
        }
      }

      conditionId++;
    }
  }

  /// <summary>
  /// Stages must already exist for the character, since SetupScene creates them; an out-of-range
  /// index only logs an error. A condition is recorded once in both the finished and fresh lists,
  /// and only then are the per-game counter and the achievement check updated. Comeback unlocks are
  /// recomputed on every call.
  /// </summary>
  public void CollectNewReward(string gentelmanId, int stageIndex, int rewardIndex) {
    if (!Data.Gentelmans.ContainsKey(gentelmanId)) {
      Data.Gentelmans.Add(gentelmanId, new GameData.GentelmanData());
    }

    if ((stageIndex < 0) || (stageIndex >= Data.Gentelmans[gentelmanId].CampaignStageData.Count)) {
      Debug.LogError("CollectNewReward Wrong Index! " + stageIndex);
      return;
    }

    if (!Data.Gentelmans[gentelmanId].CampaignStageData[stageIndex].FinishedConditions.Contains(rewardIndex)) {
      Debug.Log("CollectNewReward: " + rewardIndex);
      Data.Gentelmans[gentelmanId].CampaignStageData[stageIndex].FinishedConditions.Add(rewardIndex);
      Data.Gentelmans[gentelmanId].CampaignStageData[stageIndex].FreshFinishedConditions.Add(rewardIndex);
      GameSettings.Instance.FreshFinishedConditionsInLastGame++;

      CheckParrotsAchievements();
    }

    FixComebacksInState();
  }

  /// <summary>
  /// For each character, all finished conditions across its stages are counted.
  /// RequiredOscars2StrangthValue is a list with one dictionary per stage, and each entry maps a
  /// strength to the count it needs. The walk stops at the first entry whose requirement exceeds
  /// the count, keeping the last stage and strength reached. For example, [{a:0, b:2}, {c:4, d:6}]
  /// with a count of 5 stops at d and yields stage 1 strength 0.
  /// </summary>
  public void FixComebacksInState() {
    if (!ComebackManager.Instance)
    {
      Debug.LogError("No ComebackManager.Instance!");
      return;
    }

    foreach (var gentelmanId in Data.Gentelmans.Keys) {
      int wantedStage = 0;
      int wantedStrength = 0;

      int totalConditions = 0;
      foreach (var stageData in Data.Gentelmans[gentelmanId].CampaignStageData) {
        foreach (var condId in stageData.FinishedConditions.List) {
          totalConditions++;
        }
      }

      bool exitLoop = false;
      int stageNo = 0;
      foreach (var dict in ComebackManager.Instance.RequiredOscars2StrangthValue) {
        int strengthNo = 0;
        foreach (var strengthName in dict.Keys) {
          int requiredConditionsCount = dict[strengthName];
          if (totalConditions < requiredConditionsCount) {
            exitLoop = true;
            break;
          }
          wantedStrength = strengthNo;
          strengthNo++;

          wantedStage = stageNo;
        }
        if (exitLoop || wantedStage == ComebackManager.Instance.RequiredOscars2StrangthValue.Count - 1) {
          break;
        }
        stageNo++;
      }

      // When the stage rises, every newly passed stage gets a fresh-unlock list. Stages before the
      // new one also get the top index, ComebackTypesCount - 1, and every new stage gets the
      // reached strength. Each addition increments the per-game counter. For example, going from
      // stage 0 to stage 2 with strength 1 and a count of 4 stores {3, 1} under "1" and {1} under
      // "2", so the counter rises by 3.
      if (wantedStage > Data.Gentelmans[gentelmanId].UnlockedComebackStage) {
        Debug.Log("New ComebackStageUnlocked! OldStage: " + Data.Gentelmans[gentelmanId].UnlockedComebackStage
                  + ", NewStage: " + wantedStage);

        Debug.Log("New ComebackStrengthUnlocked! OldStrength: " + Data.Gentelmans[gentelmanId].UnlockedComebackStrength
                  + ", NewStrength: " + wantedStrength);

        for (int i = Data.Gentelmans[gentelmanId].UnlockedComebackStage + 1; i <= wantedStage; i++) {
          if (!Data.Gentelmans[gentelmanId].FreshUnlockedComebacks.ContainsKey(i.ToString())) {
            Data.Gentelmans[gentelmanId].FreshUnlockedComebacks.Add(i.ToString(), new GameData.IntList());
          }

          if (i < wantedStage) {
            if (!Data.Gentelmans[gentelmanId].FreshUnlockedComebacks[i.ToString()].List.Contains(Atom.ComebackTypesCount - 1)) {
              Data.Gentelmans[gentelmanId].FreshUnlockedComebacks[i.ToString()].Add(Atom.ComebackTypesCount - 1);
              GameSettings.Instance.FreshUnlockedComebacksInLastGame += 1;
            }
          }

          if (!Data.Gentelmans[gentelmanId].FreshUnlockedComebacks[i.ToString()].List.Contains(wantedStrength)) {
            Data.Gentelmans[gentelmanId].FreshUnlockedComebacks[i.ToString()].Add(wantedStrength);
            GameSettings.Instance.FreshUnlockedComebacksInLastGame += 1;
          }
        }
        Data.Gentelmans[gentelmanId].UnlockedComebackStage = wantedStage;
        Data.Gentelmans[gentelmanId].UnlockedComebackStrength = wantedStrength;
      }
      else {
        // When the stage is unchanged, only a higher strength is recorded, and the fresh list is
        // used only for stages above 0. A lower computed stage leaves everything as it is, so
        // unlocks never go backwards.
        if (wantedStage == Data.Gentelmans[gentelmanId].UnlockedComebackStage) {
          if (wantedStage > 0) {
            if (!Data.Gentelmans[gentelmanId].FreshUnlockedComebacks.ContainsKey(wantedStage.ToString())) {
              Data.Gentelmans[gentelmanId].FreshUnlockedComebacks.Add(wantedStage.ToString(), new GameData.IntList());
            }
          }

          if (wantedStrength > Data.Gentelmans[gentelmanId].UnlockedComebackStrength) {
            Debug.Log("New ComebackStrengthUnlocked! OldStrength: " + Data.Gentelmans[gentelmanId].UnlockedComebackStrength
                      + ", NewStrength: " + wantedStrength);

            if (wantedStage > 0) {
              if (!Data.Gentelmans[gentelmanId].FreshUnlockedComebacks[wantedStage.ToString()].List.Contains(wantedStrength)) {
                Data.Gentelmans[gentelmanId].FreshUnlockedComebacks[wantedStage.ToString()].Add(wantedStrength);
                GameSettings.Instance.FreshUnlockedComebacksInLastGame += 1;
              }
            }

            Data.Gentelmans[gentelmanId].UnlockedComebackStrength = wantedStrength;
          }
        }
      }
    }
  }

  public void ResetNewUnlocks() {
    Data.NewUnlocks.Clear();
    GameSettings.IsSomeFreshNewUnlock = false;
  }

  /// <summary>
  /// Also clears the unlocked character and scene IDs. Nothing is saved, and the visible and
  /// available lists keep their contents until they are rebuilt.
  /// </summary>
  public void ResetUnlocks() {
    Data.NewUnlocks.Clear();
    GameSettings.IsSomeFreshNewUnlock = false;
    Data.GentelmanUnlocked.Clear();
    Data.ScenesUnlocked.Clear();
  }

  /// <summary>
  /// Has a side effect: when no new unlocks remain, the global fresh flag is cleared too, which
  /// also makes IsFreshNewContentUnlocked false.
  /// </summary>
  public bool IsNewContentUnlocked() {
    if (Data.NewUnlocks.List.Count > 0) {
      return true;
    }

    GameSettings.IsSomeFreshNewUnlock = false;

    return false;
  }

  public bool IsFreshNewContentUnlocked() {
    return IsNewContentUnlocked() && GameSettings.IsSomeFreshNewUnlock;
  }

  /// <summary>
  /// Makes up to 100 random draws from the available list, skipping the ID to avoid and any locked
  /// or hidden character that has not been unlocked. If the list is empty or every draw is
  /// rejected, the avoided ID itself is returned, so callers can receive it.
  /// </summary>
  public string GetRandomUnlockedGentelman(string gentelmanToAvoidId) {
    var availableGentelmenDesc = GentelmenListManager.GetGentelmanList(false, true);
    if (availableGentelmenDesc.Count <= 0) {
      Debug.LogError("GetRandomUnlockedGentelman is empty!");
    }
    if (availableGentelmenDesc.Count > 0) {
      for (int i = 0; i < 100; i++) {
        var index = UnityEngine.Random.Range(0, availableGentelmenDesc.Count);
        var gentelmanDesc = availableGentelmenDesc[index];
        var gentelmanId = GentelmenListManager.GetGentelmanIDByGentelmenListRow(gentelmanDesc);

        if (gentelmanId == gentelmanToAvoidId) {
          continue;
        }

        if (gentelmanDesc._Locked || gentelmanDesc._Hidden) {
          if (Data.GentelmanUnlocked.Contains(gentelmanId)) {
            return gentelmanId;
          }
        }
        else {
          return gentelmanId;
        }
      }
    }

    return gentelmanToAvoidId;
  }

  public string GetAvailableScenesAsJson() {
    return JsonUtility.ToJson(AvailableScenes);
  }
  public StringList GetAvailableScenes() {
    return AvailableScenes;
  }

  /// <summary>
  /// Only stores the value; RefreshAudioSettings applies it to the mixer and Save persists it.
  /// </summary>
  public void SetAudioSetting(string mixer, float value) {
    Data.AudioSettings[mixer] = value;
  }

  /// <summary>
  /// Applies every stored setting through SoundManager.GetMixerValue. A group listed in
  /// forceMuteGroups is given 0 as the input value instead, while its stored value stays unchanged
  /// for the next refresh.
  /// </summary>
  public void RefreshAudioSettings(List<string> forceMuteGroups = null) {
    var enumerator = Data.AudioSettings.GetEnumerator();
    while (enumerator.MoveNext()) {
      if (forceMuteGroups != null) {
        if (forceMuteGroups.Contains(enumerator.Current.Key)) {
          SoundManager.Instance.Mixer.SetFloat(enumerator.Current.Key, SoundManager.Instance.GetMixerValue(enumerator.Current.Key, 0));
          continue;
        }
      }

      SoundManager.Instance.Mixer.SetFloat(enumerator.Current.Key, SoundManager.Instance.GetMixerValue(enumerator.Current.Key, enumerator.Current.Value));
    }
  }

  /// <summary>
  /// Stores the stage index first. Creating and filling stage data, including setting
  /// SingleModeStage, happens only when SingleModeInfoController.Instance exists. In either case,
  /// GameSettings then reads the stage, opponent, role, scene and AI from the stored data and from
  /// SingleModeStage.
  /// </summary>
  public void SetupScene(int stageIndex) {
    if ((stageIndex < 0) || (stageIndex >= SingleMode.Instance.rowNames.Length)) {
      Debug.LogError("SetupScene wrong stageIndex: " + stageIndex);
      return;
    }

    GameSettings.Instance.CurrentCampaignStageIndex = stageIndex;
    string gentelmanOneId = GameSettings.Instance.GetGentelmanOneId(true);

    bool wasUpdated = false;

    if (SingleModeInfoController.Instance) {
      if (!GetData().Gentelmans.ContainsKey(gentelmanOneId)) {
        GetData().Gentelmans.Add(gentelmanOneId, new GameData.GentelmanData());
        wasUpdated = true;
      }

      SingleModeStage = SingleMode.Instance.Rows[stageIndex];

      // Pads the character's stage list with empty stages so the requested index exists. For
      // example, stage index 2 with one stored stage adds two entries.
      while (Data.Gentelmans[gentelmanOneId].CampaignStageData.Count <= 0
            || Data.Gentelmans[gentelmanOneId].CampaignStageData.Count < (stageIndex + 1)) {
        var stageData = new GameData.StageData();
        Data.Gentelmans[gentelmanOneId].CampaignStageData.Add(stageData);
        wasUpdated = true;
      }

      // A scene is chosen only while the stage has none, so it stays fixed across replays.
      // "RANDOM" offers every scene not owned by the player's character; any other value offers
      // just that scene.
      if (Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].SceneID.Length <= 0) {
        var sceneToChooseFrom = new List<string>();

        Debug.Log("SingleModeStage._Scene " + SingleModeStage._Scene);

        if (SingleModeStage._Scene.Length > 0) {
          if (SingleModeStage._Scene == "RANDOM") {
            int index = 0;
            foreach (var sceneId in SceneList.Instance.rowNames) {
              if (SceneList.Instance.Rows[index]._OwnerGentelmanID != gentelmanOneId) {
                Debug.Log("Add " + sceneId);
                sceneToChooseFrom.Add(sceneId);
              }

              index++;
            }
          }
          else {
            sceneToChooseFrom.Add(SingleModeStage._Scene);
          }
        }
        Debug.Log("1 sceneToChooseFrom.Count " + sceneToChooseFrom.Count);

        // The candidate list is then narrowed: scenes stored in other stages of this character are
        // removed, and so are scenes named in other SingleMode rows. Scenes that are locked and
        // hidden and have no unlock threshold are removed as well. If nothing remains, every scene
        // becomes a candidate again.
        int sIndex = 0;
        foreach (var stage in Data.Gentelmans[gentelmanOneId].CampaignStageData) {
          if (sIndex != stageIndex) {
            sceneToChooseFrom.RemoveAll((id) => { return stage.SceneID == id; });
          }
          sIndex++;
        }

        Debug.Log("2 sceneToChooseFrom.Count " + sceneToChooseFrom.Count);

        sIndex = 0;
        foreach (var smRow in SingleMode.Instance.Rows) {
          if (sIndex != stageIndex) {
            sceneToChooseFrom.RemoveAll((id) => { return smRow._Scene == id; });
          }
          sIndex++;
        }

        Debug.Log("3 sceneToChooseFrom.Count " + sceneToChooseFrom.Count);

        // Hidden Scene if not unlocked
        sIndex = 0;
        foreach (var row in SceneList.Instance.Rows) {
          if (row._Locked && row._Hidden && row._ToUnlock < 0 && row._MultiUnlock < 0)
            sceneToChooseFrom.RemoveAll((id) => { return SceneList.Instance.rowNames[sIndex] == id; });
          sIndex++;
        }

        if (sceneToChooseFrom.Count == 0) {
          Debug.LogError("Not enough scenes for stages!");
          sceneToChooseFrom.AddRange(SceneList.Instance.rowNames);
        }
        Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].SceneID = sceneToChooseFrom[UnityEngine.Random.Range(0, sceneToChooseFrom.Count)];
        wasUpdated = true;
      }

      // The opponent is also chosen once per stage. "FROM_SCENE" takes the owner of the chosen
      // scene. If that scene has no owner, the list is left empty, so the fallback below picks any
      // character.
      if (Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].OpponentGentelmanID.Length <= 0) {
        var gentelmenToChooseFrom = new List<string>(SingleModeStage._Gentelmen);

        bool hasGentelmen2ChoseFromScene = false;
        if (gentelmenToChooseFrom.Count > 0) {
          if (gentelmenToChooseFrom[0] == "FROM_SCENE") {
            gentelmenToChooseFrom.Clear();
            if (Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].SceneID.Length > 0) {
              var sceneDesc = SceneList.Instance.GetRow(Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].SceneID);
              if ((sceneDesc != null) && (sceneDesc._OwnerGentelmanID.Length > 0)) {
                Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].OpponentGentelmanID = sceneDesc._OwnerGentelmanID;
                hasGentelmen2ChoseFromScene = true;
                wasUpdated = true;
              }
            }
          }
        }

        if (!hasGentelmen2ChoseFromScene) {
          if (Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].OpponentGentelmanID.Length <= 0) {
            if (SingleModeStage._Gentelmen.Count > 0) {
              if (SingleModeStage._Gentelmen[0] == "RANDOM") {
                gentelmenToChooseFrom.Clear();
                foreach (var gentelmanId in GentelmenList.Instance.rowNames) {
                  gentelmenToChooseFrom.Add(gentelmanId);
                }
              }
            }
          }

          // The player's own character and the opponents already stored in this character's stages
          // are removed. If no candidate remains, any character from the table may be picked,
          // which could be the player's own.
          gentelmenToChooseFrom.Remove(gentelmanOneId);
          foreach (var stage in Data.Gentelmans[gentelmanOneId].CampaignStageData) {
            gentelmenToChooseFrom.RemoveAll((id) => { return stage.OpponentGentelmanID == id; });
          }

          if (gentelmenToChooseFrom.Count == 0) {
            Debug.LogError("Not enough gentelmen for stages!");
            Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].OpponentGentelmanID = GentelmenList.Instance.rowNames[UnityEngine.Random.Range(0, GentelmenList.Instance.rowNames.Length)];
            wasUpdated = true;
          }
          else {
            Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].OpponentGentelmanID = gentelmenToChooseFrom[UnityEngine.Random.Range(0, gentelmenToChooseFrom.Count)];
            wasUpdated = true;
          }
        }
      }

      // A single save covers all the changes above, so the chosen scene and opponent persist even
      // if the stage is abandoned.
      if (wasUpdated) {
        Save();
      }
    }

    GameSettings.Instance.CurrentCampaignStage = Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex];
    GameSettings.Instance.SetGentelmanTwoId(Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].OpponentGentelmanID);
    GameSettings.Instance.SingleStoryModeRole = SingleModeStage._PlayerRole;

    GameSettings.Instance.SceneId = Data.Gentelmans[gentelmanOneId].CampaignStageData[stageIndex].SceneID;

    AIController.Instance.SetRandomStrategies(SingleModeStage._AI);
  }

  /// <summary>
  /// Looks up the Unity scene name for the current SceneId in the scene table and loads it through
  /// GameSettings.
  /// </summary>
  public void LoadScene() {
    Debug.Log("GameState.LoadScene: " + GameSettings.Instance.SceneId);
    GameSettings.Instance.LoadScene(((SceneListRow)SceneList.Instance.GetGenRow(GameSettings.Instance.SceneId))._UnitySceneName, true);
  }

  // ========================================
  private void OnApplicationQuit() {
    // The forced cloud flag lets the final Save upload on mobile while signed in, even when no
    // cloud copy was merged this session.
    QuittingApp = true;
    ForceSaveInCloud = true;
    if ((Data != null) && !Data.WasFirstSignedIn) {
      Data.AutoSignToCloud = false;
    }
    Save();
  }
  // ========================================

  public int CalculateScore(int winsCount = 0, int losesCount = 0, int abandonedCount = 0) {
    return winsCount;
  }

  public int UpdateCurrentMultiHighScore() {
    Data.CurrentMultiHighScore = CalculateScore(Data.MultiWinsCount, Data.MultiLosesCount, Data.MultiAbandonedCount);
    return Data.CurrentMultiHighScore;
  }

  /// <summary>
  /// Replaces any pending countdown instead of keeping the earlier one, so a later call with a
  /// longer delay postpones a save already waiting. Negative delays become 0, which makes the save
  /// run in the next LateUpdate.
  /// </summary>
  public void NotifySaveState(float time_to_save = 1f) {
    Debug.Log("=== NotifySaveState(" + time_to_save + ") ===");
    TimeToSaveState = Mathf.Max(time_to_save, 0f);
  }

  private string SaveGameStateToEncodedString() {
    if (StateLoadAndSaveLog) {
      Debug.Log("SaveGameStateToEncodedString()");
    }

    var jsonString = JsonUtility.ToJson(Data);

    if (StateLoadAndSaveLog) {
      Debug.Log("End SaveGameStateToEncodedString()");
    }
    return EncodeSaveString(jsonString);
  }

  /// <summary>
  /// Turns the JSON into bytes with Encoding.Default and then into Base64. GetGameDataFromString
  /// decodes with the same encoding, so the two must stay paired.
  /// </summary>
  private string EncodeSaveString(string sourceString) {
    if (StateLoadAndSaveLog) {
      Debug.Log("EncodeSaveString()");
    }
    
    byte[] binStreamArray = Encoding.Default.GetBytes(sourceString);

    string encodedString = Convert.ToBase64String(binStreamArray).Replace(" ", "+");

    if (StateLoadAndSaveLog) {
      Debug.Log("End EncodeSaveString()");
    }
    
    return encodedString;
  }

  /// <summary>
  /// Steps run in order: the sign-in flag, the high score, the file write, then clearing the
  /// pending delay. After that come the high-score submission and the cloud upload. Errors in the
  /// file write are logged and swallowed, so the rest still runs.
  /// </summary>
  public void Save() {
    Debug.Log("=== SAVE ===");
    // such trick fixed tablet crashed problem
    if (!Data.WasFirstSignedIn && WasCloudInitialized) {
      Data.AutoSignToCloud = false;
    }

    UpdateCurrentMultiHighScore();

    string saveDir = GetSaveDir();
    if (saveDir == string.Empty) {
      Debug.LogError("Can't save game. No save path!");
    }
    else {
      try {
        if (!Directory.Exists(saveDir)) {
          Debug.Log("Before creating " + saveDir);
          Directory.CreateDirectory(saveDir);
          Debug.Log("After creating " + saveDir);
        }

        string pathToSave = Path.Combine(saveDir, SaveFileName + SaveFileExtension);
        Debug.Log("Writing game state to " + pathToSave);

        string encodedString = SaveGameStateToEncodedString();

        File.WriteAllText(pathToSave, encodedString);
      }
      catch {
        Debug.LogError("Can't save games at path: " + saveDir);
      }
    }

    TimeToSaveState = -1f;

    PerformFixStatsInGameState();

    // submit highscore to online
    if (Data.LastMultiHighScore != Data.CurrentMultiHighScore) {
      bool wasHighScoreSubmited = false;

      if (Trollpants.CloudOnce.Cloud.IsSignedIn) {
        if (ShowCloudDebug) {
          Debug.Log("Submit High Score: " + Data.CurrentMultiHighScore);
        }

        MultiplayerScores.SubmitScore((long) Data.CurrentMultiHighScore);

        wasHighScoreSubmited = true;
      }

      if (wasHighScoreSubmited && (Data.LastMultiHighScore != Data.CurrentMultiHighScore)) {
        Data.MultiHighScoreDiff = Data.CurrentMultiHighScore - Data.LastMultiHighScore;
        Data.LastMultiHighScore = Data.CurrentMultiHighScore;
      }
    }


    if (ShowCloudDebug) {
      Debug.Log("Cloud.IsSignedIn: " + Trollpants.CloudOnce.Cloud.IsSignedIn + ", WasFirstSuccessfullCloudLoad: " + WasFirstSuccessfullCloudLoad
                + ", ForceSaveInCloud: " + ForceSaveInCloud);
    }

    if (Trollpants.CloudOnce.Cloud.IsSignedIn && (Data.MultiNickName == string.Empty) && (Trollpants.CloudOnce.Cloud.PlayerDisplayName != string.Empty)) {
      SetPlayerName(Trollpants.CloudOnce.Cloud.PlayerDisplayName);
    }


    // Uploads only on Android and iOS, only while signed in, and only after a cloud merge or when
    // forced. The cloud copy is the plain JSON with every double quote replaced by '|', which both
    // cloud callbacks reverse before parsing.
    if (Trollpants.CloudOnce.Cloud.IsSignedIn) {
      if ((WasFirstSuccessfullCloudLoad || ForceSaveInCloud)) {
        switch (Application.platform) {
          case RuntimePlatform.Android:
          case RuntimePlatform.IPhonePlayer: {
            Debug.Log("=== SAVE TO CLOUD ===");
            var sData = JsonUtility.ToJson(Data);

            sData = sData.Replace('"', '|');

            if (ShowCloudDebug) {
              Debug.Log("SERIALIZE: " + sData.Length);
            }
            CloudVariables.progress = sData;
            Trollpants.CloudOnce.Cloud.Storage.Save();

            if (ShowCloudDebug) {
              Debug.Log("End Cloud.Storage.Save()");
            }
          }
            break;
        }
      }
    }
  }

  /// <summary>
  /// Copies an unreadable save file to "progress_&lt;UTC time&gt;.bak" in the same folder before
  /// fresh data replaces it. An empty path, as used for cloud strings, is skipped, and copy errors
  /// are only logged.
  /// </summary>
  private void TryMakeSaveBackup(string source_path) {
    if ((source_path.Length > 0) && File.Exists(source_path)) {
      string backupPath = Path.Combine(Path.GetDirectoryName(source_path),
          SaveFileName + "_" + DateTime.UtcNow.ToString("yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture) + ".bak");
      try {
        Debug.Log("TryMakeSaveBackup to :" + backupPath);
        File.Copy(source_path, backupPath, true);
      }
      catch (Exception e) {
        Debug.LogError("MakeSaveBackup FAIL!\n" + e);
      }
    }
  }

  /// <summary>
  /// Accepts either raw JSON (cloud strings after quote restoration) or the Base64 file format. The
  /// Base64 alphabet has no ':', '{' or '"', so an encoded file never passes the JSON check. Any
  /// decode or parse failure makes a backup of the source file and returns new empty data. The
  /// raw-JSON branch can still return null, so callers check the result.
  /// </summary>
  public GameData GetGameDataFromString(string progressString, string source_path = "") {
    if (StateLoadAndSaveLog) {
      Debug.Log("GetGameStateFromString()");
    }

    GameData result = null;

    if (progressString.Contains(":[]") && progressString.Contains("{\"")) {
      try {
        result = JsonUtility.FromJson<GameData>(progressString);
      }
      catch (Exception e) {
        Debug.LogError("Read Save FAIL!\n" + e);
        TryMakeSaveBackup(source_path);

        // no such load file, create new
        Debug.LogError("Create New GameState because of read Byte file fail");
        result = new GameData();
      }

      if (result == null) {
        Debug.LogError("No stream or reader !");
      }
    }
    else {
      // Any spaces are turned back into '+' before decoding. If decoding throws, the string stays
      // empty, fails the JSON check below, and yields new empty data.
      progressString = progressString.Replace(" ", "+");

      if (StateLoadAndSaveLog) {
        Debug.Log("progressString.Length: " + progressString.Length);
      }

      byte[] jsonFromByte = null;
      string jsonFromByteString = string.Empty;

      try {
        jsonFromByte = Convert.FromBase64String(progressString);
        jsonFromByteString = Encoding.Default.GetString(jsonFromByte);
      }
      catch (Exception e) {
        Debug.LogError("Decoding Save FAIL!\n" + e);
        TryMakeSaveBackup(source_path);
      }

      if (StateLoadAndSaveLog) {
        Debug.Log("jsonFromByteString.Length: " + jsonFromByteString.Length);
      }

      if (jsonFromByteString.Contains(":[]") && jsonFromByteString.Contains("{\"")) {
        try {
          result = JsonUtility.FromJson<GameData>(jsonFromByteString);
        }
        catch (Exception e) {
          Debug.LogError("Read Save FAIL!\n" + e);
          TryMakeSaveBackup(source_path);

          // no such load file, create new
          Debug.LogError("Create New GameState because of read Byte file fail");
          result = new GameData();
        }
      }
      else {
        // no such load file, create new
        Debug.LogError("Create New GameState because of read Byte file fail");
        result = new GameData();
      }
    }

    if (StateLoadAndSaveLog) {
      Debug.Log("End GetGameStateFromString()");
    }

    return result;
  }

  /// <summary>
  /// Returns the index of the last stored stage, plus one when that stage has any finished
  /// condition, clamped to the range 0 to the row count. For example, three stored stages with a
  /// condition in the last one give 3. The result can equal the number of rows, which is one past
  /// the final stage.
  /// </summary>
  public int GetCurrentStage(string gentelmanId) {
    if (Data.Gentelmans.ContainsKey(gentelmanId)) {
      if (Data.Gentelmans[gentelmanId].CampaignStageData.Count > 0) {
        int stage = Data.Gentelmans[gentelmanId].CampaignStageData.Count - 1;
        if (Data.Gentelmans[gentelmanId].CampaignStageData[stage].FinishedConditions.List.Count > 0) {
          stage++; //New stage
        }
        stage = Mathf.Clamp(stage, 0, SingleMode.Instance.rowNames.Length);
        return stage;
      }
    }

    return 0;
  }

  /// <summary>
  /// Counts leading stages that have at least one finished condition and stops at the first one
  /// without any. For example, with five table rows and condition counts [1, 2, 0, 1], the count
  /// stops at 2, so the career is not complete.
  /// </summary>
  public bool IsCareerCompleted(string gentelmanId) {
    if (Data.Gentelmans.ContainsKey(gentelmanId)) {
      if (Data.Gentelmans[gentelmanId].CampaignStageData.Count > 0) {
        int totalWonStages = 0;

        foreach (var stage in Data.Gentelmans[gentelmanId].CampaignStageData) {
          if (stage.FinishedConditions.List.Count >= 1) {
            totalWonStages++;
          } else {
            break;
          }
        }

        if (totalWonStages >= SingleMode.Instance.rowNames.Length) {
          return true;
        }
      }
    }

    return false;
  }

  /// <summary>
  /// Rebuilt on every call to CheckCanCollectNewReward. Entry i describes reward rule i of the
  /// current stage, which is also the index stored in FinishedConditions.
  /// </summary>
  public List<string> ConditionsTexts = new List<string>();
}
