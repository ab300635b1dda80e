/*
 * Builds and runs a yes/no pop-up that shows one facility's current level, its next level, the
 * upgrade cost and whether the upgrade is allowed. Show stores the facility and its two parameter
 * rows, then asks UpgradeCheckResult for the upgrade state, then fills the text and icons, then
 * opens the dialog. UpgradeCheckResult must run first because it copies the cost, cost item id and
 * required rank into fields that SetComment and SetItemIcon read. A null next parameter means the
 * facility is at its maximum level, and the other methods switch to the max-level rows in that
 * case. Tapping yes or no runs the callbacks that were passed to Show.
 */
using FFO_LocalMaster;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SugorokuEventFacilityTableView : PopUpBase
{
	[SerializeField]
	private Image FacilityImage;

	[SerializeField]
	private Image ItemImageLeft;

	[SerializeField]
	private Image ItemImageRight;

	[SerializeField]
	private Text FacilityName;

	[SerializeField]
	private Text FacilityComment;

	[SerializeField]
	private Text WarningText;

	[SerializeField]
	private Text InfoComment;

	[SerializeField]
	private Text PossessionText;

	[SerializeField]
	private Text RequestText;

	/// <summary>
	/// The six Text fields from here on are not serialized; Start fills them by looking up named
	/// children of the level and parameter objects.
	/// </summary>
	private Text LvText;

	private Text NextLvText;

	private Text ParameterText;

	private Text NextParameterText;

	private Text MaxLvText;

	private Text MaxParameterText;

	[SerializeField]
	private CommonButton PositiveButton;

	[SerializeField]
	private GameObject Reinforce;

	[SerializeField]
	private GameObject UnlockGameObj;

	[SerializeField]
	private Text UnlockText;

	private float WaitTime;

	private int FacilityID;

	private facilitiesFacility FacilityData;

	/// <summary>
	/// Parameter row for the facility's current level; SetParameter treats null as a value of 0.
	/// </summary>
	private facilitiesFacilityFacility_parameter NowParameter;

	/// <summary>
	/// Parameter row for the next level; null means the facility is at its maximum level.
	/// </summary>
	private facilitiesFacilityFacility_parameter NextParameter;

	private int UnlockRank;

	private int ItemID;

	/// <summary>
	/// Upgrade cost taken from NextParameter.amount. When NextParameter is null these three fields
	/// keep the values the previous Show left, or 0 on first use.
	/// </summary>
	private int AmountCount;

	[SerializeField]
	private GameObject LevelObj;

	[SerializeField]
	private GameObject LevelMaxObj;

	[SerializeField]
	private GameObject ParameterObj;

	[SerializeField]
	private GameObject ParameterMaxObj;

	private Action YesCallBack;

	private Action NoCallBack;

	/// <summary>
	/// Maps facility ids 1 to 5 to the capacity labels that GetFacilityData shows in InfoComment.
	/// It also matches each label back to a UserData count.
	/// </summary>
	private readonly Dictionary<int, string> FacilityListDic = new Dictionary<int, string>
	{
		{
			1,
			"フレンドの登録人数"
		},
		{
			2,
			"ユニットの所持数"
		},
		{
			3,
			"武器の所持数"
		},
		{
			4,
			"防具の所持数"
		},
		{
			5,
			"装飾品の所持数"
		}
	};

	public void SetActive(bool _active)
	{
		if (base.gameObject.activeSelf != _active)
		{
			base.gameObject.SetActive(_active);
		}
	}

	/// <summary>
	/// Order matters: the upgrade check fills AmountCount and ItemID before SetComment writes the
	/// cost and SetItemIcon picks the currency sprite.
	/// </summary>
	public void Show(facilitiesFacility _fci, facilitiesFacilityFacility_parameter _nowParameter, facilitiesFacilityFacility_parameter _nextParameter, Action _yesCallBack, Action _noCallBack, string _subComment = "")
	{
		FacilityData = _fci;
		NowParameter = _nowParameter;
		NextParameter = _nextParameter;
		UpgradeCheckResult();
		SetComment(_subComment);
		SetItemIcon(ItemID);
		FacilityImage.sprite = MenuSugorokuConst.GetFacilityIcon(FacilityData.facility_id);
		YesCallBack = _yesCallBack;
		NoCallBack = _noCallBack;
		DispGenericDialog_YesNo(_active: true, ShowStyle.Scale, OnTapYES, OnTapNO);
	}

	private void UpgradeCheckResult()
	{
		if (NextParameter != null)
		{
			AmountCount = NextParameter.amount;
			ItemID = NextParameter.expand_item_id;
			UnlockRank = NextParameter.available_rank;
		}
		// The state can be possible, level max, not unlocked or not enough. Any state other than
		// possible shows the warning, moves Reinforce down 30 units and disables the positive
		// button.
		MenuSugorokuConst.FacilityUpgradeState state = MenuSugorokuConst.CheckUpGrade(FacilityData, NowParameter, NextParameter);
		if (state == MenuSugorokuConst.FacilityUpgradeState.POSSIBLE)
		{
			WarningText.gameObject.SetActive(value: false);
			Reinforce.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			PositiveButton.IsActive = true;
		}
		else
		{
			if (state == MenuSugorokuConst.FacilityUpgradeState.LEVEL_MAX)
			{
				UnlockText.text = TextManager.GetOutGameTextByLabel("txt_w_ReachedLimit");
			}
			if (state == MenuSugorokuConst.FacilityUpgradeState.NOT_UNLOCK)
			{
				// The message is filled with the next level and the rank that unlocks it.
				UnlockText.text = TextManager.InsertValueOutLabel("txt_w_Required", NextParameter.lv, UnlockRank);
			}
			if (state == MenuSugorokuConst.FacilityUpgradeState.NOT_ENOUGH)
			{
				string currencyName = TextManager.GetOutGameTextByLabel("wrd_p_Gill");
				// CAPACITY facilities are paid for in gems and all other types in gil, so the
				// shortage message names the matching currency.
				if (FacilityData.facility_type == "CAPACITY")
				{
					currencyName = TextManager.GetOutGameTextByLabel("wrd_p_Gem");
				}
				UnlockText.text = TextManager.InsertValueOutLabel("txt_w_NotEnough", currencyName);
			}
			WarningText.gameObject.SetActive(value: true);
			Reinforce.gameObject.transform.localPosition = new Vector3(0f, -30f, 0f);
			PositiveButton.IsActive = false;
		}
	}

	public void SetComment(string _comment)
	{
		FacilityName.text = FacilityData.name;
		FacilityComment.text = string.Empty;
		// The sub comment is appended to the facility name; an empty or null sub comment leaves
		// the comment blank.
		if (!string.IsNullOrEmpty(_comment))
		{
			FacilityComment.text = FacilityData.name + _comment;
		}
		bool _isLevelMax = false;
		// With no next level the pop-up switches to the max-level layout. SetObjectActive,
		// SetLevel and SetParameter all branch on this flag.
		if (NextParameter == null)
		{
			_isLevelMax = true;
		}
		SetObjectActive(_isLevelMax);
		SetLevel(_isLevelMax);
		SetParameter(_isLevelMax);
		RequestText.text = AmountCount.ToString();
	}

	/// <summary>
	/// Puts the capacity label for the id into InfoComment and returns the user's matching capacity
	/// count. An id outside 1 to 5 leaves the label null and returns 0.
	/// </summary>
	public int GetFacilityData(int _facilityID)
	{
		int result = 0;
		string _text = string.Empty;
		FacilityListDic.TryGetValue(_facilityID, out _text);
		InfoComment.text = _text;
		switch (_text)
		{
		case "フレンドの登録人数":
			result = UserData.FriendCapacityCount;
			break;
		case "ユニットの所持数":
			result = UserData.UnitCapacityCount;
			break;
		case "武器の所持数":
			result = UserData.WeaponCapacityCount;
			break;
		case "防具の所持数":
			result = UserData.ArmorCapacityCount;
			break;
		case "装飾品の所持数":
			result = UserData.AccessoryCapacityCount;
			break;
		}
		return result;
	}

	public void SetItemIcon(int _id)
	{
		string _text = string.Empty;
		// The dictionary entry is compared with the localized gem and gill labels. An id with no
		// entry, or with any other text, leaves both sprites unchanged.
		MenuSugorokuConst.UpgreadItemListDic.TryGetValue(_id, out _text);
		if (_text == TextManager.GetOutGameTextByLabel("wrd_p_Gem"))
		{
			ItemImageLeft.sprite = MenuIconManager.GetGem();
			ItemImageRight.sprite = MenuIconManager.GetGem();
		}
		else if (_text == TextManager.GetOutGameTextByLabel("wrd_p_Gill"))
		{
			ItemImageLeft.sprite = MenuIconManager.GetGil();
			ItemImageRight.sprite = MenuIconManager.GetGil();
		}
	}

	private void OnTapYES()
	{
		if (YesCallBack != null)
		{
			YesCallBack();
		}
	}

	private void OnTapNO()
	{
		if (NoCallBack != null)
		{
			NoCallBack();
		}
	}

	/// <summary>
	/// At max level the level and parameter comparison rows and Reinforce are hidden and the
	/// single-value max rows are shown, with UnlockText at y 0. Otherwise the comparison rows come
	/// back and UnlockText sits at y 50.
	/// </summary>
	private void SetObjectActive(bool _isLevelMax)
	{
		Vector2 position = UnlockText.transform.localPosition;
		if (_isLevelMax)
		{
			if (Reinforce.activeSelf)
			{
				Reinforce.SetActive(value: false);
			}
			if (ParameterObj.activeSelf)
			{
				ParameterObj.SetActive(value: false);
			}
			if (LevelObj.activeSelf)
			{
				LevelObj.SetActive(value: false);
			}
			LevelMaxObj.SetActive(value: true);
			ParameterMaxObj.SetActive(value: true);
			UnlockText.transform.localPosition = new Vector2(position.x, 0f);
		}
		else
		{
			if (LevelMaxObj.activeSelf)
			{
				LevelMaxObj.SetActive(value: false);
			}
			if (ParameterMaxObj.activeSelf)
			{
				ParameterMaxObj.SetActive(value: false);
			}
			Reinforce.SetActive(value: true);
			LevelObj.SetActive(value: true);
			ParameterObj.SetActive(value: true);
			UnlockText.transform.localPosition = new Vector2(position.x, 50f);
		}
	}

	/// <summary>
	/// Caches the child Text components that SetLevel and SetParameter write to, so Show relies on
	/// Start having already run.
	/// </summary>
	private void Start()
	{
		LvText = LevelObj.transform.Find("Left_LvText").GetComponent<Text>();
		if (LvText == null)
		{
			Debug.LogError("データが入っていません。");
		}
		NextLvText = LevelObj.transform.Find("Right_LvText").GetComponent<Text>();
		if (NextLvText == null)
		{
			Debug.LogError("データが入っていません。");
		}
		ParameterText = ParameterObj.transform.Find("Left_EffectText").GetComponent<Text>();
		if (ParameterText == null)
		{
			Debug.LogError("データが入っていません。");
		}
		NextParameterText = ParameterObj.transform.Find("Right_EffectText").GetComponent<Text>();
		if (NextParameterText == null)
		{
			Debug.LogError("データが入っていません。");
		}
		MaxLvText = LevelMaxObj.transform.Find("LvText").GetComponent<Text>();
		if (MaxLvText == null)
		{
			Debug.LogError("データが入っていません。");
		}
		MaxParameterText = ParameterMaxObj.transform.Find("EffectText").GetComponent<Text>();
		if (MaxParameterText == null)
		{
			Debug.LogError("データが入っていません。");
		}
	}

	/// <summary>
	/// Below max level, the next-level text defaults to the current level and is then overwritten
	/// by the next level. The next level's item id also wins over the current one. The possession
	/// text shows how many of that item the user holds.
	/// </summary>
	private void SetLevel(bool _isLevelMax)
	{
		int itemId = 0;
		if (!_isLevelMax)
		{
			LvText.text = "0";
			if (NowParameter != null)
			{
				LvText.text = NowParameter.lv.ToString();
				itemId = NowParameter.expand_item_id;
				NextLvText.text = NowParameter.lv.ToString();
			}
			if (NextParameter != null)
			{
				NextLvText.text = NextParameter.lv.ToString();
				itemId = NextParameter.expand_item_id;
			}
		}
		else
		{
			MaxLvText.text = NowParameter.lv.ToString();
			itemId = NowParameter.expand_item_id;
		}
		PossessionText.text = MainMenuUtility.ParameterCountLimit(MenuSugorokuConst.GetItemNum(itemId));
	}

	/// <summary>
	/// The flag is the max-level flag from SetComment. Missing parameter rows count as 0.
	/// </summary>
	private void SetParameter(bool _isParameter)
	{
		int nowValue = 0;
		if (NowParameter != null)
		{
			nowValue = NowParameter.parameter;
		}
		int nextValue = 0;
		if (NextParameter != null)
		{
			nextValue = NextParameter.parameter;
		}
		if (FacilityData.facility_type == "ENHANCE")
		{
			string baseName = FacilityData.name;
			// For ENHANCE facilities the name is cut at the localized dojo label: a name made of
			// some prefix followed by that label keeps only the prefix. That prefix is then put
			// into the attack-up text.
			baseName = baseName.Substring(0, baseName.IndexOf(TextManager.GetOutGameTextByLabel("wrd_w_Dojo")));
			InfoComment.text = baseName + TextManager.InsertValueOutLabel("txt_w_AttackParamUp", baseName);
			if (!_isParameter)
			{
				ParameterText.text = nowValue + "％";
				NextParameterText.text = nextValue + "％";
			}
			else
			{
				MaxParameterText.text = nowValue + "％";
			}
		}
		else if (FacilityData.facility_type == "CAPACITY")
		{
			// GetFacilityData first sets InfoComment to the capacity label. This branch then
			// appends the increase text and strips any dojo label from it.
			int currentCount = GetFacilityData(FacilityData.facility_id);
			InfoComment.text += TextManager.GetOutGameTextByLabel("txt_w_Increase");
			InfoComment.text = InfoComment.text.Replace(TextManager.GetOutGameTextByLabel("wrd_w_Dojo"), string.Empty);
			if (!_isParameter)
			{
				// The next value is the live count plus the step between levels. For example, with
				// a current count of 50, a current parameter of 10 and a next parameter of 15, the
				// pop-up shows 50 and then 55.
				int difference = nextValue - nowValue;
				ParameterText.text = currentCount.ToString();
				NextParameterText.text = (currentCount + difference).ToString();
			}
			else
			{
				MaxParameterText.text = currentCount.ToString();
			}
		}
	}

	private void Update()
	{
	}
}
