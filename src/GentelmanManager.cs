/*
 * Scene object through which other code turns a gentleman ID into a display name and a portrait.
 */
using UnityEngine;
using Google2u;

public class GentelmanManager : MonoBehaviour
{
	public static GentelmanManager Instance;

	private void Awake()
	{
		// Each Awake overwrites Instance, so the most recently woken manager is the one Instance
		// refers to.
		Instance = this;
	}

	/// <summary>
	/// The name is the row's _Name, and the sprite comes from OSAnimationManager for that same row.
	/// </summary>
	public Sprite GetPortraitAndName(string gentelmanID, out string name)
	{
		GentelmenListRow desc = GentelmenListManager.GetGentelmanDesc(gentelmanID);
		name = desc._Name;
		return OSAnimationManager.Instance.GetPortrait(desc);
	}
}
