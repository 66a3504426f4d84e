/*
 * Keeps the most recently awoken info box as a static instance and, on the first LateUpdate after
 * each enable, selects its OK button so keyboard or gamepad focus starts there.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBox : MonoBehaviour
{
	protected static InfoBox	Instance;

	private bool			SetOKButtonSelected = false;

	public Button			OKButton;
	
	public Text			_Text;

	public static InfoBox		Get()
	{
		return	Instance;
	}

	void		Awake()
	{
		Instance = this;
	}

	void		OnEnable()
	{
		SetOKButtonSelected = true;
	}

	void		OnDisable()
	{
		SetOKButtonSelected = false;
	}

	void		LateUpdate()
	{
		if (SetOKButtonSelected)
		{
			SetOKButtonSelected = false;

			if (OKButton)
				OKButton.Select();
		}
	}
}
