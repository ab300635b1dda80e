/*
 * Shows one mission row: Init copies the mission's title, reward count and progress into the UI,
 * switches between a countdown view and the normal view depending on the start time, and sets the
 * status marker. It then builds a reward icon chosen by reward kind, either a separate icon object
 * under IconTrans or the built-in sprite or texture entry. For most kinds it also stores a tap
 * handler through SetCallBack. OnTapIcon later calls that handler with the reward's item id and
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// ミッション一覧のパーツ
/// </summary>
public class MenuMissionItem : MonoBehaviour
{
	[SerializeField]
	private RawImage IconEntryRawImage;

	[SerializeField]
	private Image IconEntryImage;

	[SerializeField]
	private Text Name;

	[SerializeField]
	private Transform IconTrans;

	[SerializeField]
	private GameObject IconEntry;

	[SerializeField]
	private Text Count;

	[SerializeField]
	private Text ParamText;

	[SerializeField]
	private Slider Slider;

	[SerializeField]
	private Image GaugeImage;

	[SerializeField]
	private Sprite Comple;

	[SerializeField]
	private GameObject Received;

	[SerializeField]
	private GameObject Clear;

	[SerializeField]
	private GameObject NotClear;

	[SerializeField]
	private CommonButton IconButton;

	[SerializeField]
	private Image BackImage;

	[SerializeField]
	private Sprite BackComple;

	/// <summary>
	/// Tap handler for the reward icon, called with (item_id, count); it stays null for reward
	/// kinds that never call SetCallBack, which makes OnTapIcon do nothing.
	/// </summary>
	private System.Action<int, int> IconCallBack;

    [SerializeField]
    private GameObject ActiveView;
    [SerializeField]
    private GameObject WaitView;
    [SerializeField]
    private Text TimeText;

	/// <summary>
	/// ミッションデータ
	/// </summary>
	public InsideMissionListReturn.InsideMission MissionData { get; private set; }

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_mission">ミッションデータ</param>
	public void Init(InsideMissionListReturn.InsideMission _mission)
	{
		// Stored so OnTapIcon and the popup's receive buttons can read the mission's id, flags and
		// reward later.
		MissionData = _mission;

		Name.text = _mission.title;
		Count.text = _mission.reward.count.ToString();

        ActiveView.SetActive(true);
        WaitView.SetActive(false);

        // A zero start_at skips the countdown. Otherwise the server-sync helper is given the value
        // multiplied by 1000 and the other helper the raw value, and a positive result is taken as
        // time still to wait.
        if (_mission.start_at != 0)
        {
            System.TimeSpan time;
            if (ServerSyncTimeUtil.UseServerSyncTime)
            {
                time = ServerSyncTimeUtil.PreviousTimeForDataTime(_mission.start_at * 1000);
            }
            else
            {
                time = MainMenuUtility.PreviousTimeForDataTime(_mission.start_at);
            }

            // Shows only the largest nonzero unit. For example, 1 day 5 hours shows the day text
            // with "1", 3 hours 20 minutes shows "3", and 45 minutes shows "45".
            if ( time.TotalSeconds > 0 )
            {
                TimeText.text = string.Empty;
                if (time.Days > 0)
                {
                    TextManager.InsertValueOutLabel(TimeText, "txt_p_MapQuestSellValueTimeDay", time.Days.ToString());
                }
                else if (time.Hours > 0)
                {
                    TextManager.InsertValueOutLabel(TimeText, "txt_p_MapQuestSellValueTimeHours", time.Hours.ToString());
                }
                else
                {
                    TextManager.InsertValueOutLabel(TimeText, "txt_p_MapQuestSellValueTimeMinutes", time.Minutes.ToString());
                }

                // Fallback when the localized label left the text empty: the same unit choice is
                // rebuilt from inline Japanese formats.
                if (string.IsNullOrEmpty(TimeText.text))
                {
                    if (time.Days > 0)
                    {
                        TimeText.text = string.Format("残り{0}日", time.Days);
                    }
                    else if (time.Hours > 0)
                    {
                        TimeText.text = string.Format("残り{0}時間", time.Hours);
                    }
                    else
                    {
                        TimeText.text = string.Format("残り{0}分", time.Minutes);
                    }
                }

                // While waiting, the countdown view replaces the normal view that was turned on
                // above.
                ActiveView.SetActive(false);
                WaitView.SetActive(true);
            }

            string log = time.Days + ":" + time.Hours + ":" + time.Minutes + ":" + time.Seconds;
            Debug.Log(log);
        }

		// The shown progress is clamped to the target, so 12 of 10 reads "10/10". The slider still
		// gets the unclamped ratio.
		ParamText.text = string.Format("{0}/{1}", Mathf.Min(_mission.current_param, _mission.mission_param), _mission.mission_param);
		// A zero target would divide by zero, so in that case the slider is filled entirely from
		// is_cleared.
		if (_mission.mission_param != 0)
		{
			Slider.value = (_mission.current_param / (float)_mission.mission_param);
		}
		else
		{
			Slider.value = _mission.is_cleared ? 1.0f : 0.0f;
		}
		if (_mission.current_param >= _mission.mission_param)
		{
			GaugeImage.sprite = Comple;
		}

		// Received takes precedence over cleared. Only one of the three markers is switched on and
		// none is switched off, so this expects a freshly instantiated row, which is how the popup
		// creates rows.
		if (_mission.is_received)
		{
			if (BackImage != null)
			{
				BackImage.sprite = BackComple;
			}
			Received.SetActive(true);
		}
		else if (_mission.is_cleared)
		{
			Clear.SetActive(true);
		}
		else
		{
			NotClear.SetActive(true);
		}

		// Hidden by default. Only the non-equipment kinds below turn the entry back on; UNIT,
		// WEAPON, ARMOR and ACCESSORY create their own icon under IconTrans instead.
		IconEntry.SetActive(false);
		CommonMenuBase icon = null;
		switch (_mission.reward.kind)
		{
			case "UNIT":
				// UNIT sets no tap handler, so tapping its icon does nothing.
				icon = CommonMenuUnit.Create(IconTrans, LocalMasterDataManager.GetUnit(_mission.reward.item_id), CommonMenuBase.IconSize.Small);
				icon.ShowRarity = true;
				break;
			case "WEAPON":
				icon = CommonMenuWeapon.Create(IconTrans, LocalMasterDataManager.GetWeapon(_mission.reward.item_id), CommonMenuBase.IconSize.Small);
				icon.ShowRarity = true;
				SetCallBack((_id, _count) => 
				{
					MenuPopupManager.ShowWeaponDetailPopup(_id);
				});
				break;
			case "ARMOR":
				icon = CommonMenuArmor.Create(IconTrans, LocalMasterDataManager.GetArmor(_mission.reward.item_id), CommonMenuBase.IconSize.Small);
				icon.ShowRarity = true;
				SetCallBack((_id, _count) =>
				{
					MenuPopupManager.ShowArmorDetailPopup(_id);
				});
				break;
			case "ACCESSORY":
				FFO_LocalMaster.accessoriesAccessory accessoryData = LocalMasterDataManager.GetAccessory(_mission.reward.item_id);
                // Initial category passed into TryGetValue for the accessory's equipment_type_id.
                MenuEnums.EQUIPMENT_CATEGORY accessoryType = MenuEnums.EQUIPMENT_CATEGORY.EAR_ACCESSORY;
				MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM.TryGetValue(accessoryData.equipment_type_id, out accessoryType);
				icon = CommonMenuAccessory.Create(IconTrans, accessoryType, accessoryData, CommonMenuBase.IconSize.Small);
				icon.ShowRarity = true;
				SetCallBack((_id, _count) => 
				{
					MenuPopupManager.ShowAccessoryDetailPopup(_id);
				});
				break;
			case "SOUL":
				IconEntry.SetActive(true);
				IconEntryRawImage.gameObject.SetActive(false);
				IconEntryImage.gameObject.SetActive(true);
				IconEntryImage.sprite = MenuIconManager.GetSoulItemIcon(_mission.reward.item_id);
				IconEntryImage.SetNativeSize();
				SetCallBack((_id, _count) => 
				{
					MenuPopupManager.ShowSoulPopup(_id, _count);
				});
				break;
			case "MAP":
				IconEntry.SetActive(true);
				IconEntryRawImage.gameObject.SetActive(true);
				IconEntryImage.gameObject.SetActive(false);
				FFO_LocalMaster.mapsMap map = LocalMasterDataManager.GetMap(_mission.reward.item_id);
				// If the map is not found, the entry stays visible but empty and no tap handler is
				// set.
				if ( map != null )
				{
					SetCallBack((_id, _count) =>
					{
						MenuPopupManager.ShowMapPopup(_id, _count);
					});
					// The texture arrives later through the loader callback, so the icon may
					// appear after Init returns.
					AssetBundleManager.LoadMapQuestIcon(map.image_name, (_ret) =>
					{
						IconEntryRawImage.texture = _ret;
						IconEntryRawImage.SetNativeSize();
					});
				}
				break;
			case "PARAMETER":
				IconEntry.SetActive(true);
				IconEntryRawImage.gameObject.SetActive(false);
				IconEntryImage.gameObject.SetActive(true);
				// Only ids 1 to 3 get a tap handler. Id 4 sets a sprite without one, and any other
				// id leaves the sprite unchanged.
				switch (_mission.reward.item_id)
				{
					// ジェム
					case 1:
						IconEntryImage.sprite = MenuIconManager.GetGem();
						SetCallBack((_id, _count) =>
						{
							MenuPopupManager.ShowGemPopup(_count);
						});
						break;
					// ジル
					case 2:
						IconEntryImage.sprite = MenuIconManager.GetGil();
						SetCallBack((_id, _count) =>
						{
							MenuPopupManager.ShowGilPopup(_count);
						});
						break;
					// マナ
					case 3:
						IconEntryImage.sprite = MenuIconManager.GetMana();
						SetCallBack((_id, _count) =>
						{
							MenuPopupManager.ShowManaPopup(_count);
						});
						break;
					// 経験値
					case 4:
						IconEntryImage.sprite = MenuIconManager.GetExp();
						break;
				}
				IconEntryImage.SetNativeSize();
				break;
			// さいころパワーアップアイテム
			case "DIE":
				IconEntry.SetActive(true);
				IconEntryRawImage.gameObject.SetActive(true);
				IconEntryImage.gameObject.SetActive(false);
				SetCallBack((_id, _count) =>
				{
					MenuPopupManager.ShowDiePopup(_id, _count);
				});
				AssetBundleManager.LoadDiceItemSprite(_mission.reward.item_id, (_ret) =>
				{
					IconEntryRawImage.texture = _ret;
					IconEntryRawImage.SetNativeSize();
				});
				break;

			// 育成支援
			case "SUPPLEMENT":
				IconEntry.SetActive(true);
				IconEntryRawImage.gameObject.SetActive(true);
				IconEntryImage.gameObject.SetActive(false);
				SetCallBack((_id, _count) =>
				{
					MenuPopupManager.ShowSupplementPopup(_id, _count);
				});
				AssetBundleManager.LoadBoostItemSprite(_mission.reward.item_id, (_ret) =>
				{
					IconEntryRawImage.texture = _ret;
					IconEntryRawImage.SetNativeSize();
				});
				break;

			// USS
			case "POINT":
				IconEntry.SetActive(true);
				IconEntryRawImage.gameObject.SetActive(false);
				IconEntryImage.gameObject.SetActive(true);
				// POINT reuses the experience sprite and sets no tap handler.
				IconEntryImage.sprite = MenuIconManager.GetExp();
				IconEntryImage.SetNativeSize();
				break;

			// 聖晶石
			case "ITEM":
				IconEntry.SetActive(true);
				IconEntryRawImage.gameObject.SetActive(true);
				IconEntryImage.gameObject.SetActive(false);
				FFO_LocalMaster.itemsItem gachaItem = LocalMasterDataManager.GetGachaTicket(_mission.reward.item_id);
				// The ticket's image_name from local master data selects the sprite to load; this
				// kind sets no tap handler.
				AssetBundleManager.LoadGachaTicketSprite(gachaItem.image_name, (_ret) =>
				{
					IconEntryRawImage.texture = _ret;
					IconEntryRawImage.SetNativeSize();
				});
				break;

			default:
				// Unknown kinds only log the kind, id and mission, and leave no icon and no
				// handler.
				Debug.Log(_mission.reward.kind + ":" + _mission.reward.item_id + "\n" + _mission);
				break;
		}

		// Only the separately created equipment and unit icons exist here; the other kinds leave
		// icon null.
		if (icon != null)
		{
			icon.ShowSortResult = false;
		}
	}

	/// <summary>
	/// コールバックの設定
	/// </summary>
	/// <param name="_iconCallBack">コールバック</param>
	private void SetCallBack(System.Action<int, int> _iconCallBack)
	{
		// The button is shown only for kinds that register a handler. Rows that never call this
		// keep whatever state the button has in the prefab.
		if (IconButton != null)
		{
			IconButton.gameObject.SetActive(true);
		}
		IconCallBack = _iconCallBack;
	}

	/// <summary>
	/// アイコンをタップした時
	/// </summary>
	public void OnTapIcon()
	{
		if (IconCallBack != null)
		{
			// Passes the reward's item id and count, which the handlers forward to the matching
			// detail popup.
			IconCallBack.Invoke(MissionData.reward.item_id, MissionData.reward.count);
		}
	}
}
