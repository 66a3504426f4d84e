using System;
using UnityEngine;

public class MultiMasterGameController : GameBaseController
{
	private const string Online = "owned by: The online match through the Photon stand-in";

	public int LocalPlayerIndex;

	public void OnSlaveReady() { throw new NotImplementedException(Online); }
	public void OnSlaveCloudButton(int index) { throw new NotImplementedException(Online); }
	public void OnSlaveHandButton(int index) { throw new NotImplementedException(Online); }
	public void OnSlaveComebackButton(Atom.ComebackStrengthType strengthType, string atomID) { throw new NotImplementedException(Online); }
	public void OnSlaveTea() { throw new NotImplementedException(Online); }
	public void OnSlavePassed() { throw new NotImplementedException(Online); }
	public void OnSlaveTimerDone() { throw new NotImplementedException(Online); }
}
