/*
 * Wraps the inspector-set Frames and FrameRate into an OSAnimationClip built in Awake and named
 * after this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class OSSceneAnimationClip : MonoBehaviour {

    public Sprite[] Frames;
    public float FrameRate;

    private OSAnimationClip Clip;

    void Awake() {
        Clip = new OSAnimationClip(gameObject.name, FrameRate);
        Clip.Frames = Frames;
    }

    public OSAnimationClip GetClip() {
        return Clip;
    }
}
