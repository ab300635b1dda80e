/*
 * Builds one row of the present (mailbox) list from a Mail record. InitPresent fills in the title,
 * message and count, shows how long ago the mail was created, and picks an icon by the mail's
 * kind. Equipment and unit kinds get a CommonMenuBase icon created under IconTrans. Other kinds
 * reuse the IconEntry object, with either a sprite in an Image or an asynchronously loaded texture
 * in a RawImage. InitVault fills the same texts plus a local received-at timestamp for already
 * opened mail. OnTapOpen passes the stored MailData to whatever OpenCallBack the owning list
 * assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FFOAPI;

public class MenuPresentItem : MonoBehaviour {

	[SerializeField] Text Name;
	[SerializeField] Text Limit;
	[SerializeField] Text DetailText;
	[SerializeField] Text CountText;
	[SerializeField] Transform IconTrans;
	[SerializeField] GameObject IconEntry;
	[SerializeField] RawImage IconEntryRawImage;
	[SerializeField] Image IconEntryImage;

	/// <summary>
	/// Assigned by MenuPresentPopup for unread rows only; vault rows leave it null, so tapping them
	/// does nothing.
	/// </summary>
	public System.Action<Mail> OpenCallBack;
	public Mail		MailData				{ get; private set; }

	UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform tmp;

	bool isInitialized;
	IEnumerator Start () {
		isInitialized = false;

		isInitialized = true;

		yield break;
	}

	void Update () {
		if (!isInitialized)
		{
			return;
		}
	}

	public void InitPresent(Mail _mail)
	{
		MailData	= _mail;
		Name.text	= _mail.title; 
		DetailText.text = _mail.message;
		CountText.text	= _mail.count.ToString();
		// IconEntry starts hidden; only the kinds that use a sprite or texture icon turn it back
		// on, so equipment and unit rows never show it.
		IconEntry.SetActive(false);
		System.TimeSpan Span;

		if( ServerSyncTimeUtil.UseServerSyncTime ){
			// The server-synced path receives created_at multiplied by 1000, while the local path
			// receives the raw value.
			Span = ServerSyncTimeUtil.ElapsedTimeForDataTime( _mail.created_at * 1000 );
		}else{
			Span = MainMenuUtility.ElapsedTimeForDataTime(_mail.created_at);
		}

		// Shows only the largest non-zero unit, e.g. 1 day 5 hours gives "1" plus the days label,
		// and 0 days 0 hours 12 minutes gives "12" plus the minutes label; under a minute falls
		// through to seconds, even if that is 0.
		if(Span.Days > 0)
		{
			Limit.text = System.Convert.ToString(Span.Days) + TextManager.GetOutGameTextByLabel("wrd_w_DaysAgo");
		}
		else if(Span.Hours > 0)
		{
			Limit.text = System.Convert.ToString(Span.Hours) + TextManager.GetOutGameTextByLabel("wrd_w_TimeAgo");
		}
		else if(Span.Minutes > 0)
		{
			Limit.text = System.Convert.ToString(Span.Minutes) + TextManager.GetOutGameTextByLabel("wrd_w_MinituAgo");
		}
		else
		{
			Limit.text = System.Convert.ToString(Span.Seconds) + TextManager.GetOutGameTextByLabel("wrd_w_SecondAgo");
		}

		CommonMenuBase 		item = null;
		FFO_LocalMaster.itemsItem items;
		FFO_LocalMaster.accessoriesAccessory accessory;
		MenuEnums.EQUIPMENT_CATEGORY EquipCategory;

		// Unit, weapon, armor and accessory kinds create a CommonMenuBase icon and assign it to
		// item; every other kind leaves item null and draws into IconEntry instead.
		switch(_mail.kind)
		{
		case "UNIT":
			item = CommonMenuUnit.Create(IconTrans, LocalMasterDataManager.GetUnit(_mail.item_id), CommonMenuBase.IconSize.Medium);
			item.ShowRarity =true;
			break;
		case "WEAPON":
			item = CommonMenuWeapon.Create(IconTrans, LocalMasterDataManager.GetWeapon(_mail.item_id), CommonMenuBase.IconSize.Medium);
			item.ShowRarity = true;
			break;
		case "ARMOR":
			item = CommonMenuArmor.Create(IconTrans, LocalMasterDataManager.GetArmor(_mail.item_id), CommonMenuBase.IconSize.Medium);
			item.ShowRarity = true;
			break;
		case "ACCESSORY":
			accessory = LocalMasterDataManager.GetAccessory(_mail.item_id);
			
			// The accessory's equipment_type_id is mapped through the MainMenuConst table to
			// choose the equipment category the icon is built for.
			EquipCategory = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[accessory.equipment_type_id];
			item = CommonMenuAccessory.Create(IconTrans, EquipCategory, accessory, CommonMenuBase.IconSize.Medium);
			item.ShowRarity = true;
			break;
		case "SOUL":
			IconEntry.SetActive(true);
			IconEntryRawImage.gameObject.SetActive(false);
			IconEntryImage.gameObject.SetActive(true);
			IconEntryImage.sprite = MenuIconManager.GetSoulItemIcon(_mail.item_id);
			IconEntryImage.SetNativeSize();
			break;
		// The Image is hidden and the RawImage shown, because the icon arrives later as a texture
		// from the asset bundle loader callback; when the map id is not found, the RawImage stays
		// visible with no texture set.
		case "MAP":
			IconEntry.SetActive(true);
			IconEntryRawImage.gameObject.SetActive(true);
			IconEntryImage.gameObject.SetActive(false);
			var map = LocalMasterDataManager.GetMap(_mail.item_id);
			if(map != null)
			{
				AssetBundleManager.LoadMapQuestIcon(map.image_name, (_ret)=>{
					IconEntryRawImage.texture = _ret;
					IconEntryRawImage.SetNativeSize();
				});
			}
			break;
		case "PARAMETER":
			IconEntry.SetActive(true);
			IconEntryRawImage.gameObject.SetActive(false);
			IconEntryImage.gameObject.SetActive(true);
			// item_id chooses one of four currency or exp sprites; any other id leaves whatever
			// sprite the Image already had.
			switch(_mail.item_id)
			{
			case 1:
				IconEntryImage.sprite = MenuIconManager.GetGem();
				break;
			case 2:
				IconEntryImage.sprite = MenuIconManager.GetGil();
				break;
			case 3:
				IconEntryImage.sprite = MenuIconManager.GetMana();
				break;
			case 4:
				IconEntryImage.sprite = MenuIconManager.GetExp();
				break;
			default:
				break;
			}
			IconEntryImage.SetNativeSize();
			break;
		case "DIE":
			IconEntry.SetActive(true);
			IconEntryRawImage.gameObject.SetActive(true);
			IconEntryImage.gameObject.SetActive(false);
			// The texture is set and resized inside the callback, so the row can appear before its
			// icon finishes loading.
			AssetBundleManager.LoadDiceItemSprite(_mail.item_id, (_ret)=>{
				IconEntryRawImage.texture = _ret;
				IconEntryRawImage.SetNativeSize();
			});
			break;
		case "SUPPLEMENT":
			IconEntry.SetActive(true);
			IconEntryRawImage.gameObject.SetActive(true);
			IconEntryImage.gameObject.SetActive(false);
			AssetBundleManager.LoadBoostItemSprite(_mail.item_id, (_ret)=>{
				IconEntryRawImage.texture = _ret;
				IconEntryRawImage.SetNativeSize();
			});
			break;
		case "POINT":
			IconEntry.SetActive(true);
			IconEntryRawImage.gameObject.SetActive(false);
			IconEntryImage.gameObject.SetActive(true);
			IconEntryImage.sprite = MenuIconManager.GetExp();
			IconEntryImage.SetNativeSize();
			break;
		case "ITEM":
			IconEntry.SetActive(true);
			IconEntryRawImage.gameObject.SetActive(true);
			IconEntryImage.gameObject.SetActive(false);
			items = LocalMasterDataManager.GetGachaTicket(_mail.item_id);
			AssetBundleManager.LoadGachaTicketSprite(items.image_name, (_ret)=>{
				IconEntryRawImage.texture = _ret;
				IconEntryRawImage.SetNativeSize();
			});
			break;
		default:
			// Unknown kinds get no icon; the kind, id and mail are only written to the log.
			Debug.Log(_mail.kind + ":" + _mail.item_id + "\n" + _mail);
			break;
		}
		// Applies only when one of the equipment or unit cases created an icon.
		if(item != null)
		{
			item.ShowSortResult = false;
		}
	}

	public void InitVault(Mail _mail)
	{
		MailData	= _mail;
		Name.text	= _mail.title;
		DetailText.text = _mail.message;
		CountText.text	= _mail.count.ToString();
		// opened_at is read as seconds after the Unix epoch and converted to local time.
		var DateTime = MainMenuConst.UNIX_EPOCH.AddSeconds(_mail.opened_at).ToLocalTime();
		// Minutes are zero-padded while the other parts are not, e.g. 9:05 on 3 April shows as
		// year.4.3 9:05.
		Limit.text	= string.Format("受取日時：{0}.{1}.{2} {3}:{4:D2}", DateTime.Year, DateTime.Month, DateTime.Day, DateTime.Hour, DateTime.Minute);
	}

	public void OnTapOpen()
	{
		if(OpenCallBack != null)
		{
			OpenCallBack(MailData);
		}
	}
}
