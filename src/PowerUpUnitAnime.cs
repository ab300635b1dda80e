using UnityEngine;

/// <summary>
/// アニメーションからSEを再生するだけ
/// エディタで適当にセットしてください
/// </summary>
public class PowerUpUnitAnime : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// アニメーションから再生する
    /// </summary>
    public void Sound(MenuSoundManager.SoundType _sound)
    {
        // Called by animation events; the sound type comes from the clip.
        MenuSoundManager.Play(_sound);
    }
}
