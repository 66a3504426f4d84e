/*
 * Shows a floating damage number and applies that damage to a player. Setup must run before Play,
 * because it supplies the listener, points, target player and destination. Play fades the text in;
 * once the fade finishes, MoveToDestination starts the move and fade-out tweens and calls Inflict
 * at once. Inflict plays a hit sound and damages the player. OnInflicted reports completion to the
 * same listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointsInflicted : MonoBehaviour
{
    public AudioClip ShowPointsClip;
    public AudioClip DamageClip;
    public AudioClip FinalDamageClip;

    public int Points;
    public int HurtPlayerIndex;

    private IPointsInflictedListener Listener;
    private static Vector3 initialScale = new Vector3(2f, 2f, 2f);
    private Vector3 Destination;
    private AudioSource Audio;
    private Text Text;

    //======================================================================
	// Unity
	//======================================================================
	
	private void Awake()
	{
        Audio = GetComponent<AudioSource>();

        Text = GetComponent<Text>();
    }

    private void Start()
	{
    }

    //======================================================================
	// Setup
	//======================================================================

    public void Setup(IPointsInflictedListener listener, int hurtPlayerIndex, int points, Transform parent, Vector3 position, Vector3 destination)
    {
        Listener = listener;
        HurtPlayerIndex = hurtPlayerIndex;
        Points = points;

        Destination = destination;

        // Text is fetched again because Setup can run before Awake: an inactive object does not
        // get Awake until Play activates it.
        Text = GetComponent<Text>();
        Text.text = points.ToString();
        var textColor = Text.color;
        // Alpha is set to zero so the number stays invisible until Play fades it in.
        textColor.a = 0f;
        Text.color = textColor;

        this.gameObject.transform.SetParent(parent, false);
        this.gameObject.transform.position = position;
    }

    public void Play()
    {
        // Activating first lets Awake run if it has not yet, so Audio is assigned before
        // PlayOneShot is called.
        gameObject.SetActive(true);
        Audio.PlayOneShot(ShowPointsClip);
        Audio.Play();

        // After the 0.25 s fade-in, the completion callback starts the next stage.
        LeanTween.alphaText(Text.rectTransform, 1f, 0.25f).setOnComplete(MoveToDestination);
    }

    private void MoveToDestination()
    {
        // Both tweens wait 0.5 s, but Inflict runs right away, so the damage is applied when the
        // hold starts, not after the move.
        LeanTween.move(gameObject, Destination, 0.1f).setDelay(0.5f);
        LeanTween.alphaText(Text.rectTransform, 0f, 0.1f).setDelay(0.5f);
        Inflict();
    }

    //======================================================================
	// private
	//======================================================================
	
    private void Inflict()
    {
        Listener.OnInflicting(Points);

        // WillBeIsDead is checked before InflictPoints, so the choice of sound reflects the
        // player's state before this damage is applied.
        if (GameBaseController.Instance.Players[HurtPlayerIndex].WillBeIsDead(Points))
        {
            Audio.PlayOneShot(FinalDamageClip);
        }
        else
        {
            Audio.PlayOneShot(DamageClip);
        }

        GameBaseController.Instance.Players[HurtPlayerIndex].InflictPoints(Points, Listener);
    }

    public void OnInflicted()
    {
        Listener.OnPointsInflicted();
    }
}
