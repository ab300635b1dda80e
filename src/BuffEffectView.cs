/*
 * Shows one active boost with a countdown. SetEffectContent looks up the boost's supplement in the
 * local master data, picks the background sprite by supplement type and the rate sprite by rate,
 * then shows the view. Each Update then counts down from LimitTime using unscaled frame time,
 * rewrites the time label, and hides the view once under a second remains.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using FFO_LocalMaster;

public class BuffEffectView : MonoBehaviour
{
	[SerializeField]
	Image BackImage;

	[SerializeField]
	Image RateImage;

	[SerializeField]
	Text TimeText;

    [SerializeField]
    Image Effect;

	[SerializeField]
	BoostInfo[] Boosts;

	[SerializeField]
	RateInfo[] Rates;

	/// <summary>
	/// Seeded with sec by SetEffectContent, but each Update replaces it with LimitTime minus
	/// ElapsedTime.
	/// </summary>
	public float LestTime { get; set; }
	public float LimitTime { get; set; }
	public float ElapsedTime { get; set; }
	
	bool isInitialized;
	/// <summary>
	/// Mirrors the GameObject's active state, so setting it false also stops this component's
	/// Update.
	/// </summary>
	public bool IsEffect {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

	[Serializable]
	public class BoostInfo
	{
		public string Kind;
		public Sprite BackSprite;
	}

	[Serializable]
	public class RateInfo
	{
		public int Rate;
		public Sprite RateSprite;
	}

	IEnumerator Start ()
	{
		isInitialized = false;

		isInitialized = true;
		yield break;
	}

	void Update ()
	{
		if ( !isInitialized ) {
			return;
		}
        LestTimeCalculation();
	}

    public void SetEffectContent(FFOAPI.Boost _boost)
    {
        //マスタからデータを引っ張ってくる

        if(_boost == null)
        {
            IsEffect = false;
            return;
        }

        FFO_LocalMaster.supplementsSupplement master = LocalMasterDataManager.GetSupplements(_boost.supplement_id);

        // Array.Find returns null when nothing matches; the error is logged and the previous
        // sprite stays.
        BoostInfo supplementInfo = Array.Find(Boosts, _ret => _ret.Kind == master.type);
        RateInfo rateInfo = Array.Find(Rates, _ret => _ret.Rate == _boost.rate);

        if(supplementInfo != null)
        {
            BackImage.sprite = supplementInfo.BackSprite;
        }
        else
        {
            Debug.LogError(master.purchase_kind + "が設定されてません");
        }

        if(rateInfo != null)
        {
            RateImage.sprite = rateInfo.RateSprite;
        }
        else
        {
            Debug.LogError(_boost.rate + "が設定されてません");
        }
		Effect.gameObject.SetActive(true);
		IsEffect = true;
		TimeText.text = ConvertTime(_boost.sec);
		// Seconds left from server timestamps, e.g. close_ts 1000 and now_ts 700 give 300.
		LimitTime = _boost.close_ts - _boost.now_ts;
		LestTime = _boost.sec;
		ElapsedTime = 0;
    }

    private void BoostReset()
    {
        TimeText.text = null;
        IsEffect = false;
        Effect.gameObject.SetActive(false);
    }
    string ConvertTime(int min)
	{
		// Splits the value into minutes and two-digit seconds, e.g. 125 gives "2:05".
		string time = ( min / 60 ).ToString() + ":" + ( min % 60 ).ToString( "D2" );

        string ReturnString = TextManager.InsertValueOutLabel("txt_w_LestTime", time);

        return ReturnString;
    }

	void LestTimeCalculation()
	{
		if(!IsEffect)
		{
			IsEffect = false;
			return;
		}

		float time = LimitTime;
		// Unscaled time keeps the countdown running when Time.timeScale changes.
		ElapsedTime += Time.unscaledDeltaTime;

		LestTime = time - ElapsedTime;
		
		TimeText.text = ConvertTime((int)LestTime);

		// Below one second the truncated value would show 0:00, so the view is hidden.
		if(LestTime < 1)
		{
            BoostReset();
        }
		
	}
}
