/*
 * Sways the back and front grass sideways in opposite directions, each ping-ponging forever by
 * Offset over 0.75 seconds per leg.
 */
using UnityEngine;

public class LakeGrass : MonoBehaviour {
	public SpriteRenderer GrassBack;
	public SpriteRenderer GrassFront;
	public float Offset = 0.05f;

	void Start () {
		LeanTween.moveLocalX(GrassBack.gameObject,
		                     GrassBack.transform.localPosition.x - Offset,
		                     0.75f).setLoopPingPong();
		LeanTween.moveLocalX(GrassFront.gameObject,
		                     GrassFront.transform.localPosition.x + Offset,
		                     0.75f).setLoopPingPong();
	}
}
