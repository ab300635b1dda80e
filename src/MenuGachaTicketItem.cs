/*
 * Fills one gacha ticket row from a GachaConsumeItem. Init looks up the ticket's master item by
 * item_id to get its name and image name, and keeps the icon hidden until the sprite callback
 * supplies a non-null texture. It records the item and its id, shows the usable amount, and
 * enables the button only when that amount is above zero, so 0 disables it.
 */
using FFO_LocalMaster;
using FFOAPI;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuGachaTicketItem : MonoBehaviour
{
    [SerializeField]
    private Text Name;

    [SerializeField]
    private Text Count;

    [SerializeField]
    private RawImage Icon;

    [SerializeField]
    private CommonButton Button;

    public RawImage GetIcon
    {
        get
        {
            return this.Icon;
        }
    }

    public GachaConsumes.GachaConsumeItem ticketData
    {
        get;
        private set;
    }

    public int TicketId
    {
        get;
        private set;
    }

    public void Init(GachaConsumes.GachaConsumeItem _ticket)
    {
        itemsItem itemsItem = LocalMasterDataManager.GetGachaTicket(_ticket.item_id);
        this.Name.text = itemsItem.name;
        this.Icon.gameObject.SetActive(false);
        AssetBundleManager.LoadGachaTicketSprite(itemsItem.image_name, delegate (Texture2D _ret)
        {
            this.Icon.texture = _ret;
            this.Icon.gameObject.SetActive((UnityEngine.Object)_ret != (UnityEngine.Object)null);
        });
        this.ticketData = _ticket;
        this.TicketId = _ticket.item_id;
        this.Count.text = string.Format("所持数：{0}", _ticket.usable_amount);
        this.Button.IsActive = (_ticket.usable_amount > 0);
    }
}
