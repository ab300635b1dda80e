/*
 * Manages the world menu's boost indicator slots. SetEffect places a boost into the first free
 * ItemEffect slot, LestTimeCalculation counts each active slot down and frees it when time runs
 * out, and OnTapItem toggles the detail backing of one tapped slot at a time. Once Start has run,
 * Update keeps each slot's text backing 50 units wider than its text every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MenuWorldMenu : MonoBehaviour
{
	[SerializeField]
	GameObject BaseBanner;

	[SerializeField]
	ScrollRect BannerScrollRect;

	[SerializeField]
	List<ItemEffect> ItemEffectList;

	private ItemEffect SelectItemEffect;

	private bool isInitialized;

	private IEnumerator Start()
	{
		isInitialized = false;
	       
		isInitialized = true;

		yield break;

	}

	private void Update()
	{
		if (isInitialized == false)
			return;

		foreach( var lo_Effect in ItemEffectList )
		{
			lo_Effect.Update();
		}

	}


	public bool SetActive { set { this.gameObject.SetActive(value); } }
	
	/// <summary>
	/// Left resets slot 1 and right resets slot 0, so ItemEffectList needs at least two entries.
	/// </summary>
	public void EffectResetLeft() {
		ItemEffectList [1].Reset ();
	}

	public void EffectResetRight() {
		ItemEffectList [0].Reset ();
	}

	/// <summary>
	/// Fills the first free slot; when every slot is busy,
	/// nothing is set.
	/// </summary>
	public void SetEffect(FFOAPI.Boost _boost)
	{
		foreach( var lo_Effect in ItemEffectList )
		{
			if( lo_Effect.IsEffect == true )
			{
				continue;
			}

			lo_Effect.SetEffectContent(_boost);
			lo_Effect.Obj.SetActive(true);
			lo_Effect.IsEffect = true;

			break;
		}
	}

	/// <summary>
	/// Advances each active boost timer by unscaled time so pausing the game does not stop the
	/// countdown. Free slots are skipped, so a later boost still counts down after an earlier one ends.
	/// </summary>
	public void LestTimeCalculation() {

		foreach( var lo_Effect in ItemEffectList )
		{
			if (lo_Effect.IsEffect == false)
			{
				continue;
			}

			float lo_LimitTime = lo_Effect.LimitTime;

			lo_Effect.ElapsedTime += Time.unscaledDeltaTime;
			// Remaining time is the limit minus the accumulated time, e.g. a limit of 600 after
			// 1.5 has elapsed leaves 598.5; at zero or below the slot is reset, which also clears
			// IsEffect so SetEffect can reuse it.
			lo_Effect.LestTime = lo_LimitTime - lo_Effect.ElapsedTime;
			lo_Effect.UpDateTime();

			if (lo_Effect.LestTime <= 0)
			{
				lo_Effect.Reset();
				lo_Effect.Hide();
				lo_Effect.Obj.SetActive(false);
			}
		}


	}


	public void OnTapItem(GameObject _obj )
	{
		// Tapping the selected slot again deselects it, tapping another hides the old backing and
		// shows the new one, and an object not in the list gives null, which clears the selection.
		var lo_Item = ItemEffectList.Find( (data) => data.Obj == _obj );

		if (SelectItemEffect != null)
		{
			SelectItemEffect.Hide();
		}

		if (SelectItemEffect == lo_Item)
		{
			SelectItemEffect = null;
		}
		else
		{
			SelectItemEffect = lo_Item;
		}

		if (SelectItemEffect != null)
		{
			SelectItemEffect.Show();
		}
	}





	[System.Serializable]
	public class ItemEffect
	{
		public GameObject Obj;
		public Text Text;
		public Text Time;
		public Image TextBack;
		public bool IsEffect = false;

		private FFOAPI.Boost Boost;
		public FFOAPI.Boost GetBoost { get{ return Boost;} }

		public float LestTime = 0f;
		public float LimitTime = 0f;
		public float ElapsedTime = 0f;



		public void Hide() {
			TextBack.gameObject.SetActive (false);
		}

		public void Show() {
			TextBack.gameObject.SetActive (true);
		}

		public void Update()
		{
			Vector2 lo_size = TextBack.rectTransform.sizeDelta;
			lo_size.x = Text.rectTransform.sizeDelta.x + 50f;
			TextBack.rectTransform.sizeDelta = lo_size;
		}


		public void SetEffectContent(FFOAPI.Boost _boost)
		{
			Time.text = ConvertTime(_boost.sec);
			Text.text = _boost.type + ((1 + (_boost.rate / 100)).ToString());

			//残り時間をカウント(最初に取得した得ブーストの残り時間 現在使用されているブーストとは関係ない)
			LimitTime = _boost.close_ts - _boost.now_ts;							//終了時間ーサーバー時間	（最初に取得したアイテムの終了時間が後から使ったプーストになっている）
			LestTime = _boost.sec;
			ElapsedTime = 0f;
			Boost = _boost;
		}

		public void UpDateTime()
		{
			Time.text = ConvertTime(LestTime);
		}

		public void Reset()
		{
			Time.text = null;
			Text.text = null;
			IsEffect = false;
			Boost = null;
			Obj.SetActive(false);
		}


		/// <summary>
		/// Divides the value by 60 and shows the whole part with the minute word, e.g. 150 gives 2;
		/// when that part is 0 but the value is positive, e.g. 45, it shows 45 % 60 = 45 with the
		/// second word instead, and 0 shows 0 with the minute word.
		/// </summary>
		string ConvertTime(float min)
		{
			float mHour = min / 60;

			string loString = TextManager.InsertValueOutLabel( "txt_w_LestTime", (int)mHour ) + TextManager.GetOutGameTextByLabel( "wrd_w_Minute" );

			if ((int)mHour == 0 && min > 0) {

				mHour = min % 60;				//60で割った余
				loString = TextManager.InsertValueOutLabel("txt_w_LestTime", (int)mHour) + TextManager.GetOutGameTextByLabel("wrd_p_Sec");
			}
			return loString;
		}
	}
}
