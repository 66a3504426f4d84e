/*
 * Decides each frame which kind of input the player used last: a moved mouse or a left click means
 * Mouse, the arrow keys, Tab or Return mean Keyboard, and the first four joystick buttons mean
 * Gamepad. Return or the first joystick button also marks that input as a submit. An Escape or
 * cancel press is shared by the frame's handlers: the first to call UpdateEscape uses it up, and
 * LateUpdate frees it again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OSInputController : MonoBehaviour
{
	public enum InputType { Mouse, Keyboard, Gamepad, Touch }

	public static OSInputController Instance;

	private static readonly KeyCode[] NavigationKeys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Tab, KeyCode.Return };
	private static readonly KeyCode[] GamepadButtons = { KeyCode.JoystickButton0, KeyCode.JoystickButton1, KeyCode.JoystickButton2, KeyCode.JoystickButton3 };

	private InputType _LastInputType = InputType.Mouse;
	private Vector3 LastMousePosition;
	private bool MouseMoved;
	private bool EscapeUsed;
	private bool _WasOnClickBySubmit;
	private CloudButton _LastSelectedCloudButton;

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
			_WasOnClickBySubmit = false;
		}
		foreach (KeyCode key in NavigationKeys)
		{
			if (Input.GetKeyDown(key))
			{
				_LastInputType = InputType.Keyboard;
				_WasOnClickBySubmit = key == KeyCode.Return;
			}
		}
		// These are checked after the keys, so a gamepad button and a key pressed in the same
		// frame leave Gamepad as the last input.
		foreach (KeyCode key in GamepadButtons)
		{
			if (Input.GetKeyDown(key))
			{
				_LastInputType = InputType.Gamepad;
				_WasOnClickBySubmit = key == KeyCode.JoystickButton0;
			}
		}
		// The last cloud button stays remembered when the selection moves elsewhere or is lost.
		GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
		if (selected && selected.GetComponent<CloudButton>())
		{
			_LastSelectedCloudButton = selected.GetComponent<CloudButton>();
		}
	}

	private void LateUpdate()
	{
		// LateUpdate runs after every Update, so a used press stays used only in the frame it was
		// used.
		EscapeUsed = false;
	}

	public bool IsDigitalNavigationActive { get { return _LastInputType == InputType.Keyboard || _LastInputType == InputType.Gamepad; } }
	public bool GamePadsEnabled { get { return _LastInputType == InputType.Gamepad; } }
	public CloudButton LastSelectedCloudButton { get { return _LastSelectedCloudButton; } }
	public InputType LastInputType { get { return _LastInputType; } }
	public bool WasOnClickBySubmit { get { return _WasOnClickBySubmit; } }
	// Sliding a long sentence with the keys or a stick.
	public float HorizontalScroll { get { return Input.GetAxis("Horizontal"); } }

	public bool WasSomeMouseMove() { return MouseMoved; }
	public bool WasSomeInput() { return MouseMoved || Input.anyKeyDown; }

	// Escape, until a handler has used this press.
	public bool IsEscape() { return !EscapeUsed && Input.GetKeyDown(KeyCode.Escape); }

	// A gamepad's cancel button.
	public bool IsCancel() { return !EscapeUsed && Input.GetKeyDown(KeyCode.JoystickButton1); }

	public void UpdateEscape() { EscapeUsed = true; }
}
