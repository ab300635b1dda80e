/*
 * Drives the summon gauge on the HUD from the player's summon points. SummonGaugeUpdate converts
 * the points into a percentage of SummonGaugeMax, stores it, snaps the fill image to a stepped
 * value and shows the summon button at 100 percent. While the stored percentage stays at or above
 * 100, Update pulses the alpha of the flash images each frame. The stored value only changes when
 * SummonGaugeUpdate is called, so the flashing and the ActiveSummonButton checks depend on a
 * caller refreshing it.
 */
using UnityEngine;
using System.Collections;

public class HUDSummonGauge : MonoBehaviour
{

	[SerializeField]
	private int _SummonSkillId = -1;
	public int SummonSkillId { get { return _SummonSkillId; } set { _SummonSkillId = value; } }

	[System.Serializable]
	public struct SummonGaugePunctuationState
	{
		public float	Percent;
		public float	Punctuation;
	}

	[SerializeField]
	private UnityEngine.UI.Image _SummonGaugeImage;
	public UnityEngine.UI.Image SummonGaugeImage { get { return _SummonGaugeImage; } }
	/// <summary>
	/// Percentage from the last SummonGaugeUpdate call, starting at zero, not raw points.
	/// </summary>
	private float SummonPointChageMagni;

	[SerializeField]
	private SummonGaugePunctuationState[]	_SummonGaugePunctuation;
	public SummonGaugePunctuationState[] SummonGaugePunctuation { get { return _SummonGaugePunctuation; } }

	public float FlashSpd = 5;
	public float SummonGaugeMax = 100;
	public int SummonGaugeAlphaMax = 255;
	public int SummonGaugeAlphaMin;

	[SerializeField]
	private GameObject _SummonButtonObj;
	public GameObject SummonButtonObj { get { return _SummonButtonObj; } }
	[SerializeField]
	private UnityEngine.UI.Image[] _SummonFlashEffectImg;
	public UnityEngine.UI.Image[] SummonFlashEffectImg { get { return _SummonFlashEffectImg; } }

	private IEnumerator Start()
	{
		isInitialized = false;

		SummonPointChageMagni = 0.0f;
		SummonGaugeImage.fillAmount = 0.0f;
		SummonButtonSet( false );

		isInitialized = true;
		yield break;
	}
	
	private void Update()
	{
		if( !isInitialized )
		{
			return;
		}
		if( SummonPointChageMagni >= 100 )
		{
			SummonButtonFlash();
		}
	}

	//インスタンス内召喚ポイント
	public float GetSummonPoint()
	{
		return ActorManager.GetPlayerSummonPoint();
	}

	//召喚ゲージ更新
	private bool isInitialized;
	public void SummonGaugeUpdate()
	{
		if( SummonGaugePunctuation == null )
		{
			return;
		}
       	float gageVal = GetSummonPoint();
		// When SummonGaugeMax is zero or less, the result is replaced by 100, so the gauge reads
		// as full.
		float gageValMagni = ( (float)gageVal / (float)SummonGaugeMax ) * 100.0f;
		if( SummonGaugeMax <= 0 )
		{
			gageValMagni = 100;
		}
		int punct_Length = SummonGaugePunctuation.Length;

		SummonPointChageMagni = gageValMagni;

		// Scans from the last entry down and takes the first whose Percent is reached. With
		// Percent rising through the array, that is the highest threshold passed: with entries
		// {0,0},{50,0.5},{100,1}, 60 points out of 100 gives 60 percent and a fill of 0.5. If no
		// entry matches, the fill keeps its previous value.
		for( int i = ( punct_Length-1); i >= 0; i-- )
		{
	        if( gageValMagni >= SummonGaugePunctuation[i].Percent )
	        {
	            SummonGaugeImage.fillAmount = SummonGaugePunctuation[i].Punctuation;
				break;
	        }
		}

        if( gageValMagni >= 100 )
        {
			SummonButtonSet( true );
        }
		else
		{
			SummonButtonSet( false );
		}
	}
  
	public void SummonButtonSet( bool _set )
	{
		// With no summon skill set (-1), the button and the flash images are left as they are.
		if( SummonSkillId == -1 )
		{
			return;
		}
        SummonButtonObj.SetActive( _set );
		foreach( UnityEngine.UI.Image setButton in SummonFlashEffectImg )
		{
			setButton.gameObject.SetActive( _set );
		}
	}

	public float ColorAlpha;
	private bool ColorAlphaUpFlag;
	/// <summary>
	/// Moves ColorAlpha by FlashSpd each call and bounces it between SummonGaugeAlphaMin and
	/// SummonGaugeAlphaMax. For example, rising from 252 with a step of 5 gives 257, which is
	/// clamped to 255 before the direction flips.
	/// </summary>
	public void SummonButtonFlash()
	{
		float _setAddNum = FlashSpd;
		bool _isAddmode = ColorAlphaUpFlag;
		if( _isAddmode )
		{
			ColorAlpha += _setAddNum;
			if( ColorAlpha >= SummonGaugeAlphaMax )
			{
				ColorAlpha = SummonGaugeAlphaMax;
				ColorAlphaUpFlag = !ColorAlphaUpFlag;
			}
		}
		else
		{
			ColorAlpha -= _setAddNum;
			if( ColorAlpha <= SummonGaugeAlphaMin )
			{
				ColorAlpha = SummonGaugeAlphaMin;
				ColorAlphaUpFlag = !ColorAlphaUpFlag;
			}
		}
		SetColorAlpha( ColorAlpha );
	}
	public void SetColorAlpha( float _set )
	{
		// Alpha is kept on a 0–255 scale and converted here to Unity's 0–1 colour range.
		float div = (_set / 255);
		foreach( UnityEngine.UI.Image setButton in SummonFlashEffectImg )
		{
			if( !setButton.IsActive() )
			{
				continue;
			}
			Color _setColor = setButton.color;
			_setColor.a = div;
			setButton.color = _setColor;
		}
	}

	public bool ActiveSummonButton()
	{
		bool retBit = false;
		if( SummonPointChageMagni >= 100 )
		{
			if( SummonSkillId != -1 )
			{
				retBit = true;
			}
		}
		return retBit;
	}
	
	//ブラウザ版オンラインプレイ中とサポート召喚ポイントを確認して召喚可能かを返す
	public bool ActiveSupportSummonButton( float _cost )
	{
		bool retBit = false;
		// The cost is compared against the stored percentage, not against raw summon points.
		if( SummonPointChageMagni >= _cost )
		{
			if( FFOPhotonClient.IsOnlinePlaying )
			{
				retBit = true;
			}
		}
		return retBit;
	}
}
