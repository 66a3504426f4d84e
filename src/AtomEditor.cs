using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AtomEditor : MonoBehaviour
{
	public GameObject LeftPanel;
	public GameObject RightPanel;

	/// <summary>
	/// These are private without SerializeField, so Unity does not serialize them and the Inspector
	/// cannot set them.
	/// </summary>
	GameObject LeftPrefab;
	GameObject RightPrefab;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{


	}

	void OnLeftClick(Atom clickedAtom, GameObject button)
	{

	}

	void OnEndEdit(Atom startAtom, Atom endAtom, InputField field)
	{


	}
}
