using UnityEngine;

public class SingleModeInfoController : MonoBehaviour
{
	public static SingleModeInfoController Instance;

	private void Awake()
	{
		Instance = this;
	}
}
