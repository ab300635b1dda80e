/*
 * Shows the partner list before a quest and steps through the menu states. Init starts a loading
 * animation and fills the list, from a QuestView request when the quest's is_rental_npc flag is
 * set and from MainMenu.Rentals otherwise. The fill callback sets FADE. Fade stops the animation,
 * fades the items in, sets EXEC and starts any pending tutorial step. Exec fades the items out and
 * closes the menu when the fade ends.
 */
using UnityEngine;
using System.Collections;
using FFOAPI;

public class MenuPartnersSelect : MainSubMenuBase
{

	[SerializeField]
	PartnersScrollManager	ScrollManager;

	static System.Action	bld;

	new void Awake()
	{
		Initialized();
	}

	// Use this for initialization
	IEnumerator Start()
	{

		isInitialized = false;

		Debug.Log("メインメニュー初期化");

		_Status = MENUSTATUS.INIT;

		isInitialized = true;

		yield break;
	}

	// Update is called once per frame
	void Update()
	{
		if (isInitialized == false)
		{
			return;
		}
	}

	/// <summary>
	/// メニュー初期化
	/// </summary>
	protected override void Init()
	{
		LoadingAnimetion.Start(string.Empty, false);

		// ゲストの募集クエストの場合はAPIでパートナーリストを取得し直す
		if (MainMenu.QuestData.Quest.is_rental_npc) {
			HttpLitJsonRequest.QuestView(MainMenu.QuestData.Quest.id, (FFOAPI.QuestViewReturn _ret) => {
				ScrollManager.SetPartnersItem(_ret.rentals, () =>
				{
					_Status = MENUSTATUS.FADE;
				});
			});
		} else {
			ScrollManager.SetPartnersItem(MainMenu.Rentals, () => {
				_Status = MENUSTATUS.FADE;
			});
		}
	}

	/// <summary>
	/// メニュー表示
	/// </summary>
	protected override void Fade()
	{
		LoadingAnimetion.End();

		ScrollManager.FadeInItem();

		_Status = MENUSTATUS.EXEC;

		MenuTutorialScriptable.ViewInfo view = OutgameTutorialManager.GetView();

		if (view != null)
		{
			OutgameTutorialManager.Show();
		}

		NextTutorialView(view);
	}

	/// <summary>
	/// メニュー実行
	/// </summary>
	protected override void Exec()
	{
		_Status = MENUSTATUS.EXEC;
		ScrollManager.FadeOutItem(FedeOutFinish);
	}

	public override void NextTutorialView(MenuTutorialScriptable.ViewInfo _view)
	{
		if (_view == null)
		{
			return;
		}

		if (_view.Action == "PARTNER_SELECT")
		{
			// This tutorial step lets only the first partner's button be tapped, so the list must
			// hold at least one partner here; that tap moves the tutorial on.
			OutgameTutorialManager.SetOnlyButton(ScrollManager.GetPartner(0).Button, () =>
			{
				OutgameTutorialManager.NextView(false);
			});
		}
	}


	private void FedeOutFinish()
	{
		MenuClose();
	}

}
