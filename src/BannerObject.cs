/*
 * Shows one home banner and opens its destination on tap. SetBannerData stores the banner, sizes
 * the image and starts a texture download from the API server's banner path. OnTapBanner later
 * splits the banner's variable into an ID and two values for MainMenu.AccessBanner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// ホームのバナー一枚：画像をサーバーから読み、タップでバナーの行き先（command と variable）へ
/// variable は "ID,値1,値2"
/// </summary>
public class BannerObject : MonoBehaviour
{
	[SerializeField]
	private RawImage BannerImage;

	private Banner BannerData;

	/// <summary> 行き先が無くなっていたときに呼ぶ（ホームがバナーを読み直す） </summary>
	private Action ExpiredCallBack;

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

	public void SetBannerData(Banner _banner, Vector2 _size, Action _expiredCallBack)
	{
		BannerData = _banner;
		ExpiredCallBack = _expiredCallBack;
		gameObject.name = _banner.filename;
		BannerImage.rectTransform.sizeDelta = _size;
		string url = FFO_ServerAddress.GetAPIAddress(HttpLitJsonRequest.UsingAPIServer) + "/banner/" + _banner.filename;
		new FFOBannerCacheUtility().LoadBannerTexture(url, (_cache, _list) =>
		{
			// The download can finish after this object is destroyed; Unity's null check then
			// skips setting the texture.
			if (this != null)
			{
				BannerImage.texture = _cache[url];
			}
		});
	}

	public void OnTapBanner()
	{
		if (BannerData == null)
		{
			return;
		}
		string[] values = (BannerData.variable ?? string.Empty).Split(',');
		int id = 0;
		// A null variable becomes empty, so the ID stays 0 and both values are empty; "5,abc"
		// gives ID 5, "abc" and an empty value.
		int.TryParse(values[0], out id);
		MainMenu.AccessBanner(BannerData.command, ExpiredCallBack, id, values.Length > 1 ? values[1] : string.Empty, values.Length > 2 ? values[2] : string.Empty);
	}
}
