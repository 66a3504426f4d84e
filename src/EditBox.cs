using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds an input field and a scroll rect; Start and Update do nothing.
/// </summary>
public class EditBox : MonoBehaviour
{
    public InputField MyInputField;
    public ScrollRect MyScrollRect;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
