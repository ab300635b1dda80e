/*
 * Turns the shared menu background off on the home screen and on for every other screen.
 */
using UnityEngine;

/// <summary>
/// メニューの背景：ホームは自分の背景（3D）を出すので、ほかの画面だけ共通の背景を出す
/// </summary>
public class BackGroundManager : MonoBehaviour
{
	[SerializeField]
	private GameObject MenuBack;

	/// <summary>
	/// 今の画面に合わせて背景を切り替える
	/// </summary>
	public void ChangeBackImage()
	{
		MenuBack.SetActive(MainMenu.GetNowMenuID != MenuEnums.SUB_MENUID.HOME);
	}
}
