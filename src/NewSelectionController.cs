/*
 * Runs the pre-match selection screen as a state machine over SelectionState. Awake checks or
 * repairs the character IDs stored in GameSettings, parks the UI pieces off-screen, and can jump
 * straight to scene choice after a match. Start then tweens those pieces back in. The
 * SelectionWheeler callbacks (OnRiseUp, OnRiseUpFinished, OnFallDownFinished) and the bottom
 * buttons (OnSelect, OnBack, OnInfo, OnHitFinished) move State through the steps: player one, then
 * player two in local multiplayer, then scene, then STARTGAME. Each wheel fall-down ends in
 * OnFallDownFinished, which rebuilds the wheel for the new State or loads the next scene. The
 * shared state is the static Instance, the IDs in GameSettings.Instance, and the IgnoreHit and
 * SelectInInfo flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewSelectionController : GameController
{
	/// <summary>
	/// Set in Awake. The bottom-button delegates and other scripts reach this controller through
	/// it, so only one selection screen may be live at a time.
	/// </summary>
	public static NewSelectionController Instance;

	/// <summary>
	/// SELECTIONSTARTED is the start value and becomes GENTELMAN on the first OnRiseUpFinished.
	/// Each INFO_ value means the info panel is open over the matching step. BACKTOMENU and
	/// STARTGAME are end states that OnFallDownFinished turns into a scene load.
	/// </summary>
	public enum SelectionState
	{
		BACKTOMENU,
		GENTELMAN,
		GENTELMAN_2,
		SCENE,
		INFO_GENTELMAN,
		INFO_GENTELMAN_2,
		INFO_SCENE,
		STARTGAME,
		SELECTIONSTARTED
	}

	/// <summary>
	/// Awake may replace this with SCENE when it resumes after a match.
	/// </summary>
	public SelectionState State = SelectionState.SELECTIONSTARTED;

	/// <summary>
	/// Awake parks this container at y -100, ShowBottomButtons tweens it to 0, and OnHitFinished
	/// sends it back to -100.
	/// </summary>
	public RectTransform SelectionBottomButtonLeft;

	public RectTransform SelectionBottomButtonRight;

	public RectTransform LeftPortrait;
	/// <summary>
	/// Filled in Awake before the portrait is pushed off-screen, so the Start tween knows where to
	/// return it.
	/// </summary>
	private Vector2 DefaultLeftPortraitAnchoredPosition;

	public RectTransform RightPortrait;
	private Vector2 DefaultRightPortraitAnchoredPosition;

	public Text LeftPortraitName;
	public Image LeftPortraitFrame;
	public Text RightPortraitName;
	public Image RightPortraitFrame;

	public Image LeftPortraitImage;

	public Image RightPortraitImage;

	public SelectionInfo Info;

	/// <summary>
	/// Only y is reused; ResetupInfo always puts the panel at x 800 with this y.
	/// </summary>
	private Vector2 DefaultInfoAnchoredPosition;

	/// <summary>
	/// Shown in place of the portrait when SetPortraitAndName is called with locked set, together
	/// with the name text "Locked".
	/// </summary>
	public Sprite LockIcon;

	public MenuLayout MyMenuLayout;

	[HideInInspector]
	public bool IgnoreHit;

	[HideInInspector]
	public bool SelectInInfo;

	private SelectionBottomButton ButtonLeft;

	private SelectionBottomButton ButtonRight;

	/// <summary>
	/// Set only when Awake has already jumped to scene selection by calling OnFallDownFinished
	/// itself. Start then skips RiseUp, and later label tweens drop the extra 0.2 s delay.
	/// </summary>
	private bool WasFallDownFinishedOnAwake;

	[HideInInspector]
	public bool CanRevertMenuPos;

	public SelectionBottomButton GetButtonRight()
	{
		return ButtonRight;
	}

	#region init
	/// <summary>
	/// The order matters here. Default positions are read before anything is moved, the buttons are
	/// wired before any callback can fire, and the stored IDs are checked before deciding whether
	/// to resume at the scene step.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		Instance = this;

		// Both calls are made only for their side effects; the returned music object is not kept.
		VOManager.Instance.Touch();
		MainMenuMusic.Get();

		// Picks the title key and icon by game mode. Any other mode, or a single-player type that
		// is neither INSTANT nor STORY, leaves the layout without a Setup call.
		if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER)
		{
			if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT)
			{
				MyMenuLayout.Setup("MainMenu/QUICKPLAY", "MenuIcon_QuickGame", string.Empty);
			} else if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
			{
				MyMenuLayout.Setup("MainMenu/STORYMODE", "MenuIcon_Career", string.Empty);
			}
		} else if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
		{
			MyMenuLayout.Setup("MainMenu/LOCAL_MULTI", "MenuIcon_LocalMulti", string.Empty);
		} else if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			MyMenuLayout.Setup("MainMenu/ONLINE_MULTI", "MenuIcon_OnlineMulti", string.Empty);
		}
		// Stores the label's resting position and pushes it up to y 100. Later tweens move it
		// between these two values.
		MyMenuLayout.DefaultLabelContainerAnchoredPosition = MyMenuLayout.LabelContainerRectTransform.anchoredPosition;
		MyMenuLayout.LabelContainerRectTransform.anchoredPosition = new Vector2(MyMenuLayout.DefaultLabelContainerAnchoredPosition.x, 100f);

		DefaultLeftPortraitAnchoredPosition = LeftPortrait.anchoredPosition;
		// The portraits start offset horizontally by PortraitsOffset with y kept. For example,
		// with an offset of 600 the left one sits at x -600 and the right one at x 600 until Start
		// slides them home.
		LeftPortrait.anchoredPosition = new Vector2(-GameSettings.Instance.PortraitsOffset, DefaultLeftPortraitAnchoredPosition.y);

		DefaultRightPortraitAnchoredPosition = RightPortrait.anchoredPosition;
		RightPortrait.anchoredPosition = new Vector2(GameSettings.Instance.PortraitsOffset, DefaultRightPortraitAnchoredPosition.y);

		SelectionBottomButtonLeft.anchoredPosition = new Vector2(0f, -100f);
		SelectionBottomButtonRight.anchoredPosition = new Vector2(0f, -100f);

		DefaultInfoAnchoredPosition = (Info.transform as RectTransform).anchoredPosition;

		LeftPortraitName.text = string.Empty;
		RightPortraitName.text = string.Empty;

		// The left button acts as back and the right as select. Their hit-finished actions pass
		// true only for back, which is the case where OnHitFinished drops the wheel itself.
		ButtonLeft = SelectionBottomButtonLeft.GetComponentInChildren<SelectionBottomButton>();
		ButtonRight = SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();

		ButtonLeft.OnClickAction = delegate
		{
			Instance.OnBack();
		};
		ButtonRight.OnClickAction = delegate
		{
			Instance.OnSelect();
		};

		ButtonLeft.OnHitFinishedAction = delegate
		{
			Instance.OnHitFinished(true);
		};
		ButtonRight.OnHitFinishedAction = delegate
		{
			Instance.OnHitFinished(false);
		};

		// Accept calls OnSelect again. OnSelect sees this box still active, records the don't-show
		// choice, closes the box and goes on with the selection.
		SelectionWheeler.Instance.SteamModOnlineConfirmBox.AcceptButton.onClick.AddListener(delegate
		{
			OnSelect();
		});
		// The hide flag is set only while the box is showing and not already suppressed. It is set
		// when the toggle is hidden or checked, so a hidden toggle counts as "don't show again".
		// The box then closes and the wheel elements are re-enabled.
		SelectionWheeler.Instance.SteamModOnlineConfirmBox.DeclineButton.onClick.AddListener(delegate
		{
			if (!GameState.Instance.Data.HideSteamModOnlinePrompt && SelectionWheeler.Instance.SteamModOnlineConfirmBox.gameObject.GetActive())
			{
				if (!SelectionWheeler.Instance.SteamModOnlineConfirmBox.DontShowAgainToggle.gameObject.GetActive()
				    || SelectionWheeler.Instance.SteamModOnlineConfirmBox.DontShowAgainToggle.isOn)
				{
					GameState.Instance.Data.HideSteamModOnlinePrompt = true;
				}
			}

			SelectionWheeler.Instance.SteamModOnlineConfirmBox.gameObject.SetActive(false);
			IgnoreHit = false;
			SelectionWheeler.Instance.EnableAllElements(true);
		});

		SelectionWheeler.Instance.CustomModOnlineConfirmBox.AcceptButton.onClick.AddListener(delegate
		{
			OnSelect();
		});
		// Same rules as the Steam box, for mods whose source is CUSTOM.
		SelectionWheeler.Instance.CustomModOnlineConfirmBox.DeclineButton.onClick.AddListener(delegate
		{
			if (!GameState.Instance.Data.HideCustomModOnlinePrompt && SelectionWheeler.Instance.CustomModOnlineConfirmBox.gameObject.GetActive())
			{
				if (!SelectionWheeler.Instance.CustomModOnlineConfirmBox.DontShowAgainToggle.gameObject.GetActive()
				    || SelectionWheeler.Instance.CustomModOnlineConfirmBox.DontShowAgainToggle.isOn)
				{
					GameState.Instance.Data.HideCustomModOnlinePrompt = true;
				}
			}

			SelectionWheeler.Instance.EnableAllElements(true);
			SelectionWheeler.Instance.CustomModOnlineConfirmBox.gameObject.SetActive(false);
			IgnoreHit = false;
		});

		// For the locked-mod prompt, Accept only dismisses the box, using the same flag rule; it
		// never selects. The Decline listener is empty.
		SelectionWheeler.Instance.LockedModPromptConfirmBox.AcceptButton.onClick.AddListener(delegate
		{
			if (!GameState.Instance.Data.HideLockedModPrompt && SelectionWheeler.Instance.LockedModPromptConfirmBox.gameObject.GetActive())
			{
				if (!SelectionWheeler.Instance.LockedModPromptConfirmBox.DontShowAgainToggle.gameObject.GetActive()
				    || SelectionWheeler.Instance.LockedModPromptConfirmBox.DontShowAgainToggle.isOn)
				{
					GameState.Instance.Data.HideLockedModPrompt = true;
				}
			}

			SelectionWheeler.Instance.EnableAllElements(true);
			SelectionWheeler.Instance.LockedModPromptConfirmBox.gameObject.SetActive(false);
			IgnoreHit = false;
		});
		SelectionWheeler.Instance.LockedModPromptConfirmBox.DeclineButton.onClick.AddListener(delegate
		{
		});

		// Frame 0 is the first-player frame. OnFallDownFinished later switches to 1 for the second
		// player and 2 for scenes.
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			SelectionFrame.Instance.SetFrameIndex(0);
		} else
		{
			SelectionFrame.Instance.SetFrameIndex(0);
		}

		LoadingScreen.Instance.ShowLoadingScreen = true;
		// Only when NewGrammarIteration is 0 are the comeback and NG atom singletons created, the
		// saved comebacks fixed and the atom game prepared.
		if (GameSettings.Instance.NewGrammarIteration == 0)
		{
			ComebackManager.CreateSingleton();
			NGAtomManager.CreateSingleton();
			GameState.Instance.FixComebacksInState();
			AtomManager.Instance.PrepareGame();
		}

		GameSettings.Instance.LastWasSelectionScene = true;
		
		// Runs before any portrait update, so the right slot starts with the mode placeholder
		// icon.
		ResetRightPortrait();

		// Local multiplayer resumes only when the match asked for a scene change; otherwise it
		// starts from character choice.
		CanRevertMenuPos = GameSettings.Instance.LastSceneWasInGame || GameSettings.Instance.LastSceneWasInWinLose || GameSettings.Instance.LastSceneWasInMultiJoining;
		if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER && !GameSettings.Instance.ChangeSceneAfterFight)
		{
			CanRevertMenuPos = false;
		}

		bool gentelmanOneIsOK = true;
		bool gentelmanTwoIsOK = true;
		Google2u.GentelmenListRow gentelmanDesc = null;
		string gentelmanIDToCheck = string.Empty;
		string gentelmanIDToCheckForUnlocks = string.Empty;
		// Both branches read the same IDs. In online play the first branch first copies this
		// player's network character and scene into the local slots. The id(true) form is the one
		// checked against unlocks.
		if (CanRevertMenuPos)
		{
			if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
			{
				GameSettings.Instance.SetGentelmanOneId(GameSettings.Instance.GetMyNetGentelmanId());
				GameSettings.Instance.SceneId = GameSettings.Instance.NetMySceneId;
			}

			gentelmanIDToCheck = GameSettings.Instance.GetGentelmanOneId();
			gentelmanIDToCheckForUnlocks = GameSettings.Instance.GetGentelmanOneId(true);
		}
		else
		{
			gentelmanIDToCheck = GameSettings.Instance.GetGentelmanOneId();
			gentelmanIDToCheckForUnlocks = GameSettings.Instance.GetGentelmanOneId(true);
		}

		gentelmanDesc = GentelmenListManager.GetGentelmanDesc(gentelmanIDToCheck);
		// A character fails when it has no description, or when it is locked or hidden and
		// GameState has not unlocked it.
		if (gentelmanDesc == null || ((gentelmanDesc._Locked || gentelmanDesc._Hidden)
			&& !GameState.Instance.IsGentelmanUnlocked(gentelmanIDToCheckForUnlocks)))
		{
			gentelmanOneIsOK = false;
		}

		// A non-built-in ID fails only if an owned mod with that exact ID is reported unplayable.
		// An ID that matches no owned mod stays OK here.
		if (gentelmanOneIsOK && !GentelmenListManager.IsBuiltInGentelman(gentelmanIDToCheck))
		{
			foreach (WorkshopController.WorkshopMod ownedMod in WorkshopController.Instance.AllOwnedCharacterMods)
			{
				if (ownedMod._InternalData.ID == gentelmanIDToCheck && !WorkshopController.Instance.IsGentelmanModPlayable(ownedMod))
				{
					gentelmanOneIsOK = false;
					break;
				}
			}
		}

		// Player two is checked only in local multiplayer; in other modes gentelmanTwoIsOK stays
		// true.
		if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
		{
			gentelmanIDToCheck = GameSettings.Instance.GetGentelmanTwoId();
			gentelmanIDToCheckForUnlocks = GameSettings.Instance.GetGentelmanTwoId(true);

			gentelmanDesc = GentelmenListManager.GetGentelmanDesc(gentelmanIDToCheck);
			if (gentelmanDesc == null || ((gentelmanDesc._Locked || gentelmanDesc._Hidden)
				&& !GameState.Instance.IsGentelmanUnlocked(gentelmanIDToCheckForUnlocks)))
			{
				gentelmanTwoIsOK = false;
			}

			if (gentelmanTwoIsOK && !GentelmenListManager.IsBuiltInGentelman(gentelmanIDToCheck))
			{
				foreach (WorkshopController.WorkshopMod ownedMod in WorkshopController.Instance.AllOwnedCharacterMods)
				{
					if (ownedMod._InternalData.ID == gentelmanIDToCheck && !WorkshopController.Instance.IsGentelmanModPlayable(ownedMod))
					{
						gentelmanTwoIsOK = false;
						break;
					}
				}
			}
		}

		// When both IDs are valid and this is a return from a match, local and online multiplayer
		// and instant single player resume at SCENE. Story mode stays at SELECTIONSTARTED.
		if (gentelmanOneIsOK && gentelmanTwoIsOK)
		{
			if (CanRevertMenuPos && (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER
				|| GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER
				|| (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT)))
			{
				State = SelectionState.SCENE;
			}
		} else
		{
			// An invalid ID is replaced with a random unlocked character, passing the other slot's
			// ID. State stays SELECTIONSTARTED, so selection restarts at player one.
			if (!gentelmanOneIsOK)
			{
				Debug.Log("!gentelmanOneIsOK - Select new random.");
				GameSettings.Instance.SetGentelmanOneId(GameState.Instance.GetRandomUnlockedGentelman(GameSettings.Instance.GetGentelmanTwoId(true)));
				if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
				{
					// Online, the replacement is also published as this player's network
					// character.
					GameSettings.Instance.SetMyNetGentelmanId(GameSettings.Instance.GetGentelmanOneId(true),
						GameSettings.Instance.GetCustomGentelmanOneId());
				}
			}

			if (!gentelmanTwoIsOK)
			{
				Debug.Log("!gentelmanTwoIsOK - Select new random.");
				GameSettings.Instance.SetGentelmanTwoId(GameState.Instance.GetRandomUnlockedGentelman(GameSettings.Instance.GetGentelmanOneId(true)));
			}
		}

		// At this point State is either SELECTIONSTARTED or SCENE, so this runs only when the
		// resume above chose SCENE. OnFallDownFinished then builds the scene wheel and raises it
		// directly, without a fall-down animation.
		if (CanRevertMenuPos && gentelmanOneIsOK && gentelmanTwoIsOK && State != SelectionState.GENTELMAN && State != SelectionState.SELECTIONSTARTED)
		{
			string GentelmanOneId = GameSettings.Instance.GetGentelmanOneId();
			if (GentelmanOneId.Length > 0)
			{
				UpdatePortraits();
				OnFallDownFinished();
				WasFallDownFinishedOnAwake = true;
			}
		}

		// Normal entry. The sub-label says "you" for single and online play and "player 1" for
		// local play. The label drops after 0.25 s, or 0.45 s when CanRevertMenuPos is true.
		if (!WasFallDownFinishedOnAwake)
		{
			if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER || GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER)
			{
				MyMenuLayout.SetSubLabel("Selection/GENTELMAN_SELECTION_YOU");
			} else
			{
				MyMenuLayout.SetSubLabel("Selection/GENTELMAN_SELECTION_1");
			}

			LeanTween.moveY(MyMenuLayout.LabelContainerRectTransform, MyMenuLayout.DefaultLabelContainerAnchoredPosition.y, 0.25f).setDelay(0.25f + (CanRevertMenuPos ? 0.2f : 0f));

			// State is still SELECTIONSTARTED here, so OnlyMods keeps its value; the call only
			// syncs the source buttons to it.
			UpdateOnlyMods();
		}

		// These after-fight requests are used up here, after CanRevertMenuPos has read
		// ChangeSceneAfterFight.
		GameSettings.Instance.DoRematchAfterFight = false;
		GameSettings.Instance.ChangeSceneAfterFight = false;
		GameSettings.Instance.ChangeCharacterAfterFight = false;
	}

	/// <summary>
	/// Shows a mode icon as a placeholder in the right slot: mirrored (x scale -0.5), half scale
	/// and half transparent. Outside online play, scale and tint are applied only if the slot ends
	/// up with a sprite. SetPortraitAndName later restores scale 1 and white.
	/// </summary>
	private void ResetRightPortrait()
	{
		RightPortraitName.text = string.Empty;
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			RightPortraitImage.sprite = GameSettings.Instance.GetIcon("MenuIcon_OnlineMulti");
			RightPortraitImage.transform.localScale = new Vector3(-0.5f, 0.5f, 1f);
			RightPortraitImage.color = new Color(1f, 1f, 1f, 0.5f);
			RightPortraitImage.SetNativeSize();
		} else
		{
			if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER)
			{
				if (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT)
				{
					RightPortraitImage.sprite = GameSettings.Instance.GetIcon("MenuIcon_Singleplayer");
				} else
				{
					RightPortraitImage.sprite = GameSettings.Instance.GetIcon("MenuIcon_Career");
				}
			} else if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
			{
				RightPortraitImage.sprite = GameSettings.Instance.GetIcon("MenuIcon_LocalMulti");
			}
			if (RightPortraitImage.sprite != null)
			{
				RightPortraitImage.transform.localScale = new Vector3(-0.5f, 0.5f, 1f);
				RightPortraitImage.color = new Color(1f, 1f, 1f, 0.5f);
				RightPortraitImage.SetNativeSize();
			}
		}
	}
	#endregion

	/// <summary>
	/// The fade progress is reset to 0 either way. With StartWithFadeIn the camera runs a fade-in;
	/// otherwise OnFadedIn is called right away.
	/// </summary>
	private void Start()
	{
		if (GameSettings.Instance.StartWithFadeIn)
		{
			CameraController.SetFadeInProgress(0f, true);
			CameraController.FadeIn();
		} else
		{
			CameraController.SetFadeInProgress(0f, true);
			OnFadedIn();
		}

		float portraitDelayFromMenu = 0f;
		if (CanRevertMenuPos)
		{
			portraitDelayFromMenu = 0.2f;
		}

		// The portraits slide in with the same 0.25 s or 0.45 s delay as the label in Awake.
		LeanTween.moveX(LeftPortrait, DefaultLeftPortraitAnchoredPosition.x, 0.25f).setDelay(0.25f + portraitDelayFromMenu);
		LeanTween.moveX(RightPortrait, DefaultRightPortraitAnchoredPosition.x, 0.25f).setDelay(0.25f + portraitDelayFromMenu);

		// Parks the info panel at x 800 so it starts hidden.
		ResetupInfo();

		// Skipped when Awake already raised the scene wheel through OnFallDownFinished.
		if (!WasFallDownFinishedOnAwake)
		{
			SelectionWheeler.Instance.RiseUp();
		}

		LeftPortraitImage.SetNativeSize();
		RightPortraitImage.SetNativeSize();
	}

	/// <summary>
	/// The left slot shows player one's stored ID. The right slot is filled only in local
	/// multiplayer when player two has an ID. An empty player-one ID skips both.
	/// </summary>
	private void UpdatePortraits()
	{
		string id1 = GameSettings.Instance.GetGentelmanOneId();
		string id2 = GameSettings.Instance.GetGentelmanTwoId();

		if (id1.Length > 0)
		{
			string name = string.Empty;
			Sprite portrait = GentelmanManager.Instance.GetPortraitAndName(id1, out name);
			SetPortraitAndName(LeftPortraitImage, LeftPortraitName, portrait, name);
			if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER && id2.Length > 0)
			{
				name = string.Empty;
				portrait = GentelmanManager.Instance.GetPortraitAndName(id2, out name);
				SetPortraitAndName(RightPortraitImage, RightPortraitName, portrait, name);
			}
		}
	}

	private void Update()
	{
		base.Update();

		if (OSInputController.Instance.IsEscape() || OSInputController.Instance.IsCancel())
		{
			// Escape or cancel acts as a click on the back button. This happens only if no confirm
			// box was closed by this press, the button is clickable, interactable and active, and
			// the wheel is neither falling, moving nor approved.
			if (!GameSettings.TryCloseConfirmBox() && ButtonLeft.CanOnClick && ButtonLeft.interactable && ButtonLeft.gameObject.GetActive() && !SelectionWheeler.Instance.IsFallingDown &&
			    !SelectionWheeler.Instance.IsDuringMovement() && !SelectionWheeler.Instance.IsSelectionApproved())
			{
				ButtonLeft.ShowHandIfCan();
				ButtonLeft.onClick.Invoke();
				OSInputController.Instance.UpdateEscape();
			}
		} else
		{
			Color leftPlayerNameColor;
			// The slot currently choosing pulses. Its target alpha is 0.3 + 0.7 * (sin(4πt)/2 +
			// 1/2), with a period of 0.5 s. For example, t = 0.125 gives 1 and t = 0.375 gives
			// 0.3. Lerp by unscaledDeltaTime * 8 eases toward the target, so the pulse also runs
			// while time scale is 0.
			if (!SelectionWheeler.Instance.IsFallingDown && !SelectionWheeler.Instance.IsSelectionApproved() && (State == SelectionState.GENTELMAN || State == SelectionState.INFO_GENTELMAN))
			{
				leftPlayerNameColor = LeftPortraitName.color;
				leftPlayerNameColor.a = 0.3f + 0.7f * (Mathf.Sin(Time.time * Mathf.PI * 4f) * 0.5f + 0.5f);
				LeftPortraitName.color = Color.Lerp(LeftPortraitName.color, leftPlayerNameColor, Time.unscaledDeltaTime * 8f);
				leftPlayerNameColor = LeftPortraitFrame.color;
				leftPlayerNameColor.a = 0.3f + 0.7f * (Mathf.Sin(Time.time * Mathf.PI * 4f) * 0.5f + 0.5f);
				LeftPortraitFrame.color = Color.Lerp(LeftPortraitFrame.color, leftPlayerNameColor, Time.unscaledDeltaTime * 8f);
			} else
			{
				leftPlayerNameColor = LeftPortraitName.color;
				leftPlayerNameColor.a = 1f;
				LeftPortraitName.color = Color.Lerp(LeftPortraitName.color, leftPlayerNameColor, Time.unscaledDeltaTime * 8f);
				leftPlayerNameColor = LeftPortraitFrame.color;
				leftPlayerNameColor.a = 1f;
				LeftPortraitFrame.color = Color.Lerp(LeftPortraitFrame.color, leftPlayerNameColor, Time.unscaledDeltaTime * 8f);
			}
			Color rightPlayerNameColor;
			if (!SelectionWheeler.Instance.IsFallingDown && !SelectionWheeler.Instance.IsSelectionApproved() && (State == SelectionState.GENTELMAN_2 || State == SelectionState.INFO_GENTELMAN_2))
			{
				rightPlayerNameColor = RightPortraitName.color;
				rightPlayerNameColor.a = 0.3f + 0.7f * (Mathf.Sin(Time.time * Mathf.PI * 4f) * 0.5f + 0.5f);
				RightPortraitName.color = Color.Lerp(RightPortraitName.color, rightPlayerNameColor, Time.unscaledDeltaTime * 8f);
				rightPlayerNameColor = RightPortraitFrame.color;
				rightPlayerNameColor.a = 0.3f + 0.7f * (Mathf.Sin(Time.time * Mathf.PI * 4f) * 0.5f + 0.5f);
				RightPortraitFrame.color = Color.Lerp(RightPortraitFrame.color, rightPlayerNameColor, Time.unscaledDeltaTime * 8f);
			} else
			{
				rightPlayerNameColor = RightPortraitName.color;
				rightPlayerNameColor.a = 1f;
				RightPortraitName.color = Color.Lerp(RightPortraitName.color, rightPlayerNameColor, Time.unscaledDeltaTime * 8f);
				rightPlayerNameColor = RightPortraitFrame.color;
				rightPlayerNameColor.a = 1f;
				RightPortraitFrame.color = Color.Lerp(RightPortraitFrame.color, rightPlayerNameColor, Time.unscaledDeltaTime * 8f);
			}
		}
	}

	#region handles
	/// <summary>
	/// Wheel elements are disabled first. Every early return below leaves them disabled until a
	/// confirm-box handler re-enables them.
	/// </summary>
	public void OnSelect()
	{
		SelectionWheeler.Instance.EnableAllElements(false);
		IgnoreHit = false;
		SelectInInfo = false;

		switch (State)
		{
			case SelectionState.GENTELMAN:
			case SelectionState.INFO_GENTELMAN:
			{
				if (State == SelectionState.INFO_GENTELMAN)
				{
					SelectInInfo = true;
				}

				// The mod checks apply only when the highlighted element carries mod data.
				if (SelectionWheeler.Instance.GetSelected().ModData != null)
				{
					// For an unplayable mod, the first call opens the locked prompt with its
					// toggle cleared and sets IgnoreHit. A second call while the box is open
					// records the don't-show choice and closes it. Both calls return without
					// selecting. This path does not read HideLockedModPrompt.
					if (SelectionWheeler.Instance.LockedModPromptConfirmBox != null && !WorkshopController.Instance.IsGentelmanModPlayable(SelectionWheeler.Instance.GetSelected().ModData))
					{
						if (!SelectionWheeler.Instance.LockedModPromptConfirmBox.gameObject.GetActive())
						{
							SelectionWheeler.Instance.LockedModPromptConfirmBox.gameObject.SetActive(true);
							SelectionWheeler.Instance.LockedModPromptConfirmBox.DontShowAgainToggle.isOn = false;
							IgnoreHit = true;
						} else
						{
							if (!SelectionWheeler.Instance.LockedModPromptConfirmBox.DontShowAgainToggle.gameObject.GetActive()
							    || SelectionWheeler.Instance.LockedModPromptConfirmBox.DontShowAgainToggle.isOn)
							{
								GameState.Instance.Data.HideLockedModPrompt = true;
							}

							SelectionWheeler.Instance.LockedModPromptConfirmBox.gameObject.SetActive(false);
						}

						return;
					}

					// Online, a Steam or custom mod opens its own confirm box unless that prompt
					// is suppressed. The first call opens the box and returns. The call made by
					// its Accept button finds the box active, records the toggle, closes the box
					// and falls through to the selection.
					if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
					{
						if (SelectionWheeler.Instance.SteamModOnlineConfirmBox != null
						    && SelectionWheeler.Instance.GetSelected().ModData._InternalData.Source == WorkshopController.EModSource.STEAM && !GameState.Instance.Data.HideSteamModOnlinePrompt)
						{
							if (!SelectionWheeler.Instance.SteamModOnlineConfirmBox.gameObject.GetActive())
							{
								SelectionWheeler.Instance.SteamModOnlineConfirmBox.gameObject.SetActive(true);
								SelectionWheeler.Instance.SteamModOnlineConfirmBox.DontShowAgainToggle.isOn = false;
								IgnoreHit = true;
								return;
							}
							if (!SelectionWheeler.Instance.SteamModOnlineConfirmBox.DontShowAgainToggle.gameObject.GetActive()
							    || SelectionWheeler.Instance.SteamModOnlineConfirmBox.DontShowAgainToggle.isOn)
							{
								GameState.Instance.Data.HideSteamModOnlinePrompt = true;
							}

							SelectionWheeler.Instance.SteamModOnlineConfirmBox.gameObject.SetActive(false);
						}
						if (SelectionWheeler.Instance.CustomModOnlineConfirmBox != null
						    && SelectionWheeler.Instance.GetSelected().ModData._InternalData.Source == WorkshopController.EModSource.CUSTOM && !GameState.Instance.Data.HideCustomModOnlinePrompt)
						{
							if (!SelectionWheeler.Instance.CustomModOnlineConfirmBox.gameObject.GetActive())
							{
								SelectionWheeler.Instance.CustomModOnlineConfirmBox.gameObject.SetActive(true);
								SelectionWheeler.Instance.CustomModOnlineConfirmBox.DontShowAgainToggle.isOn = false;
								IgnoreHit = true;
								return;
							}
							if (!SelectionWheeler.Instance.CustomModOnlineConfirmBox.DontShowAgainToggle.gameObject.GetActive()
							    || SelectionWheeler.Instance.CustomModOnlineConfirmBox.DontShowAgainToggle.isOn)
							{
								GameState.Instance.Data.HideCustomModOnlinePrompt = true;
							}

							SelectionWheeler.Instance.CustomModOnlineConfirmBox.gameObject.SetActive(false);
						}
					}
				}

				// Local multiplayer goes on to player two, story mode goes straight to STARTGAME,
				// and other modes go to the scene step.
				if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
				{
					State = SelectionState.GENTELMAN_2;
					UpdateOnlyMods();
				} else if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
				{
					State = SelectionState.STARTGAME;
				} else
				{
					State = SelectionState.SCENE;
				}

				if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
				{
					string WheelerElementID = SelectionWheeler.Instance.GetSelected().ID;
					GameSettings.Instance.SetGentelmanOneId(WheelerElementID);
					GameSettings.Instance.SetMyNetGentelmanId(GameSettings.Instance.GetGentelmanOneId(true),
						GameSettings.Instance.GetCustomGentelmanOneId());
				} else
				{
					GameSettings.Instance.SetGentelmanOneId(SelectionWheeler.Instance.GetSelected().ID);
				}
				
				// Approval plus a splash on the left frame. The button hit then reaches
				// OnHitFinished(false), which does not drop the wheel itself.
				SelectionWheeler.Instance.OnSelectionApproved();
				MenuLayout.SpawnGhostSplash(LeftPortraitFrame.gameObject, LeftPortraitFrame.transform, null, 1f, 0.5f, true, false, false);
				break;
			}

			case SelectionState.GENTELMAN_2:
			case SelectionState.INFO_GENTELMAN_2:
			{
				if (State == SelectionState.INFO_GENTELMAN_2)
				{
					SelectInInfo = true;
				}

				// Player two's choice always leads to the scene step.
				State = SelectionState.SCENE;
				GameSettings.Instance.SetGentelmanTwoId(SelectionWheeler.Instance.GetSelected().ID);
				SelectionWheeler.Instance.OnSelectionApproved();
				MenuLayout.SpawnGhostSplash(RightPortraitFrame.gameObject, RightPortraitFrame.transform, null, 1f, 0.5f, true, false, false);
				break;
			}

			case SelectionState.SCENE:
			case SelectionState.INFO_SCENE:
			{
				if (State == SelectionState.INFO_SCENE)
				{
					SelectInInfo = true;
				}

				// The wheel is dropped here. With State set to STARTGAME, OnFallDownFinished then
				// loads the next scene.
				SelectionWheeler.Instance.FallDown();
				State = SelectionState.STARTGAME;
				SelectionWheeler.Instance.OnSelectionApproved();

				if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
				{
					// Online, the chosen scene is stored both as the local scene and as this
					// player's network scene.
					GameSettings.Instance.NetMySceneId = GameSettings.Instance.SceneId = SelectionWheeler.Instance.GetSelected().ID;
				}
				else
				{
					GameSettings.Instance.SceneId = SelectionWheeler.Instance.GetSelected().ID;
				}

				break;
			}
		}
	}

	/// <summary>
	/// Ignored while the info panel slides or the wheel moves. This keeps a second press from
	/// changing State mid-animation.
	/// </summary>
	public void OnBack()
	{
		if (SelectionWheeler.Instance.IsInfoSliding() || SelectionWheeler.Instance.IsDuringMovement())
		{
			return;
		}

		SelectionWheeler.Instance.EnableAllElements(false);
		IgnoreHit = false;
		SelectInInfo = false;

		// Outside the info states the wheel is marked as falling at once. This stops the name
		// pulse and blocks escape until the drop finishes.
		if (State != SelectionState.INFO_GENTELMAN && State != SelectionState.INFO_GENTELMAN_2 && State != SelectionState.INFO_SCENE)
		{
			SelectionWheeler.Instance.IsFallingDown = true;
		}

		switch (State)
		{
			case SelectionState.GENTELMAN:
			{
				// The highlighted ID is stored even when going back, so the wheel can reopen on
				// the same element.
				GameSettings.Instance.SetGentelmanOneId(SelectionWheeler.Instance.GetSelected().ID);
				State = SelectionState.BACKTOMENU;
				break;
			}

			case SelectionState.GENTELMAN_2:
			{
				GameSettings.Instance.SetGentelmanTwoId(SelectionWheeler.Instance.GetSelected().ID);
				State = SelectionState.GENTELMAN;
				// UpdateOnlyMods runs after State changes, so the mods-only flag follows the slot
				// being returned to.
				UpdateOnlyMods();
				ResetRightPortrait();
				break;
			}

			case SelectionState.SCENE:
			{
				GameSettings.Instance.SceneId = SelectionWheeler.Instance.GetSelected().ID;
				State = GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER ? SelectionState.GENTELMAN_2 : SelectionState.GENTELMAN;
				UpdateOnlyMods();
				break;
			}

			case SelectionState.INFO_GENTELMAN:
			{
				// Closing info sets IgnoreHit, so the hit animation does not hide the UI or drop
				// the wheel.
				IgnoreHit = true;
				State = SelectionState.GENTELMAN;
				SelectionWheeler.Instance.OnHideInfo();
				break;
			}

			case SelectionState.INFO_GENTELMAN_2:
			{
				IgnoreHit = true;
				State = SelectionState.GENTELMAN_2;
				SelectionWheeler.Instance.OnHideInfo();
				break;
			}

			case SelectionState.INFO_SCENE:
			{
				IgnoreHit = true;
				State = SelectionState.SCENE;
				SelectionWheeler.Instance.OnHideInfo();
				break;
			}
		}
	}

	/// <summary>
	/// Mods-only is turned on when the current slot's stored ID is an owned mod with a non-empty
	/// _NameID that may appear in the wheel. In states other than the character states, OnlyMods
	/// keeps its previous value.
	/// </summary>
	private void UpdateOnlyMods()
	{
		if (GameSettings.Instance.ShowOtherLogs)
		{
			Debug.Log("### UpdateOnlyMods ###");
		}

		if (State == SelectionState.GENTELMAN || State == SelectionState.INFO_GENTELMAN)
		{
			WorkshopController.WorkshopMod mod = WorkshopController.Instance.GetOwnedMod(GameSettings.Instance.GetGentelmanOneId());
			bool onlyMods = (mod != null && mod._NameID.Length > 0 && WorkshopController.Instance.CanShowGentelmanModInGameWheeler(mod));

			SelectionWheeler.Instance.OnlyMods = onlyMods;
		} else if (State == SelectionState.GENTELMAN_2 || State == SelectionState.INFO_GENTELMAN_2)
		{
			WorkshopController.WorkshopMod mod = WorkshopController.Instance.GetOwnedMod(GameSettings.Instance.GetGentelmanTwoId());
			bool onlyMods = (mod != null && mod._NameID.Length > 0 && WorkshopController.Instance.CanShowGentelmanModInGameWheeler(mod));

			SelectionWheeler.Instance.OnlyMods = onlyMods;
		}

		// Button 0 is selected when OnlyMods is false and button 1 when it is true. The wheel must
		// have at least two source buttons.
		SelectionWheeler.Instance.GentelmanSourceButtons[0].SetIsSelected(!SelectionWheeler.Instance.OnlyMods);
		SelectionWheeler.Instance.GentelmanSourceButtons[1].SetIsSelected(SelectionWheeler.Instance.OnlyMods);
	}

	/// <summary>
	/// Toggles the info panel. It does nothing while the panel slides, the wheel moves, or in an
	/// end state.
	/// </summary>
	public void OnInfo()
	{
		if (SelectionWheeler.Instance.IsInfoSliding() || SelectionWheeler.Instance.IsDuringMovement() || State == SelectionState.BACKTOMENU || State == SelectionState.STARTGAME)
		{
			return;
		}

		// Set before the switch, so it stays true even in the SCENE case, which returns without
		// opening anything.
		IgnoreHit = true;

		switch (State)
		{
			case SelectionState.GENTELMAN:
			{
				GameSettings.Instance.SetGentelmanOneId(SelectionWheeler.Instance.GetSelected().ID);
				State = SelectionState.INFO_GENTELMAN;
				// The third argument is true for player one's panel and false for player two's.
				Info.SetGentelman(SelectionWheeler.Instance.GetSelected().ID, SelectionWheeler.Instance.GetSelected().GentelmanDesc, true);
				SelectionWheeler.Instance.OnShowInfo();
				SelectInInfo = false;
				break;
			}

			case SelectionState.GENTELMAN_2:
			{
				GameSettings.Instance.SetGentelmanTwoId(SelectionWheeler.Instance.GetSelected().ID);
				State = SelectionState.INFO_GENTELMAN_2;
				Info.SetGentelman(SelectionWheeler.Instance.GetSelected().ID, SelectionWheeler.Instance.GetSelected().GentelmanDesc, false);
				SelectionWheeler.Instance.OnShowInfo();
				SelectInInfo = false;
				break;
			}

			case SelectionState.SCENE:
				return;

			case SelectionState.INFO_GENTELMAN:
			{
				State = SelectionState.GENTELMAN;
				SelectionWheeler.Instance.OnHideInfo();
				break;
			}

			case SelectionState.INFO_GENTELMAN_2:
			{
				State = SelectionState.GENTELMAN_2;
				SelectionWheeler.Instance.OnHideInfo();
				break;
			}

			case SelectionState.INFO_SCENE:
			{
				State = SelectionState.SCENE;
				SelectionWheeler.Instance.OnHideInfo();
				break;
			}
		}
	}

	// HIT
	public void OnHitFinished(bool back)
	{
		// A hit from a confirm box or info toggle is ignored entirely.
		if (IgnoreHit)
		{
			return;
		}

		SoundManager.Instance.PlayMenuSound("FallDownMed");

		// The bottom buttons and the label leave. The right button and the label start 0.25 s
		// after the left button.
		LeanTween.moveY(SelectionBottomButtonLeft, -100f, 0.25f);
		LeanTween.moveY(SelectionBottomButtonRight, -100f, 0.25f).setDelay(0.25f);

		LeanTween.moveY(MyMenuLayout.LabelContainerRectTransform, 100f, 0.25f).setDelay(0.25f);

		if (State == SelectionState.STARTGAME || State == SelectionState.BACKTOMENU)
		{
			// Portraits slide out only when leaving the screen, except for online STARTGAME, where
			// they stay.
			if (State != SelectionState.STARTGAME || GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER)
			{
				LeanTween.moveX(LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
				LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
			}
		}

		// Only the back button drops the wheel here; selections drop it elsewhere.
		if (back)
		{
			SelectionWheeler.Instance.FallDown();
		}
	}

	public void ResetupInfo()
	{
		Info.RectTransform.anchoredPosition = new Vector2(800f, DefaultInfoAnchoredPosition.y);
	}

	/// <summary>
	/// Built-in IDs always pass. Other IDs pass only when they match an owned mod that the wheel
	/// may show.
	/// </summary>
	private bool CheckCanShowGentelmanInGameWheeler(string gentelmanID)
	{
		if (!GentelmenListManager.IsBuiltInGentelman(gentelmanID))
		{
			WorkshopController.WorkshopMod mod = WorkshopController.Instance.GetOwnedMod(gentelmanID);
			if (mod == null
			    || !WorkshopController.Instance.CanShowGentelmanModInGameWheeler(mod))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Central handler after each wheel drop; Awake also calls it directly. It rebuilds the wheel
	/// for State or performs the scene load for an end state.
	/// </summary>
	public void OnFallDownFinished()
	{
		if (GameSettings.Instance.ShowOtherLogs)
		{
			Debug.Log("OnFallDownFinished");
		}

		// Any open info panel is closed instantly (duration 0) before the wheel is rebuilt.
		if (State == SelectionState.SCENE || State == SelectionState.INFO_SCENE)
		{
			if (State == SelectionState.INFO_SCENE)
			{
				State = SelectionState.SCENE;
				SelectionWheeler.Instance.OnHideInfo(0f);
			}

			// If a stored character can no longer be shown, selection falls back to that player's
			// step and recurses. The recursive call enters the character branch, so it ends after
			// one level.
			if (!CheckCanShowGentelmanInGameWheeler(GameSettings.Instance.GetGentelmanOneId()))
			{
				State = SelectionState.GENTELMAN;
				UpdateOnlyMods();
				OnFallDownFinished();
				return;
			}

			if (GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER && !CheckCanShowGentelmanInGameWheeler(GameSettings.Instance.GetGentelmanTwoId()))
			{
				State = SelectionState.GENTELMAN_2;
				UpdateOnlyMods();
				OnFallDownFinished();
				return;
			}

			MyMenuLayout.SetSubLabel("Selection/SCENE_SELECTION");
			// The extra 0.2 s is added only when CanRevertMenuPos is true and
			// WasFallDownFinishedOnAwake is false. In Awake's own call that flag is not set yet,
			// so the delay there is 0.45 s.
			LeanTween.moveY(MyMenuLayout.LabelContainerRectTransform, MyMenuLayout.DefaultLabelContainerAnchoredPosition.y, 0.25f).setDelay(0.25f + ((WasFallDownFinishedOnAwake || !CanRevertMenuPos) ? 0f : 0.2f));
			SelectionFrame.Instance.SetFrameIndex(2);
			SelectionWheeler.Instance.SetupScenes();
			SelectionWheeler.Instance.RiseUp();
		} else if (State == SelectionState.GENTELMAN || State == SelectionState.INFO_GENTELMAN || State == SelectionState.GENTELMAN_2 || State == SelectionState.INFO_GENTELMAN_2)
		{
			if (State == SelectionState.INFO_GENTELMAN)
			{
				State = SelectionState.GENTELMAN;
				SelectionWheeler.Instance.OnHideInfo(0f);
			} else if (State == SelectionState.INFO_GENTELMAN_2)
			{
				State = SelectionState.GENTELMAN_2;
				SelectionWheeler.Instance.OnHideInfo(0f);
			}

			// Player two's step falls back to player one when player one's stored choice can no
			// longer be shown.
			if (State == SelectionState.GENTELMAN_2 && !CheckCanShowGentelmanInGameWheeler(GameSettings.Instance.GetGentelmanOneId()))
			{
				State = SelectionState.GENTELMAN;
			}

			if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
			{
				MyMenuLayout.SetSubLabel("Selection/GENTELMAN_SELECTION_YOU");
			} else
			{
				// Local play labels and frames the current player (frame 0 or 1); online always
				// uses the "you" label and frame 0.
				MyMenuLayout.SetSubLabel(State == SelectionState.GENTELMAN ? "Selection/GENTELMAN_SELECTION_1" : "Selection/GENTELMAN_SELECTION_2");
			}

			if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
			{
				SelectionFrame.Instance.SetFrameIndex(0);
			} else
			{
				SelectionFrame.Instance.SetFrameIndex(State == SelectionState.GENTELMAN ? 0 : 1);
			}

			// Skipped while the source buttons are switching, so the source the user just picked
			// is not overwritten.
			if (!SelectionWheeler.Instance.SourceChanging)
			{
				UpdateOnlyMods();
			}

			SelectionWheeler.Instance.SetupGentelman();

			LeanTween.moveY(MyMenuLayout.LabelContainerRectTransform, MyMenuLayout.DefaultLabelContainerAnchoredPosition.y, 0.25f).setDelay(0.25f + ((WasFallDownFinishedOnAwake || !CanRevertMenuPos) ? 0f : 0.2f));

			// An empty mods-only wheel is not raised. The elements are enabled and the select
			// button is disabled, so OnRiseUpFinished does not run on this pass.
			if (SelectionWheeler.Instance.OnlyMods && (SelectionWheeler.Instance.CharacterMods.Count <= 0))
			{
				SelectionWheeler.Instance.EnableAllElements(true);
				ButtonRight.interactable = false;
			} else
			{
				SelectionWheeler.Instance.RiseUp();
			}
		} else if (State == SelectionState.BACKTOMENU)
		{
			// Back to the menu: the workshop mode returns to the workshop menu and every other
			// mode to the main menu. Neither starts with a fade-in.
			SelectionWheeler.Instance.GetSelected().RemoveAnimator();
			GameSettings.Instance.StartWithFadeIn = false;
			if (GameSettings.Instance.GameType == GameSettings.EGameType.WORKSHOP)
			{
				GameSettings.Instance.LoadScene("workshop_main_menu");
			} else
			{
				GameSettings.Instance.LoadScene("menu");
			}
		} else if (State == SelectionState.STARTGAME)
		{
			SelectionWheeler.Instance.GetSelected().RemoveAnimator();

			// Story and online play save and leave straight away, loading "singlemodeinfo" or
			// "multijoining". Other modes fade out, and OnFadedOut then loads the fight scene.
			if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
			{
				GameSettings.Instance.StartWithFadeIn = false;

				GameState.Instance.ResetNewUnlocks();
				GameState.Instance.Save();

				GameSettings.Instance.LoadScene("singlemodeinfo");
			} else if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
			{
				GameSettings.Instance.StartWithFadeIn = false;

				GameState.Instance.ResetNewUnlocks();
				GameState.Instance.Save();

				GameSettings.Instance.LoadScene("multijoining", false);
			} else
			{
				if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.INSTANT)
				{
					// Instant single player gets a random opponent, passing player one's ID.
					GameSettings.Instance.SetGentelmanTwoId(GameState.Instance.GetRandomUnlockedGentelman(GameSettings.Instance.GetGentelmanOneId(true)));
				}

				CameraController.FadeOut();
			}
		}
	}

	/// <summary>
	/// While choosing, the portrait previews the highlighted element, showing the lock icon if it
	/// is locked. From player two's step onward, the stored choices are redrawn.
	/// </summary>
	public void OnRiseUp()
	{
		if (State == SelectionState.GENTELMAN || State == SelectionState.GENTELMAN_2)
		{
			SetPortrait(SelectionWheeler.Instance.GetSelected(), SelectionWheeler.Instance.GetSelected().IsLocked());
		}

		if (State == SelectionState.GENTELMAN_2 || State == SelectionState.INFO_GENTELMAN_2 || State == SelectionState.SCENE || State == SelectionState.INFO_SCENE)
		{
			UpdatePortraits();
		}
	}

	private void ShowBottomButtons()
	{
		LeanTween.moveY(SelectionBottomButtonLeft, 0f, 0.25f).setDelay(0.01f);
		LeanTween.moveY(SelectionBottomButtonRight, 0f, 0.25f).setDelay(0.01f);
	}

	public void OnRiseUpFinished()
	{
		// The info states are not handled here, so the bottom buttons are not shown for them.
		switch (State)
		{
			case SelectionState.SELECTIONSTARTED:
				// This is the one place where the initial state becomes GENTELMAN, on the first
				// completed rise.
				State = SelectionState.GENTELMAN;
				ShowBottomButtons();
				break;

			case SelectionState.GENTELMAN:
			case SelectionState.GENTELMAN_2:
				SetPortrait(SelectionWheeler.Instance.GetSelected(), SelectionWheeler.Instance.GetSelected().IsLocked());
				ShowBottomButtons();
				break;

			case SelectionState.SCENE:
				ShowBottomButtons();
				break;
		}
	}

	/// <summary>
	/// Online play previews only the left slot and only during GENTELMAN. Other modes preview the
	/// slot of the player who is choosing.
	/// </summary>
	public void SetPortrait(SelectionElement element, bool locked)
	{
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			if (State != SelectionState.GENTELMAN) return;

			SetPortraitAndName(LeftPortraitImage, LeftPortraitName, element, locked);
		} else
		{
			if (State == SelectionState.GENTELMAN)
			{
				SetPortraitAndName(LeftPortraitImage, LeftPortraitName, element, locked);
			} else if (State == SelectionState.GENTELMAN_2)
			{
				SetPortraitAndName(RightPortraitImage, RightPortraitName, element, locked);
			}
		}
	}

	public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string elementID)
	{
		SetPortraitAndName(portraitSlot, nameSlot, SelectionWheeler.Instance.GetElementByID(elementID));
	}

	/// <summary>
	/// Returns without change when there is no element or it has no animator. The name comes from
	/// the description for the element's ID.
	/// </summary>
	public void SetPortraitAndName(Image portraitSlot, Text nameSlot, SelectionElement element, bool locked = false)
	{
		if (element == null || element.GentelmanAnimator == null)
		{
			return;
		}

		SetPortraitAndName(portraitSlot, nameSlot, element.GentelmanAnimator.GetPortrait(), GentelmenListManager.GetGentelmanDesc(element.ID)._Name, locked);
	}

	/// <summary>
	/// Resets scale to 1 and color to white, undoing the mirrored half-transparent placeholder set
	/// by ResetRightPortrait.
	/// </summary>
	public void SetPortraitAndName(Image portraitSlot, Text nameSlot, Sprite newSprite, string newName, bool locked = false)
	{
		portraitSlot.sprite = !locked ? newSprite : LockIcon;
		portraitSlot.transform.localScale = new Vector3(1f, 1f, 1f);
		portraitSlot.SetNativeSize();
		portraitSlot.color = Color.white;
		nameSlot.text = !locked ? newName : "Locked";
	}
	#endregion

	public override void OnFadedIn()
	{
		base.OnFadedIn();
	}

	/// <summary>
	/// Reached after the STARTGAME fade-out. It clears the multiplayer data, resets new unlocks and
	/// saves before any scene load.
	/// </summary>
	public override void OnFadedOut()
	{
		base.OnFadedOut();

		GameSettings.Instance.ResetMultiplayerData();
		GameState.Instance.ResetNewUnlocks();
		GameState.Instance.Save();

		// Online play goes to the joining scene instead of a fight scene.
		if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			GameSettings.Instance.StartWithFadeIn = false;
			GameSettings.Instance.LoadScene("multijoining", false);

			return;
		}

		// The menu music is destroyed, and the scene ID is set again from the highlighted wheel
		// element before its Unity scene is loaded.
		MainMenuMusic.Get().Destroy();
		GameSettings.Instance.SceneId = SelectionWheeler.Instance.GetSelected().ID;
		GameSettings.Instance.LoadScene(SelectionWheeler.Instance.GetSelected().SceneDesc._UnitySceneName);
	}

	/// <summary>
	/// The select button is locked and not interactable whenever the highlighted element is locked,
	/// whatever the enabled argument says.
	/// </summary>
	public void EnableBottomButtons(bool enabled)
	{
		ButtonLeft.interactable = enabled;
		ButtonRight.SetLocked(SelectionWheeler.Instance.GetSelected().IsLocked());
		ButtonRight.interactable = SelectionWheeler.Instance.GetSelected().IsLocked() ? false : enabled;
	}

	public bool IsInfo()
	{
		return (SelectInInfo || State == SelectionState.INFO_GENTELMAN || State == SelectionState.INFO_GENTELMAN_2 || State == SelectionState.INFO_SCENE);
	}
}
