using UnityEngine;

public static class FullscreenToggler
{
	// In full screen the game runs at the display's own resolution.
	public static void UpdateFullscreenResolution()
	{
		Resolution display = Screen.currentResolution;
		if (Screen.fullScreen && (Screen.width != display.width || Screen.height != display.height))
		{
			Screen.SetResolution(display.width, display.height, true);
		}
	}
}
