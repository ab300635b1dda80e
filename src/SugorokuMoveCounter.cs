/*
 * Shows how many steps are left, as MaxCount minus Count. SetActiveCounter resets the count and
 * shows the counter, CountUp steps toward MaxCount, and Terminate shows a final remainder and then
 * hides everything.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 移動カウンター：サイコロの出目の数だけ音符を出し、一マス進むごとに一つ数えて残りを見せる。
/// 周回（スタートを越える）ときはゴールの印を出す
/// </summary>
public class SugorokuMoveCounter : MonoBehaviour
{
	[SerializeField]
	private GameObject CounterObj = null;

	[SerializeField]
	private Text CountText = null;

	[SerializeField]
	private GameObject GoalObj = null;

	private int MaxCount;
	private int Count;

	/// <summary>
	/// カウンターを出す
	/// </summary>
	/// <param name="_maxCount">進むマスの数</param>
	/// <param name="_goalFlag">スタートを越えるか</param>
	public void SetActiveCounter(int _maxCount, bool _goalFlag)
	{
		MaxCount = _maxCount;
		Count = 0;
		CounterObj.SetActive(true);
		GoalObj.SetActive(_goalFlag);
		UpdateCount();
	}

	public void SetCount(int _count)
	{
		Count = _count;
		UpdateCount();
	}

	public void CountUp()
	{
		// The cap keeps CountUp from pushing the remainder below zero. With a maximum of 3 the
		// text reads 3, 2, 1, 0, 0.
		if (Count < MaxCount)
		{
			Count++;
		}
		UpdateCount();
	}

	/// <summary>
	/// 終了：残りの数を見せて隠す
	/// </summary>
	public void Terminate(int _num)
	{
		// _num is the number of steps left. With MaxCount 5 and _num 2, Count becomes 3 and the
		// text shows "2".
		Count = MaxCount - _num;
		UpdateCount();
		CounterObj.SetActive(false);
		GoalObj.SetActive(false);
	}

	private void UpdateCount()
	{
		CountText.text = (MaxCount - Count).ToString();
	}
}
