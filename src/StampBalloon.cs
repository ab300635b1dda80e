/*
 * A speech balloon that shows an emotion icon. Init copies the sprite of a HUD child named after
 * parameter.sicon into this balloon's "Image" child, and InitIconMove then starts a coroutine that
 * animates that icon according to its kind. Each coroutine first waits the optional delay, steps
 * on unscaled frame time, and when done sets iconFlag and invokes the stored callback. CheckEnd
 * reports finished only once the base balloon is done and iconFlag is set. Init has to run before
 * InitIconMove because it assigns iconImage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StampBalloon : BaseBalloon {
    /// <summary>
    /// Times are in seconds of unscaled time; the AMPLITUDE and LEN values are offsets in the
    /// icon's rect transform units.
    /// </summary>
    const float ICON_MOVETIME = .3f;
	const float ICON_AMPLITUDETIME = .50000f;

	const float ICONMAX_AMPLITUDE = 10f;

	const float ICON_MAXROTTIME = .100000f;				///< しぐさ　ワイドな振動の全体時間

	const float ICON_DOWNTIME = .25f;
	const float ICON_DOWNLEN = 40f;

	const float ICON_WAVETIME = .32f;
	const float ICON_WAVELEN = 20f;

	Image iconImage;
	System.Action funcEndIcon = null;
	float waitTimeIcon = 0f;
	float iconCount = 0.0f;
	/// <summary>
	/// True once the current icon animation has finished; CheckEnd reads it and every coroutine
	/// loops until it is set.
	/// </summary>
	bool iconFlag = false;
	/// <summary>
	/// Index from 0 to 3 into AddValueX and AddValueY, picking the direction of the current quake
	/// offset.
	/// </summary>
	int iconDir = 0;
	/// <summary>
	/// Frame counter for the quake; the direction changes on every second frame.
	/// </summary>
	uint iconDelay = 0;
	/// <summary>
	/// Resting position taken when a movement starts, so quake offsets are added to it instead of
	/// piling up.
	/// </summary>
	Vector2 iconBasePos = Vector2.zero;

	//-----------------------------
	protected override void Start()
	{
	}
	
	protected override void Update()
	{
		base.Update();
	}

	//-----------------------------

	public override bool Init(GameObject dramaHudObj, ref DramaParam.ParamEnv param)
	{
		bool ret = false;

        ret = base.Init(dramaHudObj, ref param);
		if (ret)
		{
			//	アイコン取得
			GameObject IconObj = this.gameObject.transform.FindChild("Image").gameObject;
            GameObject iconObj = null;
			// NOTHING is replaced by NOTE so a sprite name always exists; the write-back also
			// makes InitIconMove treat the icon as NOTE.
			if (this.parameter.sicon == DramaParam.ICON_KIND.NOTHING)
			{
				parameter.sicon = DramaParam.ICON_KIND.NOTE;
			}
			// D2 pads the kind value to two digits, so kind 3 looks up "emo_03" under the HUD
			// object.
			string name = string.Format("emo_{0:D2}", (int)parameter.sicon);
			iconImage = IconObj.GetComponent<Image>();
			if (iconImage == null)
			{
				return false;
			}
			iconObj = dramaHudObj.transform.FindChild(name).gameObject;
			if (iconObj == null)
			{
				return false;
			}
			SpriteRenderer renderer = iconObj.GetComponent<SpriteRenderer>();
			Sprite sprite = renderer.sprite;
			// The icon reuses the sprite of the HUD's SpriteRenderer template, so the HUD must
			// hold one child per icon kind.
			iconImage.sprite = sprite;
		}
		return ret;
	}

	public override void SetSize(float wordWidth, float wordHeight)
	{
		base.SetSize(wordWidth, wordHeight);
	}

	public override Vector2 GetTotalSize()
	{
		return base.GetTotalSize();
	}

	//--------------------------------------------
	//--------------------------------------------
	public override bool CheckEnd()
	{
		bool ret = false;
		if (base.CheckEnd())
		{
			// Both conditions must hold: the base balloon reports done and the icon animation has
			// set iconFlag.
			ret = iconFlag;
		}
		return ret;
	}

	//ICON動作開始
	public void InitIconMove(float wait = 0, System.Action funcCb = null)
	{
		// Resets progress and stores the callback and delay that the started coroutine reads.
		iconFlag = false;
		iconCount = 0.0f;
		iconBasePos = iconImage.rectTransform.anchoredPosition;
		funcEndIcon = funcCb;
		waitTimeIcon = wait;

		switch (this.parameter.sicon)
		{
		case DramaParam.ICON_KIND.HEART:
			StartCoroutine(MainIconDoubleCR());
			break;
		case DramaParam.ICON_KIND.ANGER:
			StartCoroutine(MainIconQuakeCR());
			break;
		case DramaParam.ICON_KIND.EXCLAMATION:
			StartCoroutine(MainIconJumpCR());
			break;
		case DramaParam.ICON_KIND.NOTE:
		case DramaParam.ICON_KIND.QUESTION:
		case DramaParam.ICON_KIND.ELECTRIC:
		// These kinds have no motion and count as finished at once; funcCb is not called on this
		// path.
		default:
			iconFlag = true;
			break;
		}
	}

	//ハート
	IEnumerator MainIconDoubleCR()
	{
		iconFlag = false;
		// Starts transparent at zero scale so nothing shows during the delay.
		iconImage.rectTransform.localScale = new Vector3(0, 0, 1);
		iconImage.color = new Color(iconImage.color.r, iconImage.color.g, iconImage.color.b, 0f);
		if (waitTimeIcon > 0f)
		{
			yield return DramaSystem.DramaWaitForSeconds(waitTimeIcon);
		}

		while (!iconFlag)
		{
			iconCount += Time.unscaledDeltaTime;
			if (iconCount >= ICON_MOVETIME)
			{
				// Clamping makes the final frame land exactly at lev 1, so the animation ends at
				// full opacity and scale 1.
				iconCount = ICON_MOVETIME;
			}
			float lev = (iconCount / ICON_MOVETIME);
			iconImage.color = new Color(iconImage.color.r, iconImage.color.g, iconImage.color.b, lev);
			// Pops past full size and settles: lev 0.5 gives scale 0.5 + 0.75 = 1.25, lev 1 gives
			// scale 1.
			float scale = lev + (Mathf.Sin(Mathf.PI * lev) * .75f);
			iconImage.rectTransform.localScale = new Vector3(scale, scale, 1f);
			if (iconCount >= ICON_MOVETIME)
			{
				iconFlag = true;
				if (funcEndIcon != null)
				{
					funcEndIcon();
				}
				break;
			}

			yield return null;
		}
		yield break;
	}

	//怒り
	IEnumerator MainIconQuakeCR()
	{
		iconFlag = false;
		iconImage.rectTransform.localScale = new Vector3(1, 1, 1);
		// Starting direction is random; Random.Range with ints excludes the upper bound, giving 0
		// to 3.
		iconDir = Random.Range(0, 4);
		iconCount = 0.0f;
        iconDelay = 0;
		if (waitTimeIcon > 0f)
		{
			yield return DramaSystem.DramaWaitForSeconds(waitTimeIcon);
		}

		while (!iconFlag)
		{
			iconCount += Time.unscaledDeltaTime;
			if (iconCount >= ICON_AMPLITUDETIME)
			{
				iconCount = ICON_AMPLITUDETIME;
			}
			float lev = (iconCount / ICON_AMPLITUDETIME);
			// Amplitude falls linearly from 10 to 0 over half a second; at 0.25 s the offset is 5
			// units.
			float lvl = ICONMAX_AMPLITUDE * (1f - lev);
			Vector2 pos = new Vector2(lvl * AddValueX[iconDir], lvl * AddValueY[iconDir]);
			iconImage.rectTransform.anchoredPosition = iconBasePos + pos;
            iconDelay++;
			if ((iconDelay & 1) == 0)
			{
				// Adding 1 to 3 modulo 4 always picks a direction different from the current one.
				iconDir = (iconDir + Random.Range(1, 4)) % 4;
			}
			if (iconCount >= ICON_AMPLITUDETIME)
			{
				iconFlag = true;
				if (funcEndIcon != null)
				{
					funcEndIcon();
				}
				break;
			}

			yield return null;
		}
		yield break;
	}

	//驚き
	IEnumerator MainIconJumpCR()
	{
		Vector2 pos = iconImage.rectTransform.anchoredPosition;
		float vpos = 0f;
		float grlv = 4.5f;
		float dclv = .5f;
		float bpos = pos.y;
		int bcnt = 0;
		iconFlag = false;
		iconImage.color = new Color(iconImage.color.r, iconImage.color.g, iconImage.color.b, 0f);
		iconImage.rectTransform.localScale = new Vector3(1, 1, 1);
		if (waitTimeIcon > 0f)
		{
			yield return DramaSystem.DramaWaitForSeconds(waitTimeIcon);
		}
		iconImage.color = new Color(iconImage.color.r, iconImage.color.g, iconImage.color.b, 1f);
		while (!iconFlag)
		{
			// Scales per-frame steps to a 60 fps baseline, so a 30 fps frame gives 2 and the hop
			// lasts about the same time.
			float frlv = Time.unscaledDeltaTime * 60f;
			// Velocity 4.5 shrinking by 0.5 per baseline frame makes the first hop rise about 22.5
			// units at 60 fps before falling.
			vpos += grlv * frlv;
			grlv -= dclv * frlv;
			pos.y = bpos + vpos;
			iconImage.rectTransform.anchoredPosition = pos;

			// Each landing clamps to the base height and rebounds at half the speed; the loop ends
			// on the fourth landing.
			if (vpos < 0f)
			{
				vpos = 0f;
				grlv = -grlv * .5f;
				bcnt++;
				if (bcnt > 3)
				{
					iconFlag = true;
					if (funcEndIcon != null)
					{
						funcEndIcon();
					}
					break;
				}
			}

			yield return null;
		}
		yield break;
	}

	// しぐさ　ワイド　振動
	private IEnumerator MainIconWideRotCR()
	{
		float xvec = (Mathf.PI * .15f) * ((!parameter.dir) ? 1.0f : -1.0f);
		float cnt = 0f;
		iconFlag = false;
		if (waitTimeIcon > 0f)
		{
			yield return DramaSystem.DramaWaitForSeconds(waitTimeIcon);
		}
		while (!iconFlag)
		{
			cnt += Time.unscaledDeltaTime;
			if (cnt > ICON_MAXROTTIME)
			{
				cnt = ICON_MAXROTTIME;
			}
			float lev = (cnt / ICON_MAXROTTIME);
			iconImage.rectTransform.localRotation = Quaternion.Euler(0f, 0f, (xvec * Mathf.Sin(Mathf.PI * lev) * Mathf.Rad2Deg));

			if (cnt >= ICON_MAXROTTIME)
			{
				iconFlag = true;
				if (funcEndIcon != null)
				{
					funcEndIcon();
				}
				break;
			}

			yield return null;
		}
		yield break;
	}

	// しぐさ　ダウン
	private IEnumerator MainIconDownCR()
	{
		Vector3 sclv = new Vector3(0f, 0f, 1f);
		float cnt = 0f;
		iconImage.color = new Color(iconImage.color.r, iconImage.color.g, iconImage.color.b, 0f);
		if (waitTimeIcon > 0f)
		{
			yield return DramaSystem.DramaWaitForSeconds(waitTimeIcon);
		}
		iconImage.color = new Color(iconImage.color.r, iconImage.color.g, iconImage.color.b, 1f);
		iconImage.rectTransform.localScale = sclv;
		iconImage.rectTransform.pivot = new Vector2(iconImage.rectTransform.pivot.x, 1f);
		while (!iconFlag)
		{
			cnt += Time.unscaledDeltaTime;
			if (cnt >= ICON_DOWNTIME)
			{
				cnt = ICON_DOWNTIME;
			}
			float lev = (cnt / ICON_DOWNTIME);
			sclv.x = sclv.y = (1f - Mathf.Pow((1f - lev), 2f)) + (Mathf.Sin(-Mathf.PI * lev) * .4f);
			iconImage.rectTransform.localScale = sclv;
			iconImage.rectTransform.localPosition = new Vector2(iconImage.rectTransform.localPosition.x, (1f - Mathf.Pow(lev, 2)) * ICON_DOWNLEN);
			if (cnt >= ICON_DOWNTIME)
			{
				iconFlag = true;
				if (funcEndIcon != null)
				{
					funcEndIcon();
				}
				break;
			}

			yield return null;
		}
		yield break;
	}

	// しぐさ　ビブラート
	private IEnumerator MainIconWaveCR()
	{
		Vector2 pos = iconImage.rectTransform.anchoredPosition;
		float bpos = pos.y;
		float cnt = 0f;
		iconFlag = false;
		iconImage.color = new Color(iconImage.color.r, iconImage.color.g, iconImage.color.b, 0f);
		if (waitTimeIcon > 0f)
		{
			yield return DramaSystem.DramaWaitForSeconds(waitTimeIcon);
		}
		while (!iconFlag)
		{
			cnt += Time.unscaledDeltaTime;
			if (cnt > ICON_WAVETIME)
			{
				cnt = ICON_WAVETIME;
			}
			float lev = (cnt / ICON_WAVETIME);
			pos.y = bpos + (Mathf.Sin(-Mathf.PI * 2f * lev) * (lev < .5f ? ICONMAX_AMPLITUDE : ICON_WAVELEN));
			iconImage.rectTransform.anchoredPosition = pos;
			iconImage.color = new Color(iconImage.color.r, iconImage.color.g, iconImage.color.b, lev);
			if (cnt >= ICON_WAVETIME)
			{
				iconFlag = true;
				if (funcEndIcon != null)
				{
					funcEndIcon();
				}
				break;
			}

			yield return null;
		}
		yield break;
	}


}
