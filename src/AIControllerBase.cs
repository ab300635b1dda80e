/*
 * Plays enemy action sounds after a delay scaled by the speed factor, keeping each delay coroutine
 * and each started AudioObject in lists so StopMoveSound, StopAllSound, StopMove and OnDestroy can
 * stop them later. BaseInit creates the lists; PlayEnemyActSound also creates any that are
 * missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class AIController
{
	protected List<IEnumerator> playSoundList;
	protected List<AudioObject> audioObjectList;
	/// <summary>
	/// Subset of audioObjectList flagged to stop when movement ends.
	/// </summary>
	protected List<AudioObject> moveStopEndSoundList;


	public void BaseInit()
	{
		playSoundList = new List<IEnumerator>();
		audioObjectList = new List<AudioObject>();
		moveStopEndSoundList = new List<AudioObject>();
	}

	public void PlayEnemyActSound(string _name, float _delay, bool _moveStopEnd = false)
	{
		// Empty names are ignored.
		if(_name.Length == 0)
		{
			return;
		}
		if(audioObjectList == null)
		{
			audioObjectList = new List<AudioObject>();
		}
		if (playSoundList == null)
		{
			playSoundList = new List<IEnumerator>();
		}
		if (moveStopEndSoundList == null)
		{
			moveStopEndSoundList = new List<AudioObject>();
		}

		IEnumerator play = PlaySoundCR(_name, _delay, _moveStopEnd);

		// Kept so the pending delay can be stopped; entries stay until StopAllSound replaces the
		// list.
		playSoundList.Add(play);

		StartCoroutine(play);
	}

	public IEnumerator PlaySoundCR(string _name, float _delay, bool _moveStopEnd = false)
	{
		// The delay shrinks as speed rises: 1 s at AlterSpeed 2 waits 0.5 s.
		yield return new WaitForSeconds(_delay / actorEnemy.DynaParam.AlterSpeed);

        AudioObject seObj = AudioController.Play(_name);

		if(seObj != null)
		{
			audioObjectList.Add(seObj);
			if (_moveStopEnd)
			{
				moveStopEndSoundList.Add(seObj);
			}
		}
	}

	public void StopMoveSound()
	{
		foreach (AudioObject seObj in moveStopEndSoundList)
		{
			if (seObj != null)
			{
				seObj.Stop();
			}
		}

		// Replaced with a fresh list, while audioObjectList still holds these objects.
		moveStopEndSoundList = new List<AudioObject>();
	}

	public void StopAllSound()
	{
		foreach (IEnumerator playSound in playSoundList)
		{
			if (playSound != null)
			{
				StopCoroutine(playSound);
			}
			else 
			{
				Debug.LogError("設定がまずいのでインゲームEnemyプログラマに連絡");
			}
		}

		foreach (AudioObject seObj in audioObjectList)
		{
			if (seObj == null)
			{
			}
			else 
			{
				seObj.Stop();
			}
		}

		playSoundList = new List<IEnumerator>();
		audioObjectList = new List<AudioObject>();
	}

	private void OnDestroy()
	{
		// Stops the coroutines and sounds still running when the component is destroyed.
		if(startPartsBreakCR != null)
		{
			StopCoroutine(startPartsBreakCR);
		}

		if(startBossDownCR != null)
		{
			StopCoroutine(startBossDownCR);
		}

		if (playSoundList != null)
		{
			foreach (IEnumerator play in playSoundList)
			{
				if (play != null)
				{
					StopCoroutine(play);
				}
				else 
				{
					Debug.LogError("設定がまずいのでインゲームEnemyプログラマに連絡");
				}
			}
		}

		if (audioObjectList != null)
		{
			foreach (AudioObject seObj in audioObjectList)
			{
				if (seObj == null)
				{
				}
				else 
				{
					seObj.Stop();
				}
			}
		}
	}
}
