/*
 * Runs the loading screen as a singleton whose static methods show a loading or download view and
 * rotate hint images. On its first call while not already showing, Show loads the tip definitions,
 * retrying after an error dialog until they arrive. It then picks up to ten image names, loads
 * their textures, and starts a per-frame coroutine that switches images after each ten-second
 * interval. ShowDownLoad, UpdateDownloadPercent and EndDownLoad drive the download progress view,
 * and End stops the rotation, hides everything and releases the loaded textures.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using NORVIRIX;
using UnityEngine.UI;

public class GlobalLoadingAnimation : MonoBehaviour {
	
	/// <summary>
	/// チップスタイプ
	/// </summary>
	public enum TIPS_TYPE
	{
		RANDOM_TIPS = 0,
		TUTORIAL_A,
		TUTORIAL_B,
		TUTORIAL_C,

	}

	/// <summary>
	/// Upper bound on textures loaded per show; fewer are loaded when the chosen list is shorter.
	/// </summary>
	private const int TipsLoadMax = 10;
	
	//tips切り替わり時間
	private const float TipsChangeTime = 10.0f;

	private static GlobalLoadingAnimation _instance;
	
	public static bool Showing { get; private set;}
	
	[SerializeField]
	private GameObject			Parent;
	[SerializeField]
	private RawImage			HintDataImage;
	//ダウンロードが必要
	[SerializeField]
	private GameObject			Download;
	[SerializeField]
	private GameObject			Loading;
	[SerializeField]
	private Text				PercentText;
	[SerializeField]
	private Slider				PercentSlider;

	//サーバ通信
	[SerializeField]
	private GameObject			Conecting;

	private TipsDefines			TipsDefines;
	private List<Texture2D>		TipsTexture = new List<Texture2D>();
	private CoroutineExecuter	CoroutineTipsCRs;
	/// <summary>
	/// Index of the texture on screen. SetTipsTexture advances it before use, and End does not
	/// reset it.
	/// </summary>
	private int					LoadTipsNumber = 0;
	private float				TipsTime = 0f;
	private TIPS_TYPE			TipsType;

	/// <summary>
	/// Highest progress seen since the last reset; UpdateDownloadPercent never lowers it.
	/// </summary>
	private float				SavedLoadProgressRate = 0.0f;

	void Awake(){
		
		if(_instance != null)Debug.LogError("シングルトンのスクリプト「GlobalLoadingAnimetion」が複数存在するようです。");
		
		_instance = this;
	}
	void OnDestroy(){_instance = null;}


	// 表示に必要なtipsテクスチャをロード
	private static Coroutine LoadTips(){
		return CoroutineManager.StartCR(LoadTipsCR());
	}

	private static IEnumerator LoadTipsCR() {

		_instance.HintDataImage.gameObject.SetActive(false);

		// Tipsのデータ(tipsDefines)を持ってくる
		bool needDownloadTips = (_instance.TipsDefines == null);
		// After each failed load an OK dialog is shown with time frozen, and the next attempt
		// waits until it closes, so the loop ends only once definitions exist.
		while (needDownloadTips) {
			// なかったらデータをダウンロードして調べる
			yield return AssetBundleManager.LoadTipsDefine(_instance.SetTipsData);

			needDownloadTips = (_instance.TipsDefines == null);
			if (!needDownloadTips) break; // もしデータがあるならダウンロード要らないのでやめる

			// なかったらダウンロードに失敗したと通知なので失敗の通知をする
			yield return GlobalDialog.DispGenericDialog_OK("チップス", "データのダウンロードが出来ませんでした。\n通信環境の良い場所で再度お試しください。\n", true);
		}
		
		// 表示する画像の一覧を決める
		List<string> tipsImageNames = null; 
		
		// Any type other than the three tutorials uses the random list.
		switch(_instance.TipsType)
		{
		case TIPS_TYPE.TUTORIAL_A :
			tipsImageNames = _instance.TipsDefines.TutorialImagesA; break;
		case TIPS_TYPE.TUTORIAL_B :
			tipsImageNames = _instance.TipsDefines.TutorialImagesB; break;
		case TIPS_TYPE.TUTORIAL_C :
			tipsImageNames = _instance.TipsDefines.TutorialImagesC; break;
		default :
			tipsImageNames = _instance.TipsDefines.RandomShowImages;
			break;
		}
		
		// 表示するチップスの数を抽選
		int max = Mathf.Min(TipsLoadMax,tipsImageNames.Count);
		int[] showId = new int[max];
		
		//抽選（被り禁止）
		for (int i = 0; i < max; i++) {
			// ランダムの場合
			if (_instance.TipsType == TIPS_TYPE.RANDOM_TIPS)	showId[i] = UnityEngine.Random.Range(0, tipsImageNames.Count);
			
			// チュートリアルの場合
			else showId[i] = i;


			//被りが無いか検査
			for (int j = 0; j < i; j++) {
				// On a repeat, i is decremented so the outer loop redraws the same slot. Tutorial
				// picks are 0, 1, 2 and so on, so they never collide, and random draws finish
				// because max never exceeds the list length.
				if (showId[i] == showId[j]) {
					i--;
					break;
				}
			}
		}
		
		// 何を表示するかが決まったので抽選したチップスのテクスチャをロード
		for (int i = 0; i < showId.Length; ++i) {
			// Textures load one at a time in pick order, and each is appended through
			// AddTipsTexture.
			yield return AssetBundleManager.LoadTipsTexture(tipsImageNames[ showId[i] ], _instance.AddTipsTexture);
		}
		
		// 画像を表示する
		_instance.SetTipsTexture();
	}

	// TIPS表示
	private static Coroutine ShowTips(){
		return CoroutineManager.StartCR(ShowTipsCR());
	}
	
	private static IEnumerator ShowTipsCR() {

		// isBusy stays true, so the connecting indicator below is active exactly when
		// ConnectWaiting is true. This check runs on every call, including those that skip
		// loading.
		bool isBusy = true;
		if(!Showing){

			// Set first, so a call made while loading is in progress skips straight to the
			// connecting indicator.
			Showing = true;

			// The game state is set to MainMenu each time a new loading screen starts.
			FFO.GameState = FFO.GameStates.MainMenu;

			// tipsのテクスチャを持ってくる
			yield return LoadTips();
			
			// 表示
			_instance.Parent.SetActive(true);
			// Reset so that the first switch comes a full interval after the panel appears.
			_instance.TipsTime = 0f;

			// 時間経過でtipsを切り替えていく
			_instance.CoroutineTipsCRs = CoroutineManager.StartCR_Stoppable( _instance.ChangeTipsUpdate() );
		}

		// サーバー通信表示
		_instance.Conecting.SetActive( HttpLitJsonRequest.ConnectWaiting == isBusy );
	}

	
	
	
	// Tipsのデータを格納
	private void SetTipsData(TipsDefines tipsDefines)				{ _instance.TipsDefines = tipsDefines; }
	
	// Tipsのテクスチャを格納
	private void AddTipsTexture(Texture2D texture)					{ TipsTexture.Add(texture); }
	private void AddTipsTextures(List<Texture2D> _textures)			{ foreach(var t in _textures) TipsTexture.Add(t); }

	// Tipsのテクスチャの一覧から次の画像を表示
	private void SetTipsTexture () {
		if (_instance.TipsTexture.Count > 0) {
			// The index advances before display, so with three textures the first one shown is
			// index 1; with one texture it wraps back to 0.
			LoadTipsNumber++;

			if(LoadTipsNumber >= _instance.TipsTexture.Count) LoadTipsNumber = 0;
			
			_instance.HintDataImage.texture = _instance.TipsTexture[LoadTipsNumber];
			
			_instance.HintDataImage.gameObject.SetActive(true);
		}
	}

	// 時間経過でtipsを変更する
	private IEnumerator ChangeTipsUpdate() {
		while (Showing) {
			// Uses scaled deltaTime, so switching slows or stops when the time scale is lowered.
			// The loop ends once End sets Showing to false.
			TipsTime += Time.deltaTime;

			// 切り替え時間を超えた場合
			if (TipsTime > TipsChangeTime) {
				SetTipsTexture();
				TipsTime = 0f;
			}

			yield return null;
		}
	}
	
	
	
	private void OnApplicationQuit() {
		// アプリケーションが終了する場合
		// ロードしたテクスチャを削除する
		if (_instance != null && _instance.TipsTexture != null) {
			// Destroys each loaded texture when the application quits.
			foreach (var texture in _instance.TipsTexture) {
				// ロードしたテクスチャを解放する
				Destroy(texture);
			}
		}
	}
	
	
	
	// ロードしたテクスチャを解放する
	private static IEnumerator UnloadTipsTextures() {
		
		// 表示画像をnull化
		_instance.HintDataImage.texture = null;
		// The slots are nulled and the list cleared before UnloadUnusedAssets, so this list no
		// longer references the textures when unused assets are collected.
		for (int i = 0; i < _instance.TipsTexture.Count; ++i) {
			_instance.TipsTexture[i] = null;
		}
		_instance.TipsTexture.Clear();
		
		// tipsのアンロードをする
		yield return Resources.UnloadUnusedAssets();
		
		yield break;
	}
	
	
	
	
	public static void SetTipsMode(TIPS_TYPE _tipsType)
	{
		// LoadTipsCR reads this when loading starts, so it must be set before Show to take effect.
		_instance.TipsType = _tipsType;
	}

	/// <summary>
	/// DL用の読み込み系を初期化する
	/// </summary>
	public static void ShowDownLoad()
	{
		// Switches from the loading view to the download view and resets the progress.
		_instance.Download.SetActive(true);
		_instance.Loading.SetActive(false);

		UpdateDownloadPercent(0f);

		_instance.SavedLoadProgressRate = 0f;
	}

	/// <summary>
	/// DLした情報を数値に反映する
	/// </summary>
	/// <param name="_loadNum"></param>
	public static void UpdateDownloadPercent(float _loadNum)
	{
		// 現在保持しているロード率より大きい場合のみ更新する
		if (_instance.SavedLoadProgressRate < _loadNum)	{
			// For example, after 0.6 has been recorded, a later call with 0.4 still shows 60.
			_instance.SavedLoadProgressRate = _loadNum;
		}


		// パーセンテージが0%だった場合そのまま表示する
		// このトリガーでfullダウンロード時プログレスがあるかどうか示す
		if (_instance.SavedLoadProgressRate < 0.05f) {

			// Below 5 percent the text stays at 0 and the slider stays empty.
			_instance.PercentText.text = "0";
			_instance.PercentSlider.value = 0f;

		} else {
			// For example, 0.437 shows "43" with the slider at 0.437, and 1.3 is clamped to show
			// "100" with the slider at 1.
			float loadrate = Mathf.Clamp01(_instance.SavedLoadProgressRate);
			_instance.PercentText.text = ((int)(loadrate * 100)).ToString();
			_instance.PercentSlider.value = loadrate;

		}
	}

	/// <summary>
	/// フルDLが完了時に呼ぶメソッド
	/// </summary>
	public static void EndDownLoad()
	{
		// Clears stored progress and returns from the download view to the loading view.
		_instance.SavedLoadProgressRate = 0f;

		// フル画面ダウンロード表示を消す
		_instance.Download.SetActive(false);
		_instance.Loading.SetActive(true);

	}

	/// <summary>
	/// ロード画面表示
	/// </summary>
	/// <returns></returns>
	public static Coroutine Show () {
		// ローディング状態を表示
		_instance.Loading.SetActive(true);
		
		// Tipsの表示
		return ShowTips();
	}
	
	
	
	// ロード画面を閉じる
	public static void End () {		
		_instance.SavedLoadProgressRate = 0f;

		// 非表示
		if (_instance.CoroutineTipsCRs != null) {
			// Stopping the rotation coroutine here, and setting Showing to false below, lets a
			// later Show load tips and start rotation again.
			_instance.CoroutineTipsCRs.StopCRs();
			_instance.CoroutineTipsCRs = null;
		}

		// テクスチャリソース解放
		CoroutineManager.StartCR(UnloadTipsTextures());
		
		// Tipsの非表示
		_instance.Download.SetActive(false);
		_instance.Loading.SetActive(false);
		_instance.Parent.SetActive(false);
		Showing = false;
	}
}
