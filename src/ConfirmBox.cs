/*
 * Instance points at the confirm box awakened last, and ActiveInstance at the one currently
 * enabled. On enable it clears the gamepad selection. One LateUpdate later, if the box was opened
 * by a submit press from non-gamepad input, it selects the main button. On disable it gives focus
 * back to an interactable resume button while digital navigation is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ConfirmBox : MonoBehaviour
{
    protected static ConfirmBox Instance;
    public static ConfirmBox ActiveInstance;

    bool SetDefaultButtonSelected;

    public bool DeclineIsMainButton;
    public Button AcceptButton;
    public Button DeclineButton;
    public Toggle DontShowAgainToggle;

    public Text HeaderText;
    public Image HeaderIconLeft;
    public Image HeaderIconRight;
    public Text InfoText;

    public static ConfirmBox Get()
    {
        return Instance;
    }

    void Awake()
    {
        Instance = this;        
    }

    void OnEnable()
    {
        // The first LateUpdate uses up this flag, so the default selection happens once per
        // enable, after the frame's other updates.
        SetDefaultButtonSelected = true;

        ActiveInstance = this;
        if (OSInputController.Instance && OSInputController.Instance.LastInputType == OSInputController.InputType.Gamepad)
        {
            if (EventSystem.current && EventSystem.current.currentSelectedGameObject != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }

    void OnDisable()
    {
        SetDefaultButtonSelected = false;

        // The slot is cleared only if no other box has taken it in the meantime.
        if (ActiveInstance == this)
        {
            ActiveInstance = null;
        }

        if (OSInputController.Instance 
            && OSInputController.Instance.IsDigitalNavigationActive
            && SceneController.Instance
            && CanvasController.Instance
            && CanvasController.Instance.ResumeButton
            && CanvasController.Instance.ResumeButton.interactable)
        {
            CanvasController.Instance.ResumeButton.Select();
        }
    }

    void LateUpdate()
    {
        if (SetDefaultButtonSelected)
        {
            SetDefaultButtonSelected = false;
            if (OSInputController.Instance
                && OSInputController.Instance.WasOnClickBySubmit
                && OSInputController.Instance.LastInputType != OSInputController.InputType.Gamepad)
            {
                // DeclineIsMainButton decides which button gets focus.
                if (DeclineIsMainButton)
                {
                    if (DeclineButton)
                    {
                        DeclineButton.Select();
                    }
                }
                else if (AcceptButton)
                {
                    AcceptButton.Select();
                }
            }
        }
    }
}
