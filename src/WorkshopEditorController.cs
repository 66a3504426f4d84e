using System;
using UnityEngine;
using Google2u;

public class WorkshopEditorController : MonoBehaviour
{
	private const string Workshop = "owned by: The workshop: character mods";

	public static WorkshopEditorController Instance;

	public ConfirmBox ExitWithoutSaveConfirmBox;

	public GentelmenListRow TemporaryGentelmenDesc;

	private void Awake()
	{
		Instance = this;
	}

	public static void PrintInfoBox(string text) { throw new NotImplementedException(Workshop); }
	public void PlaySpecialClip(string clipKey) { throw new NotImplementedException(Workshop); }
	public void RefreshGraphics() { throw new NotImplementedException(Workshop); }
}
