using System;

public static class FullscreenToggler
{
	public static void UpdateFullscreenResolution()
	{
		throw new NotImplementedException("owned by: Main menu, options, credits, quit, and the selection screen");
	}
}
