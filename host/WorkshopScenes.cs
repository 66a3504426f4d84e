// The workshop's scenes: its menu, with the selection of the mod to edit ("workshop_main_menu"), and the editor of a
// character mod ("workshop_editor").
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Each scene name is paired with the method that builds that scene.
	/// </summary>
	static void RegisterWorkshop()
	{
		Engine.RegisterScene("workshop_main_menu", WorkshopMainMenu);
		Engine.RegisterScene("workshop_editor", WorkshopEditor);
	}

	// The entries (create or edit a mod, test a mod, back), and the selection of the mod, hidden until the first entry.
	static void WorkshopMainMenu()
	{
		// As in the other builders, the singletons and basics come before any controller is added.
		Singletons();
		Basics();
		GameObject canvas = SceneCanvas();
		SteamWorkshopButtonPanel panel = Ui<SteamWorkshopButtonPanel>(canvas, "Workshop");
		Engine.None(panel, "LeftPortraitPanel");
		Engine.None(panel, "RightPortraitPanel");
		// The entries and the selection are separate children of the panel, so each can be shown
		// or hidden on its own.
		panel.MainPanel = Ui<RectTransform>(panel.gameObject, "Entries").gameObject;
		Label(Ui<Button>(panel.MainPanel, "CreateOrEdit"), "Create or edit a mod").onClick.AddListener(panel.OnCreateOrEdit);
		Label(Ui<Button>(panel.MainPanel, "TestMod"), "Test a mod").onClick.AddListener(panel.OnTestMod);
		Label(Ui<Button>(panel.MainPanel, "Back"), "Back").onClick.AddListener(panel.OnBack);
		WorkshopSelectionController selection = panel.Selection = Ui<WorkshopSelectionController>(panel.gameObject, "Selection", false);
		selection.ModText = Ui<Text>(selection.gameObject, "Mod");
		// The arrows step the selection by -1 and +1. Each lambda captures this scene's selection
		// controller.
		Label(Ui<Button>(selection.gameObject, "Previous"), "<").onClick.AddListener(() => selection.OnSelect(-1));
		Label(Ui<Button>(selection.gameObject, "Next"), ">").onClick.AddListener(() => selection.OnSelect(1));
		// The bottom buttons are stored on the selection without listeners here, so any clicks
		// they handle are set up by the selection.
		selection.ButtonLeft = LabelledButton<SelectionBottomButton>(selection.gameObject, "Back");
		selection.ButtonRight = LabelledButton<SelectionBottomButton>(selection.gameObject, "Edit");
	}

	// The mod's fields, its id and state, its gentleman's animations, Save and Back; the info box, and the question before
	// leaving unsaved.
	static void WorkshopEditor()
	{
		Singletons();
		Basics();
		GameObject canvas = SceneCanvas();
		WorkshopEditorController editor = Ui<WorkshopEditorController>(canvas, "WorkshopEditor");
		Engine.None(editor, "LeftPortraitPanel");
		Engine.None(editor, "RightPortraitPanel");
		editor.NameInput = Ui<InputField>(editor.gameObject, "Name");
		editor.BioEditBox = Ui<EditBox>(editor.gameObject, "Bio");
		editor.BioEditBox.MyInputField = Ui<InputField>(editor.BioEditBox.gameObject, "BioText");
		// The arrows on either side of the base-character text step the editor's choice of base by
		// -1 and +1.
		Label(Ui<Button>(editor.gameObject, "PreviousBase"), "<").onClick.AddListener(() => editor.OnBaseCharacter(-1));
		editor.BaseCharacterText = Ui<Text>(editor.gameObject, "BaseCharacter");
		Label(Ui<Button>(editor.gameObject, "NextBase"), ">").onClick.AddListener(() => editor.OnBaseCharacter(1));
		editor.SkinInput = Ui<InputField>(editor.gameObject, "Skin");
		editor.VoiceInput = Ui<InputField>(editor.gameObject, "Voice");
		editor.StateText = Ui<Text>(editor.gameObject, "State");
		WorkshopAnimationFrame frame = editor.AnimationFrame = Ui<WorkshopAnimationFrame>(editor.gameObject, "Animations");
		frame.gameObject.AddComponent<OSGentelmanAnimator>();
		Engine.None(frame, "GentelmanAnimator");
		// The animation arrows are stored on the frame without listeners in this builder.
		frame.PreviousAnimationButton = Label(Ui<Button>(frame.gameObject, "PreviousAnimation"), "<");
		frame.NextAnimationButton = Label(Ui<Button>(frame.gameObject, "NextAnimation"), ">");
		Label(Ui<Button>(editor.gameObject, "Save"), "Save").onClick.AddListener(editor.OnSave);
		Label(Ui<Button>(editor.gameObject, "Back"), "Back").onClick.AddListener(editor.OnBack);

		// The info box and the exit question hang on the canvas, not on the editor, and are built
		// with false, as the selection is, which the selection's comment calls hidden.
		InfoBox info = editor.ResultInfoBox = Ui<InfoBox>(canvas, "InfoBox", false);
		info._Text = Ui<Text>(info.gameObject, "Info");
		info.OKButton = Label(Ui<Button>(info.gameObject, "OK"), "OK");
		// OK only hides the box and leaves the editor's fields as they are.
		info.OKButton.onClick.AddListener(() => info.gameObject.SetActive(false));
		ConfirmBox exit = editor.ExitWithoutSaveConfirmBox = Ui<ConfirmBox>(canvas, "ExitWithoutSaveConfirmBox", false);
		exit.InfoText = Ui<Text>(exit.gameObject, "ExitQuestion");
		exit.InfoText.text = "Leave without saving?";
		exit.AcceptButton = Label(Ui<Button>(exit.gameObject, "Leave"), "Leave");
		// Leave hands control to the editor's OnExitWithoutSave. Stay only hides the box, so the
		// editor stays open with its unsaved edits.
		exit.AcceptButton.onClick.AddListener(editor.OnExitWithoutSave);
		exit.DeclineButton = Label(Ui<Button>(exit.gameObject, "Stay"), "Stay");
		exit.DeclineButton.onClick.AddListener(() => exit.gameObject.SetActive(false));
	}
}
