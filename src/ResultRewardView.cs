/*
 * Animates the quest-result reward screen. Init places the rank gauge at the exp held before the
 * quest. Each UpdateView call then first counts the gained exp into the gauge, and after that
 * counts bonus gil and mana up from zero. Crossing a rank threshold refreshes the rank and plays a
 * party voice, and finishing the exp shows the rank-up popup. UpdateSkip jumps to the final
 * values, and IsSkip reports whether any counter is still running.
 */
using UnityEngine;
using FFOAPI;
using UnityEngine.UI;

public class ResultRewardView : ResultBaseView
{
	/// <summary>
	/// Count-up step per unit of ResultMenu.DeltaTime, truncated to an int. A delta of 0.02 adds 2,
	/// and any delta below 0.01 adds 0, so that call advances nothing.
	/// </summary>
	private static readonly int ADD_NUMBER = 100;

	private int MaxAdd;
	private int ShowAdd;
	private int Total;
	[SerializeField]
	private GameObject RankUp;
	[SerializeField]
	private Text Rank;
	[SerializeField]
	private Text RestEmpiricalValue;
	[SerializeField]
	private Slider EmpiricalValueGauge;

	private FFO_LocalMaster.rank_dataRank_datum NowRank;
	private FFO_LocalMaster.rank_dataRank_datum NextRank;

	[SerializeField]
	private GameObject ManaBoost;
	[SerializeField]
	private GameObject GilBoost;
	[SerializeField]
	private Image ManaBoostIcon;
	[SerializeField]
	private Text ManaText;
	private int ManaCount;
	private int ManaMax;
	[SerializeField]
	private Image GilBoostIcon;
	[SerializeField]
	private Text GilText;
	private int GilCount;
	private int GilMax;


	[SerializeField]
	private ResultRankUpPopup RankUpPopup;

	private AudioObject RankLoopSE;
	private bool		RankLoopSEFlag;



	public override void Init()
	{
		if(ResultMenu.PrevHeader != null && ResultMenu.PrevHeader.item_boost != null)
		{
			Debug.Log(ResultMenu.PrevHeader.item_boost.supplement_id + ":" + ResultMenu.PrevHeader.item_boost.rate);
			var local = LocalMasterDataManager.GetSupplements(ResultMenu.PrevHeader.item_boost.supplement_id);
			GilBoostIcon.sprite = ResultMenu.GetBoostIcon(local,"GIL");
			GilBoost.SetActive(GilBoostIcon.sprite != null);
			ManaBoostIcon.sprite = ResultMenu.GetBoostIcon(local,"MANA");
			ManaBoost.SetActive(ManaBoostIcon.sprite != null);
		}

		GilCount = 0;
		GilMax = ResultMenu.QuestResultReturn.bonus_gil;

		ManaCount = 0;
		ManaMax = ResultMenu.QuestResultReturn.bonus_mana;

		ManaText.text = "0";
		GilText.text = "0";




		var res = ResultMenu.QuestResultReturn;
		// Exp before the quest is the new total minus the gain. For example, a total of 1200 and a
		// gain of 300 start the gauge at 900.
		int pre = res.header.exp - res.exp;
		GetExp(pre,out NextRank,out NowRank);
		InitReward(res.exp,res.header.exp);

		// Raising the flag around the first refresh keeps the looping digit sound from starting
		// during Init.
		RankLoopSEFlag = true;
		UpdateEmpiricalValueGauge();
		RankLoopSEFlag = false;
	}

	public override void UpdateView()
	{
		int add = (int)(ADD_NUMBER * ResultMenu.DeltaTime);
		if(ShowAdd < MaxAdd)
		{
			ShowAdd += add;
			if(ShowAdd >= MaxAdd)
			{
				ShowAdd = MaxAdd;
				if(ResultMenu.PrevHeader.rank != ResultMenu.QuestResultReturn.header.rank)
				{
					AudioController.Play("Result_Rank_Up");
					RankUpPopup.Show(ResultMenu.PrevHeader.rank,ResultMenu.QuestResultReturn.header.rank);
					// Overwriting the previous rank keeps this branch from showing the popup again
					// on later calls.
					ResultMenu.PrevHeader.rank = ResultMenu.QuestResultReturn.header.rank ;// 抑制
				}
			}
			UpdateEmpiricalValueGauge();
		}
		else
		{
			if(RankLoopSE != null)
			{
				RankLoopSE.Stop();
			}

			if(GilCount < GilMax)
			{
				GilCount += add;
				if(GilCount >= GilMax)
				{
					GilCount = GilMax;
				}
				GilText.text = GilCount.ToString();
			}

			if(ManaCount < ManaMax)
			{
				ManaCount += add;
				if(ManaCount >= ManaMax)
				{
					ManaCount = ManaMax;
				}
				ManaText.text = ManaCount.ToString();
			}
		}
	}

