using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Google2u;

// The workshop's editor of a character mod ("workshop_editor"), VoiceOverRecorder's look-alike: the mod's name, bio,
// the built-in gentleman that it is made from, and its skin and voice ids (built-in ones, or the mod's own files in its
// folder). Save writes the .osm that WorkshopController loads and reloads the mods: the mod's id and state, and its
// gentleman's animations, then show what the game makes of it. Leaving with changes unsaved asks first.
public class WorkshopEditorController : GameController
{
	public static WorkshopEditorController Instance;

	public InputField NameInput;
	public EditBox BioEditBox;
	public Text BaseCharacterText;
	public InputField SkinInput;
	public InputField VoiceInput;
	public Text StateText;
	public WorkshopAnimationFrame AnimationFrame;
	public InfoBox ResultInfoBox;

	public ConfirmBox ExitWithoutSaveConfirmBox;

	public GentelmenListRow TemporaryGentelmenDesc;

	private WorkshopController.WorkshopMod ModData = new WorkshopController.WorkshopMod();

	private bool IsDirty;

	private new void Awake()
	{
		base.Awake();
		Instance = this;
		MainMenuMusic.Get();
	}

	// The mod chosen in the workshop's selection, or a new one made from the first gentleman.
	private void Start()
	{
		CameraController.SetFadeInProgress(0f, true);
		CameraController.FadeIn();

		WorkshopController.CharacterData data = ModData._CharacterData;
		WorkshopController.WorkshopMod owned = WorkshopController.Instance.GetOwnedMod(WorkshopController.LoadModWithID);
		if (owned != null)
		{
			owned.CopyTo(ModData);
		}
		else
		{
			GentelmenListRow first = GentelmenList.Instance.Rows[0];
			ModData._Type = WorkshopController.EModType.CHARACTER_SKIN;
			ModData._SecretKey = WorkshopController.GenerateSecretKey();
			ModData._WorkshopVer = WorkshopController.Instance.WorkshopVer;
			data._ModedCharacterNameID = GentelmenList.Instance.rowNames[0];
			data._Name = first._Name;
			data._Bio = first._Bio;
			data._Spritesheet = first._Spritesheet;
			data._VO_ID = first._VO_ID;
		}

		NameInput.text = data._Name;
		BioEditBox.MyInputField.text = data._Bio;
		SkinInput.text = data._Spritesheet;
		VoiceInput.text = data._VO_ID;
		foreach (InputField input in new[] { NameInput, BioEditBox.MyInputField, SkinInput, VoiceInput })
		{
			input.onValueChanged.AddListener(text => IsDirty = true);
		}
		OnBaseCharacter(0);
		RefreshGraphics();
	}

	private new void Update()
	{
		base.Update();

		if (OSInputController.Instance.IsEscape() || OSInputController.Instance.IsCancel())
		{
			OSInputController.Instance.UpdateEscape();
			if (!GameSettings.TryCloseConfirmBox())
			{
				OnBack();
			}
		}
	}

	// The previous or next built-in gentleman as the one the mod is made from.
	public void OnBaseCharacter(int step)
	{
		string[] ids = GentelmenList.Instance.rowNames;
		string id = ids[(Array.IndexOf(ids, ModData._CharacterData._ModedCharacterNameID) + step + ids.Length) % ids.Length];
		IsDirty |= step != 0;
		ModData._CharacterData._ModedCharacterNameID = id;
		BaseCharacterText.text = GentelmenListManager.GetGentelmanDesc(id, true)._Name;
	}

	// A new mod gets its folder in the custom content, named by its id; the file is named by its name id.
	public void OnSave()
	{
		WorkshopController.CharacterData data = ModData._CharacterData;
		data._Name = NameInput.text;
		data._Bio = BioEditBox.MyInputField.text;
		data._Spritesheet = SkinInput.text;
		data._VO_ID = VoiceInput.text;
		if (ModData._NameID.Length == 0)
		{
			string nameId = Regex.Replace(data._Name, "[^A-Za-z0-9]", string.Empty);
			ModData._NameID = nameId.Length > 0 ? nameId : "Mod";
		}

		string id = WorkshopController.GetModID(ModData);
		string directory = ModData._InternalData.ModDirectoryPath.Length > 0 ? ModData._InternalData.ModDirectoryPath
			: Path.Combine(WorkshopController.Instance.GetCustomContentLocalization(), id);
		string file = Path.Combine(directory, ModData._NameID + ".osm");
		try
		{
			Directory.CreateDirectory(directory);
			File.WriteAllText(file, JsonUtility.ToJson(ModData, true));
		}
		catch (Exception e)
		{
			PrintInfoBox("Saving the mod failed: " + e.Message);
			return;
		}

		ModData._InternalData.ModDirectoryPath = directory;
		ModData._InternalData.ID = WorkshopController.LoadModWithID = id;
		IsDirty = false;
		WorkshopController.Instance.ReloadModsWithOldSettings();
		PrintInfoBox("Saved as " + file);
	}

	public void OnBack()
	{
		if (IsDirty)
		{
			ExitWithoutSaveConfirmBox.gameObject.SetActive(true);
			return;
		}
		CameraController.FadeOut();
	}

	public void OnExitWithoutSave()
	{
		ExitWithoutSaveConfirmBox.gameObject.SetActive(false);
		IsDirty = false;
		OnBack();
	}

	public override void OnFadedOut()
	{
		base.OnFadedOut();
		GameSettings.Instance.StartWithFadeIn = true;
		GameSettings.Instance.LoadScene("workshop_main_menu");
	}

	public static void PrintInfoBox(string text)
	{
		Instance.ResultInfoBox._Text.text = text;
		Instance.ResultInfoBox.gameObject.SetActive(true);
	}

	// The saved mod's special clip, in the mod's voice when the mod is active, else in its base gentleman's.
	public void PlaySpecialClip(string clipKey)
	{
		VOManager.Instance.Load(TemporaryGentelmenDesc._VO_ID, string.Empty);
		VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(TemporaryGentelmenDesc._VO_ID, clipKey));
	}

	// After the mods are read again: the saved mod's id and state, and the animations of its gentleman as the game has
	// him when the mod is active, else of the gentleman it is made from.
	public void RefreshGraphics()
	{
		WorkshopController.WorkshopMod saved = WorkshopController.Instance.GetOwnedMod(ModData._InternalData.ID);
		bool active = saved != null && saved._InternalData.State == WorkshopController.EModState.ACTIVE;
		StateText.text = saved == null ? "Not saved" : saved._InternalData.ID + ": " + saved._InternalData.State;
		string id = active ? saved._InternalData.ID : ModData._CharacterData._ModedCharacterNameID;
		TemporaryGentelmenDesc = GentelmenListManager.GetGentelmanDesc(id, !active);
		GentelmanSpritesheet spritesheet = new GentelmanSpritesheet(TemporaryGentelmenDesc._Spritesheet, TemporaryGentelmenDesc._SpritesheetOffsetX, TemporaryGentelmenDesc._SpritesheetOffsetY);
		AnimationFrame.SetupGentelman(id, TemporaryGentelmenDesc._AnimationScheme, spritesheet, TemporaryGentelmenDesc, AnimationFrame.GentelmanAnimator);
		AnimationFrame.Ini();
	}
}
