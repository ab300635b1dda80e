/*
 * Shows and hides a loading indicator through static calls. The first use builds one persistent
 * GameObject holding a HUDLoadingAnimetion and a child Text for the message, and later calls reuse
 * both. Start sets IsFade and shows the indicator either until End is called or for AUTO_END_FRAME
 * frames. While the indicator is already showing, Start only replaces the message.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通信待ちなどのローディング表示。どこからでも呼べるよう、アイコンとフェードは
/// HUDLoadingAnimetion（インゲームと同じもの）をシーンを跨いで一つ持って使う
/// </summary>
public class LoadingAnimetion
{
	// 自動で閉じるまでのフレーム数
	private const int AUTO_END_FRAME = 300;

	private static HUDLoadingAnimetion _instance;
	private static Text MessageText;

	/// <summary>
	/// 表示中（Start から End まで）
	/// </summary>
	public static bool IsFade { get; private set; }

	private static HUDLoadingAnimetion Instance
	{
		get
		{
			// Built only once; DontDestroyOnLoad keeps the object, and so MessageText, alive
			// across scene loads.
			if (_instance == null)
			{
				var obj = new GameObject("_LoadingAnimetion");
				Object.DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<HUDLoadingAnimetion>();

				var messageObj = new GameObject("Message");
				messageObj.transform.SetParent(obj.transform, false);
				MessageText = messageObj.AddComponent<Text>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// 表示開始
	/// </summary>
	/// <param name="_message">アイコンに添える文言</param>
	/// <param name="_isAutoEnd">true なら一定時間で自動で閉じる</param>
	public static void Start(string _message = "", bool _isAutoEnd = false)
	{
		// Reading Instance first makes sure MessageText exists before it is written.
		HUDLoadingAnimetion loading = Instance;
		MessageText.text = _message;
		// 表示中なら文言だけ替える
		if (IsFade)
		{
			return;
		}
		IsFade = true;

		if (_isAutoEnd)
		{
			// In auto mode the callback clears IsFade and the text itself, so a later End does
			// nothing.
			loading.Show(AUTO_END_FRAME, () => { IsFade = false; MessageText.text = string.Empty; });
		}
		else
		{
			loading.Show();
		}
	}

	/// <summary>
	/// 表示終了
	/// </summary>
	public static void End()
	{
		// 出していなければ何もしない
		if (!IsFade)
		{
			return;
		}
		IsFade = false;
		MessageText.text = string.Empty;
		Instance.End();
	}
}
