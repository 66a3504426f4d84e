using UnityEngine;

public class WorkshopSelectionController : MonoBehaviour
{
	public static WorkshopSelectionController Instance;

	public bool IgnoreHit;

	private void Awake()
	{
		Instance = this;
	}
}
