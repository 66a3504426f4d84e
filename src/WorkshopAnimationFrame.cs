/*
 * Lets a user step through every clip of a character's animator: the chosen clip loops, its
 * localised name fades in the label, an "n/total" counter updates, and a matching voice line can
 * play. SetupAnimator or SetupGentelman must run first to bind the animator; Ini then rebuilds the
 * clip list and starts playback. The next and previous buttons wrap CurrentAnimationID around the
 * clip count. UpdateForCurrentAnimation and PlayVoice both turn that index into a clip through the
 * enumeration order of the animator's Clips keys, so the two stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class WorkshopAnimationFrame : MonoBehaviour
{
	/// <summary>
	/// Clip names in Clips key enumeration order; position i here is the clip selected when
	/// CurrentAnimationID is i.
	/// </summary>
	private List<string> AnimationIDs = new List<string>();
	/// <summary>
	/// -1 means no clip selected yet; the first Ini turns it into 0.
	/// </summary>
	private int CurrentAnimationID = -1;
	public OSGentelmanAnimator GentelmanAnimator;
	public Image GentelmanImage;
	public Text CurrentAnimationText;
	public Text AnimationsCountText;
	public Button NextAnimationButton;
	public Button PreviousAnimationButton;
	private string ID;
	private Google2u.GentelmenListRow Desc;
	private bool WasIni = false;

	/// <summary>
	/// Each button changes the index before calling PlayVoice, so the voice line matches the newly
	/// selected clip. The navigation controls stay hidden until SetupAnimator binds an animator for
	/// the first time.
	/// </summary>
	private void Awake()
	{
		NextAnimationButton.onClick.AddListener(delegate
		{
			PlayNextAnimation();
			PlayVoice();
		});

		PreviousAnimationButton.onClick.AddListener(delegate
			{
				PlayPreviousAnimation();
				PlayVoice();
			});

		NextAnimationButton.gameObject.SetActive(false);
		PreviousAnimationButton.gameObject.SetActive(false);
		CurrentAnimationText.gameObject.SetActive(false);
		AnimationsCountText.gameObject.SetActive(false);
	}

	public void SetupAnimator( string scheme, GentelmanSpritesheet spritesheet)
	{
		// The first call takes the animator from this GameObject, initialises it and reveals the
		// controls. Later calls only re-setup that animator with the new scheme and spritesheet.
		// If an animator was already assigned before the first call, this branch is skipped and
		// the controls stay hidden.
		if( !GentelmanAnimator)
		{
			GentelmanAnimator = GetComponent<OSGentelmanAnimator>();
			GentelmanAnimator.Initialize(scheme,spritesheet, GentelmanImage, false);
			NextAnimationButton.gameObject.SetActive(true);
			PreviousAnimationButton.gameObject.SetActive(true);
			CurrentAnimationText.gameObject.SetActive(true);
			AnimationsCountText.gameObject.SetActive(true);
		}
		else
		{
			GentelmanAnimator.ResetupAnimator(scheme,spritesheet);
			
		}

		GentelmanImage.rectTransform.anchoredPosition = new Vector2(0, 2);
		GentelmanImage.SetNativeSize();
	}

	public void RefreshAnimator()
	{
		if(GentelmanAnimator)
		{
			GentelmanAnimator.Resume();
		}
	}

	/// <summary>
	/// Copying the keys into an array fixes the index order that PlayNextAnimation,
	/// PlayPreviousAnimation and PlayVoice all rely on.
	/// </summary>
	public void Ini()
	{
		AnimationIDs.Clear();
		String[] array = new string[GentelmanAnimator.GetAnimator().Clips.Keys.Count];
		GentelmanAnimator.GetAnimator().Clips.Keys.CopyTo(array, 0);

		for (int i = 0; i < array.Length; i++)
		{
			AnimationIDs.Add(GentelmanAnimator.GetAnimator().Clips[array[i]].GetName());
		}
			
		if(AnimationIDs.Count > 0)
		{
			RefreshAnimator();
			// The decrement cancels the increment in PlayNextAnimation, so the current index is
			// replayed. From -1: -2, then -1, then clamped to 0. With index 5 and only 3 clips: 4,
			// then 5, which wraps to 0.
			CurrentAnimationID --;
			PlayNextAnimation();
		}
		else
		{
			// With no clips the selection is cleared and the counter reads 0/0, but the name label
			// keeps its previous text.
			CurrentAnimationID = -1;
			AnimationsCountText.text = "0/0";
		}
	}

	/// <summary>
	/// Plays nothing unless an animator and clips exist and the editor controller holds a
	/// description with a non-empty VO id.
	/// </summary>
	private void PlayVoice()
	{
		if( GentelmanAnimator == null )
		{
			return;
		}

		if( GentelmanAnimator.GetAnimator() == null )
		{
			return;
		}

		if( GentelmanAnimator.GetAnimator().Clips == null)
		{
			return;
		}


		if( WorkshopEditorController.Instance && WorkshopEditorController.Instance.TemporaryGentelmenDesc != null && WorkshopEditorController.Instance.TemporaryGentelmenDesc._VO_ID.Length > 0 )
		{

			// The key array is rebuilt here rather than read from AnimationIDs, but it follows the
			// same key order, so CurrentAnimationID selects the same clip.
			String[] array = new string[GentelmanAnimator.GetAnimator().Clips.Keys.Count];
			GentelmanAnimator.GetAnimator().Clips.Keys.CopyTo(array, 0);

			if(CurrentAnimationID >= 0 && CurrentAnimationID < array.Length )
			{
				String name = GentelmanAnimator.GetAnimator().Clips[array[CurrentAnimationID]].GetName();
				string clip = String.Empty;
						
				switch( name )
				{
				case "select":
					clip = "INTRODUCTION";
					break;
				case "idle":
					clip = "NAME";
					break;
				case "think":
					{
						// Either think line is chosen with even odds.
						if( UnityEngine.Random.value < 0.5f )
						{
							clip = "THINK_LONG";
						}
						else
						{
							clip = "THINK_SHORT";
						}
					}
					break;
				case "talklow":
					clip = "INTRODUCTION";
					break;
				case "talkmedium":
					clip = "INTRODUCTION";
					break;
				case "talkcritical":
					clip = "INTRODUCTION";
					break;
				case "hitlow":
					clip = "PAIN_SMALL";
					break;
				case "hitmedium":
					clip = "PAIN_BIG";
					break;
				case "hitcritical":
					clip = "FALL";
					break;
				case "tea":
					// Tea stops any voice audio and plays a drinking sound instead, leaving clip
					// empty so no special clip follows.
					VOPlayer.Instance.SkipAudio();
					SoundManager.Instance.PlayGameSound("DrinkingTea");
					break;
				case "nearlooseidle":
					clip = "MISTAKE";
					break;
				case "looseidle":
					clip = "MISTAKE";
					break;
				case "loosetalk":
					clip = "MUMBLE";
					break;
				case "winidle":
					clip = "HAHA";
					break;
				case "wintalk":
					clip = "INTRODUCTION";
					break;			
				case "comebackobjectweak":
					clip = "INTRODUCTION";
					break;
				case "comebackobjectmediocre":
					clip = "INTRODUCTION";
					break;
				case "comebackobjectstrong":
					clip = "INTRODUCTION";
					break;
				// Unlisted clip names leave clip empty, so nothing plays.
				default:
					{
						break;
					}
				}
						
				// Play animation audio
				if( clip.Length > 0)
					WorkshopEditorController.Instance.PlaySpecialClip(clip);

			}
		}
	}
			
	private void PlayNextAnimation()
	{
		if(AnimationIDs.Count > 0)
		{
			CurrentAnimationID ++;
			// The index wraps at the clip count; with 3 clips, 2 becomes 3 and wraps to 0. The Max
			// call lifts a starting -1 to 0.
			if(CurrentAnimationID >= GentelmanAnimator.GetAnimator().Clips.Count)
			{
				CurrentAnimationID = 0;
			}

			CurrentAnimationID = Mathf.Max(CurrentAnimationID, 0);
			UpdateForCurrentAnimation();
		}
	}

	private void PlayPreviousAnimation()
	{
		if(AnimationIDs.Count > 0)
		{
			CurrentAnimationID --;
			if(CurrentAnimationID < 0)
			{
				// With 3 clips, 0 becomes -1 and wraps to 2. The Min call clamps an index left too
				// high after the clip set shrank: 7 becomes 6, then 2.
				CurrentAnimationID = GentelmanAnimator.GetAnimator().Clips.Count - 1;
			}

			CurrentAnimationID =Mathf.Min(CurrentAnimationID, GentelmanAnimator.GetAnimator().Clips.Count - 1);
			UpdateForCurrentAnimation();
		}
	}


	private void UpdateForCurrentAnimation()
	{
		// Out-of-range indices do nothing, so a failed wrap never plays or labels a wrong clip.
		if(CurrentAnimationID >= 0 && CurrentAnimationID < AnimationIDs.Count)
		{
			GentelmanAnimator.GetAnimator().PlayLoop(AnimationIDs[CurrentAnimationID]); 
		
			// Animation name
			string animName = AnimationIDs[CurrentAnimationID];
			string localisedName = string.Empty;
						
			switch( animName )
			{
				case "select":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_SELECT");
					break;
				case "idle":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_IDLE");
					break;
				case "think":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_THINK");
					break;
				case "talklow":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_TALKLOW");
					break;
				case "talkmedium":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_TALKMEDIUM");
					break;
				case "talkcritical":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_TALKCRITCAL");
					break;
				case "hitlow":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_HITLOW");
					break;
				case "hitmedium":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_HITMEDIUM");
					break;
				case "hitcritical":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_HITCRITICAL");
					break;
				case "tea":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_TEA");
					break;
				case "nearlooseidle":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_NEARLOOSEIDLE");
					break;
				case "looseidle":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_LOOSEIDLE");
					break;
				case "loosetalk":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_LOOSETALK");
					break;
				case "winidle":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_WINIDLE");
					break;
				case "wintalk":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_WINTALK");
					break;			
				case "comebackobjectweak":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_COMEBACKOBJECTWEAK");
					break;
				case "comebackobjectmediocre":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_COMEBACKOBJECTMEDIOCRE");
					break;
				case "comebackobjectstrong":
					localisedName = ScriptLocalization.Get("SteamWorkshop/ANIMATION_NAME_COMEBACKOBJECTSTRONG");
					break;
				default:
					{
						break;
					}
			}
					
			// The raw clip name is shown when the name has no case in the switch or its lookup
			// returns an empty string.
			if(localisedName.Length > 0)
			{
				CurrentAnimationText.text = localisedName;
			}
			else
			{
				CurrentAnimationText.text = animName;
			}

			// Clip number text
			AnimationsCountText.text = (CurrentAnimationID + 1) + "/" + GentelmanAnimator.GetAnimator().Clips.Count.ToString();

			// Animate
			LeanTween.cancel( CurrentAnimationText.gameObject );
			// Cancelling first stops an earlier fade from fighting over the alpha. The factor runs
			// from 0 to 4 over 3 seconds. Alpha stays 1 up to factor 3, then falls linearly to 0.5
			// at factor 4; for example, factor 3.5 gives 0.75.
			LeanTween.value(CurrentAnimationText.gameObject, delegate(float factor) {
				
				float alpha = 1.0f;
				if(factor > 3)
				{
					alpha =0.5f + 0.5f*( 4 - factor );
				}

				Color oldColor = this.CurrentAnimationText.color;
				oldColor.a = alpha;
				CurrentAnimationText.color = oldColor;
			}, 0, 4, 3.0f );			
		}
	}

	/// <summary>
	/// With resetup, an animator must already exist, and the scheme is taken from the description
	/// rather than the scheme argument. This path also skips the image repositioning that
	/// SetupAnimator does. Without resetup, the call goes through SetupAnimator, which may bind the
	/// animator for the first time.
	/// </summary>
	public void SetupGentelman(string gentelmanID, string scheme, GentelmanSpritesheet spritesheet, Google2u.GentelmenListRow gentelmanDesc, bool resetup = false )
	{
		ID = gentelmanID;
		Desc = gentelmanDesc;

		if(resetup)
		{
			if( !GentelmanAnimator )
			{
				Debug.LogError("No GentelmanAnimator");
				return;
			}
			else
			{
				GentelmanAnimator.ResetupAnimator(gentelmanDesc._AnimationScheme,spritesheet);	
			}
		}
		else
		{
			SetupAnimator(scheme, spritesheet);
		}
	}
}
