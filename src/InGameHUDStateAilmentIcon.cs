/*
 * Shows active status ailments as two icons, one benign and one malignant, each cycling through
 * its own list of ailment ids. SetAilmentIcon adds an id to the chosen list and shows that icon.
 * The ReleaseAilmentIcon overloads remove one id, or clear both lists and hide both icons. Update
 * advances both lists together every IconChangeTiming seconds, taking each sprite from
 * SkillIconManager.GetAilmentIcon. Start creates the lists, so the other methods need it to have
 * run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class InGameHUDStateAilmentIcon : MonoBehaviour
{
	private const int ICON_TYPE_BORDER	= 20;

	public List<ActorPlayer> ActPlayer {
		get; set;
	}

	[SerializeField]
	private Image _StateAilmentBenignIcon;
	public Image StateAilmentBenignIcon {
		get { return _StateAilmentBenignIcon; }
		set { _StateAilmentBenignIcon = value; }
	}

	[SerializeField]
	private Image _StateAilmentMalignantIcon;
	public Image StateAilmentMalignantIcon {
		get { return _StateAilmentMalignantIcon; }
		set { _StateAilmentMalignantIcon = value; }
	}

	private List<int> _StateAilmentBenignList;
	public List<int> StateAilmentBenignList {
		get { return _StateAilmentBenignList; }
		set { _StateAilmentBenignList = value; }
	}

	private List<int> _StateAilmentMalignantList;
	public List<int> StateAilmentMalignantList {
		get { return _StateAilmentMalignantList; }
		set { _StateAilmentMalignantList = value; }
	}

	[SerializeField]
	private float _IconChangeTiming;
	public float IconChangeTiming {
		get { return _IconChangeTiming; }
	}

	/// <summary>
	/// These hold the index each icon shows. After a removal an index can sit past the end, and
	/// Update wraps it to 0 on its next step.
	/// </summary>
	private int BenignCount;
	private int MalignantCount;

	private float IconChangeTimingCount;

	public bool		IsInitialized { get { return isInitialized; } }
	private bool		isInitialized;

	private	IEnumerator Start()
	{
		isInitialized = false;

		StateAilmentBenignIcon.enabled = false;
		StateAilmentMalignantIcon.enabled = false;
		StateAilmentBenignList = new List<int> ();
		StateAilmentMalignantList = new List<int> ();
		BenignCount = 0;
		MalignantCount = 0;

		isInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (!isInitialized) {
			return;
		}

		// With nothing to show, the timer stays at 0, so the first cycle after an ailment is added
		// waits a full IconChangeTiming.
		if (StateAilmentBenignList.Count <= 0 && StateAilmentMalignantList.Count <= 0) {
			IconChangeTimingCount = 0;
			return;
		}

		IconChangeTimingCount += Time.deltaTime;

		bool change = false;
		if (IconChangeTimingCount > IconChangeTiming) {
			change = true;
			IconChangeTimingCount = 0;
		}

		if (change) {
			if (StateAilmentBenignList.Count > 0) {
				BenignCount++;
				// A list [3, 7] at index 1 moves to 2, which is not below the count of 2, so index
				// 0 and id 3 are shown.
				if (StateAilmentBenignList.Count <= BenignCount) {
					BenignCount = 0;
				}
				StateAilmentBenignIcon.sprite = SkillIconManager.GetAilmentIcon (StateAilmentBenignList [BenignCount]);
			}
			if (StateAilmentMalignantList.Count > 0) {
				MalignantCount++;
				if (StateAilmentMalignantList.Count <= MalignantCount) {
					MalignantCount = 0;
				}
				StateAilmentMalignantIcon.sprite = SkillIconManager.GetAilmentIcon (StateAilmentMalignantList [MalignantCount]);
			}
		}
	}

	/// <summary>
	/// _isBenign 1 picks the benign list and 2 the malignant one. Any other value changes nothing,
	/// as does an id past the end of StatusAilmentIconList, an id whose entry there is null, or an
	/// id already listed.
	/// </summary>
	public void SetAilmentIcon(int _id, int _isBenign)
	{
		if (SkillIconManager.StatusAilmentIconList.Length <= _id) {
			return;
		}

		if (SkillIconManager.StatusAilmentIconList [_id] == null) {
			return;
		}

		if (_isBenign == 1) {
			if (StateAilmentBenignList.Contains (_id) == false) {
				bool	flag = false;
				if (StateAilmentBenignIcon.enabled == false) {
					flag = true;
				}

				StateAilmentBenignIcon.enabled = true;
				StateAilmentBenignList.Add (_id);

				// Only a hidden icon shows the new id at once. The index is set to the last entry,
				// so the next cycle wraps to the first id; a visible icon keeps its sprite until
				// then.
				if (flag) {
					BenignCount = StateAilmentBenignList.Count - 1;
					StateAilmentBenignIcon.sprite = SkillIconManager.GetAilmentIcon (StateAilmentBenignList[StateAilmentBenignList.Count - 1]);
				}
			}
		} else if (_isBenign == 2) {
			if (StateAilmentMalignantList.Contains (_id) == false) {

				bool	flag = false;
				if (StateAilmentMalignantIcon.enabled == false) {
					flag = true;
				}

				StateAilmentMalignantIcon.enabled = true;
				StateAilmentMalignantList.Add (_id);

				if (flag) {
					MalignantCount = StateAilmentMalignantList.Count - 1;
					StateAilmentMalignantIcon.sprite = SkillIconManager.GetAilmentIcon (StateAilmentMalignantList[StateAilmentMalignantList.Count - 1]);
				}
			}
		}
	}

	public void	ReleaseAilmentIcon()
	{
		StateAilmentBenignList.Clear();
		StateAilmentBenignIcon.enabled = false;
		StateAilmentMalignantList.Clear();
		StateAilmentMalignantIcon.enabled = false;
	}

	public void	ReleaseAilmentIcon(int _id, int _isBenign)
	{
		if (_isBenign == 1) {
			if(StateAilmentBenignList.Contains(_id)==true) {
				// The shown sprite is left as is, so a removed id can stay visible until the next
				// cycle while other ids remain.
				StateAilmentBenignList.Remove (_id);
				if (StateAilmentBenignList.Count <= 0) {
					BenignCount = 0;
					StateAilmentBenignIcon.enabled = false;
				}
			}
		} else if (_isBenign == 2) {
			if(StateAilmentMalignantList.Contains(_id)==true) {
				StateAilmentMalignantList.Remove (_id);
				if (StateAilmentMalignantList.Count <= 0) {
					MalignantCount = 0;
					StateAilmentMalignantIcon.enabled = false;
				}
			}
		}
	}
}
