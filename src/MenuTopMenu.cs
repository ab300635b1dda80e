/*
 * Footer menu screen. Init and Fade only advance _Status, so it goes INIT → FADE → EXEC, and Exec
 * calls MenuClose. The two tap handlers open the profile through MainMenu or show the
 * other-options popup.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// メニュー画面（フッターのメニュー）：プロフィールへ、その他のポップアップ
/// </summary>
public class MenuTopMenu : MainSubMenuBase
{
	[SerializeField]
	private MenuTopMenuOtherPopup OtherPopup;

	IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;
		isInitialized = true;
		yield break;
	}

	protected override void Init()
	{
		_Status = MENUSTATUS.FADE;
	}

	protected override void Fade()
	{
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		MenuClose();
	}

	public void OnTapProfile()
	{
		MainMenu.AccessProfile();
	}

	public void OnTapOther()
	{
		OtherPopup.Show();
	}
}
