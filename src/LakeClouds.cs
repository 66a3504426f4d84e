/*
 * Builds two layers of cloud sprites, spaced evenly from RightX toward LeftX, and scrolls them
 * left each frame. A cloud that passes LeftX moves back to RightX at a new random height with a
 * new random sprite. Big clouds count their wraps, and every UnicornThreshold-th wrap shows the
 * unicorn sprite instead.
 */
using System;
using UnityEngine;

public class LakeClouds : MonoBehaviour {
	public float SmallCloudMinY;
	public float SmallCloudMaxY;

	public float BigCloudMinY;
	public float BigCloudMaxY;

	public float LeftX;
	public float RightX;

	public Sprite[] SmallClouds;
	public Sprite[] BigClouds;
	public Sprite UnicornCloud;

	public int SmallCloudsCount;
	public int BigCloudsCount;

	public float SmallCloudsSpeed;
	public float BigCloudsSpeed;

	public int UnicornThreshold;

	/// <summary>
	/// Counts big-cloud wraps since the last unicorn cloud appeared.
	/// </summary>
	private int UnicornCounter;

	private SpriteRenderer[] SmallCloudRenderers;
	private SpriteRenderer[] BigCloudRenderers;

	void Start () {
		SmallCloudRenderers = new SpriteRenderer[SmallCloudsCount];
		BigCloudRenderers = new SpriteRenderer[BigCloudsCount];
		GameObject cloudObject;
		SpriteRenderer cloudRenderer;
		for(int i = 0; i < SmallCloudsCount; i ++) {
			cloudObject = new GameObject();
			cloudRenderer = cloudObject.AddComponent<SpriteRenderer>();
			// Small clouds draw at -8, behind big clouds at -7.
			cloudRenderer.sortingOrder = -8;
			cloudRenderer.sprite = SmallClouds[UnityEngine.Random.Range(0, SmallClouds.Length)];
			cloudRenderer.transform.SetParent(transform);
			// Clouds start at equal steps from RightX. With LeftX -10, RightX 10 and 4 clouds, the
			// step is 5, giving x = 10, 5, 0 and -5.
			cloudRenderer.transform.localPosition = new Vector3(RightX - (RightX - LeftX) / SmallCloudsCount * i,
			                                          UnityEngine.Random.Range(SmallCloudMinY, SmallCloudMaxY), 0);
			SmallCloudRenderers[i] = cloudRenderer;
		}

		for(int i = 0; i < BigCloudsCount; i ++) {
			cloudObject = new GameObject();
			cloudRenderer = cloudObject.AddComponent<SpriteRenderer>();
			cloudRenderer.sortingOrder = -7;
			cloudRenderer.sprite = BigClouds[UnityEngine.Random.Range(0, BigClouds.Length)];
			cloudRenderer.transform.SetParent(transform);
			cloudRenderer.transform.localPosition = new Vector3(RightX - (RightX - LeftX) / BigCloudsCount * i,
			                                          UnityEngine.Random.Range(BigCloudMinY, BigCloudMaxY), 0);
			BigCloudRenderers[i] = cloudRenderer;
		}
	}
	
	void Update () {
		for(int i = 0; i < SmallCloudsCount; i ++) {
			SmallCloudRenderers[i].transform.Translate(Vector3.left * Time.deltaTime * SmallCloudsSpeed);
			var pos = SmallCloudRenderers[i].transform.localPosition;
			// A small cloud that passes LeftX restarts exactly at RightX, and any overshoot beyond
			// LeftX is dropped.
			if(pos.x < LeftX) {
				SmallCloudRenderers[i].transform.localPosition = new Vector3(RightX,
				                                                              UnityEngine.Random.Range(SmallCloudMinY, SmallCloudMaxY), 0);
				SmallCloudRenderers[i].sprite = SmallClouds[UnityEngine.Random.Range(0, SmallClouds.Length)];
			}
		}
		for(int i = 0; i < BigCloudsCount; i ++) {
			BigCloudRenderers[i].transform.Translate(Vector3.left * Time.deltaTime * BigCloudsSpeed);
			if(BigCloudRenderers[i].transform.localPosition.x < LeftX) {
				// With UnicornThreshold 5, wraps one to four get random big sprites, and the fifth
				// gets the unicorn and resets the count. A threshold of 0 or 1 makes every wrap a
				// unicorn.
				UnicornCounter ++;
				if(UnicornCounter >= UnicornThreshold) {
					BigCloudRenderers[i].sprite = UnicornCloud;
					UnicornCounter = 0;
				} else {
					BigCloudRenderers[i].sprite = BigClouds[UnityEngine.Random.Range(0, BigClouds.Length)];
				}

				BigCloudRenderers[i].transform.localPosition = new Vector3(RightX,
					UnityEngine.Random.Range(BigCloudMinY, BigCloudMaxY), 0);				
			}
		}
	}
}
