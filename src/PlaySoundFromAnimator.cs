/*
 * Plays a named AudioController sound, ignoring names it does not recognise.
 */
using UnityEngine;

public class PlaySoundFromAnimator : MonoBehaviour
{
    public void PlaySound(string _soundName)
    {
        if (AudioController.IsValidAudioID(_soundName) == false) { return; }
        AudioController.Play(_soundName);
    }
}
