/*
 * Shows a pop-up for the reward the player got on the board square they stopped on, then runs a
 * callback when OK is tapped. Show(Action) picks the square's reward entry from the player's stay
 * count on that square. It fills the icon in one of three ways: a currency sprite, a soul sprite,
 * or a menu icon or map texture that SetItemIcon creates. Show then builds the name, count and
 * acquired text from RewardName, which those helpers set. Any spawned icon lives under
 * GetItemImage and is destroyed on OK or when the pop-up is hidden. The parameterless Show only
 * resets the labels to the vacant-lot state and does not open a dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SugorokuEventGetItemTableView : PopUpBase
{
	private const int LineStr = 17;

	[SerializeField]
	private Button OKButtonView;

	[SerializeField]
	private Text Name;

	[SerializeField]
	private Text Infomation;

	[SerializeField]
	private Text Comment;

	[SerializeField]
	private Image GetItemImage;

	[SerializeField]
	private RawImage GetItemRawImage;

	private string RewardName;

	private Action OKButtonCallBack;

	public void SetActive(bool _active)
	{
		// Hiding destroys the spawned reward icon, so the next reward's icon does not stack on top
		// of the old one.
		if (!_active)
		{
			CommonMenuBase componentInChildren = GetItemImage.GetComponentInChildren<CommonMenuBase>();
			if (componentInChildren != null)
			{
				UnityEngine.Object.Destroy(componentInChildren.gameObject);
			}
		}
		if (base.gameObject.activeSelf != _active)
		{
			base.gameObject.SetActive(_active);
		}
	}

	/// <summary>
	/// Clears the info and comment and makes the image transparent, leaving only the vacant-lot
	/// title.
	/// </summary>
	public void Show()
	{
		Name.text = TextManager.GetOutGameTextByLabel("wrd_w_VacantLot");
		Infomation.text = string.Empty;
		Comment.text = string.Empty;
		GetItemImage.color = Color.clear;
	}

	public void Show(Action _callback)
	{
		// The raw image starts transparent, so an earlier map texture stays hidden unless
		// LoadMapIcon succeeds this time.
		GetItemRawImage.color = new Color(0f, 0f, 0f, 0f);
		// The stay count minus one is clamped into the item array. For example, a stay count of 0
		// gives index 0, and a stay count of 5 on a square with 3 items gives index 2, the last
		// item.
		int i = MainMenu.SugorokuData.sugoroku.stay_counts[MenuSugorokuConst.StoppedSquare.position_num] - 1;
		if (i < 0)
		{
			i = 0;
		}
		else if (i >= MenuSugorokuConst.StoppedSquare.sugoroku_square_items.Length)
		{
			i = MenuSugorokuConst.StoppedSquare.sugoroku_square_items.Length - 1;
		}
		FFO_LocalMaster.sugorokusItemSugoroku_squareSugoroku_square_item squareItem = MenuSugorokuConst.StoppedSquare.sugoroku_square_items[i];
		string kindName = string.Empty;
		RewardName = string.Empty;
		// RewardName is cleared above, so a kind with no case, such as START/GOAL, leaves both the
		// reward name and the kind name empty.
		switch (squareItem.kind)
		{
		case "PARAMETER":
			SetIconParameter(squareItem.item_id);
			kindName = RewardName;
			break;
		case "SOUL":
			SetIconSoul(squareItem.item_id);
			kindName = "御魂";
			break;
		case "MAP":
			SetItemIcon();
			kindName = TextManager.GetOutGameTextByLabel("wrd_w_Map");
			break;
		case "WEAPON":
		case "ARMOR":
		case "ACCESSORY":
			SetItemIcon();
			kindName = "装備";
			break;
		case "UNIT":
			SetItemIcon();
			kindName = "ユニット";
			break;
		}
		Infomation.text = RewardName + "　×" + squareItem.count;
		Comment.text = RewardName + TextManager.GetOutGameTextByLabel("txt_w_Acquired");
		// If the reward name plus the acquired text reaches 17 characters, a line break is put
		// between them. For example, a 12-character name with a 5-character label gives 17 and is
		// split.
		if (Comment.text.Length >= 17)
		{
			Comment.text = RewardName + "\n" + TextManager.GetOutGameTextByLabel("txt_w_Acquired");
		}
		// A START/GOAL entry gets the bonus label, which follows an empty kind name because the
		// switch has no case for that kind.
		if (squareItem.kind != "START/GOAL")
		{
			Name.text = kindName + "獲得";
		}
		else
		{
			Name.text = kindName + TextManager.GetOutGameTextByLabel("wrd_w_Bonus");
		}
		OKButtonCallBack = _callback;
		DispGenericDialog_OK(_active: true, ShowStyle.Scale, OnTapOKButton);
	}

	/// <summary>
	/// Removes the spawned icon before running the callback, in the same way as SetActive(false).
	/// </summary>
	public void OnTapOKButton()
	{
		CommonMenuBase componentInChildren = GetItemImage.GetComponentInChildren<CommonMenuBase>();
		if (componentInChildren != null)
		{
			UnityEngine.Object.Destroy(componentInChildren.gameObject);
		}
		if (OKButtonCallBack != null)
		{
			OKButtonCallBack();
		}
	}

	/// <summary>
	/// Kinds 1, 2 and 3 map to gem, gil and orb. Any other kind sets no sprite and leaves
	/// RewardName empty, as Show cleared it.
	/// </summary>
	public void SetIconParameter(int _itemKind)
	{
		Sprite sprite = null;
		switch (_itemKind)
		{
		case 3:
			sprite = MenuIconManager.GetMana();
			RewardName = TextManager.GetOutGameTextByLabel("wrd_p_Orb");
			break;
		case 2:
			sprite = MenuIconManager.GetGil();
			RewardName = TextManager.GetOutGameTextByLabel("wrd_p_Gill");
			break;
		case 1:
			sprite = MenuIconManager.GetGem();
			RewardName = TextManager.GetOutGameTextByLabel("wrd_p_Gem");
			break;
		}
		if (sprite != null)
		{
			GetItemImage.sprite = sprite;
			GetItemImage.enabled = true;
			GetItemImage.color = Color.white;
			GetItemImage.gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// The reward name is the soul's name followed by its size-kind suffix. If no icon is found,
	/// the image keeps its previous sprite and colour.
	/// </summary>
	public void SetIconSoul(int _soulId)
	{
		FFO_LocalMaster.soulsSoul soul = LocalMasterDataManager.GetSoul(_soulId);
		Sprite soulItemIcon = MenuIconManager.GetSoulItemIcon(_soulId);
		string soulSizeKind = MainMenuConst.GetSoulSizeKind(soul);
		RewardName = soul.name + soulSizeKind;
		if (soulItemIcon != null)
		{
			GetItemImage.sprite = soulItemIcon;
			GetItemImage.color = Color.white;
			GetItemImage.enabled = true;
			GetItemImage.gameObject.SetActive(value: true);
		}
	}

	private void SetItemIcon()
	{
		CommonMenuBase commonMenuBase = null;
		// Repeats the clamped index from Show, so both read the same reward entry.
		int i = MainMenu.SugorokuData.sugoroku.stay_counts[MenuSugorokuConst.StoppedSquare.position_num] - 1;
		if (i < 0)
		{
			i = 0;
		}
		else if (i >= MenuSugorokuConst.StoppedSquare.sugoroku_square_items.Length)
		{
			i = MenuSugorokuConst.StoppedSquare.sugoroku_square_items.Length - 1;
		}
		switch (MenuSugorokuConst.StoppedSquare.sugoroku_square_items[i].kind)
		{
		case "MAP":
		{
			FFO_LocalMaster.mapsMap map = LocalMasterDataManager.GetMap(MenuSugorokuConst.StoppedSquare.sugoroku_square_items[i].item_id);
			if (map != null)
			{
				// The map texture loads asynchronously, and RewardName is set right away so Show
				// can build its text. If the named icon is missing, the fixed THUM_MAP_0001 icon
				// is tried once with no further fallback.
				LoadMapIcon(map.image_name, delegate
				{
					LoadMapIcon("THUM_MAP_0001", null);
				});
				RewardName = map.name;
			}
			break;
		}
		case "WEAPON":
		{
			FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(MenuSugorokuConst.StoppedSquare.sugoroku_square_items[i].item_id);
			commonMenuBase = CommonMenuWeapon.Create(GetItemImage.rectTransform, weapon, CommonMenuBase.IconSize.Medium);
			RewardName = weapon.name;
			break;
		}
		case "ARMOR":
		{
			FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor(MenuSugorokuConst.StoppedSquare.sugoroku_square_items[i].item_id);
			commonMenuBase = CommonMenuArmor.Create(GetItemImage.rectTransform, armor, CommonMenuBase.IconSize.Medium);
			RewardName = armor.name;
			break;
		}
		case "ACCESSORY":
		{
			FFO_LocalMaster.accessoriesAccessory accessory = LocalMasterDataManager.GetAccessory(MenuSugorokuConst.StoppedSquare.sugoroku_square_items[i].item_id);
			// Accessory icons also need their equipment category, which is looked up from the
			// accessory's equipment type id.
			MenuEnums.EQUIPMENT_CATEGORY category = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[accessory.equipment_type_id];
			commonMenuBase = CommonMenuAccessory.Create(GetItemImage.rectTransform, category, accessory, CommonMenuBase.IconSize.Medium);
			RewardName = accessory.name;
			break;
		}
		case "UNIT":
		{
			FFO_LocalMaster.unitsUnit unit = LocalMasterDataManager.GetUnit(MenuSugorokuConst.StoppedSquare.sugoroku_square_items[i].item_id);
			commonMenuBase = CommonMenuUnit.Create(GetItemImage.rectTransform, unit, CommonMenuBase.IconSize.Medium);
			RewardName = unit.name;
			break;
		}
		default:
			RewardName = string.Empty;
			break;
		}
		if (commonMenuBase != null)
		{
			RectTransform component = commonMenuBase.GetComponent<RectTransform>();
			if (component != null)
			{
				// The spawned icon is centred on GetItemImage at scale 1.5, with its rarity shown
				// and sort result hidden.
				component.anchorMax = new Vector2(0.5f, 0.5f);
				component.anchorMin = new Vector2(0.5f, 0.5f);
				component.pivot = new Vector2(0.5f, 0.5f);
				component.anchoredPosition = new Vector2(0f, 0f);
				component.localScale = new Vector2(1.5f, 1.5f);
			}
			commonMenuBase.ShowRarity = true;
			commonMenuBase.ShowSortResult = false;
			GetItemImage.gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// On success the texture is shown through the raw image and the plain Image is disabled and
	/// hidden. On failure a warning is logged and the failure callback runs if one was given.
	/// </summary>
	private void LoadMapIcon(string _mapName, Action _failureCallBack)
	{
		AssetBundleManager.LoadMapQuestIcon(_mapName, delegate(Texture2D _ret)
		{
			if (_ret != null)
			{
				GetItemRawImage.texture = _ret;
				GetItemRawImage.color = new Color(1f, 1f, 1f, 1f);
				GetItemRawImage.gameObject.SetActive(value: true);
				GetItemImage.enabled = false;
				GetItemImage.color = Color.clear;
				if (GetItemImage.gameObject.activeSelf)
				{
					GetItemImage.gameObject.SetActive(value: false);
				}
			}
			else
			{
				Debug.LogWarning("マップアイコン" + _mapName + "がありません。");
				if (_failureCallBack != null)
				{
					_failureCallBack();
				}
			}
		});
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
