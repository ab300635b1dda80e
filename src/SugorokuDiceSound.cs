using UnityEngine;

public class SugorokuDiceSound : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	/// <summary>
	/// Animator用の再生メソッド
	/// </summary>
	public void Play()
	{
		// Called from an animation event, so the dice sound plays in time with the animation clip.
		MenuSoundManager.Play(MenuSoundManager.SoundType.SugorokuDice);
	}
}
