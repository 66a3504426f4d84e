using UnityEngine;

public class AtomHolder : MonoBehaviour {

    /// <summary>
    /// Public, so Unity serializes the reference and it can be assigned in the Inspector.
    /// </summary>
    public Atom Atom;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
