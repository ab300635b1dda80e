/*
 * Runs the present mailbox dialog, with category tabs (present, vault, unnei), an unread or opened
 * target toggle, a per-category filter and server-side paging. Show picks a starting tab, then
 * GetPresentCountAPI fetches per-category counts and, when the selected view has something to
 * list, GetPresentListAPI fetches a page and CreatePresentList rebuilds the rows. Opening mail
 * goes through OpenMailCR, which sends the ids, then OpenMailBox refreshes counts and the page
 * before a result popup appears. Shared state (SelectPresentView, SelectTarget, SelectFilter,
 * PageNo and each view's PageMax) must be set before any request, because every request reads it.
 * SetCallBack must be called before showing, so OnTapClose can report whether anything was
 * received.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FFOAPI;
using NORVIRIX;

public class MenuPresentPopup : PopUpBase {

	[SerializeField]ScrollRect ScrollRect;
	[SerializeField]SortList SortList;
	[SerializeField]GameObject BasePresentItem;
	[SerializeField]GameObject BaseVaultItem;

	[SerializeField] Text TargetText;
	[SerializeField] Text FilterText;

	/// <summary>
	/// Capacity shown next to the current count; counts above it are drawn in red by
	/// SetPresentCount.
	/// </summary>
	[SerializeField] int MaxCount = 200;

	[SerializeField] Text PageText;
	int		PageNo = 0;

	[SerializeField] Text CountText;
	[SerializeField] GameObject HeaderView;
	[SerializeField] GameObject[] NoneTexts;
	[SerializeField] GameObject NoneText;

	[SerializeField] CommonButton AllOpenButton;


	[SerializeField] CommonButton LeftButton;
	[SerializeField] CommonButton RightButton;

	[SerializeField] MenuPresentNoReceivePopup	NoReceivePopup;
	[SerializeField] MenuPresentReceivePopup	ReceivePopup;
	[SerializeField] MenuPresentCollectReceivePopup	CollectReceivePopup;
	[SerializeField] MenuPresentCollectReceiveConfirmPopup	CollectReceiveConfirmationPopup;

	private static readonly string[] TargetName = new string[]
	{
		"履歴",
		"未取得",
	};

	/// <summary>
	/// Indexed by (int)SelectTarget, so the order must follow the TargetTab enum: index 0 is
	/// Unread, 1 is Opened.
	/// </summary>
	private static readonly string[] TargetMode = new string[]
	{
		"unread",
		"opened",
	};
	[SerializeField] List<FilterInfo>	Filters;

	enum TargetTab
	{
		Unread,
		Opened,
	}

	[System.Serializable]
	public class PresentInfo
	{
		public CommonButton		Button				{ get { return _Button; } }
		public string			Category			{ get { return _Category; } }
		public bool				IsShowHead			{ get { return _IsShowHead; } }
		public GameObject		CountView			{ get { return _CountView; } }
		public Text				Count				{ get { return _Count; } }
		public int				PageMax				{ get; set; }
		public int[]			Filter				{ get { return _Filter; } }

		[SerializeField] CommonButton _Button;
		[SerializeField] string _Category;
		[SerializeField] bool _IsShowHead;

		[SerializeField] GameObject _CountView;
		[SerializeField] Text _Count;
		[SerializeField] int[] _Filter;
	}

	[System.Serializable]
	public class FilterInfo
	{
		public int		Id				{	get { return _Id; }}
		public string	Mode			{	get { return _Mode; }}
		public string	Name			{	get { return _Name; }}

		[SerializeField] int _Id;
		[SerializeField] string _Mode = "all";
		[SerializeField] string _Name = "全部";
	}

	/// <summary>
	/// Write-only helper that formats the count label, e.g. 201 with MaxCount 200 becomes a red
	/// "201" followed by "/200", while 150 gives plain "150/200".
	/// </summary>
	int SetPresentCount
	{ set
		{
			if(value > MaxCount)
			{
				CountText.text = string.Format( "<color=#ff0000>{0}</color>/{1}", value, MaxCount);
			}
			else
			{
				CountText.text = string.Format( "{0}/{1}", value, MaxCount);
			}
		}
	}
	[SerializeField] List<PresentInfo>	PresentViews = new List<PresentInfo>(); 
	List<MenuPresentItem> PresentList = new List<MenuPresentItem>();

	PresentInfo			SelectPresentView;
	FilterInfo			SelectFilter;
	TargetTab			SelectTarget;

	int					TargetNo;
	int					FilterNo;

	int					CategoryPresentCount;
	int					CategoryVaultCount;
	int					CategoryUnneiCount;

	bool isInitialized;
	IEnumerator Start ()
	{
		isInitialized = false;

		yield break;
	}

	void Update ()
	{
		if(!isInitialized)
		{
			return;
		}
	}

	/// <summary>
	/// Resets the dialog to a known state before the first request: tab, filter, target and page
	/// must all be set before GetPresentCountAPI, because its response immediately uses them to
	/// fetch a list.
	/// </summary>
	public	void Show ()
	{
		AllOpenButton.IsActive = false;
		NoneText.SetActive(false);

		SelectPresentView = null;
		// Selects the first view, in list order, whose category has a non-zero count in the main
		// menu header; every tab button is re-enabled on the way.
		foreach (var PresentView in PresentViews)
		{
			PresentView.Button.IsActive = true;
			if(SelectPresentView == null)
			{
				bool isSelect = false;
				switch(PresentView.Category)
				{
				case "present":
					if(MainMenu.Header.mailbox_present_count > 0)
					{
						isSelect = true;
					}
					break;
				case "vault":
					if(MainMenu.Header.mailbox_vault_count > 0)
					{
						isSelect = true;
					}
					break;
				case "unnei":
					if(MainMenu.Header.mailbox_unnei_count > 0)
					{
						isSelect = true;
					}
					break;
				default:
					break;
				}
				if(isSelect)
				{
					SelectPresentView = PresentView;
				}
			}
		}
		if(SelectPresentView == null)
		{
			// When no category has mail, the first configured view is used, so PresentViews must
			// not be empty.
			SelectPresentView = PresentViews[0];
		}
		// The selected tab's button is disabled to mark it as the current tab.
		SelectPresentView.Button.IsActive = false;

		FilterNo = 0;
		// Must run after SelectPresentView is chosen, because the filter list comes from that
		// view.
		UpdateFilterText();

		TargetNo = 0;
		UpdateTargetText();

		SelectTarget = TargetTab.Unread;

		SelectPresentView.PageMax = 1;
		UpdatePage(1);

		GetPresentCountAPI();
		// Scrolling stays off while the dialog opens and is turned back on in DialogShow.
		ScrollRect.enabled = false;
		DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, OnTapClose);
	}

	protected override void DialogShow()
	{
		ScrollRect.enabled = true;
	}

	/// <summary>
	/// Destroys every row, resets paging to 1/1 and shows the empty-list text; CreatePresentList
	/// calls this first, so rows are never appended to an old list.
	/// </summary>
	void ClearPresentList()
	{
		foreach(var item in PresentList)
		{
			item.gameObject.SetActive(false);
			Destroy(item.gameObject);
		}
		SelectPresentView.PageMax = 1;
		UpdatePage(1);
		PresentList.Clear();

		NoneText.SetActive(true);
		AllOpenButton.IsActive = false;
	}
	void CreatePresentList(Mail[] _mails)
	{
		ClearPresentList();
		// Bulk open is offered only for a non-empty unread list.
		if(_mails.Length > 0 && SelectTarget == TargetTab.Unread)
		{
			AllOpenButton.IsActive = true;
		}

		if(_mails.Length > 0)
		{
			NoneText.SetActive(false);
		}
		// The local SortList shadows the ScrollRect field of the same name, which is why the
		// layout calls below use this.SortList.
		var SortList = new List<Mail>(_mails);
		SortList.Sort(delegate(Mail a, Mail b)
		{
			// Orders newest first by opened_at, then created_at, then id; each term is -1, 0 or
			// +1, so the weights let the earlier key decide the sign. E.g. a.opened_at 5 and
			// b.opened_at 3 give c = -1, so the result is at most -89 and a comes first.
			var c = b.opened_at > a.opened_at ? +1 : b.opened_at == a.opened_at ? 0 : -1;
			var d = b.created_at > a.created_at ? +1 : b.created_at == a.created_at ? 0 : -1;
			var e = b.id > a.id ? +1 : b.id == a.id ? 0 : -1;
			return c * 100 + d * 10 + e;
		});
		foreach(var mail in SortList)
		{
			// Unread rows use the present prefab and open through OpenMail; opened rows use the
			// vault prefab and have no open action.
			if(SelectTarget == TargetTab.Unread)
			{
				var obj = GameObject.Instantiate(BasePresentItem) as GameObject;
				obj.transform.SetParent(ScrollRect.content, false);
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				obj.transform.localRotation = Quaternion.identity;

				var item = obj.GetComponent<MenuPresentItem>();
				item.InitPresent(mail);
				item.OpenCallBack = (_mail)=>
				{
					OpenMail(new Mail[1] { _mail }, false);
				};
				PresentList.Add(item);
			}
			else if(SelectTarget == TargetTab.Opened)
			{
				var obj = GameObject.Instantiate(BaseVaultItem) as GameObject;
				obj.transform.SetParent(ScrollRect.content, false);
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				obj.transform.localRotation = Quaternion.identity;

				var item = obj.GetComponent<MenuPresentItem>();
				item.InitVault(mail);
				PresentList.Add(item);
			}
		}
		// The scroll size is recalculated and rows repositioned only after all new rows are added.
		this.SortList.UpdateScrollSize();

		this.SortList.Reposition();
	}
	void GetPresentCountAPI()
	{
		// The header's return button stays disabled until the count response arrives.
		MainMenuCommonManager.GetHeader.IsReturnButtonEnable = false;
		LoadingAnimetion.Start(string.Empty, false);
		HttpLitJsonRequest.MailCount((_ret)=>
		{
			MainMenuCommonManager.GetHeader.IsReturnButtonEnable = true;
			// A list is fetched only when UpdatePresentCategory reports something to show;
			// otherwise loading ends with the empty text visible.
			if(UpdatePresentCategory(_ret.category.present, _ret.category.vault, _ret.category.unnei))
			{
				GetPresentListAPI(PageNo,()=>
				{
					LoadingAnimetion.End();
				});
			}
			else
			{
				LoadingAnimetion.End();
				NoneText.SetActive(true);
			}
		});
	}

	/// <summary>
	/// Requests one page for the current target, category and filter mode. The completion callback
	/// runs before the rows are rebuilt, then PageMax comes from the server's max_page (at least 1)
	/// and the page number from the server's page.
	/// </summary>
	void GetPresentListAPI(int _pageNo, System.Action _endCallBack)
	{
		MainMenuCommonManager.GetHeader.IsReturnButtonEnable = false;
		NoneText.SetActive(false);
		HttpLitJsonRequest.MailList(TargetMode[(int)SelectTarget], SelectPresentView.Category, SelectFilter.Mode, _pageNo, (_ret) => 
		{
			if(_endCallBack != null)
			{
				_endCallBack();
			}
			MainMenuCommonManager.GetHeader.IsReturnButtonEnable = true;
			CreatePresentList(_ret.mails);

			SelectPresentView.PageMax = Mathf.Max(1, _ret.max_page);
			UpdatePage(_ret.page);

		});
	}
	/// <summary>
	/// Clamps the requested page to 1..PageMax and runs _changeCallBack only when PageNo actually
	/// changes. E.g. on page 2 of 2, requesting 3 clamps back to 2, so no fetch happens. The arrow
	/// buttons and page label are refreshed in every case.
	/// </summary>
	void UpdatePage(int _pageNo, System.Action _changeCallBack = null)
	{
		if(SelectPresentView.PageMax < _pageNo)
		{
			_pageNo = SelectPresentView.PageMax;
		}
		if(_pageNo < 1)
		{
			_pageNo = 1;
		}
		if(PageNo != _pageNo)
		{
			PageNo = _pageNo;
			if(_changeCallBack != null)
			{
				_changeCallBack();
			}
		}
		RightButton.gameObject.SetActive(PageNo < SelectPresentView.PageMax);
		LeftButton.gameObject.SetActive(PageNo > 1);

		PageText.text = string.Format("{0}/{1}", PageNo, SelectPresentView.PageMax);
	}
	/// <summary>
	/// After mail is opened, reloads the current page when the selected view still has something to
	/// list; otherwise clears the list and runs _endCallBack directly, so the caller's completion
	/// step runs on both paths.
	/// </summary>
	void OpenMailBox(MailboxOpenReturn _ret, System.Action _endCallBack)
	{
		if(UpdatePresentCategory(_ret.category.present, _ret.category.vault, _ret.category.unnei))
		{
			GetPresentListAPI(PageNo, _endCallBack);
		}
		else
		{
			ClearPresentList();
			if(_endCallBack != null)
			{
				_endCallBack();
			}
		}
	}

	/// <summary>
	/// Stores the three counts for later refreshes, updates every tab's badge, and returns whether
	/// the selected view has anything to list. On the Opened target it returns true regardless of
	/// counts; on Unread it returns whether the selected category's count is above 0, and an
	/// unknown category gives false.
	/// </summary>
	bool UpdatePresentCategory(int _Present, int _Vault, int _unnei)
	{
		CategoryPresentCount = _Present;
		CategoryVaultCount = _Vault;
		CategoryUnneiCount = _unnei;

		foreach(var view in PresentViews)
		{
			int Count = 0;
			switch(view.Category)
			{
			case "present":
				Count = _Present;
				break;
			case "vault":
				Count = _Vault;
				break;
			case "unnei":
				Count = _unnei;
				break;
			}
			view.Count.text = string.Format("{0}", Count);
			view.CountView.SetActive(Count > 0);
		}

		SelectPresentView.PageMax = Mathf.Max(SelectPresentView.PageMax, 1);
		PageNo = Mathf.Min(PageNo, SelectPresentView.PageMax);

		// The header is shown only on the Unread target, and only for views flagged IsShowHead.
		HeaderView.SetActive(SelectTarget != TargetTab.Opened && SelectPresentView.IsShowHead);

		if(SelectTarget == TargetTab.Opened)
		{
			return true;
		}
		bool Ret = false;
		switch(SelectPresentView.Category)
		{
		case "present":
			SetPresentCount = _Present;
			Ret = _Present > 0;
			break;
		case "vault":
			SetPresentCount = _Vault;
			Ret = _Vault > 0;
			break;
		case "unnei":
			SetPresentCount = _unnei;
			Ret = _unnei > 0;
			break;
		default:
			SetPresentCount = 0;
			Ret = false;
			break;
		}

		return Ret;
	}

	/// <summary>
	/// Shows only the empty-state text that matches TargetNo and sets SelectTarget from it, so
	/// TargetNo 0 gives Unread and 1 gives Opened.
	/// </summary>
	void UpdateTargetText()
	{
		foreach(var view in NoneTexts)
		{
			view.SetActive(false);
		}

		NoneTexts[TargetNo].SetActive(true);
		SelectTarget = (TargetTab)TargetNo;
		TargetText.text = TargetName[TargetNo];
	}

	/// <summary>
	/// FilterNo indexes the selected view's filter ids, and the matching FilterInfo is found by Id.
	/// When the index is out of range or no id matches, a fresh FilterInfo with its default mode
	/// and name is used, so SelectFilter is never null afterwards.
	/// </summary>
	void UpdateFilterText()
	{
		if(FilterNo < SelectPresentView.Filter.Length)
		{
			var filterId = SelectPresentView.Filter[FilterNo];
			Debug.Log(filterId + "," + FilterNo);
			SelectFilter = Filters.Find((_filter)=>
				{
					return _filter.Id == filterId;
				});
		}
		else
		{
			SelectFilter = null;
		}
		if(SelectFilter == null)
		{
			SelectFilter = new FilterInfo();
		}
		FilterText.text = SelectFilter.Name;
	}

	/// <summary>
	/// Recomputes from the stored counts, without a count request, and either fetches the current
	/// page or clears the list.
	/// </summary>
	void UpdatePresentList()
	{
		if(UpdatePresentCategory(CategoryPresentCount, CategoryVaultCount, CategoryUnneiCount))
		{
			LoadingAnimetion.Start(string.Empty, false);
			GetPresentListAPI(PageNo, ()=>
			{
				LoadingAnimetion.End();
			});
		}
		else
		{
			ClearPresentList();
		}
	}

	bool IsGetPresent;
	Coroutine OpenMail(Mail[] _mails, bool _isAll)
	{
		return StartCoroutine(OpenMailCR(_mails, _isAll));
	}

	IEnumerator OpenMailCR(Mail[] _mails, bool _isAll)
	{
		// The row count is captured before the request, so the page adjustment below can tell
		// whether every row on this page was opened.
		var  presnetCount = PresentList.Count;

		// Only mail ids are sent to the server.
		var ids = new int[_mails.Length];
		int index = 0;
		foreach(var mail in _mails)
		{
			ids[index] = mail.id;
			index++;
		}
		LoadingAnimetion.Start(string.Empty, false);
		CoroutineManager.StartCR(MainMenu.CheckLogin((_r)=>
		{
			// The open request is sent only when CheckLogin reports false; otherwise nothing
			// further runs, including the loading end.
			if(_r == false)
			{
				HttpLitJsonRequest.MailOpen(SelectPresentView.Category, ids, (_ret) => 
				{
					MainMenuCommonManager.AceessHeader(_ret.header);
					// When every row on the page was opened without failures, the page count and
					// current page each drop by one, floored at 1. E.g. page 3 of 3 becomes page 2
					// of 2.
					if(presnetCount == _mails.Length && _ret.failed.Length == 0)
					{
						SelectPresentView.PageMax--;
						PageNo--;
						PageNo = Mathf.Max(PageNo, 1);
						SelectPresentView.PageMax = Mathf.Max(SelectPresentView.PageMax, 1);
					}
					OpenMailBox(_ret, ()=>
						{
							LoadingAnimetion.End();
							// If all requested mails failed, the no-receive popup is shown;
							// otherwise IsGetPresent is set, and the bulk or single receive popup
							// follows.
							if(_mails.Length == _ret.failed.Length)
							{
								NoReceivePopup.Show();
							}
							else
							{
								IsGetPresent = true;
								if(_isAll)
								{
									CollectReceiveConfirmationPopup.Show(_mails, _ret);
								}
								else
								{
									ReceivePopup.Show();
								}
							}
						});
				});
			}
		}));
		yield return null;
	}

	/// <summary>
	/// Collects the MailData of the rows on the current page only, and opens them after the bulk
	/// confirmation popup calls back.
	/// </summary>
	public void OnTapAllOpen()
	{
		var mails = new Mail[PresentList.Count];
		int index = 0;
		foreach(var item in PresentList)
		{
			mails[index] = item.MailData;
			index++;
		}
		CollectReceivePopup.Show(mails, ()=>
		{
			OpenMail(mails, true);
		});
	}
	public void OnTapTab(string _category)
	{
		var views = PresentViews.Find((_view)=>
		{
			return _view.Category == _category;
		});
		if(views == null)
		{
			return;
		}
		// Re-tapping the current tab, or tapping an unknown category, does nothing.
		if(SelectPresentView == views)
		{
			return;
		}
		SelectPresentView.Button.IsActive = true;
		SelectPresentView = views;
		SelectPresentView.Button.IsActive = false;

		// Switching tabs resets the filter to the new view's first entry.
		FilterNo = 0;
		UpdateFilterText();
		UpdatePresentList();
	}

	/// <summary>
	/// Cycles the target index through TargetMode and restarts from page 1.
	/// </summary>
	public void OnTapTarget()
	{
		TargetNo++;
		if(TargetNo >= TargetMode.Length)
		{
			TargetNo = 0;
		}
		PageNo = 1;
		UpdateTargetText();
		UpdatePresentList();
	}

	/// <summary>
	/// Cycles through the selected view's filters and restarts from page 1; with an empty filter
	/// list it stays at 0.
	/// </summary>
	public void OnTapFilter()
	{
		FilterNo++;
		if(FilterNo >= SelectPresentView.Filter.Length)
		{
			FilterNo = 0;
		}
		PageNo = 1;
		UpdateFilterText();
		UpdatePresentList();
	}

	/// <summary>
	/// Fetches only when UpdatePage reports a real page change.
	/// </summary>
	public void OnTapRight()
	{
		UpdatePage(PageNo + 1, ()=>
		{
			LoadingAnimetion.Start(string.Empty, false);
			GetPresentListAPI(PageNo, ()=>
				{
					LoadingAnimetion.End();
				});
		});
	}
	public void OnTapLeft()
	{
		UpdatePage(PageNo - 1, ()=>
		{
			LoadingAnimetion.Start(string.Empty, false);
			GetPresentListAPI(PageNo, ()=>
				{
					LoadingAnimetion.End();
				});
		});
	}
	void OnTapClose()
	{
		ClearPresentList();

		// The callback is cleared before it is invoked, so it fires at most once per SetCallBack;
		// it receives whether any mail was opened since then.
		var callBack = CallBack;
		CallBack = null;
		if(callBack != null)
		{
			callBack(IsGetPresent);
		}
	}

	System.Action<bool> CallBack;
	public void SetCallBack(System.Action<bool> _callBack)
	{
		// Resets the received flag each time a new caller registers.
		IsGetPresent = false;
		CallBack = _callBack;
	}
}