	private void InitReward(int _maxAdd,int _total)
	{
		MaxAdd = _maxAdd;
		ShowAdd = 0;
		// Total holds the exp from before the quest, so Total + ShowAdd is the exp shown so far.
		Total = _total - _maxAdd;
	}

	private void UpdateEmpiricalValueGauge()
	{
		// With no higher rank, the exp count-up ends at once with a full gauge.
		if(NextRank == null)
		{
			ShowAdd = MaxAdd;
			UpdateStatus(1.0f,0);
			return;
		}
		int temp = Total + ShowAdd;

		// GetExp finds both ranks again from the current exp, so passing several thresholds in one
		// step still lands on the right rank.
		if(NextRank.exp <= temp)
		{
			GetExp(temp,out NextRank,out NowRank);
			RankUp.SetActive(true);

			if(MainMenu.SelectedParty.units != null)
			{
				int rand = Random.Range(0,MainMenu.SelectedParty.units.Length);
				FFOAudio.PlayVoice(FFOAudio.VoicePattern.Menu_002,MainMenu.SelectedParty.units[rand].id);
			}
			else
			{
				Debug.LogWarning("パーティのユニットデータがありません");
			}
		}


		if(NextRank != null)
		{
			// Fill within the current rank. With now 1000, next 1500 and exp 1200, the fill is 0.4
			// and 300 exp remain.
			float gauge = (float)(temp - NowRank.exp) / (float)(NextRank.exp - NowRank.exp);
			UpdateStatus(gauge,NextRank.exp - temp);

			if(!RankLoopSEFlag)
			{
				RankLoopSEFlag = true;
				RankLoopSE = AudioController.Play("Result_RankDigit_Loop");
			}
		}
		else
		{
			UpdateStatus(1.0f,0);
		}
	}

	private void GetExp(int _exp,out FFO_LocalMaster.rank_dataRank_datum _outNext,out FFO_LocalMaster.rank_dataRank_datum _outNow)
	{
		FFO_LocalMaster.rank_dataRank_datum next = null;
		FFO_LocalMaster.rank_dataRank_datum now = null;

		// Ranks are scanned in list order: now is the last entry with exp ≤ _exp, and next is the
		// first entry above it. For example, thresholds 0, 100 and 300 with exp 150 give now 100
		// and next 300.
		foreach(var item in LocalMasterDataManager.MasterRanks.Items)
		{
			if(item.exp > _exp)
			{
				next = item;
				break;
			}
			now = item;
		}
		_outNext = next;
		_outNow = now;
		Debug.LogWarning("next:" + ((next != null) ? (next.rank + ":" + next.exp):"null") + "\nnow:" + ((now != null) ? (now.rank + ":" + now.exp):"null"));
	}

	private void UpdateStatus(float _gauge,int _restExp)
	{
		TextManager.InsertValueOutLabel(Rank,"wrd_p_Rank3",NowRank.rank);
		RestEmpiricalValue.text = string.Format("{0}",_restExp);
		EmpiricalValueGauge.value = _gauge;
	}


	public override void UpdateSkip()
	{
		if(ResultMenu.PrevHeader.rank != ResultMenu.QuestResultReturn.header.rank)
		{
			RankUpPopup.Show(ResultMenu.PrevHeader.rank,ResultMenu.QuestResultReturn.header.rank);
		}

		// Setting every counter to its maximum makes IsSkip return false afterwards.
		ShowAdd = MaxAdd;
		GilCount = GilMax;
		ManaCount = ManaMax;
		UpdateEmpiricalValueGauge();

		GilText.text = GilCount.ToString();
		ManaText.text = ManaCount.ToString();


	}

	public override bool IsSkip()
	{
		return ShowAdd < MaxAdd || GilCount < GilMax || ManaCount < ManaMax;
	}

	public void StopLoopSE()
	{
		if(RankLoopSE != null)
		{
			RankLoopSE.Stop();
		}
	}
}
