/*
 * Receives minimap scroll events: once after the items are laid out, and once for each item that
 * moves.
 */
using UnityEngine;

/// <summary>
/// ミニマップの無限スクロールの受け手：並べ終わったとき、項目の位置が変わったとき
/// </summary>
public interface SugorokuMiniMapScrollSetup
{
	void OnPostSetupItems();

	void OnUpdateItem(int itemCount, GameObject obj);
}
