/*
 * Holds one named animation's sprite frames and frame rate, plus entries keyed by frame index:
 * names to invoke and random replacement frames.
 */
using System.Collections.Generic;
using UnityEngine;

public class OSAnimationClip {

    public class RandomFrame {
        public int Chance;
        public Sprite Sprite;

        public RandomFrame(OSAnimationManager.RandomFrameDesc desc, Sprite sprite) {
            Chance = desc.Chance;
            Sprite = sprite;
        }
    }

    /// <summary>
    /// Starts as an empty array, so HasFrames is false until frames are assigned; its null check
    /// also covers the field being set to null.
    /// </summary>
    public Sprite[] Frames = new Sprite[0];
    public Dictionary<int, string> ToInvoke = new Dictionary<int, string>();
    public Dictionary<int, RandomFrame> ToReplace = new Dictionary<int, RandomFrame>();

    private string Name;
    private float FrameRate;

    public OSAnimationClip(string name, float frameRate) {
        Name = name;
        FrameRate = frameRate;
    }

    public string GetName() {
        return Name;
    }

    public float GetFrameRate() {
        return FrameRate;
    }

    public bool HasFrames() {
        return Frames != null && Frames.Length > 0;
    }
}
