using System;
using UnityEngine;

public class OSInputController : MonoBehaviour
{
	private const string Menus = "owned by: Main menu, options, credits, quit, and the selection screen";

	public enum InputType { Mouse, Keyboard, Gamepad, Touch }

	public static OSInputController Instance;

	private void Awake()
	{
		Instance = this;
	}

	public bool IsDigitalNavigationActive { get { throw new NotImplementedException(Menus); } }
	public bool GamePadsEnabled { get { throw new NotImplementedException(Menus); } }
	public CloudButton LastSelectedCloudButton { get { throw new NotImplementedException(Menus); } }
	public InputType LastInputType { get { throw new NotImplementedException(Menus); } }
	public bool WasOnClickBySubmit { get { throw new NotImplementedException(Menus); } }
	public float HorizontalScroll { get { throw new NotImplementedException(Menus); } }

	public bool WasSomeMouseMove() { throw new NotImplementedException(Menus); }
	public bool WasSomeInput() { throw new NotImplementedException(Menus); }
	public bool IsEscape() { throw new NotImplementedException(Menus); }
	public bool IsCancel() { throw new NotImplementedException(Menus); }
	public void UpdateEscape() { throw new NotImplementedException(Menus); }
}
