/*
 * Builds a Yes/No popup listing the given mails, one row per mail under the scroll view's content.
 * It discards the rows from any earlier call, then lays out the new rows through SortList.
 * Scrolling is off until DialogShow runs. Unlike the confirm popup, no mail is filtered out, and
 * the caller's action is passed as the Yes handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenuPresentCollectReceivePopup : PopUpBase {

    [SerializeField]
    private ScrollRect ScrollRect;
    [SerializeField]
    private SortList SortList;
    [SerializeField]
    private GameObject BaseReceiveItem;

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

    public void Show(FFOAPI.Mail[] _mails, Action _CallBack)
    {
        foreach (MenuPresentReceiveItem item in ItemList)
        {
            item.gameObject.SetActive(false);
            // Deactivating before the deferred Destroy keeps the old row out of the layout that
            // SortList rebuilds below.
            Destroy(item.gameObject);
        }
        ItemList.Clear();

        foreach (var mail in _mails)
        {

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

        ScrollRect.content.anchoredPosition = Vector2.zero;
        SortList.UpdateScrollSize();
        SortList.Reposition();
        ScrollRect.enabled = false;

        // Only the Yes choice reaches the caller; No is given no handler.
        DispGenericDialog_YesNo(true, ShowStyle.Scale, _CallBack, null);
    }

    protected override void DialogShow()
    {
        ScrollRect.enabled = true;
    }
}
