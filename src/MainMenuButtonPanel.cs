using System;
using UnityEngine;

public class MainMenuButtonPanel : MonoBehaviour
{
	private const string Menus = "owned by: Main menu, options, credits, quit, and the selection screen";

	public enum MenuState { MENUSTARTED, CREDITS, LOADING }

	public static MainMenuButtonPanel MainMenuButtonPanelInstance;

	public static MainMenuButtonPanel Get()
	{
		return MainMenuButtonPanelInstance;
	}

	public MenuState State { get; private set; }

	private void Awake()
	{
		MainMenuButtonPanelInstance = this;
	}

	public void SwitchState(MenuState state, Action onSwitched = null) { throw new NotImplementedException(Menus); }
	public void UpdatePlayerDescScoreText() { throw new NotImplementedException(Menus); }
}
