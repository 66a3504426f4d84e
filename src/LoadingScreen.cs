/*
 * Runs a loading overlay that persists across scene loads. A singleton canvas, found or spawned on
 * demand, shows a clapboard panel with actor names, scene name and a hint, and slides a parrot,
 * the hint text and a close button in and out. Show and Hide are called directly, after a delay
 * counted down in TimeToShow, or through the DoShow and DoHideInNextFrame flags that Update polls.
 * WasHidden, WasPrepareToShow, IsFadeOut and FadeOutTime track where a show or hide cycle stands.
 * Hiding the clapboard in a game scene also shrinks its hint into an in-game strip that stays for
 * seven seconds unless cancelled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class LoadingScreen : MonoBehaviour
{
	public bool		ShowLoadingScreen = true;
	public bool		ShowLoadingScreenAfterLevel = true;
	/// <summary>
	/// ShowCutMachine splits this time in half: one half fades the background in and the other
	/// fades the panel in. For example, 0.25 gives 0.125 s each.
	/// </summary>
	public float		TimeToFadeIn = 0.25f;
	/// <summary>
	/// Used for the parrot slides, the Update fade-out timer, and the clapboard fade-out and hint
	/// shrink in HideCutMachine.
	/// </summary>
	public float		TimeToFadeOut = 0.25f;

	static LoadingScreen	_Instance;
	/// <summary>
	/// Looks for the canvas object by name and otherwise instantiates the Resources prefab of that
	/// name, moving it last among its siblings so it draws on top. The component is cached once it
	/// is found.
	/// </summary>
	public static LoadingScreen	Instance
	{
		get
		{
			if (_Instance == null)
			{
				GameObject	go = GameObject.Find("LoadingScreenCanvas");
				if (!go)
				{
					go = Instantiate(Resources.Load("LoadingScreenCanvas"), Vector3.zero, Quaternion.identity) as GameObject;
					go.name = "LoadingScreenCanvas";
					go.transform.SetAsLastSibling();
				}
				if (go)
					_Instance = go.GetComponent<LoadingScreen>();
			}

			return	_Instance;
		}
	}

	/// <summary>
	/// Starts true. PrepareToShow clears it, and Update sets it back once a fade-out completes,
	/// which is also when OnFadeOutCallback fires.
	/// </summary>
	private bool			WasHidden = true;
	/// <summary>
	/// Stops PrepareToShow from repeating its setup until Hide clears this flag.
	/// </summary>
	private bool			WasPrepareToShow = false;
	[HideInInspector]
	public bool			CutMachineIsDuringHiding = false;

	public bool			ShowLogs = false;
	public bool			DoShow = false;
	/// <summary>
	/// Countdown in seconds for a delayed Show. A positive value means a show is pending.
	/// </summary>
	float				TimeToShow;
	/// <summary>
	/// Two-frame handoff: Update turns this flag into PerformHide in one frame and calls Hide in
	/// the next frame, but only if the game allows it at that moment.
	/// </summary>
	public bool			DoHideInNextFrame = false;
	bool				PerformHide = false;

	/// <summary>
	/// Set by Hide and reset by PrepareToShow. FadeOutTime keeps growing while IsFadeOut stays set.
	/// </summary>
	bool				IsFadeOut = false;
	float				FadeOutTime = 0.0f;

	public Action			OnFadeOutCallback = null;

	private Color			DefaultBackgroundColor = Color.white;

	public GameObject		Content;
	public Image			Background;
	public Image			ParrotImage;
	/// <summary>
	/// The parrot's on-screen Y, captured in Ini before the parrot is moved below by its own
	/// height.
	/// </summary>
	private float			DefaultParrotY;

	public RectTransform		CutMachine;
	public CanvasGroup		CutMachineCanvasGroup;
	/// <summary>
	/// Base anchors captured in Awake. The UpdateCutMachine*Anchors methods offset them vertically,
	/// so a value of 0 restores the layout.
	/// </summary>
	private Vector2			CutMachineAnchorMin;
	private Vector2			CutMachineAnchorMax;

	public RectTransform		CutMachineBottomPanel;
	private Vector2			CutMachineBottomPanelAnchorMin;
	private Vector2			CutMachineBottomPanelAnchorMax;

	public RectTransform		CutMachineTopPanel;
	private Vector2			CutMachineTopPanelAnchorMin;
	private Vector2			CutMachineTopPanelAnchorMax;

	[HideInInspector]
	public int			InGameHintLeanTweanID = -1;
	public GameObject		HintInGameObject;
	public Image			HintInGameBackgroundImage;
	public Text			HintInGameText;

	public bool			ForceHideHintInGame = false;

	public Text			HintText;
	private float			HintTextDefaultY;

	public Text[]			ClapboardRowsTexts;
	public Text[]			ClapboardColumnsTexts;

	public Button			CloseButton;
	private float			CloseButtonDefaultX;

	/// <summary>
	/// Its active state counts toward IsVisible. While it is active, Update clears any UI selection
	/// except the close button.
	/// </summary>
	public GameObject		CatchRaycastObject;
	
	private Canvas			MyCanvas;

	private bool			WasIni = false;

	/// <summary>
	/// The base anchors must be read here, before any tween moves the panels. MyCanvas must be set
	/// before Ini, because Ini uses it.
	/// </summary>
	void	Awake()
	{
		_Instance = this;
		DontDestroyOnLoad(this.gameObject);
		DontDestroyOnLoad(_Instance);
		MyCanvas = GetComponent<Canvas>();
		CutMachineAnchorMin = CutMachine.anchorMin;
		CutMachineAnchorMax = CutMachine.anchorMax;
		CutMachineBottomPanelAnchorMin = CutMachineBottomPanel.anchorMin;
		CutMachineBottomPanelAnchorMax = CutMachineBottomPanel.anchorMax;
		CutMachineTopPanelAnchorMin = CutMachineTopPanel.anchorMin;
		CutMachineTopPanelAnchorMax = CutMachineTopPanel.anchorMax;
		Ini();
	}

	void	OnDestroy()
	{
		_Instance = null;
	}

	/// <summary>
	/// Copies the scale factor of CanvasController's canvas and sizes the clapboard fonts as 32
	/// divided by Multiplier, or 16 divided by it on screens narrower than 800 px when Multiplier
	/// is at most 1.2. For example, Multiplier 1.6 on a 1920 px screen gives (int)20.
	/// </summary>
	public void	UpdateCanvasScale()
	{
		MyCanvas.scaleFactor = 1.0f;

		MyCanvas.scaleFactor = CanvasController.Instance.MyCanvas.scaleFactor;

		Text[]	texts = CutMachine.GetComponentsInChildren<Text>(true);
		float	fontSize = 32.0f;
		if ((Screen.width < 800) && CameraController.Instance.Multiplier <= 1.20f)
		{
			fontSize = 16.0f;
		}
		foreach (Text t in texts)
		{
			if (t)
			{
				t.fontSize = (int)(fontSize / CameraController.Instance.Multiplier);
			}
		}
	}

	/// <summary>
	/// Update calls this every frame. Only the camera assignment can repeat; the rest runs once.
	/// That one-time part briefly activates Content, records the on-screen positions, and moves the
	/// parrot, hint text (y -150) and close button (x 200) to the hidden positions that Hide tweens
	/// back to.
	/// </summary>
	void	Ini()
	{
		if(MyCanvas.worldCamera == null)
		{
			MyCanvas.worldCamera = Camera.main;
		}

		if (!WasIni)
		{
			bool	active = Content.GetActive();
			if (!active)
			{
				Content.SetActive(true);
			}
			WasIni = true;

			UpdateCanvasScale();

			DefaultParrotY = ParrotImage.transform.GetRectTransform().anchoredPosition.y;
			ParrotImage.transform.GetRectTransform().anchoredPosition = new Vector2(0.0f, -ParrotImage.transform.GetRectTransform().sizeDelta.y);
			if (HintText)
			{
				HintTextDefaultY = HintText.transform.GetRectTransform().anchoredPosition.y;
				HintText.transform.GetRectTransform().anchoredPosition = new Vector2(HintText.transform.GetRectTransform().anchoredPosition.x, -150.0f);
			}
			if (CloseButton)
			{
				CloseButtonDefaultX = CloseButton.transform.GetRectTransform().anchoredPosition.x;
				CloseButton.transform.GetRectTransform().anchoredPosition = new Vector2(200.0f, CloseButton.transform.GetRectTransform().anchoredPosition.y);
				CloseButton.GetComponentInChildren<Text>().text = "THANK YOU!";
			}

			// Content is returned to its earlier state. When Content was inactive, the raycast
			// blocker and the clapboard panel are turned off to match.
			if (!active)
			{
				Content.SetActive(false);
				CatchRaycastObject.SetActive(false);
				if (CutMachine.gameObject.GetActive())
					HideCutMachine();
			}
			else if (!CatchRaycastObject.GetActive())
				CatchRaycastObject.SetActive(true);
		}
	}

	/// <summary>
	/// Slides the close button off to x 200 in 0.3 s, or back to its recorded X in 0.8 s, after the
	/// given delay.
	/// </summary>
	public void	HideButton(float delay)
	{
		if (CloseButton)
			LeanTween.moveX(CloseButton.transform.GetRectTransform(), 200.0f, 0.3f).setDelay(delay);
	}

	public void	ShowButton(float delay)
	{
		if (CloseButton)
			LeanTween.moveX(CloseButton.transform.GetRectTransform(), CloseButtonDefaultX, 0.8f).setDelay(delay);
	}

	/// <summary>
	/// Reads _Instance rather than Instance, so this check never creates the overlay; it returns
	/// false when no overlay exists.
	/// </summary>
	public static bool	IsVisible
	{
		get
		{
			if (_Instance)
				if (_Instance.CatchRaycastObject.GetActive() || _Instance.Content.GetActive())
					return true;

			return false;
		}
	}
	
	/// <summary>
	/// Returns false when Content is already active, which makes Show do nothing. Otherwise the
	/// first call blocks raycasts, puts the main menu in LOADING, raises the parrot and resets the
	/// fade state, and later calls only return true.
	/// </summary>
	private bool		PrepareToShow()
	{
		if (!Content.GetActive())
		{
			if (!WasPrepareToShow)
			{
				if (!CatchRaycastObject.GetActive())
					CatchRaycastObject.SetActive(true);

				if (MainMenuButtonPanel.Get())
					MainMenuButtonPanel.Get().SwitchState(MainMenuButtonPanel.MenuState.LOADING);

				ShowParrot();
			
				WasHidden = false;
				IsFadeOut = false;
				FadeOutTime = 0.0f;

				WasPrepareToShow = true;
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// A positive delay starts the countdown only when none is pending, so repeated calls do not
	/// extend it. The parrot and raycast blocker still appear at once.
	/// </summary>
	public void	Show(float delay)
	{
		if (delay > 0)
		{
			if (TimeToShow <= 0)
			{
				TimeToShow = delay;
				PrepareToShow();
			}
		}
		else
			Show();
	}

	/// <summary>
	/// Also schedules the hint text to slide in after 0.5 s and the close button after 5 s.
	/// </summary>
	public void	Show()
	{
		if (ShowLogs)
			Debug.Log("Show()");
		if (!PrepareToShow())
			return;
	
		transform.SetAsLastSibling();

		if (!Content.GetActive())
		{
			Content.SetActive(true);
		}

		ShowCutMachine();

		if (HintText)
			LeanTween.moveY(HintText.transform.GetRectTransform(), HintTextDefaultY, 0.8f).setDelay(0.5f);

		ShowButton(5.0f);
	}

	/// <summary>
	/// With a close button, this only presents the button and lowers the parrot, and the overlay
	/// stays up. Without one, it asks Update to hide.
	/// </summary>
	public void		PrepareToHide()
	{
		if (ShowLogs)
			Debug.Log("PrepareToHide");
		if (CloseButton)
		{
			ShowButton(0.0f);
			HideParrot();
		}
		else
			DoHideInNextFrame = true;
	}

	void	ShowParrot()
	{
		if (ShowLogs)
			Debug.Log("ShowParrot()");
		LeanTween.moveY(ParrotImage.transform.GetRectTransform(), DefaultParrotY, TimeToFadeOut);
	}

	void	HideParrot()
	{
		if (ShowLogs)
			Debug.Log("HideParrot()");
		LeanTween.moveY(ParrotImage.transform.GetRectTransform(), -ParrotImage.transform.GetRectTransform().sizeDelta.y, TimeToFadeOut);
	}

	/// <summary>
	/// HideCutMachine runs before the Content check, so the panel fades even when Content is
	/// already inactive. Content itself is deactivated later by Update's fade timer.
	/// </summary>
	public void	Hide()
	{
		if (ShowLogs)
			Debug.Log("Hide()");
		HideCutMachine();
		
		if (!Content.GetActive())
			return;
	
		transform.SetAsLastSibling();
		
		WasPrepareToShow = false;

		if (!IsFadeOut)
		{
			IsFadeOut = true;
		}

		HideParrot();

		HideButton(0.0f);

		if (HintText)
			LeanTween.moveY(HintText.transform.GetRectTransform(), -150.0f, 0.5f);

		if (MainMenuButtonPanel.Get())
			MainMenuButtonPanel.Get().SwitchState(MainMenuButtonPanel.Get().State);
	}

	public void	HideBackground()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		Ini();

		// When forced, during play after the intro, or while the menu is open, the hint wait is
		// cancelled, which starts the hint's slide-out.
		if (InGameHintLeanTweanID >= 0 && SceneController.Instance)
		{
			if (ForceHideHintInGame || GameBaseController.Instance.IsDuringGame() && !GameBaseController.Instance.IsDuringIntro() || CanvasController.Instance && CanvasController.Instance.Menu && CanvasController.Instance.Menu.gameObject.GetActive())
			{
				ForceHideHintInGame = false;
				LeanTween.cancel(InGameHintLeanTweanID, true);
			}
		}

		// Uses unscaled time while paused and caps each step at 1/60 s. A 0.5 s loading hitch
		// therefore advances timers by only about 0.0167 s.
		float	deltaTime = Mathf.Clamp(Time.timeScale > 0 ? Time.deltaTime : Time.unscaledDeltaTime, 0.0f, 1.0f / 60.0f);

		if (TimeToShow > 0)
		{
			TimeToShow -= deltaTime;
			if (TimeToShow <= 0)
			{
				Show();
			}
		}
		
		if (DoShow)
		{
			DoShow = false;
			Show(0.75f);
		}

		if (!DoHideInNextFrame)
		{
			if (PerformHide)
			{
				PerformHide = false;

				// The hide goes ahead unless this is a multiplayer game scene whose controller
				// cannot start yet. In that case PerformHide is already cleared, so the request is
				// dropped rather than retried.
				if (!SceneController.Instance || GameSettings.Instance.GameType != GameSettings.EGameType.MULTIPLAYER || GameBaseController.Instance && GameBaseController.Instance.CanStartGame())
				{
					Hide();
				}
			}
		}

		if (DoHideInNextFrame)
		{
			DoHideInNextFrame = false;
			PerformHide = true;
		}
		else if (WasHidden && Content.GetActive())
		{
			Show();
		}
		else if (!Content.GetActive())
			WasHidden = true;

		if (CatchRaycastObject.GetActive() && FadeOutTime > TimeToFadeOut)
			CatchRaycastObject.SetActive(false);

		// Keeps UI focus off everything but the close button while the overlay blocks input.
		if (CatchRaycastObject.GetActive() && EventSystem.current && EventSystem.current.currentSelectedGameObject)
			if (!CloseButton || EventSystem.current.currentSelectedGameObject != CloseButton.gameObject)
				if (!EventSystem.current.alreadySelecting)
					EventSystem.current.SetSelectedGameObject(null);

		// Once FadeOutTime reaches TimeToFadeOut, the first frame sets WasHidden and fires the
		// callback, and the next frame deactivates Content. The early return skips nothing further
		// in this method.
		if (IsFadeOut)
		{
			FadeOutTime += deltaTime;
			if (FadeOutTime >= TimeToFadeOut)
			{
				if (WasHidden)
				{
					if (Content.GetActive())
						Content.SetActive(false);

					if (!CutMachineIsDuringHiding && CutMachine.gameObject.GetActive())
					{
						HideCutMachine();
					}
						
				}

				if (!WasHidden)
				{
					WasHidden = true;
					if (OnFadeOutCallback != null)
						OnFadeOutCallback();
				}

				return;
			}
		}
	}

	private void	UpdateCutMachineAnchors(float value)
	{
		CutMachine.anchorMin = new Vector2(0.0f, value) + CutMachineAnchorMin;
		CutMachine.anchorMax = new Vector2(0.0f, value) + CutMachineAnchorMax;
	}

	private void	UpdateCutMachineBottomPanelAnchors(float value)
	{
		CutMachineBottomPanel.anchorMin = new Vector2(0.0f, value) + CutMachineBottomPanelAnchorMin;
		CutMachineBottomPanel.anchorMax = new Vector2(0.0f, value) + CutMachineBottomPanelAnchorMax;
	}

	private void	UpdateCutMachineTopPanelAnchors(float value)
	{
		CutMachineTopPanel.anchorMin = new Vector2(0.0f, value) + CutMachineTopPanelAnchorMin;
		CutMachineTopPanel.anchorMax = new Vector2(0.0f, value) + CutMachineTopPanelAnchorMax;
	}

	/// <summary>
	/// Cancels every clapboard tween first, so a hide in progress cannot finish and deactivate the
	/// panel.
	/// </summary>
	private void	ShowCutMachine()
	{
		CutMachineIsDuringHiding = false;
		CutMachine.gameObject.SetActive(true);
		Debug.Log("ShowCutMachine");
		LeanTween.cancel(CutMachine.gameObject);
		LeanTween.cancel(CutMachineTopPanel.gameObject);
		LeanTween.cancel(CutMachineBottomPanel.gameObject);
		LeanTween.cancel(Background.gameObject);
		LeanTween.cancel(CutMachineCanvasGroup.gameObject);
	
		CutMachineCanvasGroup.alpha = 0.0f;
	
		Color	backgroundColor = Background.color;
		backgroundColor.a = 0.0f;
		Background.color = backgroundColor;
		LeanTween.alpha(Background.rectTransform, 1.0f, TimeToFadeIn * 0.5f).setOnComplete(() => {
			LeanTween.value(CutMachineCanvasGroup.gameObject, (float factor) => { CutMachineCanvasGroup.alpha = factor; }, 0, 1.0f, TimeToFadeIn * 0.5f);
		});

		string	gentelman1Id = GameSettings.Instance.GetGentelmanOneId();
		string	gentelman2Id = GameSettings.Instance.GetGentelmanTwoId();

		Google2u.GentelmenListRow	gentelman1Desc = GentelmenListManager.GetGentelmanDesc(gentelman1Id);
		Google2u.GentelmenListRow	gentelman2Desc = GentelmenListManager.GetGentelmanDesc(gentelman2Id);
		Google2u.SceneListRow		sceneDesc = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId);

		// By default the scene row comes from SceneId. A multiplayer game with a scene queued in
		// WinLoseController uses that scene instead, and tutorials use TutorialSceneId.
		if (WinLoseController.Instance && WinLoseController.Instance.SceneToLoad.Length > 0 && GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
		{
			sceneDesc = Google2u.SceneList.Instance.GetRow(WinLoseController.Instance.SceneToLoad);
		}
		else if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL_BASIC || GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL_ADVANCED))
		{
			sceneDesc = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.TutorialSceneId);
		}

		// Row 0 holds the status line and row 1 the hint, which is prepared if none exists.
		// Columns 0, 1 and 2 hold actor one, the scene and actor two, and a missing row leaves its
		// text unchanged.
		ClapboardRowsTexts[0].text = "Preparing Scene and Actors...";

		if (GameSettings.Instance.CurrentHintString.Length <= 0)
			GameSettings.Instance.PrepareNewHint();
		ClapboardRowsTexts[1].gameObject.SetActive(true);
		ClapboardRowsTexts[1].text = GameSettings.Instance.CurrentHintString;
		if (HintInGameText)
			HintInGameText.text = ClapboardRowsTexts[1].text;

		if (gentelman1Desc != null)
		{
			// In tutorials, a matching actor id with a non-empty tutorial name shows that name
			// instead.
			if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL_BASIC || GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL_ADVANCED) && gentelman1Id == GameSettings.Instance.TutorialGentelmanOneID && GameSettings.Instance.TutorialGentelmanOneName.Length > 0)
				ClapboardColumnsTexts[0].text = GameSettings.Instance.TutorialGentelmanOneName;
			else
				ClapboardColumnsTexts[0].text = gentelman1Desc._Name;
		}

		if (sceneDesc != null)
		{
			ClapboardColumnsTexts[1].text = sceneDesc._Name;
		}

		if (gentelman2Desc != null)
		{
			if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && (GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL_BASIC || GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.TUTORIAL_ADVANCED) && gentelman2Id == GameSettings.Instance.TutorialGentelmanTwoID && GameSettings.Instance.TutorialGentelmanTwoName.Length > 0)
				ClapboardColumnsTexts[2].text = GameSettings.Instance.TutorialGentelmanTwoName;
			else
				ClapboardColumnsTexts[2].text = gentelman2Desc._Name;
		}
	}
	
	/// <summary>
	/// Does nothing while a hide is already running or the panel is inactive.
	/// </summary>
	private void	HideCutMachine()
	{
		Debug.Log("HideCutMachine in scene " + Application.loadedLevelName + " SceneController.Instance: " + SceneController.Instance);

		if (!CutMachineIsDuringHiding && CutMachine.gameObject.GetActive())
		{
			CutMachineIsDuringHiding = true;
			LeanTween.cancel(CutMachine.gameObject);
			LeanTween.cancel(CutMachineTopPanel.gameObject);
			LeanTween.cancel(CutMachineBottomPanel.gameObject);
			LeanTween.cancel(Background.gameObject);
			LeanTween.cancel(CutMachineCanvasGroup.gameObject);
			LeanTween.cancel(HintInGameObject.gameObject);
			// Only in a game scene where the camera and canvas controllers exist: the in-game hint
			// starts full screen with its text placed exactly over clapboard row 1, which is then
			// hidden.
			if (SceneController.Instance && CameraController.Instance && CanvasController.Instance)
			{
				HintInGameObject.gameObject.SetActive(true);
				HintInGameBackgroundImage.color = Color.white;
				HintInGameBackgroundImage.rectTransform.anchorMin = new Vector2(0.0f, 0.0f);
				HintInGameBackgroundImage.rectTransform.anchorMax = new Vector2(1.0f, 1.0f);
				HintInGameBackgroundImage.rectTransform.offsetMin = new Vector2(0.0f, 0.0f);
				HintInGameBackgroundImage.rectTransform.offsetMax = new Vector2(0.0f, 0.0f);

				HintInGameText.transform.localScale = Vector3.one;

				UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(HintInGameBackgroundImage.rectTransform);
				UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(HintInGameText.rectTransform);

				Vector3	defaultTextPos = ClapboardRowsTexts[1].transform.position;
				HintInGameText.transform.position = defaultTextPos;

				HintInGameText.rectTransform.sizeDelta = ClapboardRowsTexts[1].rectTransform.rect.size;
				Vector2	defaultTextPosUI = HintInGameText.rectTransform.anchoredPosition;

				ClapboardRowsTexts[1].gameObject.SetActive(false);

				// Strip size: half the row width plus a 10·Multiplier margin, which fits text
				// scaled to 0.5. For example, a 600 px row with Multiplier 1 on a 1920 px canvas
				// gives a ratio of about 0.161, so the strip spans anchors from about 0.419 to
				// 0.581.
				float targetXRatio = (ClapboardRowsTexts[1].rectTransform.rect.size.x * 0.5f + 10 * CameraController.Instance.Multiplier) / (CanvasController.Instance.transform as RectTransform).rect.width;
				float targetAnchorX = (1 - targetXRatio) * 0.5f;

				float targetAnchorY = (ClapboardRowsTexts[1].rectTransform.rect.size.y * 0.5f + 10 * CameraController.Instance.Multiplier) / (CanvasController.Instance.transform as RectTransform).rect.height;

				// The factor runs from 1 to 0. The background shrinks from full screen to a bottom
				// strip whose alpha rises to 0.6, and the text halves in scale and moves to the
				// anchored origin.
				LeanTween.value(HintInGameObject.gameObject, (float factor) =>
				{
					HintInGameBackgroundImage.rectTransform.anchorMin = new Vector2((1.0f - factor) * targetAnchorX, 0.0f);
					HintInGameBackgroundImage.rectTransform.anchorMax = new Vector2(1.0f - (1.0f - factor) * targetAnchorX, targetAnchorY + (1 - targetAnchorY) * factor);
					HintInGameText.transform.localScale = new Vector3(0.5f + 0.5f * factor, 0.5f + 0.5f * factor, 1.0f);
					HintInGameText.rectTransform.anchoredPosition = Vector2.Lerp(defaultTextPosUI, Vector3.zero, 1 - factor);
					Color	textureColor = Color.white;
					textureColor.a = (1.0f - factor) * 0.6f;
					HintInGameBackgroundImage.color = textureColor;
				}, 1.0f, 0.0f, TimeToFadeOut * 1.0f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() => {

					// After seven seconds, or an early cancel, the strip drops 0.4 of the screen
					// height over 1.5 s with easeInBack, and the hint object is then deactivated.
					InGameHintLeanTweanID = LeanTween.delayedCall(HintInGameObject.gameObject, 7.0f, () => { }).setOnComplete(() => {
						InGameHintLeanTweanID = -1;
						LeanTween.value(HintInGameObject.gameObject, (float factor) =>
						{
							HintInGameBackgroundImage.rectTransform.anchorMin = new Vector2(targetAnchorX, -factor);
							HintInGameBackgroundImage.rectTransform.anchorMax = new Vector2(1.0f - targetAnchorX, targetAnchorY - factor);
						}, 0.0f, 0.4f, 1.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
							HintInGameObject.SetActive(false);
						});
					}).id;
				});
			}
			else
			{
				HintInGameObject.gameObject.SetActive(false);
				InGameHintLeanTweanID = -1;
			}

		{
			// The panel fades out over the first half of TimeToFadeOut and the opaque background
			// over the second half. For 0.25 this is roughly 0–0.125 s and 0.135–0.26 s. After
			// that the panel is deactivated and the hiding flag is cleared.
			Color	bckgrndColor = Background.color;
			bckgrndColor.a = 1.0f;
			Background.color = bckgrndColor;

			CutMachineCanvasGroup.alpha = 1.0f;
			LeanTween.value(CutMachineCanvasGroup.gameObject, (float factor) => { CutMachineCanvasGroup.alpha = factor; }, 1.0f, 0, TimeToFadeOut * 0.5f);

			LeanTween.alpha(Background.rectTransform, 0.0f, TimeToFadeOut * 0.5f).setDelay(0.01f + TimeToFadeOut*0.5f).setOnComplete(() => {
				CutMachine.gameObject.SetActive(false);
				CutMachineIsDuringHiding = false;
			});
			}
		}
	}
}
