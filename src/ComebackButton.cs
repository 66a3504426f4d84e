using UnityEngine;

public class ComebackButton : GenericButton
{

	// Use this for initialization
	private void Awake () {
        // Turns on hover sound; it is assigned before base.Awake runs.
        SoundOnHover = true;
        base.Awake();
	}
}
