/*
 * Bobs each cloud up and down forever: odd-indexed clouds rise by Offset and even-indexed ones
 * sink, so neighbours move in opposite directions.
 */
using UnityEngine;

public class HeavenClouds : MonoBehaviour {
	public SpriteRenderer[] Clouds;
	public float Offset = 0.05f;

	void Start() {
		for(int i = 0; i < Clouds.Length; i ++) {
			LeanTween.moveLocalY(Clouds[i].gameObject,
			                     Clouds[i].gameObject.transform.localPosition.y + ((i % 2 != 0) ? Offset : -Offset),
			                     1.5f).setLoopPingPong();
		}
	}

	void Update () {
	}
}
