using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The workshop's selection of the mod to edit, NewSelectionController's look-alike: a new mod, then each mod in its
// state. Select opens the chosen one in the editor after the hit, unless it is corrupted or made for a newer
// workshop: then the hit is ignored. Back returns to the workshop's entries.
public class WorkshopSelectionController : MonoBehaviour
{
	public static WorkshopSelectionController Instance;

	[HideInInspector]
	public bool IgnoreHit;

	public Text ModText;

	public SelectionBottomButton ButtonLeft;

	public SelectionBottomButton ButtonRight;

	private int Index;

	private void Awake()
	{
		Instance = this;

		ButtonLeft.OnClickAction = delegate
		{
			IgnoreHit = false;
		};
		ButtonRight.OnClickAction = delegate
		{
			WorkshopController.WorkshopMod mod = GetSelected();
			IgnoreHit = mod != null && (mod._InternalData.State == WorkshopController.EModState.CORRUPTED || mod._InternalData.State == WorkshopController.EModState.UNSUPPORTED);
		};

		ButtonLeft.OnHitFinishedAction = delegate
		{
			SteamWorkshopButtonPanel.SteamWorkshopButtonPanelInstance.ShowSelection(false);
		};
		ButtonRight.OnHitFinishedAction = delegate
		{
			WorkshopController.WorkshopMod mod = GetSelected();
			WorkshopController.LoadModWithID = mod == null ? string.Empty : mod._InternalData.ID;
			SteamWorkshopButtonPanel.SteamWorkshopButtonPanelInstance.LoadScene("workshop_editor");
		};
	}

	private void OnEnable()
	{
		OnSelect(-Index);
	}

	// The previous or next one, the new mod first.
	public void OnSelect(int step)
	{
		List<WorkshopController.WorkshopMod> mods = WorkshopController.Instance.GetOwnedMods();
		Index = (Index + step + mods.Count + 1) % (mods.Count + 1);
		WorkshopController.WorkshopMod mod = GetSelected();
		ModText.text = mod == null ? "New mod"
			: (mod._CharacterData._Name.Length > 0 ? mod._CharacterData._Name : mod._NameID) + " (" + mod._InternalData.State + ")";
	}

	public WorkshopController.WorkshopMod GetSelected()
	{
		return Index == 0 ? null : WorkshopController.Instance.GetOwnedMods()[Index - 1];
	}
}
