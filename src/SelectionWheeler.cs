/*
 * Drives a horizontal selection wheel in which seven reusable SelectionElement views cycle through
 * a longer list of built-in gentlemen, workshop character mods or scenes. Awake builds the
 * elements, their nine slot x positions and the IndexToElement map, which links relative positions
 * (0 is the centre, negatives are to the left) to array slots. SetupGentelman or SetupScenes then
 * fills the elements. OnSelect moves every element, and each element reports back through
 * OnMovementComplete, which wraps any element that ran past an edge to the opposite end. FallDown,
 * RiseUp, OnShowInfo and OnHideInfo animate the wheel with LeanTween, and shared flags plus
 * EnableAllElements block input while those tweens run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectionWheeler : MonoBehaviour {
	// Members         
	public static SelectionWheeler Instance;
	/// <summary>
	/// Slot 0 switches the wheel to built-in characters and slot 1 to mods only. Awake adds
	/// listeners to both entries, so both must be assigned.
	/// </summary>
	public SideButton[] GentelmanSourceButtons = new SideButton[2];
	/// <summary>
	/// Set by the source buttons while the wheel swaps its list. While it is set, FallDown keeps
	/// the source buttons visible and the centre element skips its own fall sound and OnFallDown.
	/// OnFallDownFinished and OnRiseUpFinished clear it.
	/// </summary>
	public bool SourceChanging = false;
	public Text InfoTextLabel;

	public RectTransform FrameRectTransform;
	/// <summary>
	/// Awake overwrites this with the frame's local position, and RiseUp tweens the frame back to
	/// its y.
	/// </summary>
	public Vector2 DefaultFramePosition;
	public SelectionElement SelectionElementPrefab;
	public RectTransform ElementsContainerRectTransform;
	public RectTransform FadeCoverLeftRectTransform;
	public RectTransform FadeCoverRightRectTransform;

	public AnimationCurve RiseUpCurve;
	public AnimationCurve ShakeCurve;
	public AnimationCurve InfoSlideInCurve;
	public AnimationCurve ElementSlideInCurve;
	public Image Portrait;
	public Sprite InfoIcon;
	public Sprite LockIcon;

	public ConfirmBox SteamModOnlineConfirmBox;
	public ConfirmBox CustomModOnlineConfirmBox;
	public ConfirmBox LockedModPromptConfirmBox;

	/// <summary>
	/// The seven pooled views. Awake replaces this array, and several loops plus the counter check
	/// in OnMovementComplete assume exactly seven.
	/// </summary>
	public SelectionElement[] Elements = new SelectionElement[7];
	[HideInInspector]
	public float[] Positions = new float[9];
	[HideInInspector]
	public float[] Widths = new float[9];
	[HideInInspector]
	public Color[] Colors = new Color[9];

	/// <summary>
	/// True from FallDown until OnFallDownFinished. IsDuringMovement reports it.
	/// </summary>
	[HideInInspector] 
	public bool IsFallingDown = false;

	/// <summary>
	/// Maps each relative position to an index into Elements. At rest the keys are -3..3. During a
	/// move one key can briefly be -4 or 4, until OnMovementComplete wraps that element.
	/// </summary>
	private Dictionary<int, int> IndexToElement = new Dictionary<int, int>();

	/// <summary>
	/// Set to -1 by both setup methods. OnSelectionApproved stores the centre element's array index
	/// here, and IsSelectionApproved tests against -1.
	/// </summary>
	private int ApprovedIndex = -1;

	/// <summary>
	/// Index into Positions that holds the centre, so Positions[r + MiddleIndex] is the x of
	/// relative position r.
	/// </summary>
	public int MiddleIndex;
	/// <summary>
	/// Running sum of the steps taken in OnSelect. The setup methods reduce it modulo 7 and use it
	/// to pick which array element receives the first list item.
	/// </summary>
	public int Offset = 0;
	/// <summary>
	/// Shift applied to the list so the last chosen item lands on the element now at the centre;
	/// the worked example is in SetupGentelman.
	/// </summary>
	public int GentelmanOrSceneOffset = 0;

	/// <summary>
	/// Filled only when OnlyMods is true. Otherwise SetupGentelman leaves it empty.
	/// </summary>
	public List<WorkshopController.WorkshopMod> CharacterMods = new List<WorkshopController.WorkshopMod>();

	/// <summary>
	/// Rebuilt on each SetupGentelman call from the visible ids that pass the built-in check.
	/// </summary>
	public List<string> BasicVisibleGentelman = new List<string>();

	/// <summary>
	/// Passed to Moved when an element wraps to the right end. Setup sets it to 6 % count, for
	/// example 6 with ten items or 2 with four.
	/// </summary>
	public int RightIndexOnList = 0;
	public int LeftIndexOnList = 0;

	// Flags for blocking selection element buttons
	private bool InfoSliding;
	/// <summary>
	/// Set by OnSelect and cleared by the first OnMovementComplete callback, not the seventh.
	/// </summary>
	private bool DuringMovement;
	/// <summary>
	/// True from RiseUp until OnRiseUpFinished.
	/// </summary>
	private bool IsDuringRiseUp;

	/// <summary>
	/// When true the wheel lists CharacterMods. When false it lists BasicVisibleGentelman.
	/// </summary>
	public bool OnlyMods = false;

	private RectTransform MyRectTransform;
	private Vector2 PreviousRectSize;
	/// <summary>
	/// Found in Awake through a scene object named "EventSystem". It moves keyboard or controller
	/// focus to the centre element's button.
	/// </summary>
	private EventSystem EventSystem;

	/// <summary>
	/// Set when OnSelect is asked to jump two or more places. The queued extra step runs once all
	/// seven elements have finished moving.
	/// </summary>
	private bool ShiftForward;
	private bool ShiftBackward;
	/// <summary>
	/// Counts OnMovementComplete calls since the last OnSelect. Reaching 7 means every element has
	/// arrived.
	/// </summary>
	private int movementCompleteCounter;


	// Code
	private void Awake() {

		// Set self
		Instance = this;

		// Set members
		this.MyRectTransform = this.transform as RectTransform;
		// LateUpdate compares against this to detect a resize.
		this.PreviousRectSize = this.MyRectTransform.rect.size;

		// Set elements array
		this.Elements = new SelectionElement[7];

		// Create selection elements 
		for (int index = 0; index < 7; index++) {
			this.Elements[index] = Instantiate(this.SelectionElementPrefab);
			// With worldPositionStays set to false, the prefab keeps its local layout under the
			// container.
			this.Elements[index].transform.SetParent(this.ElementsContainerRectTransform, false);
			this.Elements[index].transform.localPosition = Vector3.zero;
			this.Elements[index].transform.localScale = Vector3.one;
		}

		// Set default values
		this.DefaultFramePosition = this.FrameRectTransform.localPosition;
		// Every slot is a whole multiple of the prefab width, so neighbouring elements touch edge
		// to edge.
		float elementWidth = (this.SelectionElementPrefab.transform as RectTransform).sizeDelta.x;
		this.Positions = new float[9];
		this.Positions[0] = -elementWidth * 4.0f;
		this.Positions[1] = -elementWidth * 3.0f;
		this.Positions[2] = -elementWidth * 2.0f;
		this.Positions[3] = -elementWidth;
		this.Positions[4] = 0;
		this.Positions[5] = -this.Positions[3];
		this.Positions[6] = -this.Positions[2];
		this.Positions[7] = -this.Positions[1];
		this.Positions[8] = -this.Positions[0];
		this.Widths = new float[9];
		this.Widths[0] = elementWidth;
		this.Widths[1] = elementWidth;
		this.Widths[2] = elementWidth;
		this.Widths[3] = elementWidth;
		this.Widths[4] = elementWidth;
		this.Widths[5] = this.Widths[3];
		this.Widths[6] = this.Widths[2];
		this.Widths[7] = this.Widths[1];
		this.Widths[8] = this.Widths[0];
		this.Colors = new Color[9];
		this.Colors[0] = Color.white; 
		this.Colors[1] = Color.white;
		this.Colors[2] = Color.white;
		this.Colors[3] = Color.white;
		this.Colors[4] = Color.white;
		this.Colors[5] = this.Colors[3];
		this.Colors[6] = this.Colors[2];
		this.Colors[7] = this.Colors[1];
		this.Colors[8] = this.Colors[0];

		// Set Index to Element dictionary 
		IndexToElement = new Dictionary<int, int>();
		// Initial layout, in which array slot i sits at relative position i - 3, so Elements[3]
		// starts at the centre.
		IndexToElement[-3] = 0;
		IndexToElement[-2] = 1;
		IndexToElement[-1] = 2;
		IndexToElement[0] = 3;
		IndexToElement[1] = 4;
		IndexToElement[2] = 5;
		IndexToElement[3] = 6;
		this.MiddleIndex = 4;

		// Reposition elements on start
		Elements[0].SetIndex(-3);
		Elements[1].SetIndex(-2);
		Elements[2].SetIndex(-1);
		Elements[3].SetIndex(0);
		Elements[4].SetIndex(1);
		Elements[5].SetIndex(2);
		Elements[6].SetIndex(3);

		this.EventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		// The frame is 4 units wider than the centre element so it surrounds it.
		this.FrameRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.Widths[this.MiddleIndex] + 4);

		// Acts only when leaving mod mode. If the mod list is empty nothing is showing to drop, so
		// the wheel is rebuilt and raised at once. Otherwise it falls with zero delay. The button
		// highlight is updated on every click.
		GentelmanSourceButtons[0].onClick.AddListener(delegate {
			if (this.OnlyMods == true) {
				this.EnableAllElements(false);
				this.SourceChanging = true;
				if (this.OnlyMods == true && this.CharacterMods.Count <= 0) {
					OnlyMods = false;
					SetupGentelman();
					RiseUp();

				} else {
					this.OnlyMods = false;
					FallDown(0);
				}
			}
			GentelmanSourceButtons[0].SetIsSelected(true);
			GentelmanSourceButtons[1].SetIsSelected(false);
		});
		GentelmanSourceButtons[1].onClick.AddListener(delegate {
			if (this.OnlyMods == false) {
				this.EnableAllElements(false);
				this.SourceChanging = true;
				if (this.OnlyMods == true && this.CharacterMods.Count <= 0) {
					OnlyMods = true;
					SetupGentelman();
					RiseUp();

				} else {
					// Leaving built-in mode always drops the wheel with no delay. Elements stay
					// disabled until a later rise re-enables them.
					this.OnlyMods = true;
					FallDown(0);
				}
			}

			GentelmanSourceButtons[0].SetIsSelected(false);
			GentelmanSourceButtons[1].SetIsSelected(true);
		});

		// Clears the flag that blocks the info slide.
		this.InfoSliding = false;
	}

	/// <summary>
	/// Skips elements that have no animator, and null slots.
	/// </summary>
	public void RemoveElementsAnimators() {
		for (int index = 0; index < 7; index++) {
			if (this.Elements[index] != null && this.Elements[index].GentelmanAnimator != null) {
				this.Elements[index].RemoveAnimator();
			}
		}
	}

	/// <summary>
	/// Rebuilds the lists for the current source, then gives each of the seven elements one list
	/// entry, wrapping around the list. If the list is empty, it shows the info label and leaves
	/// the elements' contents as they were.
	/// </summary>
	public void SetupGentelman() {
		Debug.Log("SetupGentelman");
		this.ApprovedIndex = -1;
		this.BasicVisibleGentelman.Clear();
		foreach (string id in GameState.Instance.VisibleGentelman) {
			if (GentelmenListManager.IsBuiltInGentelman(id)) {
				this.BasicVisibleGentelman.Add(id);
			}
		}

		int gentelmanCount = this.BasicVisibleGentelman.Count;
		this.CharacterMods.Clear();
		// GetOffsetForSelectionByLastChose reads CharacterMods, so it has to be filled before the
		// offset line below.
		if (this.OnlyMods) {
			foreach (WorkshopController.WorkshopMod mod in WorkshopController.Instance.AllOwnedCharacterMods) {
				if (WorkshopController.Instance.CanShowGentelmanModInGameWheeler(mod) == true) {
					this.CharacterMods.Add(mod);
				}
			}
			gentelmanCount = this.CharacterMods.Count;
		}

		// After Offset is reduced, the effective start is (k - 3) where k is the last choice's
		// list index. Example: k = 5 and count = 10 gives a start of 2. Element (index + Offset) %
		// 7 then gets item 2 + index, so the element currently at the centre (index 3) receives
		// item 5.
		this.GentelmanOrSceneOffset = (this.GetOffsetForSelectionByLastChose() - 3) - this.Offset % this.Elements.Length;
		if (gentelmanCount > 0) {
			this.Offset = this.Offset % this.Elements.Length;
			int gentIndex = (this.Offset + this.GentelmanOrSceneOffset) % gentelmanCount;
			for (int index = 0; index < this.Elements.Length; index++) {
				// gentIndex lies between -count and count, so adding count keeps the operand
				// positive. Example: count = 2 and start -1 gives (2 - 1 + 0) % 2 = 1 for the
				// first element.
				int visibleGentIndex = (gentelmanCount + (gentIndex + index)) % gentelmanCount;
				string gentID = string.Empty;
				int targetElement = (this.Elements.Length + (index) + this.Offset) % this.Elements.Length;
				SelectionElement element = this.Elements[targetElement];

				if (this.OnlyMods) {
					element.ModData = this.CharacterMods[visibleGentIndex];
					gentID = element.ModData._InternalData.ID;
				}
				else {
					gentID = this.BasicVisibleGentelman[visibleGentIndex];
					element.ModData = null;
				}

				// If no description is found, the element is skipped and keeps whatever it showed
				// before.
				Google2u.GentelmenListRow gentlemanDesc = GentelmenListManager.GetGentelmanDesc(gentID, false);
				if (gentlemanDesc == null) {
					Debug.LogError("SetupGentelman " + gentID + "Fail!");
					continue ;
				}
				GentelmanSpritesheet spriteSheet = new GentelmanSpritesheet(gentlemanDesc._Spritesheet, gentlemanDesc._SpritesheetOffsetX, gentlemanDesc._SpritesheetOffsetY);
				element.SetupGentelman(gentID, gentlemanDesc._Name, gentlemanDesc._AnimationScheme, spriteSheet, gentlemanDesc, false);
			}
			// Records the list indices sent to Moved when an element wraps to either end.
			LeftIndexOnList = 0;
			RightIndexOnList = (this.Elements.Length - 1) % gentelmanCount;
			Elements[IndexToElement[0]].RefreshElement(false);
		}
		else {
			// With nothing to show, the elements are flagged as gentlemen, so a later fall plays
			// the character sound.
			ShowInfoTextLabel();
			for (int index = 0; index < this.Elements.Length; index++) {
				Elements[index].AsGentelman = true;
			}
		}
	}

	/// <summary>
	/// Uses the same element-to-item mapping as SetupGentelman, over the visible scenes, with no
	/// empty-list branch.
	/// </summary>
	public void SetupScenes() {
		Debug.Log("SetupScenes");
		this.ApprovedIndex = -1;

		int sceneCount = GameState.Instance.VisibleScenes.Count;
		this.GentelmanOrSceneOffset = (this.GetOffsetForSelectionByLastChose() - 3) - this.Offset % this.Elements.Length;
		this.Offset = this.Offset % this.Elements.Length;
		int sceneIndex = (this.Offset + this.GentelmanOrSceneOffset) % sceneCount;
		for (int index = 0; index < this.Elements.Length; index++) {
			string scenesID = GameState.Instance.VisibleScenes[(sceneCount + (sceneIndex + index)) % sceneCount];
			Google2u.SceneListRow sceneDesc = Google2u.SceneList.Instance.GetRow(scenesID);

			Elements[(this.Elements.Length + (index) + this.Offset) % this.Elements.Length].SetupScene(scenesID, sceneDesc, GameSettings.Instance.GetScenePortrait(sceneDesc._PortraitIndex));
		}
		LeftIndexOnList = 0;
		RightIndexOnList = (this.Elements.Length - 1) % sceneCount;
	}

	private void Start() {
		this.GentelmanSourceButtons[0].SetIsSelected(!OnlyMods);
		this.GentelmanSourceButtons[1].SetIsSelected(OnlyMods);
		// Moving the info panel and the frame to the last sibling draws them above the elements.
		NewSelectionController.Instance.Info.transform.SetAsLastSibling();
		this.FrameRectTransform.SetAsLastSibling();

		if (NewSelectionController.Instance.State == NewSelectionController.SelectionState.SCENE) {
			this.SetupScenes();
		} else {
			this.SetupGentelman();
		}

		// Elements[3] is the centre at startup. The elements stay disabled until OnRiseUpFinished
		// enables them.
		this.EventSystem.SetSelectedGameObject(this.Elements[3].SelectionButton.gameObject);
		this.EnableAllElements(false);
		// Source buttons appear only when the workshop is available and the wheel is choosing a
		// character.
		if (WorkshopController.InstanceAndEnabled == false) {
			this.HideSourceButtons(true);
		} else if (NewSelectionController.Instance.State == NewSelectionController.SelectionState.SCENE) {
			this.HideSourceButtons(true);
		} else {
			this.ShowSourceButtons();
		}
	}

	private void LateUpdate() {
		// Resize screen logic
		if (this.MyRectTransform.rect.size != this.PreviousRectSize) {
			this.PreviousRectSize = MyRectTransform.rect.size;
			// Only the info layout depends on screen width, so other states ignore a resize.
			if (NewSelectionController.Instance.State == NewSelectionController.SelectionState.INFO_GENTELMAN || NewSelectionController.Instance.State == NewSelectionController.SelectionState.INFO_GENTELMAN_2) {
				this.OnScreenResize();
			}
		}
	}

	/// <summary>
	/// Returns the list position of the last chosen item for the current state: the first or second
	/// gentleman, or the scene. It returns 0 when nothing was chosen or the id is absent from the
	/// list being shown. States other than the three named keep the first gentleman's id.
	/// </summary>
	private int GetOffsetForSelectionByLastChose() {
		// handle wheel option start with empty position
		string gentelmanLastChoose = GameSettings.Instance.GetGentelmanOneId(false);

		if (NewSelectionController.Instance.State == NewSelectionController.SelectionState.GENTELMAN) {
			gentelmanLastChoose = GameSettings.Instance.GetGentelmanOneId(false);
		} else if (NewSelectionController.Instance.State == NewSelectionController.SelectionState.GENTELMAN_2) {
			gentelmanLastChoose = GameSettings.Instance.GetGentelmanTwoId(false);
		} else if (NewSelectionController.Instance.State == NewSelectionController.SelectionState.SCENE) {
			gentelmanLastChoose = GameSettings.Instance.SceneId;
		}

		int gentIndex = 0;
		// If we allready choose gentelman position will be his, else 
		// position is 0
		if (gentelmanLastChoose.Length > 0) {
			if (NewSelectionController.Instance.State != NewSelectionController.SelectionState.SCENE) {
				if (this.OnlyMods) {
					// Searches the list this wheel will display, matching the list that
					// SetupGentelman indexes.
					foreach (WorkshopController.WorkshopMod mod in this.CharacterMods) {
						if (mod._InternalData.ID == gentelmanLastChoose) {
							return gentIndex;
						}
						gentIndex++;
					}

				} else {
					foreach (string id in this.BasicVisibleGentelman) {
						if (id == gentelmanLastChoose) {
							return gentIndex;
						}
						gentIndex++;
					}
				}
			} else {
				foreach (string sceneID in GameState.Instance.VisibleScenes) {
					if (sceneID == gentelmanLastChoose) {
						return gentIndex;
					}
					gentIndex++;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// index is the relative position that was clicked. The wheel moves by that many places, with a
	/// jump of two or more split into two single steps.
	/// </summary>
	public void OnSelect(int index) {
		// Play sound
		SoundManager.Instance.PlayMenuSound("SlideInMed");

		// Disable buttons 
		this.EnableAllElements(false,true);
		this.DuringMovement = true;

		// Example: index 3 moves one step now and queues one more, so the clicked element ends at
		// relative 1 rather than the centre.
		if (index >= 2) {
			this.ShiftBackward = true;
			index = 1;
		} else if (index <= -2) {
			this.ShiftForward = true;
			index = -1;
		}

		// Looks up the element that will become the centre before the map is cleared.
		SelectionElement selection = this.Elements[IndexToElement[index]];
		NewSelectionController.Instance.SetPortrait(selection, selection.IsLocked());

		this.IndexToElement.Clear();
		this.movementCompleteCounter = 0;
		this.Offset += index;
		// Set indices and targets
		for (int i = 0; i < 7; i++) {
			// Every element's relative index drops by index. With index 1, the element at 1 moves
			// to 0 and the element at -3 moves to -4, which OnMovementComplete then wraps to 3.
			Elements[i].SetIndexAndMove(Elements[i].Index - index);
			IndexToElement[Elements[i].Index] = i;
		}

		// Set frame target
		SelectionFrame.Instance.OnSelect(index);
	}

	/// <summary>
	/// Called once per element after its move, with the element's new relative index. An element at
	/// ±4 has left the visible range and is placed at the opposite end, ∓3, with the list index it
	/// should load.
	/// </summary>
	public void OnMovementComplete(int index, bool jumpAndShift) {
		this.DuringMovement = false;
		if (index == 4) {
			int i = IndexToElement[index];
			IndexToElement.Remove(index);
			IndexToElement[-3] = i;
			this.Elements[i].SetIndex(-3);
			this.Elements[i].Moved(LeftIndexOnList);
		}
		if (index == -4) {
			int i = IndexToElement[index];
			IndexToElement.Remove(index);
			IndexToElement[3] = i;
			this.Elements[i].SetIndex(3);
			this.Elements[i].Moved(RightIndexOnList);
		}
		++this.movementCompleteCounter;
		if (GameSettings.Instance.ShowOtherLogs)
			Debug.LogWarning("OnMovementComplete " + this.movementCompleteCounter);
		// All seven have arrived, so input is re-enabled and any queued second step runs now.
		// OnSelect(±1) does not set these flags again.
		if (this.movementCompleteCounter == 7) {
			this.EnableAllElements(true);
			if (this.ShiftForward) {
				this.OnSelect(-1);
				this.ShiftForward = false;
			}
			if (this.ShiftBackward) {
				this.OnSelect(1);
				this.ShiftBackward = false;
			}
		}
	}

	public void OnSelectionApproved() {
		// Stores an array index, not a relative position.
		this.ApprovedIndex = IndexToElement[0];
		Elements[IndexToElement[0]].OnApprove();
		SelectionFrame.Instance.OnApprove();

		if (NewSelectionController.Instance.SelectInInfo == false) {
			float time = 0.25f;
			// Pushes the side elements far enough to leave the view. Example: a width of 1000 and
			// an element width of 200 give a distance of 405. Loop slots 1..3 are relative
			// positions -3..-1, and slots 5..7 are 1..3.
			float distance = ((this.MyRectTransform.rect.width - Elements[IndexToElement[0]].CanvasRectTransform.sizeDelta.x) / 2) + 5;
			for (int index = 1; index < 4; index++) {
				LeanTween.moveX(Elements[IndexToElement[index - MiddleIndex]].CanvasRectTransform, Positions[index] - distance, time);
			}
			for (int index = 5; index < 8; index++) {
				LeanTween.moveX(Elements[IndexToElement[index - MiddleIndex]].CanvasRectTransform, Positions[index] + distance, time);
			}
		}
		this.HideSourceButtons();
	}

	public bool IsSelectionApproved() {
		return !(this.ApprovedIndex == -1);
	}

	public SelectionElement GetSelected() {
		// Valid only while key 0 exists, which holds whenever no move is in progress.
		return Elements[IndexToElement[0]];
	}


	/// <summary>
	/// Slides each source button in from x -100 to 0 after 0.1 s. It does nothing without the
	/// workshop.
	/// </summary>
	private void ShowSourceButtons() {
		if (GameSettings.Instance.ShowOtherLogs)
			Debug.Log("ShowSourceButtons");
		if (WorkshopController.InstanceAndEnabled == false) {
			return;
		}

		foreach (Button button in this.GentelmanSourceButtons) {
			if (button) {
				LeanTween.cancel(button.gameObject);
				if (button.gameObject.GetActive() == true) {
					Vector2 pos = (button.transform as RectTransform).anchoredPosition;
					// A button that is already active and sitting at x 0 is left as it is, so a
					// repeated call does not restart its slide.
					if (pos.x == 0)
						continue;
				}
				button.gameObject.SetActive(true);
				(button.transform as RectTransform).anchoredPosition = new Vector2(-100, (button.transform as RectTransform).anchoredPosition.y);
				LeanTween.moveX(button.transform as RectTransform, 0, 0.4f).setDelay(0.1f);
			}
		}
	}

	/// <summary>
	/// When onStart is true, a button is deactivated at once, although its slide tween to x -200 is
	/// still started. Without the workshop, buttons are deactivated with no tween.
	/// </summary>
	private void HideSourceButtons(bool onStart = false) {
		if (GameSettings.Instance.ShowOtherLogs)
			Debug.Log("HideSourceButtons");
		foreach (Button button in this.GentelmanSourceButtons) {
			if (button) {
				LeanTween.cancel(button.gameObject);
				if (button.gameObject.GetActive() == true) {
					if (WorkshopController.InstanceAndEnabled == true) {
						LeanTween.moveX(button.transform as RectTransform, -200, 0.4f).setOnComplete(delegate {
							button.gameObject.SetActive(false);
						});
						if (onStart == true) {
							button.gameObject.SetActive(false);
						}
					} else {
						button.gameObject.SetActive(false);
					}
				}
			}
		}
	}


	private void ShowInfoTextLabel() {
		LeanTween.cancel(InfoTextLabel.gameObject);
		this.InfoTextLabel.gameObject.SetActive(true);
		// Starts one screen height below its anchor and slides up to 0.
		this.InfoTextLabel.rectTransform.anchoredPosition = new Vector2(this.InfoTextLabel.rectTransform.anchoredPosition.x, -Screen.height);
		LeanTween.moveY(this.InfoTextLabel.rectTransform, 0, 0.4f).setDelay(0.1f);
	}

	private void HideInfoTextLabel() {
		LeanTween.cancel(InfoTextLabel.gameObject);
		LeanTween.moveY(this.InfoTextLabel.rectTransform, -Screen.height, 0.4f).setOnComplete( delegate {
			this.InfoTextLabel.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Drops the six side elements to y -300. The centre element is handled separately by
	/// SelectedGentelmanFallDown.
	/// </summary>
	private void HideElements(float riseDownTime, float riseDownDelay) {
		this.EnableAllElements(false);
		if (!IsSelectionApproved())
			LeanTween.delayedCall(riseDownDelay, delegate () {
				SoundManager.Instance.PlayMenuSound("FallDownBig");
			});
		LeanTween.moveY(Elements[IndexToElement[-3]].CanvasRectTransform, -300.0f, riseDownTime).setDelay(riseDownDelay);
		LeanTween.moveY(Elements[IndexToElement[3]].CanvasRectTransform, -300.0f, riseDownTime).setDelay(riseDownDelay);
		LeanTween.moveY(Elements[IndexToElement[-2]].CanvasRectTransform, -300.0f, riseDownTime).setDelay(riseDownDelay);
		LeanTween.moveY(Elements[IndexToElement[2]].CanvasRectTransform, -300.0f, riseDownTime).setDelay(riseDownDelay);
		LeanTween.moveY(Elements[IndexToElement[-1]].CanvasRectTransform, -300.0f, riseDownTime).setDelay(riseDownDelay);
		LeanTween.moveY(Elements[IndexToElement[1]].CanvasRectTransform, -300.0f, riseDownTime).setDelay(riseDownDelay);
	}

	/// <summary>
	/// Resets every element to its slot x at y -300 before raising it. This undoes any sideways
	/// spread left by approval or the info layout.
	/// </summary>
	private void ShowElements(float riseUpTime, float riseUpDelay) {
		LeanTween.delayedCall(riseUpDelay, delegate () {
			SoundManager.Instance.PlayMenuSound("SlideInBig");
		});
		for (int index = 1; index < 8; index++) {
			this.Elements[IndexToElement[index - this.MiddleIndex]].CanvasRectTransform.anchoredPosition = new Vector2(this.Positions[index], -300);
		}

		LeanTween.moveY(Elements[IndexToElement[-3]].CanvasRectTransform, 0.0f, riseUpTime).setDelay(riseUpDelay).setEase(this.RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[-2]].CanvasRectTransform, 0.0f, riseUpTime).setDelay(riseUpDelay).setEase(this.RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[-1]].CanvasRectTransform, 0.0f, riseUpTime).setDelay(riseUpDelay).setEase(this.RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[0]].CanvasRectTransform, 0.0f, riseUpTime).setDelay(riseUpDelay).setEase(this.RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[1]].CanvasRectTransform, 0.0f, riseUpTime).setDelay(riseUpDelay).setEase(this.RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[2]].CanvasRectTransform, 0.0f, riseUpTime).setDelay(riseUpDelay).setEase(this.RiseUpCurve);
		LeanTween.moveY(Elements[IndexToElement[3]].CanvasRectTransform, 0.0f, riseUpTime).setDelay(riseUpDelay).setEase(this.RiseUpCurve);
	}

	/// <summary>
	/// A negative delay means the default 0.3 s. A zero delay drops the centre element immediately
	/// instead of through delayedCall. Example: FallDown() starts the side elements and the centre
	/// element together at 0.3 s.
	/// </summary>
	public void FallDown(float fallDownDelay = -1, Action actionOnFinish = null) {
		if (GameSettings.Instance.ShowOtherLogs)
			Debug.Log("FallDown");
		this.IsFallingDown = true;
		if (!this.SourceChanging)
			this.HideSourceButtons();
		this.HideInfoTextLabel();

		// Set timings
		float defaultDelay = 0.3f;
		float riseDownTime = 0.25f;
		this.HideElements(riseDownTime, fallDownDelay >= 0 ? fallDownDelay : defaultDelay);

		if (fallDownDelay == 0) {
			this.SelectedGentelmanFallDown(riseDownTime, actionOnFinish);
		} else {
			LeanTween.delayedCall(fallDownDelay >= 0 ? fallDownDelay : defaultDelay, delegate () {
				this.SelectedGentelmanFallDown(riseDownTime, actionOnFinish);
			});
		}
	}


	/// <summary>
	/// Elements rise at 0.35 s and the frame at 0.4 s, each taking 0.4 s. OnRiseUpFinished runs at
	/// 0.75 s, and every start time is shifted 0.2 s later when CanRevertMenuPos is set.
	/// </summary>
	public void RiseUp() {
		this.IsDuringRiseUp = true;

		if (NewSelectionController.Instance.State == NewSelectionController.SelectionState.SCENE) {
			this.HideSourceButtons();
		} else if( NewSelectionController.Instance.State == NewSelectionController.SelectionState.GENTELMAN 
					|| NewSelectionController.Instance.State == NewSelectionController.SelectionState.GENTELMAN_2
					|| NewSelectionController.Instance.State == NewSelectionController.SelectionState.INFO_GENTELMAN 
					|| NewSelectionController.Instance.State == NewSelectionController.SelectionState.INFO_GENTELMAN_2) {
			this.ShowSourceButtons();
		}

		if (this.InfoTextLabel.gameObject.GetActive() == true) {
			// The label stays up in mod mode with no mods, where it explains why the wheel is
			// empty.
			if (!this.OnlyMods || this.CharacterMods.Count > 0) {
				this.HideInfoTextLabel();
			}
		}

		NewSelectionController.Instance.OnRiseUp();

		// Set timings
		float riseUpTime = 0.4f;
		float tempDelay = 0.0f;
		// This is temp fix for restart game case. Need to change way we nevigate between states.
		if (NewSelectionController.Instance.CanRevertMenuPos == true) {
			tempDelay = 0.2f;
		}
		this.ShowElements(riseUpTime, 0.35f + tempDelay);
		LeanTween.delayedCall(0.75f + tempDelay, OnRiseUpFinished);

		LeanTween.moveY(this.FrameRectTransform, this.DefaultFramePosition.y, riseUpTime).setDelay(0.4f + tempDelay).setEase(this.RiseUpCurve).setOnComplete(delegate () {
			SelectionFrame.Instance.UpdateInfoButton();
			SelectionFrame.Instance.ShowHands();
		});
	}

       


	/// <summary>
	/// Drops the centre element, any open info panel and the frame. actionOnFinish and
	/// OnFallDownFinished run when the element's tween completes.
	/// </summary>
	public void SelectedGentelmanFallDown(float duration = 0.25f, Action actionOnFinish = null) {
		if (GameSettings.Instance.ShowOtherLogs)
			Debug.Log("SelectedGentelmanFallDown");

		// Animate indexed element
		if (!this.SourceChanging) {
			if (Elements[IndexToElement[0]].AsGentelman)
				SoundManager.Instance.PlayMenuSound("FallDownCharacter");
			else
				SoundManager.Instance.PlayMenuSound("FallDownScene");
            Elements[IndexToElement[0]].OnFallDown();
		}
        // When a multiplayer game is starting, the element tween is skipped and the callbacks run
        // at once. If the element or its object is missing, neither callback runs.
        if (NewSelectionController.Instance.State != NewSelectionController.SelectionState.STARTGAME || GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER) {
            if (Elements[IndexToElement[0]]) {
                GameObject elementGameObject = Elements[IndexToElement[0]].gameObject;
                if (elementGameObject) {
                    LeanTween.moveLocalY(elementGameObject, -300, duration).setOnComplete(delegate () {
                        if (actionOnFinish != null)
                            actionOnFinish();
                        OnFallDownFinished();
                    });
                }
            }
        } else {
            if (actionOnFinish != null)
                actionOnFinish();
            OnFallDownFinished();
        }

        if (NewSelectionController.Instance.IsInfo()) {
			// The info panel drops with the element and is set up again after its tween.
			LeanTween.moveY(NewSelectionController.Instance.Info.RectTransform, -300, duration).setOnComplete(NewSelectionController.Instance.ResetupInfo);
		}

		SelectionFrame.Instance.HideHands();
        if (NewSelectionController.Instance.State != NewSelectionController.SelectionState.STARTGAME || GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER) {
            SelectionFrame.Instance.HideInfoButton();
            LeanTween.moveY(this.FrameRectTransform, -300, duration).setOnComplete(delegate () {
				SelectionFrame.Instance.OnFallDownFinished();
			});
		} else {
			// In the multiplayer start case the frame is hidden at once rather than animated.
			this.FrameRectTransform.gameObject.SetActive(false);
			SelectionFrame.Instance.OnFallDownFinished();
		}
	}

	private void OnFallDownFinished() {
		if (GameSettings.Instance.ShowOtherLogs)
			Debug.Log("OnFallDownFinished");
		this.IsFallingDown = false;
		NewSelectionController.Instance.OnFallDownFinished();

		// Focus returns to the centre element's button.
		this.EventSystem.SetSelectedGameObject(this.Elements[IndexToElement[0]].SelectionButton.gameObject);
		this.SourceChanging = false;
	}

	private void OnRiseUpFinished() {
		this.IsDuringRiseUp = false;
		this.SourceChanging = false;
		NewSelectionController.Instance.OnRiseUpFinished();
		// Re-enables input blocked since Start or a source change.
		this.EnableAllElements(true);
	}

	/// <summary>
	/// Opens the info layout. The centre element moves to the left edge, the side elements and fade
	/// covers move outward, the frame widens to nearly full width, and after 0.25 s the info panel
	/// slides in beside the centre element.
	/// </summary>
	public void OnShowInfo() {
		this.HideSourceButtons();
		this.InfoSliding = true;
		this.EnableAllElements(false);
		SoundManager.Instance.PlayMenuSound("SlideInBig");

		float time = 0.25f;
		// Example: a width of 1000 and an element width of 200 give 395, so the centre element
		// ends at x -395 and the info panel is 795 wide.
		float distance = (this.MyRectTransform.rect.width - Elements[IndexToElement[0]].CanvasRectTransform.sizeDelta.x) / 2 - 5;

		for (int index = 1; index < 4; index++) {
			LeanTween.moveX(Elements[IndexToElement[index - MiddleIndex]].CanvasRectTransform, Positions[index] - distance, time);
		}
		for (int index = 5; index < 8; index++) {
			LeanTween.moveX(Elements[IndexToElement[index - MiddleIndex]].CanvasRectTransform, Positions[index] + distance + 10, time);
		}
		LeanTween.moveX(FadeCoverLeftRectTransform, -distance, time);
		LeanTween.moveX(FadeCoverRightRectTransform, distance, time);
		SelectionFrame.Instance.HideHands();
		NewSelectionController.Instance.Info.RectTransform.sizeDelta = new Vector2(MyRectTransform.rect.width - Elements[IndexToElement[0]].CanvasRectTransform.sizeDelta.x - 5, NewSelectionController.Instance.Info.RectTransform.sizeDelta.y);
		LeanTween.value(this.FrameRectTransform.gameObject, delegate (float factor) {
			this.FrameRectTransform.sizeDelta = new Vector2(Mathf.Lerp(SelectionFrame.Instance.DefaultFrameSize.x, this.MyRectTransform.rect.width - 6, factor), this.FrameRectTransform.sizeDelta.y);
		}, 0.0f, 1.0f, time);

		LeanTween.moveX(Elements[IndexToElement[0]].CanvasRectTransform, -distance, time);
		LeanTween.delayedCall(time, delegate () {
			this.InfoSlideIn();
		});
	}

	private void InfoSlideIn() {
		// Leaves a 5-unit gap to the right of the centre element's width.
		LeanTween.moveX(NewSelectionController.Instance.Info.RectTransform,
			Elements[IndexToElement[0]].CanvasRectTransform.sizeDelta.x + 5, 0.5f).setEase(this.InfoSlideInCurve).setOnComplete(OnInfoSlideInFinished);
	}

	/// <summary>
	/// Applies the end positions of OnShowInfo instantly, using the new width.
	/// </summary>
	private void OnScreenResize() {
		if (GameSettings.Instance.ShowOtherLogs)
			Debug.Log("OnScreenResize");
		float distance = (this.MyRectTransform.rect.width - Elements[IndexToElement[0]].CanvasRectTransform.sizeDelta.x) / 2 - 5;

		for (int index = 1; index < 4; index++) {
			Elements[IndexToElement[index - MiddleIndex]].CanvasRectTransform.anchoredPosition = new Vector2(Positions[index] - distance, Elements[IndexToElement[index - MiddleIndex]].CanvasRectTransform.anchoredPosition.y);
		}
		for (int index = 5; index < 8; index++) {
			Elements[IndexToElement[index - MiddleIndex]].CanvasRectTransform.anchoredPosition = new Vector2(Positions[index] + distance + 10, Elements[IndexToElement[index - MiddleIndex]].CanvasRectTransform.anchoredPosition.y);
		}

		FadeCoverLeftRectTransform.anchoredPosition = new Vector2(-distance, FadeCoverLeftRectTransform.anchoredPosition.y);
		FadeCoverRightRectTransform.anchoredPosition = new Vector2(distance, FadeCoverRightRectTransform.anchoredPosition.y);

		NewSelectionController.Instance.Info.RectTransform.sizeDelta = new Vector2(MyRectTransform.rect.width - Elements[IndexToElement[0]].CanvasRectTransform.sizeDelta.x - 5, NewSelectionController.Instance.Info.RectTransform.sizeDelta.y);
		Elements[IndexToElement[0]].CanvasRectTransform.anchoredPosition = new Vector2(-distance, Elements[IndexToElement[0]].CanvasRectTransform.anchoredPosition.y);
		NewSelectionController.Instance.Info.RectTransform.anchoredPosition = new Vector2(Elements[IndexToElement[0]].CanvasRectTransform.sizeDelta.x + 5, NewSelectionController.Instance.Info.RectTransform.anchoredPosition.y);

	}

	/// <summary>
	/// Input is restored before the centre element shakes and switches to its info look.
	/// </summary>
	private void OnInfoSlideInFinished() {
		this.OnInfoSlidingFinished();
		Elements[IndexToElement[0]].Shake();
		Elements[IndexToElement[0]].OnInfo(true);
	}

	private void OnInfoSlidingFinished() {
		this.InfoSliding = false;
		if (NewSelectionController.Instance.IsInfo()) {
			// In info mode
			NewSelectionController.Instance.EnableBottomButtons(this.enabled);
			Elements[IndexToElement[0]].Enable(true);
			this.EventSystem.SetSelectedGameObject(this.Elements[IndexToElement[0]].SelectionButton.gameObject);
		} else {
			this.EnableAllElements(true);
		}
	}

	/// <summary>
	/// Loop slots 1..4 return relative positions -3..0, centre included, while the right side waits
	/// for the info panel to leave in OnInfoSlideOutFinished. The frame shrinks back to the default
	/// width.
	/// </summary>
	public void OnHideInfo(float hideInfoTime = 0.3f) {
		if (NewSelectionController.Instance.State == NewSelectionController.SelectionState.GENTELMAN
					|| NewSelectionController.Instance.State == NewSelectionController.SelectionState.GENTELMAN_2
					|| NewSelectionController.Instance.State == NewSelectionController.SelectionState.INFO_GENTELMAN
					|| NewSelectionController.Instance.State == NewSelectionController.SelectionState.INFO_GENTELMAN_2) {
			this.ShowSourceButtons();
		}
		this.InfoSliding = true;
		this.EnableAllElements(false);
		SoundManager.Instance.PlayMenuSound("SlideInBig");

		// Set other elements' target
		for (int index = 1; index < 5; index++) {
			LeanTween.moveX(Elements[IndexToElement[index - MiddleIndex]].CanvasRectTransform, Positions[index], hideInfoTime).setEase(this.ElementSlideInCurve);
		}

		LeanTween.moveX(FadeCoverLeftRectTransform, 0, hideInfoTime).setEase(this.ElementSlideInCurve);
		LeanTween.moveX(FadeCoverRightRectTransform, 0, hideInfoTime).setEase(this.ElementSlideInCurve);
		SelectionFrame.Instance.ShowHands();
		LeanTween.value(this.FrameRectTransform.gameObject, delegate (float factor) {
			this.FrameRectTransform.sizeDelta = new Vector2(Mathf.Lerp(this.MyRectTransform.rect.width - 6, SelectionFrame.Instance.DefaultFrameSize.x, factor), this.FrameRectTransform.sizeDelta.y);
		}, 0.0f, 1.0f, hideInfoTime).setEase(this.ElementSlideInCurve);

		// And slide out this.Info box
		LeanTween.moveX(NewSelectionController.Instance.Info.RectTransform, 800, 0.5f).setOnComplete(OnInfoSlideOutFinished);
	}

	/// <summary>
	/// Moves relative positions 1..3 back to their slots. Input comes back 0.3 s later, after those
	/// tweens end.
	/// </summary>
	private void OnInfoSlideOutFinished() {
		float time = 0.3f;
		LeanTween.delayedCall(time, delegate () {
			this.OnInfoSlidingFinished();
			Elements[IndexToElement[0]].OnInfo(false);
		});

		LeanTween.moveX(Elements[IndexToElement[+5 - MiddleIndex]].CanvasRectTransform, Positions[5], time).setEase(this.ElementSlideInCurve);
		for (int index = 6; index < 8; index++) {
			LeanTween.moveX(Elements[IndexToElement[index - MiddleIndex]].CanvasRectTransform, Positions[index], time).setEase(this.ElementSlideInCurve);
		}
	}

	/// <summary>
	/// In mod mode with no mods, the hand buttons and elements stay disabled even when enabled is
	/// true. The source buttons and bottom buttons always follow enabled.
	/// </summary>
	public void EnableAllElements(bool enabled, bool includeBottomButtons = true) {
		foreach (Button button in this.GentelmanSourceButtons) {
			if (button) {
				button.interactable = enabled;
			}
		}
		if (includeBottomButtons) {
			NewSelectionController.Instance.EnableBottomButtons(enabled);
		}
		// The hand buttons follow the same rule as the elements.
		SelectionFrame.Instance.EnableHandButtons(enabled && (!this.OnlyMods || this.CharacterMods.Count > 0));
		for (int index = 0; index < 7; index++) {
			Elements[index].Enable(enabled && (!this.OnlyMods || this.CharacterMods.Count > 0));
		}
		if (enabled)
			this.EventSystem.SetSelectedGameObject(this.Elements[IndexToElement[0]].SelectionButton.gameObject);
	}

	public bool IsInfoSliding() {
		return this.InfoSliding;
	}

	public bool IsDuringMovement() {
		// True while any move, fall or rise is running. Info sliding is reported separately by
		// IsInfoSliding.
		return this.DuringMovement || this.IsFallingDown || this.IsDuringRiseUp;
	}

	/// <summary>
	/// Returns the first element whose ID matches, or null.
	/// </summary>
	public SelectionElement GetElementByID(string id) {
		for (int index = 0; index < this.Elements.Length; index++) {
			if (Elements[index].ID == id)
				return Elements[index];
		}
		return null;
	}



}
