/*
 * Downloads banner images by URL into a static cache keyed by URL, and keeps the banner list that
 * was fetched last. RequestBannerList stores the list from the server response. LoadBannerTexture
 * starts a coroutine that either answers at once from the cache or downloads with a 60-second
 * timeout. Either way it passes the callback the whole cache and the stored list. That list is
 * whatever RequestBannerList last saved, or null if no request has completed yet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FFOBannerCacheUtility
{

	public FFOBannerCacheUtility ()
	{
	}
	/// <summary>
	/// Static, so every instance shares one cache and it lasts until ReleaseAllTexture clears it.
	/// </summary>
	static Dictionary<string,Texture2D> BannerImageCache = new Dictionary<string,Texture2D> ();
	private static FFOAPI.InformationsReturn BannerList;
	//バナーのWWWを叩いて行くメソッド。
	public void LoadBannerTexture(string _url, System.Action<Dictionary<string,Texture2D>, FFOAPI.InformationsReturn> _endCallBack)
	{
		NORVIRIX.CoroutineManager.StartCR(RequestBannerTerxture(_url, _endCallBack));
	}
	
	IEnumerator RequestBannerTerxture(string _url, System.Action<Dictionary<string,Texture2D>, FFOAPI.InformationsReturn> _endCallBack)
	{
		if(BannerImageCache.ContainsKey(_url))
		{
			Debug.Log ("find banner");
			_endCallBack(BannerImageCache, BannerList);
			yield break;
		}
		
		// The using block disposes the request once its texture has been copied into the cache.
		using (var imgWWW = new WWW(_url))
		{
			// Counts down with unscaledDeltaTime, so pausing or slowing Time.timeScale does not
			// stretch the timeout.
			float timeOut = 60;
			while (imgWWW.isDone == false)
			{
				yield return null;
				timeOut -= Time.unscaledDeltaTime;
				if(timeOut < 0)
				{
					Debug.Log ("タイムアウトしました");
					break;
				}
			}
			// After a timeout or a download error nothing is cached and the callback is not
			// called.
			if (imgWWW.isDone && imgWWW.error == null)
			{
				BannerImageCache[_url] = imgWWW.texture;
				_endCallBack(BannerImageCache, BannerList);
			}
		}
		
	}
	//バナーリストの取得
	public static void RequestBannerList (string pageName, System.Action<FFOAPI.InformationsReturn> _endCallBack)
	{
		HttpLitJsonRequest.RequestBannerData (pageName, (FFOAPI.InformationsReturn _bannerList) => {
			BannerList = _bannerList;
			_endCallBack (BannerList);
		});
	}
	//シーン切り替え時にキャッシュしたテクスチャを削除する為のメソッド。
	public static void ReleaseAllTexture ()
	{
		BannerImageCache.Clear ();
	}
}
