/*
 * Shows purchasable items in a scroll list, split into a boost tab (supplements) and a sugoroku
 * tab (dice). Show fetches the products from the server, picks the tabs and title from the view
 * type, and builds rows for the selected tab. Switching tabs rebuilds the rows from the cached
 * response without a new request. The static SupplementData, DiceData and RedisplayFlg are shared
 * with the buy and use popups. Those popups read the selection and set RedisplayFlg after a
 * purchase or use, and DialogRedisplay then refetches and rebuilds the tab that is showing.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

public class MenuItemPopup : PopUpBase
{
    /// <summary>
    /// Pairs the hidden and shown objects of one tab button. Setting IsShow toggles the two objects
    /// oppositely, and reading it reports whether the shown one is active.
    /// </summary>
    [Serializable]
    private class TabData
    {
        [SerializeField]
        private GameObject HideTab;
        [SerializeField]
        private GameObject ShowTab;

        public bool IsShow
        {
            get
            {
                return ShowTab.activeSelf;
            }
            set
            {
                HideTab.SetActive(!value);
                ShowTab.SetActive(value);
            }
        }
    }


    /// <summary>表示するアイテムの種類.</summary>
	public enum ViewItemType
	{
        /// <summary> ブースト </summary>
        Boost,
        /// <summary> サイコロ </summary>
        Sugoroku,
        /// <summary>両方</summary>
        All,
    }

	/// <summary>ブーストアイテム</summary>
    [SerializeField]
    private TabData BoostItemTab;

    /// <summary> スゴロクアイテム</summary>
    [SerializeField]
    private TabData SugorokuItemTab;

    [SerializeField]
	private GameObject TabParent;
	[SerializeField]
	private Text TitleText;


	/// <summary> 選ばれているタブ</summary>
	private TabData SelectTab;

    [SerializeField] private ScrollRect ScrollRect;
    [SerializeField] private SortList SortList;
    [SerializeField] private GameObject BaseItem;
    /// <summary>
    /// Last ItemProduct response. The tab handlers build rows from it, so they rely on a response
    /// having arrived.
    /// </summary>
    private FFOAPI.ItemProductReturn ItemList;
	private List<MenuItemScrollItem> IconList = new List<MenuItemScrollItem>();


	/// <summary> サプリメントの情報</summary>
	public static FFOAPI.ProductSupplement SupplementData { get; set; }

	public static FFOAPI.ProductDice DiceData { get; set; }

	/// <summary>子の画面から処理後に呼び出された場合再表示を行う.</summary>
	public static bool RedisplayFlg = false;

	/// <summary>初期化済みか.</summary>
	private bool isInitialized = false;

	void Awake()
	{
		isInitialized = false;

	}


	// Use this for initialization
	private IEnumerator Start()
	{
		isInitialized = false;

		// TabChange hides SelectTab before switching, so it needs this starting value.
		SelectTab = BoostItemTab;

		isInitialized = true;
		yield break;
	}

	// Update is called once per frame
	void Update()
	{
		if( !isInitialized )
			return;
	}

	public void Show( ViewItemType _type )
	{
		LoadingAnimetion.Start( string.Empty, false );

		HttpLitJsonRequest.ItemProduct(
		( FFOAPI.ItemProductReturn _ret ) =>
		{
			MainMenuCommonManager.AceessHeader( _ret.header );

			ItemList = _ret;

			switch( _type )
			{
				// All shows the tab bar and starts on the boost tab; the other two types hide the
				// bar and show only their own list.
				case ViewItemType.All:
					TabParent.SetActive(true);
					OnTapBoostTab(  );
					TitleText.text = "アイテム";
					break;
                case ViewItemType.Boost:
					TabParent.SetActive(false);
					OnTapBoostTab(  );
                    TitleText.text = "ブーストアイテム";
					break;
                case ViewItemType.Sugoroku:
					TabParent.SetActive(false);
					OnTapSugorokuTab(  );
                    TitleText.text = "スゴロクアイテム";
					break;
			}

			LoadingAnimetion.End();
			// Scrolling stays off until DialogShow turns it back on.
			ScrollRect.enabled = false;
			DispGenericDialog_Close( true, ShowStyle.Scale, null );
		} );
	}

	protected override void DialogRedisplay()
	{
		// Returns unless a child popup asked for a refresh. The flag is cleared at once, so each
		// set causes one refetch.
		if( !RedisplayFlg ) return;
		RedisplayFlg = false;
		Debug.Log( "<color=#ff0000>DialogRedisplay</color>" );

		// Rows are removed before the request, so the list is empty until the response arrives,
		// and it stays empty if neither tab is showing.
		IconClear();

		HttpLitJsonRequest.ItemProduct(
		( FFOAPI.ItemProductReturn _ret ) =>
		{
			MainMenuCommonManager.AceessHeader( _ret.header );

			ItemList = _ret;

            if( BoostItemTab.IsShow)
		    	OnTapBoostTab();
			else if(SugorokuItemTab.IsShow )
				OnTapSugorokuTab ();
        } );
	}


	private void IconClear()
	{
		foreach( var item in IconList )
		{
			// Deactivated first because Destroy only takes effect at the end of the frame.
			item.gameObject.SetActive( false );
			Destroy( item.gameObject );
		}
		IconList.Clear();

		ScrollRect.content.anchoredPosition = Vector2.zero;
	}

	private MenuItemScrollItem CreateItem()
	{
		GameObject obj = Instantiate<GameObject>( BaseItem );
		var objTrans = obj.transform;
		objTrans.SetParent( ScrollRect.content, false );
		objTrans.localPosition = Vector3.zero;
		objTrans.localScale = Vector3.one;
		objTrans.localRotation = Quaternion.identity;

		var item = obj.GetComponent<MenuItemScrollItem>();
		IconList.Add( item );

		return item;
	}

	private void TabChange(TabData _Tab)
	{
		SelectTab.IsShow = false;

		SelectTab = _Tab;

		SelectTab.IsShow = true;
	}

	protected override void DialogShow()
	{
		ScrollRect.enabled = true;
	}

	public void OnTapBoostTab()
	{
		TabChange(BoostItemTab);

		IconClear();

		foreach( FFOAPI.ProductSupplement _data in ItemList.supplements)
		{
			var item = CreateItem();
			item.InitBoost( _data );
        }

        this.SortList.UpdateScrollSize();
        this.SortList.Reposition();
    }

	public void OnTapSugorokuTab()
	{
		TabChange(SugorokuItemTab);

		IconClear();

        foreach (FFOAPI.ProductDice _data in ItemList.dice)
        {
			var item = CreateItem();
			item.InitSugoroku( _data );
        }

        this.SortList.UpdateScrollSize();
        this.SortList.Reposition();
	}
}
