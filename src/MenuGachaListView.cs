/*
 * Builds the gacha list screen. Start sends the list request, spawns the gacha effect under the 3D
 * view parent and disables the header's return button. Each response handler stores its data in
 * MainMenu and calls SetGacha, which clones BaseGacha into the scroll content for every event
 * gacha and then every area gacha. The first clone created becomes the button the tutorial
 * restricts input to. Fade moves the status to EXEC and forwards the current tutorial view, and
 * Exec closes the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NORVIRIX;
using FFOAPI;
using UnityEngine.UI;

/// <summary>
/// <para>ガチャリスト</para>
/// 
/// </summary>
public class MenuGachaListView : MainSubMenuBase
{
	#region enum
	/// <summary>
	/// ガチャのタイプ
	/// </summary>
	public enum GachaType
	{
		Area,		// エリアガチャ
		Event,		// イベントガチャ

		Max
	}
	#endregion

	#region 変数と宣言
	/// <summary>
	/// ガチャリスト
	/// </summary>
	[SerializeField]
	private ScrollRect ScrollRect;

	/// <summary>
	/// ベースになるガチャ
	/// </summary>
	[SerializeField]
	private GameObject BaseGacha = null;

	/// <summary>
	/// ガチャの演出
	/// </summary>
	[SerializeField]
	private GameObject GachaEffectBase = null;

	/// <summary>
	/// ガチャの演出
	/// </summary>
	private GameObject GachaEffect = null;

	/// <summary>
	/// 最初のガチャ
	/// </summary>
	private MenuGachaScrollItem FristGacha = null;
	#endregion

	#region 初期化
	private IEnumerator Start()
	{
		isInitialized = false;
		// APIを叩いて内容確認
		SetAPI();
		_Status = MENUSTATUS.INIT;
		// ガチャの演出を読み込み
		GachaEffect = FFO.Instantiate(GachaEffectBase);
		GachaEffect.transform.SetParent(MainMenu.ThreeDViewParent, false);
		// 戻れないボタンに
		MainMenuCommonManager.GetHeader.ReturnButtonActive(false);
		isInitialized = true;
		yield break;
	}
	#endregion

	#region 更新
	private void Update()
	{
		if (!isInitialized)
			return;
	}

	private void OnDestroy()
	{
		// ガチャ演出アセットの破棄
		Destroy(GachaEffect);
	}
	#endregion

	#region Unity外の関数
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Init()
	{
	}

	/// <summary>
	/// フェード中
	/// </summary>
	protected override void Fade()
	{
		_Status = MENUSTATUS.EXEC;

		var view = OutgameTutorialManager.GetView();
		if (view != null)
		{
			OutgameTutorialManager.Show();
		}
		// This is called even when there is no tutorial view, because NextTutorialView returns on
		// null.
		NextTutorialView(view);
	}

	/// <summary>
	/// 通常実行
	/// </summary>
	protected override void Exec()
	{
		MenuClose();
	}

	/// <summary>
	/// 次のチュートリアルの状態を受信する
	/// </summary>
	/// <param name="_view"></param>
	public override void NextTutorialView(MenuTutorialScriptable.ViewInfo _view)
	{
		if (_view == null)
			return;
		if (_view.Action == "GACHA_BANNER")
		{
			// FristGacha is the first item SetGacha creates. That is the first event gacha, or the
			// first area gacha when there are no event gachas, which is the case for the single
			// tutorial gacha.
			OutgameTutorialManager.SetOnlyButton(FristGacha.Button, () =>
			{
				// ここでNextView呼び出し
				OutgameTutorialManager.NextView(false);
			});
		}
	}

	/// <summary>
	/// 情報取得
	/// </summary>
	private void SetAPI()
	{

		LoadingAnimetion.Start();
		// Each branch reaches a different SetRequest overload, chosen by the response type the
		// request returns.
		if (TutorialSequence.IsTutorial)
		{//チュートリアルやったら
			// とりあえずエリア1つガチャを出すように
			HttpLitJsonRequest.TutorialGachaList(SetRequest);
		}
		else
		{
			// ガチャの一覧取得
			CoroutineManager.StartCR(MainMenu.CheckLogin((_r) =>
			{
				// The list is requested only when the login check reports false.
				if (!_r)
				{
					HttpLitJsonRequest.GachaList(SetRequest);
				}
			}));
		}
	}
	#endregion

	#region イベント

	/// <summary>
	/// チュートリアル
	/// </summary>
	/// <param name="_list">取得</param>
	private void SetRequest(UserGachaListReturn _list)
	{
		_Status = MENUSTATUS.FADE;
		// ガチャの情報を登録しておく
		MainMenu.GachaData = _list.tutorial_gacha;
		// ガチャを回すときの引数として作成しておく
		MainMenu.GachaListData = new GachaListReturn();
		MainMenu.GachaListData.gachas = new GachaListReturn.Gachas();
		MainMenu.GachaListData.gachas.event_gacha = new Gacha[0];
		MainMenu.GachaListData.gachas.area_gacha = new Gacha[1];
		MainMenu.GachaListData.gachas.area_gacha[0] = _list.tutorial_gacha;
		SetGacha();
		LoadingAnimetion.End();
	}

	/// <summary>
	/// ガチャ情報
	/// </summary>
	/// <param name="_list">取得</param>
	private void SetRequest(GachaListReturn _list)
	{
		_Status = MENUSTATUS.FADE;
		// 共通ヘッダーの情報を登録
		MainMenuCommonManager.AceessHeader(_list.header);
		// ガチャの情報を登録しておく
		MainMenu.GachaListData = _list;
		// The owned unit count is taken from the length of the returned units array.
		MainMenu.HaveUnitNumber = _list.units.Length;
		SetGacha();
		LoadingAnimetion.End();
	}

	/// <summary>
	/// ガチャ作成
	/// </summary>
	/// <param name="_gacha">ガチャのデータ</param>
	private MenuGachaScrollItem CreateGacha(Gacha _gacha, GachaType _type)
	{
		// ガチャが引けバナー表示
		bool isActiveBanner = true;
		// ガチャが引けない（確定は引ける）
		if (_gacha.consumes.SINGLE == null && _gacha.consumes.SEQUENTIAL == null && _gacha.consumes.PAY_SINGLE == null && _gacha.consumes.DAILY_FREE == null && _gacha.consumes.ITEM == null)
		{
			isActiveBanner = false;
		}
		// ガチャ生成
		GameObject createGacha = FFO.Instantiate(BaseGacha);
		createGacha.SetActive(true);
		Transform createTrans = createGacha.transform;
		// The parent is set while keeping world position, so the local position, scale and
		// rotation are reset explicitly afterward.
		createTrans.SetParent(ScrollRect.content);
		createTrans.localPosition = Vector3.zero;
		createTrans.localScale = Vector3.one;
		createTrans.localRotation = Quaternion.identity;
		// 作った物の初期化
		MenuGachaScrollItem gachaData = createGacha.GetComponent<MenuGachaScrollItem>();
		gachaData.Gacha = _gacha;
		gachaData.Type = _type;
		gachaData.IsActiveBanner = isActiveBanner;
		// Only the first item is kept, so it stays fixed even when more items are created later.
		if(FristGacha == null)
		{
			FristGacha = gachaData;
		}
		return (gachaData);
	}

	/// <summary>
	/// エリア、ガチャの登録を行う
	/// </summary>
	private void SetGacha()
	{
		// イベントガチャ
		foreach (Gacha gacha in MainMenu.GachaListData.gachas.event_gacha)
		{
			CreateGacha(gacha, GachaType.Event);
		}
		// 　エリアガチャ
		foreach (Gacha gacha in MainMenu.GachaListData.gachas.area_gacha)
		{
			CreateGacha(gacha, GachaType.Area);
		}
	}
	#endregion
}
