using UnityEngine;

public class SteamWorkshopButtonPanel : MonoBehaviour
{
	public static SteamWorkshopButtonPanel SteamWorkshopButtonPanelInstance;

	private void Awake()
	{
		SteamWorkshopButtonPanelInstance = this;
	}
}
