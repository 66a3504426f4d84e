/*
 * A slot in the selection wheel that shows either a character (animated sprite, lock state, mod
 * badges, story progress and new-unlock markers) or a scene portrait. SelectionWheeler drives it:
 * Moved picks which entry this slot shows from the wheel offset and calls SetupGentelman or
 * SetupScene, while SetIndex and SetIndexAndMove place the slot using the wheeler's Widths,
 * Positions and Colors at MiddleIndex + Index. Index 0 is the centre slot: only there does the
 * animator resume, the info button appear and a click act. The Locked flag set during setup is
 * read afterwards by the refresh, tint, tween and click code.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SelectionElement : MonoBehaviour, IAudioClipListener
{
	public RectTransform CanvasRectTransform;
	public SelectionButton SelectionButton;
	public Image GentelmanImage;
	public Image LockImage;

	public Vector2 DefaultGentelmanAnchoredPosition;

	public GameObject InfoButtonContainer;
	public Button InfoButton;
	public Image InfoButtonImage;
	public Image InfoLogo;
	public Text Label;

	public RectTransform UnlockedFrame;
	public GameObject NewUnlockBar;
	public GameObject GentelmanUnlockBar;
	public GameObject ComebackUnlockBar;

	public Image Frame;
	public Sprite GreenFrameSprite;
	public Sprite BlueFrameSprite;

	public Image ParrotImage;
	public Text ParrotsCountText;

	public GameObject CustomModStateContainer;
	public Image SteamModIconImage;
	public Image ModStateIconImage;
	public Image ModLockedIconImage;
	public Image CustomModIconImage;

	public GameObject StageCheckBoard;
	public Image TournamentFinishedIcon;
	public List<Image> StageCheckIcons = new List<Image>();

	public int Index;

	public string ID;
	public string Name;

	public Google2u.GentelmenListRow GentelmanDesc;
	public Google2u.SceneListRow SceneDesc;

	private float CurrentCanvasWidth;
	private float WidthToSet;

	private bool JustSelected;
	private bool JumpAndShift;
	private bool Shaking;

	private bool Locked;

	public bool AnimatedUI = true;

	public OSGentelmanAnimator GentelmanAnimator;
	public WorkshopController.WorkshopMod ModData;

	public bool AsGentelman;

	private void Awake()
	{
		// The button is looked up in the children and given a back-reference to this element; both
		// it and InfoButton route clicks to OnClick.
		SelectionButton = GetComponentInChildren<SelectionButton>();
        SelectionButton.Parent = this;
		SelectionButton.onClick.AddListener(() => { OnClick(); });
		
		InfoButton.onClick.AddListener(() => { OnClick(); });

		CanvasRectTransform = GetComponent<RectTransform>();

		JumpAndShift = false;

		// Captured once so that SetupAnimator can put the image back at this position each time a
		// character is shown again.
		DefaultGentelmanAnchoredPosition = GentelmanImage.rectTransform.anchoredPosition;

		// The optional indicators start hidden; SetupGentelman turns them on only when they apply.
		if (ParrotImage)
		{
			ParrotImage.gameObject.SetActive(false);
		}

		if (ParrotsCountText)
		{
			ParrotsCountText.gameObject.SetActive(false);
		}

		if (ComebackUnlockBar)
		{
			ComebackUnlockBar.SetActive(false);
		}

		if (CustomModStateContainer)
		{
			CustomModStateContainer.gameObject.SetActive(false);
		}

		if (StageCheckBoard)
		{
			StageCheckBoard.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// On the first call the animator component is fetched and bound to GentelmanImage; later calls
	/// reuse it through ResetupAnimator. The image settings are then reset, because SetupScene
	/// turns preserveAspect off and resizes the image for portraits.
	/// </summary>
	public void SetupAnimator(string scheme, GentelmanSpritesheet spritesheet)
	{
		if (GentelmanAnimator == null)
		{
			GentelmanAnimator = GetComponent<OSGentelmanAnimator>();

			GentelmanAnimator.Initialize(scheme, spritesheet, GentelmanImage);
		}
		else
		{
			GentelmanAnimator.ResetupAnimator(scheme, spritesheet);
		}

		GentelmanImage.preserveAspect = true;
		GentelmanImage.rectTransform.anchoredPosition = DefaultGentelmanAnchoredPosition;
		GentelmanImage.SetNativeSize();

		AsGentelman = true;
	}

	public void SetupGentelman(string gentelmanID, string gentelmanName, string scheme, GentelmanSpritesheet spritesheet, Google2u.GentelmenListRow gentelmanDesc, bool resetup = false)
	{
		ID = gentelmanID;

		// A workshop mod can point at another character through _ModedCharacterNameID. characterID
		// is used for unlock checks and saved progress, while ID and the hidden-mod check keep the
		// original gentelmanID.
		string characterID = gentelmanID;

		if (!GentelmenListManager.IsBuiltInGentelman(gentelmanID))
		{
			WorkshopController.WorkshopMod mod = WorkshopController.Instance.GetOwnedMod(gentelmanID);

			if (mod != null &&
			    mod._CharacterData != null &&
			    mod._CharacterData._ModedCharacterNameID.Length > 0)
			{
				characterID = mod._CharacterData._ModedCharacterNameID;
			}
		}

		if (CustomModStateContainer)
		{
			// The mod badge area is shown only while ModData is set, which Moved does before
			// calling here when the wheel lists mods.
			CustomModStateContainer.gameObject.SetActive(ModData != null);
		}

		if (CustomModStateContainer && ModData != null)
		{
			if (ModData._InternalData.Source == WorkshopController.EModSource.CUSTOM)
			{
				CustomModIconImage.gameObject.SetActive(true);
			}
			else
			{
				CustomModIconImage.gameObject.SetActive(false);
			}

			// A Steam badge appears for Steam mods or any mod with a published file ID. It uses
			// the broken sprite if the mod has unsaved or unsubmitted changes, is not ACTIVE, or
			// its ID equals ulong.MaxValue.
			if (ModData._InternalData.Source == WorkshopController.EModSource.STEAM || ModData._PublishedFileID > 0)
			{
				SteamModIconImage.gameObject.SetActive(true);

				if (ModData._IsDirty ||
				    ModData._IsSubmitDirty ||
				    ModData._InternalData.State != WorkshopController.EModState.ACTIVE ||
				    ModData._PublishedFileID >= ulong.MaxValue)
				{
					SteamModIconImage.sprite = GameSettings.Instance.SteamModBrokenIconSprite;
				}
				else
				{
					SteamModIconImage.sprite = GameSettings.Instance.SteamModIconSprite;
				}
			}
			else
			{
				SteamModIconImage.gameObject.SetActive(false);
			}

			// Only a non-ACTIVE mod keeps the state icon visible, showing the damaged sprite; the
			// hidden and visible branches assign a sprite and then hide the icon.
			ModStateIconImage.gameObject.SetActive(true);

			if (ModData._InternalData.State != WorkshopController.EModState.ACTIVE)
			{
				ModStateIconImage.sprite = GameSettings.Instance.ModDamagedIconSprite;
			}
			else if (GameState.Instance.Data.HiddenMods.Contains(gentelmanID))
			{
				ModStateIconImage.sprite = GameSettings.Instance.ModInvisibleIconSprite;

				ModStateIconImage.gameObject.SetActive(false);
			}
			else
			{
				ModStateIconImage.sprite = GameSettings.Instance.ModVisibleIconSprite;

				ModStateIconImage.gameObject.SetActive(false);
			}
		}

		if (Label)
		{
			// The label stays hidden for characters, but its text is still kept up to date.
			Label.gameObject.SetActive(false);
		}

		Name = gentelmanName;

		if (Label)
		{
			Label.text = Name;
		}

		// The resetup path, used by Moved, needs an existing animator and logs an error otherwise.
		// It uses the scheme from gentelmanDesc and skips the image reset done by SetupAnimator.
		if (resetup)
		{
			if (!GentelmanAnimator)
			{
				Debug.LogError("No GentelmanAnimator");
			}
			else
			{
				GentelmanAnimator.ResetupAnimator(gentelmanDesc._AnimationScheme, spritesheet);
			}
		}
		else
		{
			SetupAnimator(scheme, spritesheet);
		}

		GentelmanDesc = gentelmanDesc;

		AsGentelman = true;

		// A character is locked only when its row is flagged locked or hidden and characterID has
		// not been unlocked.
		Locked = (gentelmanDesc._Locked || gentelmanDesc._Hidden) && !GameState.Instance.IsGentelmanUnlocked(characterID);

		if (ModLockedIconImage)
		{
			// The mod lock icon shows the value computed above, before mods are forced unlocked
			// below. A locked mod therefore shows this icon but stays selectable and is not drawn
			// as a silhouette.
			ModLockedIconImage.gameObject.SetActive(Locked);
		}

		if (Locked && ModData != null)
		{
			Locked = false;
		}

		if (LockImage)
		{
			LockImage.gameObject.SetActive(Locked);
		}

		if (Locked)
		{
			// A locked character is drawn as a black silhouette, labelled with the localized
			// LOCKED text, and its info button is disabled.
			GentelmanImage.color = Color.black;

			if (Label)
			{
				Label.text = I2.Loc.ScriptLocalization.Get("Selection/LOCKED");
			}

			InfoButton.interactable = false;
		}
		else if (SelectionWheeler.Instance)
		{
			// For an unlocked character, the save entry for characterID is fetched or created, and
			// the image takes the slot's tint from the wheeler.
			GameState.Instance.Data.GetOrGreateGentelman(characterID);

			GentelmanImage.color = SelectionWheeler.Instance.Colors[SelectionWheeler.Instance.MiddleIndex + Index];

			InfoButton.interactable = true;
		}

		// In story single-player, totalParrots counts every finished-condition entry across the
		// campaign stages, and stages counts the stages that have at least one. For example,
		// stages with 2, 0 and 3 entries give totalParrots 5, shown as "5x", and stages 2.
		int totalParrots = 0;
		int stages = 0;

		if (!Locked &&
			GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER &&
		    GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY &&
		    GameState.Instance.Data.Gentelmans.ContainsKey(characterID))
		{
			foreach (GameState.GameData.StageData stage in GameState.Instance.Data.Gentelmans[characterID].CampaignStageData)
			{
				if (stage.FinishedConditions.List.Count > 0)
				{
					stages++;
				}

				foreach (int i in stage.FinishedConditions.List)
				{
					totalParrots++;
				}
			}
		}

		if (totalParrots > 0)
		{
			if (ParrotImage)
			{
				ParrotImage.gameObject.SetActive(true);
			}

			if (ParrotsCountText)
			{
				ParrotsCountText.gameObject.SetActive(true);

				ParrotsCountText.text = totalParrots + "x";
			}
		}
		else
		{
			if (ParrotImage)
			{
				ParrotImage.gameObject.SetActive(false);
			}

			if (ParrotsCountText)
			{
				ParrotsCountText.gameObject.SetActive(false);
			}
		}

		if (StageCheckBoard)
		{
			if ((GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER &&
			    GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY) &&
				stages > 0 &&
			    !Locked &&
				NewSelectionController.Instance)
			{
				StageCheckBoard.gameObject.SetActive(true);

				// One check icon is shown per counted stage, in list order. For example, stages 2
				// with four icons shows the first two and hides the rest; stages beyond the number
				// of icons get no icon.
				int currentStages = stages;

				foreach (Image stageImage in StageCheckIcons)
				{
					stageImage.gameObject.SetActive(currentStages > 0);

					currentStages--;
				}
			}
			else
			{
				StageCheckBoard.gameObject.SetActive(false);
			}
		}

		// When a NewUnlockBar exists, characters place it at (0, 0) and scenes at (0, 50). For
		// characters it is shown for a new unlock or when any scene in FreshUnlockedComebacks
		// still has a non-empty list.
		bool isNewUnlock = GameState.Instance.IsNewUnlock(characterID);

		if (NewUnlockBar)
		{
			(NewUnlockBar.transform as RectTransform).anchoredPosition = new Vector2(0f, 0f);

			bool isComeBack = false;

			if (!Locked &&
			    GameState.Instance.Data.Gentelmans.ContainsKey(characterID) &&
			    GameState.Instance.Data.Gentelmans[characterID].FreshUnlockedComebacks.Count > 0)
			{
				foreach (string sceneID in GameState.Instance.Data.Gentelmans[characterID].FreshUnlockedComebacks.Keys)
				{
					if (GameState.Instance.Data.Gentelmans[characterID].FreshUnlockedComebacks[sceneID].List.Count > 0)
					{
						isComeBack = true;

						break;
					}
				}
			}

			if (isNewUnlock || isComeBack)
			{
				if (UnlockedFrame)
				{
					UnlockedFrame.gameObject.SetActive(true);
				}

				NewUnlockBar.SetActive(true);
			}
			else
			{
				if (UnlockedFrame)
				{
					UnlockedFrame.gameObject.SetActive(false);
				}

				NewUnlockBar.SetActive(false);
			}
		}
		else
		{
			// Without NewUnlockBar, GentelmanUnlockBar and the frame reflect only a new unlock;
			// comebacks are not considered.
			if (GentelmanUnlockBar)
			{
				GentelmanUnlockBar.SetActive(isNewUnlock);
			}

			if (UnlockedFrame)
			{
				UnlockedFrame.gameObject.SetActive(isNewUnlock);
			}
		}

		if (InfoButtonContainer)
		{
			// The info button container is visible only in the centre slot.
			InfoButtonContainer.SetActive(Index == 0);
		}
	}

	/// <summary>
	/// Switches the slot to a scene. It clears ModData, hides the character-only indicators, and
	/// pauses any animator so it stops driving the image before the portrait sprite is assigned.
	/// </summary>
	public void SetupScene(string sceneID, Google2u.SceneListRow sceneDesc, Sprite scenePortait)
	{
		ID = sceneID;

		ModData = null;


		if (CustomModStateContainer)
		{
			CustomModStateContainer.gameObject.SetActive(ModData != null);
		}

		if (Label)
		{
			Label.gameObject.SetActive(true);
		}

		if (StageCheckBoard)
		{
			StageCheckBoard.gameObject.SetActive(false);
		}

		Name = sceneDesc._Name;

		if (Label)
		{
			Label.text = Name;
		}

		SceneDesc = sceneDesc;

		AsGentelman = false;

		if (ParrotImage)
		{
			ParrotImage.gameObject.SetActive(false);
		}

		if (ParrotsCountText)
		{
			ParrotsCountText.gameObject.SetActive(false);
		}

		if (GentelmanAnimator != null)
		{
			GentelmanAnimator.Pause();
		}

		GentelmanImage.sprite = scenePortait;
		GentelmanImage.SetNativeSize();

		// The scene's own lock is overridden to unlocked in story single-player and whenever a
		// MultiModeInfoController instance exists.
		Locked = sceneDesc._Locked && !GameState.Instance.IsSceneUnlocked(ID);

		if (ModLockedIconImage)
		{
			ModLockedIconImage.gameObject.SetActive(false);
		}

		if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER &&
			GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
		{
			Locked = false;
		}

		if (MultiModeInfoController.Instance)
		{
		    Locked = false;
		}

		if (LockImage)
		{
			LockImage.gameObject.SetActive(Locked);
		}

		// A locked scene is shown as a black silhouette with the LOCKED text, and it can still
		// show the info container in the centre slot.
		if (Locked)
		{
			if (Label)
			{
				Label.text = I2.Loc.ScriptLocalization.Get("Selection/LOCKED");
			}

			GentelmanImage.color = Color.black;

			InfoButton.interactable = false;

			if (InfoButtonContainer)
			{
				InfoButtonContainer.SetActive(Index == 0);
			}
		}
		else if (SelectionWheeler.Instance)
		{
			// An unlocked scene is tinted with the slot color and never shows the info container.
			// Without a wheeler it is drawn plain white.
			GentelmanImage.color = SelectionWheeler.Instance.Colors[SelectionWheeler.Instance.MiddleIndex + Index];

			if (InfoButtonContainer)
			{
				InfoButtonContainer.SetActive(false);
			}

		    GentelmanImage.color = SelectionWheeler.Instance.Colors[SelectionWheeler.Instance.MiddleIndex + Index];
		}
		else
		{
			GentelmanImage.color = Color.white;
		}

		bool isNewUnlock = GameState.Instance.IsNewUnlock(ID);

		if (NewUnlockBar)
		{
			(NewUnlockBar.transform as RectTransform).anchoredPosition = new Vector2(0f, 50f);

			if (isNewUnlock)
			{
				if (UnlockedFrame)
				{
					UnlockedFrame.gameObject.SetActive(true);
				}
				NewUnlockBar.SetActive(isNewUnlock);
			}
			else
			{
				if (UnlockedFrame)
				{
					UnlockedFrame.gameObject.SetActive(false);
				}
				NewUnlockBar.SetActive(false);
			}
		}
		else
		{
			if (GentelmanUnlockBar)
			{
				GentelmanUnlockBar.SetActive(isNewUnlock);
			}

			if (UnlockedFrame)
			{
				UnlockedFrame.gameObject.SetActive(isNewUnlock);
			}
		}

		if (SelectionWheeler.Instance)
		{
			// Portraits are stretched to their native size with aspect preservation off;
			// SetupAnimator turns it back on when a character is shown.
			GentelmanImage.preserveAspect = false;
			GentelmanImage.SetNativeSize();
		}

		if (CustomModStateContainer)
		{
			CustomModStateContainer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only the centre slot animates; every other character slot is paused.
	/// </summary>
	public void RefreshAnimator()
	{
		if (AsGentelman && GentelmanAnimator)
		{
			if (Index == 0)
			{
				GentelmanAnimator.Resume();
			}
			else
			{
				GentelmanAnimator.Pause();
			}
		}
	}

	public void RefreshElement(bool moving = false)
	{
		RefreshAnimator();

		// The name is restored only when unlocked, so a locked entry keeps its LOCKED text.
		if (!Locked)
		{
			if (Label)
			{
				Label.text = Name;
			}
		}

		if (InfoButtonContainer)
		{
			// The info container appears only in the centre slot, while not moving, and for
			// characters or locked scenes.
			InfoButtonContainer.SetActive(Index == 0 && !moving && (AsGentelman || Locked));
		}
	}

	/// <summary>
	/// Reloads the slot's content after the wheel shifts. startIndex plus the wheel offset, wrapped
	/// by the list count, picks the entry. For example, with a count of 5 and Offset +
	/// GentelmanOrSceneOffset = 7, remOffset is 2; startIndex -3 then gives (5 - 3 + 2) % 5 = 4.
	/// Adding the count keeps the index non-negative as long as startIndex + remOffset is at least
	/// -count.
	/// </summary>
	public void Moved(int startIndex)
	{
		if (AsGentelman)
		{
		    int gentlemanCount = SelectionWheeler.Instance.BasicVisibleGentelman.Count;

		    // In mods-only mode, the character list comes from CharacterMods and ModData is set
		    // from it; otherwise ModData is cleared so SetupGentelman shows no mod badges.
		    if (SelectionWheeler.Instance && SelectionWheeler.Instance.OnlyMods)
		    {
		        gentlemanCount = SelectionWheeler.Instance.CharacterMods.Count;
		    }

		    // If the character list is empty, the slot keeps its previous content.
		    if (gentlemanCount > 0)
		    {
		        int remOffset = (SelectionWheeler.Instance.Offset + SelectionWheeler.Instance.GentelmanOrSceneOffset) % gentlemanCount;

		        string gentelmanID = string.Empty;

		        if (SelectionWheeler.Instance && SelectionWheeler.Instance.OnlyMods)
		        {
		            ModData = SelectionWheeler.Instance.CharacterMods[(SelectionWheeler.Instance.CharacterMods.Count + startIndex + remOffset) % SelectionWheeler.Instance.CharacterMods.Count];

		            gentelmanID = ModData._InternalData.ID;
		        }
		        else
		        {
		            gentelmanID = SelectionWheeler.Instance.BasicVisibleGentelman[(SelectionWheeler.Instance.BasicVisibleGentelman.Count + startIndex + remOffset) % SelectionWheeler.Instance.BasicVisibleGentelman.Count];

		            ModData = null;
		        }

		        Google2u.GentelmenListRow gentelmanDesc = GentelmenListManager.GetGentelmanDesc(gentelmanID);

		        if (gentelmanDesc == null)
		        {
		            Debug.LogError("No gentelmanDesc! " + gentelmanID);
		        }
		        else
		        {
		            // The spritesheet is built from the row's offsets, and resetup is true so the
		            // existing animator is reused rather than fetched again.
		            GentelmanSpritesheet spriteSheet = new GentelmanSpritesheet(gentelmanDesc._Spritesheet, gentelmanDesc._SpritesheetOffsetX, gentelmanDesc._SpritesheetOffsetY);

		            SetupGentelman(gentelmanID, gentelmanDesc._Name, gentelmanDesc._AnimationScheme, spriteSheet, gentelmanDesc, true);
		        }
		    }
		}
		else
		{
			int remOffset = (SelectionWheeler.Instance.Offset + SelectionWheeler.Instance.GentelmanOrSceneOffset) % GameState.Instance.VisibleScenes.Count;

			string sceneID = GameState.Instance.VisibleScenes[(GameState.Instance.VisibleScenes.Count + startIndex + remOffset) % GameState.Instance.VisibleScenes.Count];

			Google2u.SceneListRow sceneDesc = Google2u.SceneList.Instance.GetRow(sceneID);

			// Scenes are taken from GameState.VisibleScenes, and their portraits come from
			// GameSettings by the row's portrait index.
			SetupScene(sceneID, sceneDesc, GameSettings.Instance.GetScenePortrait(sceneDesc._PortraitIndex));
		}
	}

	public void RemoveAnimator()
	{
		// Only characters have an animator to remove.
		if (AsGentelman)
		{
			GentelmanAnimator.RemoveAnimator();
		}
	}

	/// <summary>
	/// Places the slot at once, with no tween. Width, x position and tint are read at MiddleIndex +
	/// Index; for example, MiddleIndex 2 and Index -1 read entry 1. Locked slots keep their black
	/// silhouette instead of taking the tint.
	/// </summary>
	public void SetIndex(int index)
	{
		Index = index;

		CanvasRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, SelectionWheeler.Instance.Widths[SelectionWheeler.Instance.MiddleIndex + Index]);

		Vector3 pos = gameObject.transform.localPosition;
		pos.x = SelectionWheeler.Instance.Positions[SelectionWheeler.Instance.MiddleIndex + Index];
		gameObject.transform.localPosition = pos;

		if (!Locked)
		{
			GentelmanImage.color = SelectionWheeler.Instance.Colors[SelectionWheeler.Instance.MiddleIndex + Index];
		}

		RefreshElement();
	}

	public void SetIndexAndMove(int index)
	{
		Index = index;

		// Passing moving = true hides the info container until OnMovementComplete refreshes the
		// slot again.
		RefreshElement(true);

		CurrentCanvasWidth = CanvasRectTransform.sizeDelta.x;
		// The index is clamped so slots pushed past either end reuse the edge entry. For example,
		// five widths, MiddleIndex 2 and Index 4 give 6, which is clamped to 4.
		int widthIndex = Mathf.Clamp(SelectionWheeler.Instance.MiddleIndex + Index, 0, SelectionWheeler.Instance.Widths.Length - 1);
		WidthToSet = SelectionWheeler.Instance.Widths[widthIndex];

		CanvasRectTransform.localRotation = Quaternion.identity;
		// Tweens still running on this object are cancelled, so a new move does not compete with
		// an unfinished one.
		LeanTween.cancel(gameObject);

		// With AnimatedUI off, the width and position are not changed here, and OnMovementComplete
		// is not reached from this method.
		if (AnimatedUI)
		{
			LeanTween.value(gameObject, new System.Action<float>(OnUpdate), 0f, 1f, 0.25f);

			LeanTween.moveLocalX(gameObject, SelectionWheeler.Instance.Positions[widthIndex], 0.25f).setOnComplete(OnMovementComplete);
		}

		if (!Locked && SelectionWheeler.Instance)
		{
			LeanTween.color(GentelmanImage.rectTransform, SelectionWheeler.Instance.Colors[widthIndex],  0.25f);
		}
	}

	/// <summary>
	/// Blends the width linearly from the width captured at the start of the move toward the
	/// target. For example, 200 to 300 at factor 0.5 gives 250.
	/// </summary>
	private void OnUpdate(float factor)
	{
		CanvasRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, CurrentCanvasWidth + (WidthToSet - CurrentCanvasWidth) * factor);
	}

	private void OnMovementComplete()
	{
		// The wheeler is told which slot finished moving. The flags are cleared so a later click
		// in the centre can open the info, and the refresh shows the info button again.
		SelectionWheeler.Instance.OnMovementComplete(Index, JumpAndShift);
		JumpAndShift = false;
		JustSelected = false;

		RefreshElement();
	}

	public void OnSelect()
	{
		// Selecting a side slot sets JustSelected, so the same click does not open the info once
		// the slot has moved to the centre.
		if (Index != 0)
		{
			JustSelected = true;

			SelectionWheeler.Instance.OnSelect(Index);
		}
	}

	public void OnClick()
	{
		if (!AsGentelman)
		{
			return;
		}

		// Clicks count only for a character in the centre slot that was not just selected. An
		// unlocked character opens the info view and, when digital navigation is active, shows a
		// splash on the frame's info button. A locked character plays the HAHA clip unless Shaking
		// is set.
		if (!JustSelected &&
			Index == 0)
		{
			if (!Locked)
			{
				NewSelectionController.Instance.OnInfo();

				if (SelectionFrame.Instance &&
					SelectionFrame.Instance.InfoButton &&
				    OSInputController.Instance.IsDigitalNavigationActive)
				{
					MenuLayout.SpawnGhostSplash(SelectionFrame.Instance.InfoButton.gameObject, SelectionFrame.Instance.InfoButton.transform, SelectionFrame.Instance.InfoButton.spriteState.highlightedSprite, 10f);
				}
			}
			else if (!Shaking)
			{
				Shake();

				VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "HAHA"));
			}
		}
	}

	public void OnInfo(bool show)
	{
		if (!AsGentelman)
		{
			return;
		}

		// Showing the info plays the select animation and the INTRODUCTION clip; hiding it calls
		// Shake and returns the animator to idle.
		if (show)
		{
			GentelmanAnimator.OnSelectAndApprove();

			VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "INTRODUCTION"));
		}
		else
		{
			Shake();

			GentelmanAnimator.OnIdle();
		}
	}

	public void OnApprove()
	{
		if (AsGentelman)
		{
			GentelmanAnimator.OnSelectAndApprove();

			// This element is passed to PlayStereo as the clip's listener; when
			// OnAudioClipFinished runs, it makes the wheeler fall down.
			VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "NAME"), this);
		}
		else
		{
			// Scenes play their Selection sound, keyed by the scene ID.
			SoundManager.Instance.PlaySceneSound(ID, "Selection");
		}
	}

	public void OnFallDown()
	{
		if (AsGentelman)
		{
			// Plays the FALL clip together with a critical loose-hit animation.
			VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(GentelmanDesc._VO_ID, "FALL"));

			GentelmanAnimator.OnLooseHit(OSGentelmanAnimator.SentenceForce.CRITICAL);
		}
	}

	private void OnLooseHitFinished()
	{
	}

	private void PlayPainClip()
	{
	}

	public void Enable(bool enabled)
	{
		// The property is written only when the value changes. Any exception from the setter is
		// swallowed, and logged only when ShowOtherLogs is on.
		if (SelectionButton.interactable != enabled)
		{
		    try
		    {
		        SelectionButton.interactable = enabled;
		    }
		    catch (System.Exception e)
		    {
		        if (GameSettings.Instance.ShowOtherLogs)
		        {
		            Debug.LogWarning(e);
		        }
		    }
		}
	}

	public void OnAudioClipFinished()
	{
		SelectionWheeler.Instance.FallDown();
	}

	public bool IsLocked()
	{
		return Locked;
	}

	public void Shake()
	{
	}

	public void DisableButton()
	{
		SelectionButton.interactable = false;
	}
}
