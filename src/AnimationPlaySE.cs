using UnityEngine;

/// <summary>
/// アニメーションからSEを再生するだけ
/// エディタで適当にセットしてください
/// </summary>
public class AnimationPlaySE : MonoBehaviour
{
    #region Status

    #endregion
    #region Initialized


    // Use this for initialization
    void Start()
    {

	}
	
	// Update is called once per frame
	void Update()
    {
	
	}

    #endregion
    #region Event

    /// <summary>
    /// アニメーションから再生する
    /// </summary>
    public void Sound( MenuSoundManager.SoundType _sound)
    {

        // Called by animation events, so the sound type is chosen in the animation clip.
        MenuSoundManager.Play(_sound);

    }
    #endregion

}
