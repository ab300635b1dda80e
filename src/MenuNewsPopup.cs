/*
 * Loads news from the server page by page and shows it in a popup. The popup shows either a list
 * with one line per item or the detail of a single item. GetInfomationCR collects every page into
 * the given list, keeping all items for HOME_NEWS or only unread items of IMPORTANT_CATEGORY_ID
 * for IMPORTANT_NEWS. ShowCR loads when no list is passed and does not open an important-news
 * popup that would be empty. Tapping a list line loads that item's detail into the same title and
 * text fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;
using NORVIRIX;

/// <summary>
/// お知らせのポップアップ：ホームのお知らせ一覧（重要なお知らせは未読のものだけ）
/// </summary>
public class MenuNewsPopup : PopUpBase
{
	/// <summary> お知らせの場所 </summary>
	private const string NEWS_LOCATION = "home";
	/// <summary> 重要なお知らせのカテゴリ </summary>
	private const int IMPORTANT_CATEGORY_ID = 1;

	public enum NEWS_TYPE
	{
		HOME_NEWS,		// ホームのお知らせ
		IMPORTANT_NEWS,	// 重要なお知らせ（未読）
	}

	[SerializeField]
	private Text Title;

	[SerializeField]
	private Text NewsList;

	// 一覧に出しているお知らせ（行の順）
	private List<UtilityInformationsReturn.Information> ShowNewsList;

	private bool isInitialized;

	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (!isInitialized)
			return;
	}

	/// <summary>
	/// お知らせを全ページ読んで _newsList に入れる（種類で絞る）
	/// </summary>
	public static Coroutine GetInfomation(NEWS_TYPE _type, List<UtilityInformationsReturn.Information> _newsList)
	{
		return CoroutineManager.StartCR(GetInfomationCR(_type, _newsList));
	}

	private static IEnumerator GetInfomationCR(NEWS_TYPE _type, List<UtilityInformationsReturn.Information> _newsList)
	{
		int page = 0;
		bool isEnd = false;
		while (!isEnd)
		{
			// Pages are counted from 1.
			page++;
			bool isError = false;
			yield return HttpLitJsonRequest.Informations(NEWS_LOCATION, page, (_ret) =>
			{
				foreach (UtilityInformationsReturn.Information info in _ret.informations)
				{
					if (_type == NEWS_TYPE.HOME_NEWS || (info.category_id == IMPORTANT_CATEGORY_ID && !info.is_read))
					{
						_newsList.Add(info);
					}
				}
				// Reading stops once the pages read cover the total. With per_page 10 and
				// total_count 25, pages 1, 2 and 3 cover 10, 20 and 30, and the loop ends after
				// page 3.
				isEnd = page * _ret.per_page >= _ret.total_count;
			}, (_error) =>
			{
				isError = true;
			});
			// An error stops the loop, and items from earlier pages stay in the list.
			if (isError)
			{
				yield break;
			}
		}
	}

	/// <summary>
	/// 一覧を出す：_newsList が null ならサーバーから読む
	/// </summary>
	public void Show(NEWS_TYPE _type, List<UtilityInformationsReturn.Information> _newsList, Action _closeCallBack)
	{
		StartCoroutine(ShowCR(_type, _newsList, _closeCallBack));
	}

	/// <summary>
	/// 一件だけ出す（バナーから）
	/// </summary>
	public void Show(int _newsId, Action _closeCallBack)
	{
		StartCoroutine(ShowOneCR(_newsId, _closeCallBack));
	}

	private IEnumerator ShowCR(NEWS_TYPE _type, List<UtilityInformationsReturn.Information> _newsList, Action _closeCallBack)
	{
		// A list given by the caller is used as it is, without a request.
		if (_newsList == null)
		{
			_newsList = new List<UtilityInformationsReturn.Information>();
			LoadingAnimetion.Start();
			yield return GetInfomation(_type, _newsList);
			LoadingAnimetion.End();
		}
		// 重要なお知らせが無ければ出さない
		if (_type == NEWS_TYPE.IMPORTANT_NEWS && _newsList.Count == 0)
		{
			yield break;
		}
		Title.text = TextManager.GetOutGameTextByLabel(_type == NEWS_TYPE.IMPORTANT_NEWS ? "txt_t_ImportantNews" : "txt_t_News");
		SetList(_newsList);
		DispGenericDialog_Close(true, ShowStyle.Scale, _closeCallBack);
	}

	private IEnumerator ShowOneCR(int _newsId, Action _closeCallBack)
	{
		yield return SetDetailCR(_newsId);
		DispGenericDialog_Close(true, ShowStyle.Scale, _closeCallBack);
	}

	/// <summary>
	/// 一覧の _index 行目をタップ：そのお知らせの詳細を出す
	/// </summary>
	public void OnTapNews(int _index)
	{
		// The index counts rows of ShowNewsList, and the detail replaces the list in the same
		// title and text fields.
		StartCoroutine(SetDetailCR(ShowNewsList[_index].info_id));
	}

	/// <summary>
	/// お知らせ詳細（タイトルと本文）をサーバーから読んで出す：読んだお知らせはサーバーで既読になる
	/// </summary>
	private IEnumerator SetDetailCR(int _newsId)
	{
		LoadingAnimetion.Start();
		yield return HttpLitJsonRequest.InformationDetail(_newsId, (_ret) =>
		{
			Title.text = _ret.information_detail.info_title;
			// The body parts are joined with line breaks into one text.
			NewsList.text = string.Join("\n", Array.ConvertAll(_ret.information_detail.info_bodies, _body => _body.body));
		});
		LoadingAnimetion.End();
	}

	/// <summary>
	/// 一行にひとつ：日付、カテゴリ、タイトル（未読は印つき）
	/// </summary>
	private void SetList(List<UtilityInformationsReturn.Information> _newsList)
	{
		ShowNewsList = _newsList;
		if (_newsList.Count == 0)
		{
			NewsList.text = TextManager.GetOutGameTextByLabel("txt_w_NoNews");
			return;
		}
		List<string> lines = new List<string>();
		foreach (UtilityInformationsReturn.Information info in _newsList)
		{
			// start_at is a count of seconds from MainMenuConst.UNIX_EPOCH; it is converted to
			// local time and formatted as year/month/day.
			string date = MainMenuConst.UNIX_EPOCH.AddSeconds(info.start_at).ToLocalTime().ToString("yyyy/MM/dd");
			// Unread items start with the unread mark label, and read items start directly with
			// the date.
			lines.Add((info.is_read ? string.Empty : TextManager.GetOutGameTextByLabel("wrd_p_NewsUnread")) + date + " [" + info.category_name + "] " + info.info_title);
		}
		NewsList.text = string.Join("\n", lines.ToArray());
	}
}
