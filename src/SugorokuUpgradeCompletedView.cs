using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Popup shown after a facility upgrade. It can also write the facility's new capacity to UserData.
/// </summary>
public class SugorokuUpgradeCompletedView : PopUpBase
{
	[SerializeField]
	private Text TitleText = null;							// 見出し名.

	[SerializeField]
	private Text CommentText = null;						// 説明文.

	[SerializeField]
	private Text LvText = null;							// LV.

	[SerializeField]
	private Text EffectText = null;						// 効果.

	[SerializeField]
	private Image FacilityImage = null;					// 施設画像.

	[SerializeField]
	private Button OKButton = null;						// OKボタン.

	private Action CallBack;
	private int FacilityId;


	/** 
	 * @brief.  申請ビューの表示操作.
	 * @param.  _active     表示フラグ.
	 * @return  なし.
	 **/
	public void SetActive(bool _active){
		if (gameObject.activeSelf != _active) {
			gameObject.SetActive(_active);
		}
		return;
	}

	/** 
	 * @brief.  ビューの初期化.
	 * @param.  _facilityName	施設名.
	 * @param.  _facilityId		施設ID.
	 * @param.  _level			レベル.
	 * @param.  _effect			効果.
	 * @return  なし.
	 **/
	public void Init(string _facilityName,int _facilityId,int _level,int _effect){
		TitleText.text = _facilityName;
		CommentText.text = _facilityName + "を強化しました";
		LvText.text = _level.ToString ();
		EffectText.text = _effect.ToString ();
		foreach (Sprite _sprite in MenuSugorokuConst.FacilitySpriteList) {

			if (_sprite.name.Equals(MenuSugorokuConst.FacilityIconImageName + _facilityId)) {
				FacilityImage.sprite = _sprite;
				break;		
			}
		}
		return;
	}

	/** 
	 * @brief.  ビューの表示.
	 * @param.  _facilityData	施設データ.
	 * @param.  _level			レベル.
	 * @param.  _effect			効果.
	 * @param.  _callBack		閉じた時のコールバック.
	 * @return  なし.
	 **/
	public void Show(FFO_LocalMaster.facilitiesFacility _facilityData,int _level,int _effect,Action _callBack){
		// The dialog's close action is routed through Close so that the stored callback runs too.
		DispGenericDialog_OK (true ,PopUpBase.ShowStyle.Scale,Close);
		TitleText.text = _facilityData.name;
		CommentText.text = _facilityData.name + "を強化しました";
		LvText.text = _level.ToString ();
		{
			int _enchance = (int)_effect;
			// For capacity facilities, the effect value becomes the new limit directly, not an
			// amount added to the old one. Other ids change no user data.
			switch (_facilityData.facility_id) {
			case (int)FacilityType.FRIENDMAX:
				UserData.FriendCapacityCount = _enchance;
				break;
			case (int)FacilityType.UNITMAX:
				UserData.UnitCapacityCount = _enchance;
				break;
			case (int)FacilityType.WEAPONMAX:
				UserData.WeaponCapacityCount = _enchance;
				break;
			case (int)FacilityType.ARMERMAX:
				UserData.ArmorCapacityCount = _enchance;
				break;
			case (int)FacilityType.ACCESERRYMAX:
				UserData.AccessoryCapacityCount = _enchance;
				break;
			}
			EffectText.text = _enchance.ToString ();
			// ENHANCE facilities show their effect as a percentage.
			if(_facilityData.facility_type == "ENHANCE")
			{
				EffectText.text += "%";
			}
		}

		// Finds the icon by name as the prefix plus the id. With no match, the previous sprite
		// stays.
		foreach (Sprite _sprite in MenuSugorokuConst.FacilitySpriteList) {

			if (_sprite.name.Equals (MenuSugorokuConst.FacilityIconImageName + _facilityData.facility_id)) {
				FacilityImage.sprite = _sprite;
				break;		
			}
		}

		FacilityId = _facilityData.facility_id;

		CallBack = _callBack;

		return;
	}


	/** 
	 * @brief.  戻るボタンのアクション.
	 * @param.  なし.
	 * @return  なし.
	 **/
	public void OnTapReturn(){
		Close ();
	}

	/** 
	 * @brief.  ビューを閉じる.
	 * @param.	なし.
	 * @return  なし.
	 **/
    public void Close()
    {
        OnTapGenericDialogCloseButton();
        if(CallBack != null)
        {
            CallBack();
        }
    }


	#region UnityMethod.
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	#endregion
}
