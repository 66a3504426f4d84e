/*
 * Runs the pre-match screen of an online two-player match: each side sends its chosen gentelman
 * and scene over Photon RPCs, both portraits and scene cards are shown, a countdown runs, one
 * shared scene is settled if the two picks differ, and the screen animates out and loads that
 * scene. Awake and Start set up the UI and announce readiness to receive. Update then polls
 * GameSettings flags and the controller's own booleans, which only ever move forward. The public
 * OnRemote* methods feed in the opponent's data. FallDown, OnFallDownFinished and OnFadedOut end
 * the screen, either loading a scene or going back. Disconnects and abandons either reset the
 * screen to a back-only state or, once the start has begun, send the player to the winlose scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Object = UnityEngine.Object;

public class MultiModeInfoController : GameController
{
    /// <summary>
    /// Set in Awake; the button click lambdas go through this static rather than capturing this.
    /// </summary>
    public static MultiModeInfoController Instance;

    /// <summary>
    /// Gates the Escape/Cancel shortcut in Update; cleared when ready-to-start is sent or the
    /// screen falls down, and set again when a disconnect reopens the back button.
    /// </summary>
    bool canBack = true;

    public RectTransform SelectionBottomButtonLeft;
    public RectTransform SelectionBottomButtonRight;
    SelectionBottomButton ButtonLeft;
    SelectionBottomButton ButtonRight;

    public RectTransform LeftPortrait;
    public RectTransform RightPortrait;

    public Text ConnectionInfoText;
    public Text CounterLabelText;
    /// <summary>
    /// Started latches when the countdown tween begins; Finished only when it completes while not
    /// backing out, disconnected or abandoned, and it is what allows Update to go on to scene
    /// resolution.
    /// </summary>
    bool CounterToStartIsStarted;
    bool CounterToStartIsFinished;

    public RectTransform LabelContainerRectTransform;
    Vector2 DefaultLabelContainerAnchoredPosition;
    public Text Label;
    public SelectionElement SelectionElement;
    List<SelectionElement> SelectionElements = new List<SelectionElement>();
    /// <summary>
    /// OffsetX is the resting horizontal distance of each scene card from centre, recomputed in
    /// Start from the canvas width; OutOffsetX is where the opponent's card waits before sliding
    /// in; OffsetY is how far cards drop when hidden.
    /// </summary>
    float OffsetX = 100.0f;
    float OutOffsetX = 450.0f;
    float OffsetY = 450.0f;

    public Sprite[] Scenes;

    public AnimationCurve RiseUpCurve;

    bool IgnoreHit;
    bool Back;
    bool WasFirstSetupScenes;

    /// <summary>
    /// Only the master client sets AreDifferentScenes true on receiving the opponent's scene, so
    /// only the master picks the common scene; WasSetCommonScene makes SetCommonScene run once.
    /// </summary>
    bool AreDifferentScenes;
    bool WasSetCommonScene;

    GameObject NetController;
    PhotonView NetControllerPhotonView;
    bool RemoteGentelmanReady;
    /// <summary>
    /// RemoteSceneReady means the final scene is agreed. It is set at once when both picks match,
    /// or shortly after SetCommonScene, and both the start trigger in Update and the scene load in
    /// OnFadedOut depend on it.
    /// </summary>
    bool RemoteSceneReady;
    bool WasSentSelections;

    bool OpponentIsReadyToStart;
    bool WasSentReadyToStart;
    bool WasBeginStart;

    /// <summary>
    /// Set when the connection drops or the opponent abandons after WasBeginStart, so the end of
    /// the fall-down sequence goes to the winlose scene instead of the match.
    /// </summary>
    bool DisconnectedWhileStarting;

    bool WasFadeOut;
    /// <summary>
    /// Counts unscaled seconds after fade-out while the scene is still not agreed; set to -1 once
    /// the timeout fires so it never fires again.
    /// </summary>
    float TimeToDisconnect;

    bool WasHitScenes;

    private new void Awake()
    {
        base.Awake();

        WasConnected = true;

        Instance = this;

        MainMenuMusic.Get();

        CounterLabelText.gameObject.SetActive(false);
        CounterLabelText.rectTransform.anchoredPosition = new Vector2(0, -100);

        ConnectionInfoText.gameObject.SetActive(false);

        // The default position is stored first because the container is moved to y 100 next, and
        // OnFadedIn tweens it back to this saved y.
        DefaultLabelContainerAnchoredPosition = LabelContainerRectTransform.anchoredPosition;

        LabelContainerRectTransform.anchoredPosition = new Vector2(DefaultLabelContainerAnchoredPosition.x, 100);

        // Both bottom buttons start at y -100; the left one is raised again only when a disconnect
        // offers the back option.
        SelectionBottomButtonLeft.anchoredPosition = new Vector2(0, -100);
        SelectionBottomButtonRight.anchoredPosition = new Vector2(0, -100);

        LeftPortraitPanel.PortraitName.text = string.Empty;
        RightPortraitPanel.PortraitName.text = string.Empty;

        LeftPortraitPanel.PortraitMultiStat.SetActive(false);
        RightPortraitPanel.PortraitMultiStat.SetActive(false);

        GameSettings.IsFreshRemoteOpponentState = false;

        GameState.Instance.UpdateGlobalRankingPlace();

        ButtonLeft = SelectionBottomButtonLeft.GetComponentInChildren<SelectionBottomButton>();
        ButtonRight = SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();
        // The right button stays non-interactable here; the left button's click only sets Back,
        // and the actual back or start decision happens in OnHitFinished once the button's hit
        // animation ends.
        ButtonRight.interactable = false;
        ButtonLeft.OnClickAction = () => { Instance.OnBack(); };
        ButtonRight.OnClickAction = () => { Instance.OnSelect(); };

        ButtonLeft.OnHitFinishedAction = () => { Instance.OnHitFinished(true); };
        ButtonRight.OnHitFinishedAction = () => { Instance.OnHitFinished(false); };

        WasSentSelections = false;

        NetController = GameSettings.Instance.GetNetController();
        NetControllerPhotonView = NetController.GetComponent<PhotonView>();

        if (OSNetController.IsConnectedInRoomAndTwoPlayers())
        {
            // With two players in the room the master client is index 0 and the other is index 1;
            // otherwise the index already stored in GameSettings is kept.
            GameSettings.Instance.NetGentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
        }

        // Index 0 puts the local gentelman in slot one (left panel) and the opponent in slot two;
        // index 1 mirrors that. OnRemoteSelectionApprove repeats this once the opponent's ids
        // arrive.
        if (GameSettings.Instance.NetGentelmanIndex == 0)
        {
            GameSettings.Instance.SetGentelmanOneId(GameSettings.Instance.GetMyNetGentelmanId());
            GameSettings.Instance.SetGentelmanTwoId(GameSettings.Instance.GetOpponentNetGentelmanId());
        }
        else
        {
            GameSettings.Instance.SetGentelmanOneId(GameSettings.Instance.GetOpponentNetGentelmanId());
            GameSettings.Instance.SetGentelmanTwoId(GameSettings.Instance.GetMyNetGentelmanId());
        }
    }

    private void Start()
    {
        if (CanvasController.Instance)
        {
            // Places cards so their edge sits 5 units inside the canvas edge: for a 1920-wide
            // canvas and a 400-wide card, 960 - 200 - 5 = 755, so cards rest at x = -755 and +755.
            OffsetX = ((RectTransform)CanvasController.Instance.transform).sizeDelta.x * 0.5f - SelectionElement.CanvasRectTransform.sizeDelta.x * 0.5f - 5.0f;
        }

        SelectionElements.Clear();

        // Builds exactly two cards from the template, index 0 on the left and 1 on the right,
        // matching NetGentelmanIndex.
        for (int i = 0; i < 2; i++)
        {
            var SelectionElementGO = Instantiate(SelectionElement.gameObject);
            SelectionElementGO.transform.SetParent(SelectionElement.transform.parent, false);
            SelectionElement se = SelectionElementGO.GetComponent<SelectionElement>();

            se.transform.rotation = SelectionElement.transform.rotation;
            se.transform.localScale = SelectionElement.transform.localScale;

            se.DisableButton();

            // The local player's card is filled with its own scene at once and slides from (0, 65)
            // to its side. The opponent's card stays outside at ±OutOffsetX until SetupScenes has
            // the opponent's scene and slides it in.
            if (i == GameSettings.Instance.NetGentelmanIndex)
            {
                se.CanvasRectTransform.anchoredPosition = new Vector2(0.0f, 65);
                Google2u.SceneListRow scene = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.NetMySceneId);
                se.SetupScene(GameSettings.Instance.NetMySceneId, scene, GameSettings.Instance.GetScenePortrait(scene._PortraitIndex));

                LeanTween.moveX(se.CanvasRectTransform, ((i != 0 ) ? 1.0f : -1.0f) * OffsetX, 0.25f);
                LeanTween.moveY(se.CanvasRectTransform, 0.0f, 0.25f);
            }
            else
            {
                if (i == 0)
                {
                    se.CanvasRectTransform.anchoredPosition = new Vector2(-OutOffsetX, 0);
                }
                else
                {
                    se.CanvasRectTransform.anchoredPosition = new Vector2(OutOffsetX, 0);
                }
            }

            // Frame colour follows the side rather than the owner: green for the left card, blue
            // for the right.
            if (se.Frame)
            {
                if (i == 0)
                {
                    se.Frame.sprite = se.GreenFrameSprite;
                }
                else
                {
                    se.Frame.sprite = se.BlueFrameSprite;
                }
            }
            // Tweens the card's height from 129 up to the height it had when cloned, over 0.4 s,
            // while keeping its width.
            LeanTween.value(se.gameObject, (float factor) =>
            {
                se.CanvasRectTransform.sizeDelta = new Vector2(se.CanvasRectTransform.sizeDelta.x, factor);
            }, 129.0f, se.CanvasRectTransform.sizeDelta.y, 0.4f);

            SelectionElements.Add(se);

        }

        SoundManager.Instance.PlayMenuSound("FallDownBig");

        // The template is hidden only after all clones have copied its parent, rotation and scale.
        SelectionElement.gameObject.SetActive(false);

        SetPortraitAndName(LeftPortraitPanel.PortraitImage, null, GameSettings.Instance.GetGentelmanOneId());
        SetPortraitAndName(RightPortraitPanel.PortraitImage, null, GameSettings.Instance.GetGentelmanTwoId());
        // Tells the opponent this side can now receive. The opponent's own message sets
        // GameSettings.OpponentIsReadyToReceiving, which Update waits for before sending
        // selections.
        NetSentReadyToReceiving();

        LeftPortraitPanel.PortraitMultiStat.SetActive(true);
        RightPortraitPanel.PortraitMultiStat.SetActive(true);

        UpdateMultiStatsUI(GameSettings.OpponentIsReadyToReceiving);
    }

    private new void Update()
    {
        base.Update();

        // The flag is raised outside this class and handled here on the main thread, then cleared
        // so it is handled once.
        if (GameSettings.DoOnRemoteOpponentIsReadyToStart)
        {
            OnRemoteOpponentIsReadyToStart();
            GameSettings.DoOnRemoteOpponentIsReadyToStart = false;
        } 

        // Runs once, on the first frame the opponent can receive. It sends the gentelman ids, the
        // scene id and the player state, then returns so ready-to-start goes out on a later frame.
        if (!WasSentSelections && GameSettings.OpponentIsReadyToReceiving)
        {
            WasSentSelections = true;
            
            NetSentSelectionApprove(GameSettings.Instance.GetMyNetGentelmanId(true), GameSettings.Instance.GetMyCustomNetGentelmanId());
            NetSentSceneSelectionApprove(GameSettings.Instance.NetMySceneId);
            
            NetSentOpponentState();
            return;
        }

        // Once faded out with no agreed scene, waits up to 8 seconds. For example, after 8.02 s of
        // unscaled time it reports a disconnect and loads winlose, then sets -1 so the `>= 0`
        // check stops the timer.
        if (WasFadeOut && !RemoteSceneReady && TimeToDisconnect >= 0)
        {
            TimeToDisconnect += Time.unscaledDeltaTime;
            if (TimeToDisconnect > 8)
            {
                if (GameController.GCInstance)
                {
                    GameController.GCInstance.OnDisconnected();
                    GameSettings.Instance.LoadScene("winlose", false);
                }
                TimeToDisconnect = -1;
            }
        }

        // Ready-to-start is sent automatically once the opponent can receive, unless the player is
        // backing out or the session has already failed; OnHitFinished can also send it, and
        // WasSentReadyToStart keeps it to one send.
        if (!WasSentReadyToStart && !Back && GameSettings.OpponentIsReadyToReceiving)
        {
            if (!Disconnected && !Abandoned && !OpponentAbandoned)
            {
                NetSentReadyToStart();
                WasSentReadyToStart = true;
            }
        }

        if (!Back)
        {
            if (!Disconnected)
            {
                if (!OpponentAbandoned)
                {
                    if (WasSentReadyToStart)
                    {
                        if (OpponentIsReadyToStart)
                        {
                            // The countdown starts once, when both sides are ready to start.
                            if (!CounterToStartIsStarted)
                            {
                                CounterToStartIsStarted = true;
                                CounterLabelText.gameObject.SetActive(true);
                                LeanTween.moveY(CounterLabelText.rectTransform, 0, 0.35f);

                                // The value runs from 4.49 down to 0 over 4.49 s, so RoundToInt
                                // shows 4 at the start and 0 at the end, about one second per
                                // digit.
                                LeanTween.value(CounterLabelText.gameObject, (float factor) =>
                                {
                                    CounterLabelText.text = Mathf.RoundToInt(factor).ToString();
                                }, 4.49f, 0, 4.49f).setOnComplete(() =>
                                {
                                    // The completion is re-checked because Back, a disconnect or
                                    // an abandon may arrive during the 4.49 s; in those cases
                                    // CounterToStartIsFinished stays false and the match never
                                    // starts.
                                    if (!Back)
                                    {
                                        if (!Disconnected)
                                        {
                                            if (!OpponentAbandoned)
                                            {
                                                LeanTween.moveY((RectTransform)CounterLabelText.transform, -100, 0.25f);
                                                CounterToStartIsFinished = true;
                                            }
                                        }
                                    }
                                });
                            }

                            if (CounterToStartIsFinished)
                            {
                                // With different picks, only the master chooses the shared scene,
                                // by a fair coin between its own and the opponent's.
                                // NetSentCommonScene applies it locally, which latches
                                // WasSetCommonScene and clears AreDifferentScenes, so the else
                                // branch below runs on later frames.
                                if (AreDifferentScenes)
                                {
                                    if (!WasSetCommonScene)
                                    {
                                        if (PhotonNetwork.isMasterClient)
                                        {
                                            if (UnityEngine.Random.value < 0.5f)
                                            {
                                                NetSentCommonScene(GameSettings.Instance.NetMySceneId);
                                            }
                                            else
                                            {
                                                NetSentCommonScene(GameSettings.Instance.NetOpponentSceneId);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Starts the exit exactly once, and only when the scene is
                                    // agreed. The scene cards knock together, and after 1 s the
                                    // whole screen falls down.
                                    if (!WasBeginStart)
                                    {
                                        if (RemoteSceneReady)
                                        {
                                            WasBeginStart = true;
                                            HitScenes();

                                            ConnectionInfoText.gameObject.SetActive(false);
                                            LeanTween.delayedCall(1.0f, () =>
                                            {
                                                FallDown();
                                            });
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        // Escape or Cancel is handled only when back is allowed and no confirm box took the input;
        // it acts like a click on the visible, interactable left button. The early return skips
        // the per-card resize for that frame.
        if (OSInputController.Instance.IsEscape() || OSInputController.Instance.IsCancel())
        {
            if (canBack)
            {
                if (!GameSettings.TryCloseConfirmBox())
                {
                    if (ButtonLeft.CanOnClick && ButtonLeft.interactable && ButtonLeft.gameObject.GetActive())
                    {
                        ButtonLeft.ShowHandIfCan();
                        ButtonLeft.onClick.Invoke();
                        OSInputController.Instance.UpdateEscape();
                    }
                }
            }
            return;
        }

        // Resizes each card's gentelman image to its sprite's native size every frame.
        for (int i = 0; i < SelectionElements.Count; i++)
        {
            var se = SelectionElements[i];
            se.GentelmanImage.SetNativeSize();
        }
    }

    void NetSentReadyToReceiving()
    {
        if (GameSettings.Instance.ShowMultiplayerLogs)
            Debug.Log("NetSentReadyToReceiving");

        NetControllerPhotonView.RPC("OnReadyToReceiving", PhotonTargets.Others);
    }

    void NetSentOpponentState()
    {
        if (GameSettings.Instance.ShowMultiplayerLogs)
            Debug.Log("NetSentOpponentState");

        GameState.Instance.NetSentMyState(NetControllerPhotonView);
    }

    void NetSentReadyToStart()
    {
        if (GameSettings.Instance.ShowMultiplayerLogs)
            Debug.Log("NetSentReadyToStart");

        // Sends this side's TwitchEnabled setting with the ready message, lowers both bottom
        // buttons and disables the Escape shortcut, since backing out is no longer offered.
        NetControllerPhotonView.RPC("OnReadyToStart", PhotonTargets.Others, GameSettings.Instance.TwitchEnabled);
        LeanTween.moveY(SelectionBottomButtonLeft, -100, 0.25f);
        canBack = false;
        LeanTween.moveY(SelectionBottomButtonRight, -100, 0.35f);
        WasSentReadyToStart = true;
    }

    void NetSentAbandoned()
    {
        if (!Abandoned)
        {
            // Tells the opponent first, then calls the base handler directly, skipping this
            // class's own OnAbandoned override; the Abandoned check keeps it to one send.
            NetControllerPhotonView.RPC("OnAbandoned", PhotonTargets.Others, false);
            base.OnAbandoned(false);
        }
    }

    void NetSentSelectionApprove(string builtInGentelmanID, string customGentelmanID)
    {
        if (GameSettings.Instance.ShowMultiplayerLogs)
            Debug.Log("NetSentSelectionApprove " + builtInGentelmanID + " " + customGentelmanID);
        NetControllerPhotonView.RPC("OnSelectionApprove", PhotonTargets.Others, builtInGentelmanID, customGentelmanID);
    }

    void NetSentSceneSelectionApprove(string sceneID)
    {
        if (GameSettings.Instance.ShowMultiplayerLogs)
            Debug.Log("NetSentSceneSelectionApprove " + sceneID);
        NetControllerPhotonView.RPC("OnSceneSelectionApprove", PhotonTargets.Others, sceneID);
    }

    void NetSentCommonScene(string sceneID)
    {
        NetControllerPhotonView.RPC("OnCommonScene", PhotonTargets.Others, sceneID);
        // The sender applies the common scene locally as well, with the default fromRemote false,
        // so its RemoteSceneReady follows after 1 s instead of 0.1 s.
        SetCommonScene(sceneID);
    }

    public void OnRemoteOpponentIsReadyToStart()
    {
        Debug.Log("OnRemoteOpponentIsReadyToStart");
        OpponentIsReadyToStart = true;
    }

    public void OnRemoteSelection(string gentelmanID)
    {
    }

    public void OnRemoteSelectionApprove(string builtInGentelmanID, string customGentelmanID)
    {
        Debug.Log("OnRemoteSelectionApprove " + builtInGentelmanID + " " + customGentelmanID);
        // An empty built-in id is only logged; the id is still stored and RemoteGentelmanReady is
        // still set.
        if (builtInGentelmanID.Length <= 0)
        {
            Debug.LogError("No gentelmanID!");
        }

        RemoteGentelmanReady = true;
        if (OSNetController.IsConnectedInRoomAndTwoPlayers())
        {
            // The index is worked out again because the opponent's ids change which of them goes
            // to slot one or slot two.
            GameSettings.Instance.NetGentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
        }
        GameSettings.Instance.SetOpponentNetGentelmanId(builtInGentelmanID, customGentelmanID);

        if (GameSettings.Instance.NetGentelmanIndex == 0)
        {
            GameSettings.Instance.SetGentelmanOneId(GameSettings.Instance.GetMyNetGentelmanId());
            GameSettings.Instance.SetGentelmanTwoId(GameSettings.Instance.GetOpponentNetGentelmanId());
        }
        else
        {
            GameSettings.Instance.SetGentelmanOneId(GameSettings.Instance.GetOpponentNetGentelmanId());
            GameSettings.Instance.SetGentelmanTwoId(GameSettings.Instance.GetMyNetGentelmanId());
        }

        SetPortraitAndName(LeftPortraitPanel.PortraitImage, null, GameSettings.Instance.GetGentelmanOneId());
        SetPortraitAndName(RightPortraitPanel.PortraitImage, null, GameSettings.Instance.GetGentelmanTwoId());
    }

    public void OnRemoteSceneSelectionApprove(string sceneID)
    {
        Debug.Log("OnRemoteSceneSelectionApprove " + sceneID);

        GameSettings.Instance.NetOpponentSceneId = sceneID;

        // Receiving the opponent's scene is what starts the visible screen: a fade-in, or
        // OnFadedIn directly. OnFadedIn slides in the label and portraits and calls SetupScenes to
        // fill and slide in both cards.
        if (GameSettings.Instance.StartWithFadeIn)
        {
            CameraController.SetFadeInProgress(0, true);
            CameraController.FadeIn(0);
        } else
        {
            OnFadedIn();
        }

        // Matching scenes mark the scene agreed right away. Differing scenes are flagged only on
        // the master, which later picks one; the non-master waits for OnRemoteCommonScene. An
        // empty opponent scene leaves both flags false.
        AreDifferentScenes = false;
        if (GameSettings.Instance.NetOpponentSceneId != string.Empty)
        {
            if (GameSettings.Instance.NetOpponentSceneId != GameSettings.Instance.NetMySceneId)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    Debug.LogError("NetOpponentSceneId != NetMySceneId!");
                    AreDifferentScenes = true;
                }
            }
            else
            {
                RemoteSceneReady = true;
            }
        } else
        {
            Debug.LogError("GameSettings.Instance.NetOpponentSceneId == empty!");
        }
    }

    public void OnRemoteCommonScene(string sceneID)
    {
        Debug.Log("OnRemoteCommonScene " + sceneID);
        // fromRemote shortens the delay before RemoteSceneReady to 0.1 s on the receiving side.
        SetCommonScene(sceneID, true);
    }

    void HitScenes()
    {
        // Can be reached from both SetCommonScene and the start branch in Update, so the guard
        // plays the collision once.
        if (WasHitScenes) return;

        WasHitScenes = true;
        SoundManager.Instance.PlayMenuSound("SlideOutMed");

        for (int i = 0; i < SelectionElements.Count; i++)
        {
            var se = SelectionElements[i];
            // Each card moves to ±half its own width, so the two inner edges meet at the centre.
            // On arrival the hit sound plays and the card returns to ±OffsetX.
            var scaleX = i != 0 ? 1.0f : -1.0f;
            LeanTween.moveX(se.CanvasRectTransform, (scaleX) * se.CanvasRectTransform.sizeDelta.x * 0.5f, 0.15f).setOnComplete(() =>
            {
                SoundManager.Instance.PlayMenuSound("SelectionFistsHit");
                LeanTween.moveX(se.CanvasRectTransform, scaleX * OffsetX, 0.2f).setOnComplete(() =>
                {
                    SoundManager.Instance.PlayMenuSound("SlideInMed");
                });
            });
        }
    }

    public void SetCommonScene(string sceneID, bool fromRemote = false)
    {
        // The first call wins, whether it came from this side's choice or from the opponent's
        // message.
        if (WasSetCommonScene)
            return;
        WasSetCommonScene = true;
        GameSettings.Instance.SceneId = sceneID;
        // AreDifferentScenes is true here on the master from the scene exchange; on the other
        // client it is recomputed from the two ids, so both sides play the same drop animation.
        if (!AreDifferentScenes) { 
           if(GameSettings.Instance.NetOpponentSceneId != GameSettings.Instance.NetMySceneId)
            {
                AreDifferentScenes = true;
            }
        }

        Debug.Log("SetCommonScene " + sceneID);
        HitScenes(); 
            Debug.Log("Move SelectionElements");
            for (int i = 0; i < SelectionElements.Count; i++) 
            {
                var se = SelectionElements[i];

                // With differing picks, the losing card drops by OffsetY after 0.25 s and the
                // winning card moves to the centre after 0.5 s; with equal picks the cards stay
                // where they are.
                if (AreDifferentScenes)
                {
                    if (se.ID != sceneID)
                    {
                        LeanTween.moveY(se.CanvasRectTransform, -OffsetY, 0.25f).setDelay(0.25f);
                    } else
                    {
                        LeanTween.moveX(se.CanvasRectTransform, 0, 0.25f).setDelay(0.5f);
                    }
                }
            }

        // Marks the scene agreed only after the card animation has had time to play: 1 s on the
        // side that chose it, 0.1 s on the side that received it.
        LeanTween.delayedCall(!fromRemote ? 1.0f : 0.1f, () => {
          RemoteSceneReady = true;
        });
        // Cleared so Update goes on to the start branch instead of trying to choose a scene again.
        AreDifferentScenes = false;
    }

    void LoadMultiplayerSelectedScene()
    {
        Debug.Log("LoadMultiplayerSelectedScene SceneId: " + GameSettings.Instance.SceneId+" AreDifferentScenes:" + AreDifferentScenes);
        MainMenuMusic.Get().Destroy();
        // Stops the menu music and loads the Unity scene named in the SceneList row for the agreed
        // SceneId.
        GameSettings.Instance.LoadScene(Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId)._UnitySceneName);
    }

    public void OnSelect()
    {
    }

    public void OnBack()
    {
        Back = true;
    }

    public void OnHitFinished(bool back)
    {
        Debug.Log("OnHitFinished IgnoreHit: " + IgnoreHit+" back: "+back);

        // Back only latches on: a later hit from the right button cannot undo a back request.
        if (IgnoreHit) return;

        if (!Back) { 
          if (back)
          {
              Back = back;
          }
        }

        // Not backing out: sends ready-to-start if Update has not already done so. Backing out:
        // hides the connection message, notifies the opponent and runs the exit animation, and
        // OnFallDownFinished then leaves the screen.
        if (!Back)
        {
            if (!WasSentReadyToStart)
            {
                NetSentReadyToStart();
                WasSentReadyToStart = true;
            }
        } else
        {
            ConnectionInfoText.gameObject.SetActive(false);
            NetSentAbandoned();
            FallDown();
        }
    }

    void HideElements(float delay = 0)
    {
        SoundManager.Instance.PlayMenuSound("FallDownMed");
        for (int i = 0; i < SelectionElements.Count; i++)
        {
            var se = SelectionElements[i];
            // Skips cards that have been destroyed, as Unity object truthiness allows.
            if (se)
            {
                LeanTween.moveY(se.CanvasRectTransform, -OffsetY, 0.25f).setDelay(delay);
            }
        }
    }

    /// <summary>
    /// The exit is staggered: the back button and counter go first, then after 0.25 s the label and
    /// portraits, and at 0.5 s the cards drop; at 0.75 s the next step runs.
    /// </summary>
    public void FallDown()
    {
        Debug.Log("FallDown");

        LeanTween.moveY(SelectionBottomButtonLeft, -100, 0.25f);
        canBack = false;
        LeanTween.moveY(LabelContainerRectTransform, 100, 0.25f).setDelay(0.25f);
        LeanTween.moveX(LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
        LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
        LeanTween.moveY((RectTransform)CounterLabelText.transform, -100, 0.25f);

        HideElements(0.5f);
        
        LeanTween.delayedCall(0.75f, OnFallDownFinished);
    }

    public void OnFallDownFinished()
    {
        Debug.Log("OnFallDownFinished Back:" + Back);
        // Backing out goes straight to OnFadedOut with no fade. A start that was interrupted also
        // skips the fade but shows the loading screen. A normal start fades the camera out before
        // OnFadedOut.
        if (Back)
        {
            OnFadedOut();
        }
        else
        {
            if (DisconnectedWhileStarting)
            {
                LoadingScreen.Instance.ShowLoadingScreen = true;
                OnFadedOut();
            } else
            {
                LoadingScreen.Instance.ShowLoadingScreen = true;
                CameraController.FadeOut(0);
            }
        }
    }

    void SetupScenes()
    {
        if (WasFirstSetupScenes)
        {
            Debug.Log("First SetupScenes");
        }

        for (int i = 0; i < SelectionElements.Count; i++)
        {
            var se = SelectionElements[i];
            if (se)
            {
                    // Each card gets the local scene if its index is the local player's, otherwise
                    // the opponent's; a card whose scene id is still empty keeps its current
                    // content.
                    var sceneId = string.Empty;

                    if (i == GameSettings.Instance.NetGentelmanIndex)
                    {
                        sceneId = GameSettings.Instance.NetMySceneId;
                    } else
                    {
                        sceneId = GameSettings.Instance.NetOpponentSceneId;
                    }
                    if (sceneId != string.Empty)
                    {
                        Google2u.SceneListRow scene = Google2u.SceneList.Instance.GetRow(sceneId);
                        se.SetupScene(sceneId, scene, GameSettings.Instance.GetScenePortrait(scene._PortraitIndex));
                    }
                // Only the first call slides cards to ±OffsetX using RiseUpCurve; later calls just
                // refresh the scene content.
                if (!WasFirstSetupScenes)
                {
                    LeanTween.moveX(se.CanvasRectTransform, ((i != 0) ? 1.0f : -1.0f) * OffsetX, 0.4f).setEase(RiseUpCurve);
                }
            }
        }

        if (!WasFirstSetupScenes)
        {
            LeanTween.delayedCall(0.5f, OnRiseUpFinished);
        }
        WasFirstSetupScenes = true;
    }

    public void OnRiseUp()
    {
        Debug.Log("OnRiseUp sceneId: " + GameSettings.Instance.SceneId);
        SetupScenes();
       
    }

    public void OnRiseUpFinished()
    {
    }

    public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string gentelmanId)
    {
        Debug.Log("SetPortraitAndName: " + portraitSlot + " gentelmanId: " + gentelmanId);
        // An empty id is logged and the slot is left unchanged, with no name stored.
        if (gentelmanId.Length <= 0) {
            Debug.LogError("gentelmanId.Length <= 0");
            return;
        } 

        Google2u.GentelmenListRow gentelman = GentelmenListManager.GetGentelmanDesc(gentelmanId);
        portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait(gentelman);
        portraitSlot.SetNativeSize();
        portraitSlot.color = Color.white;

        // The slot decides which match name is stored: the left panel sets GentelmanOneName and
        // the right sets GentelmanTwoName; any other image sets neither.
        if (portraitSlot == LeftPortraitPanel.PortraitImage)
        {
            GameSettings.Instance.GentelmanOneName = gentelman._Name;
        } else
        if (portraitSlot == RightPortraitPanel.PortraitImage)
        {
            GameSettings.Instance.GentelmanTwoName = gentelman._Name;
        }

        // nameSlot is optional, and the calls in this class pass null.
        if (nameSlot)
        {
            nameSlot.text = gentelman._Name;
        }

    }

    /// <summary>
    /// Slides the label to its saved y and the portraits to x 0, then fills and slides in the scene
    /// cards, all before the base handling.
    /// </summary>
    public override void OnFadedIn()
    {
        LeanTween.moveY(LabelContainerRectTransform, DefaultLabelContainerAnchoredPosition.y, 0.25f);

        LeanTween.moveX(LeftPortrait, 0, 0.25f).setDelay(0.25f);
        LeanTween.moveX(RightPortrait, 0, 0.25f).setDelay(0.25f);

        OnRiseUp();

        base.OnFadedIn();
    }

    public override void OnFadedOut()
    {
        base.OnFadedOut();
        // Backing out disconnects from Photon, drops the network controller and loads the
        // multijoining scene.
        if (Back)
        {
            OSNetController.Get().Disconnect();
            GameSettings.Instance.DestroyNetController();

            GameSettings.Instance.StartWithFadeIn = false;
            if (GameSettings.Instance.StartWithFadeIn)
            {
                GameSettings.Instance.LoadScene("menu", false);
            } else
            {
                GameSettings.Instance.LoadScene("multijoining", false);
            }
        }
        else
        {
            Debug.Log("RemoteSceneReady : "+ RemoteSceneReady);
            // After an interrupted start the state is saved before going to winlose. Otherwise the
            // match scene loads now if agreed, or WasFadeOut starts the 8 s wait in Update.
            if (DisconnectedWhileStarting)
            {
                GameState.Instance.Save(); 
                GameSettings.Instance.LoadScene("winlose", false);
            }
            else
            {
                if (RemoteSceneReady)
                {
                    LoadMultiplayerSelectedScene();
                }
                else
                {
                    WasFadeOut = true;
                }
            }
        }
    }

    public override void OnAbandoned(bool inGame = false)
    {
        // The override always forwards false to the base, whatever argument it is given, and does
        // so only once thanks to the Abandoned check.
        inGame = false;

        Debug.Log("MultiModeInfoController OnAbandoned: "+ Abandoned+ " inGame: "+ inGame);

        if (!Abandoned)
        {
            base.OnAbandoned(inGame);
        }
    }

    public override void OnOpponentAbandoned(bool inGame = false)
    {
        // The inGame argument is likewise forced to false here; the guard keeps the base handler
        // and the screen reset to the first notice only.
        inGame = false;

        Debug.Log("MultiModeInfoController OnOpponentAbandoned: " + OpponentAbandoned + " inGame: " + inGame);

        if (!OpponentAbandoned)
        {
            base.OnOpponentAbandoned(inGame);

            // Both opponent abandon and connection loss end in the same handling, guarded by the
            // base flags so it runs at most once per cause.
            OnDisconnectOrOpponentAbandoned();
        }
    }

    public override void OnDisconnected()
    {
        Debug.Log("MultiModeInfoController OnDisconnected: " + Disconnected);

        if (!Disconnected)
        {
            base.OnDisconnected();

            OnDisconnectOrOpponentAbandoned();
        }
    }

    void OnDisconnectOrOpponentAbandoned()
    {
        // Before the start has begun the screen is reset to a back-only state; after it has begun,
        // only DisconnectedWhileStarting is set, and the exit already under way ends in winlose.
        if (!WasBeginStart)
        {
            if (!Back)
            {
                // The reset is shown only if the exchange had made some progress, or the back
                // button is already active.
                if (GameSettings.OpponentIsReadyToReceiving || RemoteSceneReady || ButtonLeft.interactable)
                {
                    ConnectionInfoText.gameObject.SetActive(true);
                    ConnectionInfoText.rectTransform.anchorMin = new Vector2(0, 0.5f);
                    ConnectionInfoText.rectTransform.anchorMax = new Vector2(1, 0.5f);

                    // The message starts 400 units toward the opponent's side (right for index 0,
                    // left for index 1) and slides to the centre after 0.5 s.
                    if (GameSettings.Instance.NetGentelmanIndex == 0)
                    {
                        ConnectionInfoText.rectTransform.anchoredPosition = new Vector2(400, ConnectionInfoText.rectTransform.anchoredPosition.y);
                    }
                    else
                    {
                        ConnectionInfoText.rectTransform.anchoredPosition = new Vector2(-400, ConnectionInfoText.rectTransform.anchoredPosition.y);
                    }
                    LeanTween.moveX(ConnectionInfoText.rectTransform, 0, 0.5f).setDelay(0.5f);

                    if (OpponentAbandoned)
                    {
                        ConnectionInfoText.text = ScriptLocalization.Get("OnlineMulti/OPPONENT_ABANDONED");
                    }
                    else
                    {
                        ConnectionInfoText.text = ScriptLocalization.Get("OnlineMulti/DISCONNECTED");
                    }

                    LeanTween.moveY((RectTransform)CounterLabelText.transform, -100, 0.25f);
                    ButtonLeft.interactable = true;
                    ButtonLeft.SetText(ScriptLocalization.Get("MainMenu/BACK"));
                    OnRiseUpFinished();

                    // These flags are cleared so that Update neither resends selections nor
                    // reaches the start branch; the right button is also disabled.
                    RemoteSceneReady = false;
                    GameSettings.OpponentIsReadyToReceiving = false;
                    ButtonRight.interactable = false;

                    LeanTween.moveY(SelectionBottomButtonLeft, -100, 0.25f);
                    SelectionBottomButtonLeft.gameObject.SetActive(true);
                    LeanTween.moveY(SelectionBottomButtonLeft, 0, 0.25f);
                    canBack = true;

                    HideElements();

                    // If the opponent's gentelman id never arrived, the label and the opponent's
                    // right-side portrait are slid back out.
                    if (GameSettings.Instance.GetOpponentNetGentelmanId() == string.Empty)
                    {
                        LeanTween.moveY(LabelContainerRectTransform, 100, 0.25f).setDelay(0.25f);

                        LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
                    }
                }
            }
        } else
        {
            if (!Back)
            {
                DisconnectedWhileStarting = true;
            }
        }
    }
}
