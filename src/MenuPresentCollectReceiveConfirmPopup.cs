/*
 * Builds a popup listing the mails handed in after a mailbox open, one row per mail under the
 * scroll view's content. Each Show first throws away the rows from the previous call. It skips any
 * mail whose id appears in the result's failed list, and shows the over-time notice when at least
 * one is skipped. After SortList lays the rows out, scrolling stays off until DialogShow turns it
 * back on. The dialog opens with a single OK button and no callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenuPresentCollectReceiveConfirmPopup : PopUpBase {

    [SerializeField]
    private ScrollRect ScrollRect;
    [SerializeField]
    private SortList SortList;
    [SerializeField]
    private GameObject BaseReceiveItem;
    [SerializeField]
    private GameObject OverTimeText;

    private List<MenuPresentReceiveItem> ItemList = new List<MenuPresentReceiveItem>();

    private bool isInitialized;

    IEnumerator Start()
    {
        isInitialized = false;
        // 生成が完了するまで処理を止める.
        isInitialized = true;

        yield break;
    }

    void Update()
    {
        if (isInitialized == false) { return; }
    }

    public void Show(FFOAPI.Mail[] _mails, FFOAPI.MailboxOpenReturn _ret)
    {
        foreach (MenuPresentReceiveItem item in ItemList)
        {
            item.gameObject.SetActive(false);
            // Destroy only takes effect later in the frame, so the row is deactivated first to
            // drop it from view and from the layout at once.
            Destroy(item.gameObject);
        }
        ItemList.Clear();

        OverTimeText.SetActive(false);
        foreach (var mail in _mails)
        {
            // When failed is null, no mail is filtered and every mail gets a row.
            if (_ret.failed != null && Array.Exists(_ret.failed, _mail => _mail.id == mail.id))
            {
                OverTimeText.SetActive(true);
                continue;
            }

            var item = FFO.Instantiate(BaseReceiveItem);
            var itemTransform = item.transform;
            // 親.
            itemTransform.SetParent(ScrollRect.content, false);
            // リセット.
            itemTransform.localPosition = Vector3.zero;
            itemTransform.localScale = Vector3.one;
            itemTransform.localRotation = Quaternion.identity;

            MenuPresentReceiveItem menu = item.GetComponent<MenuPresentReceiveItem>();
            menu.Init(mail);
            ItemList.Add(menu);
        }

        // The content is put back at the top before the list size is recomputed, so a reopened
        // popup never keeps the old scroll offset.
        ScrollRect.content.anchoredPosition = Vector2.zero;
        SortList.UpdateScrollSize();
        SortList.Reposition();
        // Scrolling is re-enabled only in DialogShow.
        ScrollRect.enabled = false;

        DispGenericDialog_OK(true, ShowStyle.Scale, null);
    }

    protected override void DialogShow()
    {
        ScrollRect.enabled = true;
    }
}
