using System;
using UnityEngine;

public class NewStartController : StartController
{
	public static NewStartController Instance;

	public static bool WasSplashScreen;

	public ConfirmBox ConfirmBox;

	public void Ini()
	{
		throw new NotImplementedException("owned by: Main menu, options, credits, quit, and the selection screen");
	}
}
