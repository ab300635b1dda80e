/*
 * Switches between two child objects through a write-only flag, so the tag shows either its active
 * or its inactive look.
 */
using UnityEngine;

public class CategoryTag : MonoBehaviour
{
	//=============================================================================
	//	メンバー変数
	//=============================================================================
	[SerializeField] GameObject Active;
	[SerializeField] GameObject Nonactive;

	//==============================
	//	公開プロパティ
	//==============================

	public bool IsActive
	{
		set
        {
			// Both objects are set on every write, so exactly one of them is shown.
			Active.SetActive(value);
			Nonactive.SetActive(!value);
		}
	}

}
