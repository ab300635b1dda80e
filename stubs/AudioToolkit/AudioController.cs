// Stand-in for the audio toolkit that the game plays its sounds with (AudioController, AudioObject,
// AudioItem). Nothing is heard: it keeps what is playing, at what volume, and the clip's length
// (no clips are loaded here, so 0 unless set). Every audio id names an item, as the game's audio
// table (not part of this code) had one for each id the game plays.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	static readonly List<AudioObject> playing = new List<AudioObject>();
	static float globalVolume = 1f;

	static AudioController()
	{
		EngineLoop.Resetting += playing.Clear;
	}

	public static AudioObject Play(string audioID)
	{
		return Play(audioID, 1f, 0f, 0f);
	}

	public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f)
	{
		if (!IsValidAudioID(audioID))
		{
			Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
			return null;
		}
		var audio = new AudioObject { audioItem = new AudioItem { Name = audioID }, volume = volume, delay = delay, startTime = startTime };
		playing.Add(audio);
		return audio;
	}

	public static bool Stop(string audioID)
	{
		List<AudioObject> found = playing.Where(a => a.audioItem.Name == audioID).ToList();
		foreach (AudioObject audio in found)
		{
			audio.Stop();
		}
		return found.Count > 0;
	}

	public static float GetGlobalVolume()
	{
		return globalVolume;
	}

	public static bool IsValidAudioID(string audioID)
	{
		return !string.IsNullOrEmpty(audioID);
	}

	internal static void Stopped(AudioObject audio)
	{
		playing.Remove(audio);
	}
}

public class AudioItem
{
	public string Name;
}

/// <summary>One playing sound.</summary>
public class AudioObject
{
	public AudioItem audioItem;
	public float volume;
	public float delay;
	public float startTime;
	public float clipLength;

	public void Stop()
	{
		AudioController.Stopped(this);
	}

	public void FadeIn(float fadeInTime)
	{
	}

	/// <summary>Nothing is heard, so fading out ends the sound at once.</summary>
	public void FadeOut(float fadeOutLength)
	{
		Stop();
	}

	public void DestroyAudioObject()
	{
		Stop();
	}
}
