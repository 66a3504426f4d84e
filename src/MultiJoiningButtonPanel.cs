using System;
using UnityEngine;

public class MultiJoiningButtonPanel : MonoBehaviour
{
	public static MultiJoiningButtonPanel MultiJoiningButtonPanelInstance;

	public PortraitPanel LeftPortraitPanel;

	private void Awake()
	{
		MultiJoiningButtonPanelInstance = this;
	}

	public void UpdateMultiStatsUI(PortraitPanel panel)
	{
		throw new NotImplementedException("owned by: The online match through the Photon stand-in");
	}
}
