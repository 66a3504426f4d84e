using System;
using UnityEngine;

public class VOPlayer : MonoBehaviour
{
	private const string Menus = "owned by: Main menu, options, credits, quit, and the selection screen";

	public static VOPlayer Instance { get { throw new NotImplementedException(Menus); } }

	public void Play(AudioClip clip, IAudioClipListener listener, int playerIndex, float maxDuration) { throw new NotImplementedException(Menus); }
	public void PlayStereo(AudioClip clip, IAudioClipListener listener = null) { throw new NotImplementedException(Menus); }
	public void SkipAudio() { throw new NotImplementedException(Menus); }
}
