/*
 * Lays three copies of a sprite side by side around this object and scrolls them by giving each
 * material an _Offset that rises from 0 to 1 over TimeThreshold seconds and then wraps.
 */
using UnityEngine;

public class TrainBackground : MonoBehaviour {
	public Sprite Sprite;
	public SpriteRenderer SpritePrefab;
	public float TimeThreshold;
	public int SortingOrder;

	private float TimePassed;
	private SpriteRenderer[] TiledSprites;

	void Start () {
		TiledSprites = new SpriteRenderer[3];
		for(int i = 0; i < 3; i ++) {
			TiledSprites[i] = Instantiate(SpritePrefab);
			TiledSprites[i].transform.SetParent(transform);
			TiledSprites[i].sprite = Sprite;
			TiledSprites[i].sortingOrder = SortingOrder;
		}
		// The left, centre and right tiles sit exactly one sprite width apart.
		TiledSprites[0].transform.localPosition = new Vector3(-Sprite.bounds.size.x, 0, 0);
		TiledSprites[1].transform.localPosition = new Vector3(0, 0, 0);
		TiledSprites[2].transform.localPosition = new Vector3(Sprite.bounds.size.x, 0, 0);
		TimePassed = 0f;
	}

	void Update () {
		TimePassed += Time.deltaTime;
		if(TimePassed > TimeThreshold) {
			TimePassed = 0f;
		}

		TiledSprites[0].material.SetFloat("_Offset", TimePassed / TimeThreshold);
		TiledSprites[1].material.SetFloat("_Offset", TimePassed / TimeThreshold);
		TiledSprites[2].material.SetFloat("_Offset", TimePassed / TimeThreshold);

	}
}
