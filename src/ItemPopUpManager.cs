/*
 * Gives other code one place to open the item-related popups. Each public method forwards to one
 * popup component assigned in the inspector, so that popup must be wired on this object before its
 * method is called. The item list popup opens for a chosen view type and can be closed from here.
 * The use, buy, result and gem-shortage popups open with no arguments and take their state from
 * elsewhere.
 */
using UnityEngine;
using System.Collections;

public class ItemPopUpManager : MonoBehaviour
{
	[SerializeField]
	private MenuItemPopup ItemPopup;

	[SerializeField]
	private MenuItemUseConfirmationPopup ItemUseConfimationPopup;

	[SerializeField]
	private MenuItemBuyConfirmationPopup ItemBuyConfimationPopup;

	[SerializeField]
	private MenuItemUseResultPopup ItemUseResultPopup;

	[SerializeField]
	private MenuItemBuyResultPopup ItemBuyResultPopup;

	[SerializeField]
	private MenuItemGemShortagePopup ItemGemShortagePopup;

	/// <summary>初期化済みか.</summary>
	private bool isInitialized = false;

	// Use this for initialization
	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;

		yield break;
	}

	// Update is called once per frame
	void Update()
	{
		if( !isInitialized )
			return;
	}

	/// <summary>アイテム一覧ポップアップの生成.</summary>
	public void ShowItemPopup( MenuItemPopup.ViewItemType _type )
	{
		ItemPopup.Show( _type );
	}
	/// <summary>
	/// Closes the item list the same way its own close button does.
	/// </summary>
	public void CloseItemPopup()
	{
		ItemPopup.OnTapGenericDialogCloseButton();
	}

	/// <summary>アイテム使用確認ポップアップの生成.</summary>
	public void ShowItemUseConfimationPopup()
	{
		ItemUseConfimationPopup.Show();
	}

	/// <summary>アイテム購入確認ポップアップの生成.</summary>
	public void ShowItemBuyConfimationPopup()
	{
		ItemBuyConfimationPopup.Show();
	}

	/// <summary>アイテム使用結果ポップアップの生成.</summary>
	public void ShowItemUseResultPopup()
	{
		ItemUseResultPopup.Show();
	}

	/// <summary>アイテム購入結果ポップアップの生成.</summary>
	public void ShowItemBuyResultPopup()
	{
		ItemBuyResultPopup.Show();
	}

	/// <summary>アイテム購入不足ポップアップの生成.</summary>
	public void ShowItemGemShortagePopup()
	{
		ItemGemShortagePopup.Show();
	}
}
