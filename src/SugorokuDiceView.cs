/*
 * Forwards dice control to a single SugorokuDiceTableView held in SugorokuDiceTableOne, so most
 * methods are one-line relays. Table visibility is chosen by DiceTablePattern, where only One
 * shows the table with throwing enabled and every other pattern hides it and disables throwing.
 * The last stock count set through SetNowStock is also kept in the static NowDiceStock. Start
 * shows pattern One.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SugorokuDiceView : MonoBehaviour {

		/// <summary>
	/// サイコロのテーブルの表示パターン
	/// </summary>
	public enum DiceTablePattern
	{
		None,
		One,
		Two,
		Three,
	}

	/// <summary>
	/// サイコロのテーブル
	/// </summary>
	[SerializeField]
	private SugorokuDiceTableView SugorokuDiceTableOne = null;

	/// <summary>
	/// Static, so it is shared by every instance and readable without a reference; only SetNowStock
	/// writes it here.
	/// </summary>
	public static int NowDiceStock = 0;

	// 1つ前にセットしたDiceTable
	DiceTablePattern DiceTableLog = 0;

    public int GetDiceDiceTableINT()
    {
        int temp = 0;

        return temp;
    }

    // Use this for initialization
    void Start () {
		// Shows the table with throwing enabled as soon as the view starts.
		SetActiveDiceTable(DiceTablePattern.One);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
	/// <summary>
	/// サイコロを押下できるかどうか
	/// </summary>
	/// <param name="_setactive">trueの時押下できる</param>
	public void SetActiveThrow(bool _setactive)
	{
		SugorokuDiceTableOne.SetActiveThrow(_setactive);
	}

	
	public void SetDiceEffect(int _id)
	{
	}


	/// <summary>
	/// 次回サイコロを振れる時間を設定
	/// </summary>
	/// <param name="_unixtime">1970年1月1日からの時間</param>
	public void SetNextThrowTime(ulong _unixtime)
	{
		// Converted only to log the local date and time; the raw value is forwarded unchanged.
		DateTime tracktestdatetime = MainMenuConst.UNIX_EPOCH.AddSeconds( _unixtime ).ToLocalTime();

		Debug.Log( string.Format( "次回スロー = {0}年{1,2}月{2,2}日({3}){4,2}:{5:D2}",
								  tracktestdatetime.Year,
								  tracktestdatetime.Month,
								  tracktestdatetime.Day,
								  MainMenuConst.DayOfWeekName[tracktestdatetime.DayOfWeek],
								  tracktestdatetime.Hour,
								  tracktestdatetime.Minute ) );


		SugorokuDiceTableOne.SetNextThrowTime(_unixtime);
	}

	/// <summary>
	/// ストック数を設定する
	/// </summary>
	/// <param name="_count">ストック数</param>
	public void SetNowStock(int _count)
	{
		// The static copy is updated before the table redraws its count.
		NowDiceStock = _count;
		SugorokuDiceTableOne.SetNowStock(_count);
	}

	/// <summary>
	/// サイコロテーブルの表示非表示の設定
	/// </summary>
	/// <param name="_active">falseの時非表示/trueの時表示</param>
	public void SetActiveDiceTable(bool _active)
	{
		if (_active == false)
		{
			SugorokuDiceTableOne.SetActive(false, false);
		}
		else
		{
			// Showing the table always means pattern One, which also enables throwing.
			SetActiveDiceTable(DiceTablePattern.One);
		}
	}

	/// <summary>
	/// SugorokuDiceView自体のActive変更
	/// </summary>
	/// <param name="_active">falseの時非表示/trueの時表示</param>
	public void SetActive(bool _active)
	{
		if(gameObject.activeSelf != _active ) {
			gameObject.SetActive(_active);
		}
	}

	/// <summary>
	/// サイコロテーブルを表示非表示を選択する
	/// </summary>
	/// <param name="_tablepattern">選ぶパターン</param>
	public void SetActiveDiceTable(DiceTablePattern _tablepattern)
	{
		// None, Two, Three and any unlisted value all hide the table and disable throwing, which
		// also zeroes its dice count.
		switch (_tablepattern)
		{
			case DiceTablePattern.None:
			default:
				SugorokuDiceTableOne.SetActive(false, false);
				break;
			case DiceTablePattern.One:
				SugorokuDiceTableOne.SetActive(true, true);
				break;
			case DiceTablePattern.Two:
				SugorokuDiceTableOne.SetActive(false, false);
				break;
			case DiceTablePattern.Three:
				SugorokuDiceTableOne.SetActive(false, false);
				break;
		}
	}

	/// <summary>
	/// サイコロを決定した値にする
	/// </summary>
	/// <param name="_dice">サイコロの出目</param>
	/// <returns>常にtrue</returns>
	public bool ThrowDice(List<int> _dice)
	{
		// The table's return value is not passed on; callers get true either way.
		SugorokuDiceTableOne.ThrowDice(_dice);
		 
		return true;
	}

	/// <summary>
	/// サイコロを再生
	/// </summary>
	/// <returns>常にtrue</returns>
	public bool PlayThrowAnimation()
	{
		SugorokuDiceTableOne.PlayThrowAnimation();
		return true;
	}
	// スロー移動終了時に実行される関数
	public void FinichMove()
	{
		// The table restores its dice layout and clears the shared item id here.
		SugorokuDiceTableOne.MoveFinish();
	}


	/// <summary>
	/// サイコロを振れる状態か
	/// </summary>
	/// <param name="_setinteractable">trueの時押下可</param>
	public void SetInteractableDiceButton(bool _setinteractable)
	{
		SugorokuDiceTableOne.SetInteractableDiceButton(_setinteractable);

	}
}
