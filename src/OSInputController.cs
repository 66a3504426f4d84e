using System;
using UnityEngine;

public class OSInputController : MonoBehaviour
{
	private const string Menus = "owned by: Main menu, options, credits, quit, and the selection screen";

	public enum InputType { Mouse, Keyboard, Gamepad, Touch }

	public static OSInputController Instance;

	private InputType _LastInputType = InputType.Mouse;
	private Vector3 LastMousePosition;
	private bool MouseMoved;

	private void Awake()
	{
		Instance = this;
		LastMousePosition = Input.mousePosition;
	}

	private void Update()
	{
		MouseMoved = Input.mousePosition != LastMousePosition;
		LastMousePosition = Input.mousePosition;
		if (MouseMoved || Input.GetMouseButtonDown(0))
		{
			_LastInputType = InputType.Mouse;
		}
	}

	public bool IsDigitalNavigationActive { get { throw new NotImplementedException(Menus); } }
	public bool GamePadsEnabled { get { throw new NotImplementedException(Menus); } }
	public CloudButton LastSelectedCloudButton { get { throw new NotImplementedException(Menus); } }
	public InputType LastInputType { get { return _LastInputType; } }
	public bool WasOnClickBySubmit { get { throw new NotImplementedException(Menus); } }
	public float HorizontalScroll { get { throw new NotImplementedException(Menus); } }

	public bool WasSomeMouseMove() { return MouseMoved; }
	public bool WasSomeInput() { throw new NotImplementedException(Menus); }
	public bool IsEscape() { throw new NotImplementedException(Menus); }
	public bool IsCancel() { throw new NotImplementedException(Menus); }
	public void UpdateEscape() { throw new NotImplementedException(Menus); }
}
