/*
 * Holds one spoken line: its text, the index of the role that speaks it, and its audio clip. The
 * constructor looks up the clip in VOManager for the player cast in that role in the current
 * scene. It falls back to a random test clip when voice-over is off or that scene and clip ID have
 * no entry.
 */
using UnityEngine;

public class Sentence
{
    public string Text;
    public AudioClip Clip;
    public int RoleIndex;

    public Sentence(int roleIndex, string text, string clipID)
    {
        Text = text;
        RoleIndex = roleIndex;

        if (!GameSettings.Instance.EnableVO)
        {
            // Random.Range with ints excludes the upper bound, so the index runs from 0 to
            // Length-1.
            Clip = SceneController.Instance.TestClips[UnityEngine.Random.Range(0, SceneController.Instance.TestClips.Length)];            
            return;
        }

        if (GameSettings.Instance.ShowAtomsLogs)
        {
            Debug.Log("SET INTRO SENTENCE clip[" + clipID + "] gentleman[" + SceneController.Instance.Players[SceneController.Instance.RoleIndexToPlayerIndex[RoleIndex]].VoiceOverID + "]"); 
        }
  
        // Lookup chain: RoleIndex goes to a player index through RoleIndexToPlayerIndex, then to
        // that player's VoiceOverID, then to the voice set. Both the scene name and clipID must be
        // present before the clip is read.
        if (VOManager.Instance.VO4Gentelmen[SceneController.Instance.Players[SceneController.Instance.RoleIndexToPlayerIndex[RoleIndex]].VoiceOverID].IntrosOutros.ContainsKey(SceneController.Instance.SceneName) &&
            VOManager.Instance.VO4Gentelmen[SceneController.Instance.Players[SceneController.Instance.RoleIndexToPlayerIndex[RoleIndex]].VoiceOverID].IntrosOutros[SceneController.Instance.SceneName].ContainsKey(clipID))
        {
            Clip = VOManager.Instance.VO4Gentelmen[SceneController.Instance.Players[SceneController.Instance.RoleIndexToPlayerIndex[RoleIndex]].VoiceOverID].IntrosOutros[SceneController.Instance.SceneName][clipID];
        }
        else
        {
            Clip = SceneController.Instance.TestClips[UnityEngine.Random.Range(0, SceneController.Instance.TestClips.Length)];
        }
    }

    /// <summary>
    /// Shared by all sentences and starts at -1, which cannot be a valid array index.
    /// </summary>
    public static int LastPlayedRoleIndex = -1;
}
