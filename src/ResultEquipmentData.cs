/*
 * Shows one equipment reward on the result screen. Create instantiates the prefab under a parent
 * and links the owning view. One of the public Init overloads then builds the weapon, armor or
 * accessory icon and sets the delay before it appears. Update counts that delay down with
 * ResultMenu.DeltaTime, pausing while ResultMenu.IsFade is set or the parent view's
 * CanChildAnimation is off. It then calls ShowEquipment once, turns on the effect and fires
 * AnimeEndCallBack, and ShowEquipment plays a sound chosen from master-data rarity and swaps the
 * placeholder image for the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// ResultEquipmentData
/// 装備
/// </summary>
public class ResultEquipmentData : MonoBehaviour
{
	#region フィールド
	/// <summary>表示フラグ</summary>
	private bool _IsShow = false;
	/// <summary>新規取得フラグ</summary>
	private bool _IsNew = true;

	/// <summary>アイコン親</summary>
	[SerializeField]
	private Transform _ImageParent;
	/// <summary>カスタムImage</summary>
	[SerializeField]
	private Image BackImage;

	/// <summary>
	/// Update activates this object in the same frame as ShowEquipment; this class never turns it
	/// off again.
	/// </summary>
	[SerializeField]
	private GameObject EffectObj;
	#endregion

	#region プロパティ
	#region 表示フラグ
	/// <summary>
	/// 表示フラグ（取得関数）
	/// </summary>
	public bool IsShow
	{
		get
		{
			return _IsShow;
		}
	}
	#endregion

	#region 新規取得フラグ
	/// <summary>
		/// 新規取得フラグ（取得関数）
		/// </summary>
	public bool IsNew
	{
		get
		{
			return _IsNew;
		}
	}
	#endregion

	#region アイコン親
	/// <summary>
	/// アイコン親（取得関数）
	/// </summary>
	public Transform ImageParent
	{
		get
		{
			return _ImageParent;
		}
	}
	#endregion
	#endregion

	/// <summary>個数</summary>
	[HideInInspector]
	public int Count = 0;

	/// <summary>個数・仕様時間アニメーションTIME</summary>
	private float ChangeEquipmentTime = 0.1f;
	/// <summary>New表記</summary>
	[SerializeField]
	private Image New;
	/// <summary>アイテム表示TIME</summary>
	private float ShowItemTime = 0;
	/// <summary>
	/// 親UI
	/// 子アニメーションフラグ確認用
	/// </summary>
	[HideInInspector]
	public ResultBaseView ParentView = null;
	/// <summary>装備変更フラグ</summary>
	private bool IsChangeEquipment = false;

	/// <summary>武器</summary>
	public CommonMenuWeapon Weapon = null;
	/// <summary>防具</summary>
	public CommonMenuArmor Armor = null;
	/// <summary>装飾品</summary>
	public CommonMenuAccessory Accessory = null;

	/// <summary>アニメーション終了時に他動作を行う場合に登録する</summary>
	public System.Action<ResultEquipmentData> AnimeEndCallBack = null;

	#region 初期化完了確認用変数
	/// <summary>初期化完了フラグ</summary>
	private bool isInitialized;
	#endregion

	#region 起動時処理
	/// <summary>
		/// 起動時処理
		/// </summary>
	private IEnumerator Start()
	{
		// 変数初期化
		this.isInitialized = false;

		// 処理に時間のかかる初期化処理を書く場合は
		// Load中フラグをつけてここでフラグを立ててください

		// 変数初期化
		this.isInitialized = true;

		yield break;
	}
	#endregion

	#region 更新処理
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// 初期化出来ていなければ処理しない
		if (!this.isInitialized) { return; }

		// フェード中
		if (ResultMenu.IsFade)
			return;

		// 親UIの子アニメーションフラグがたっていない場合は更新しない
		if (this.ParentView != null && !this.ParentView.CanChildAnimation)
			return;

		// ShowEquipment sets _IsShow, so this branch runs once per reveal; a delay of 0 or less
		// still waits for the first Update that gets past the checks above.
		if (!IsShow)
		{
			// Example: a delay of 0.5 with DeltaTime 0.25 reaches 0 on the second counted frame;
			// frames stopped by the returns above do not count.
			ShowItemTime -= ResultMenu.DeltaTime;

			//アイテムコンプリート表記
			if (ShowItemTime <= 0f)
			{
				ShowEquipment();

				//NEW判定
				if (_IsNew)
				{
					//装備変更判定
					IsChangeEquipment = true;
				}

				//エフェクト生成
				EffectObj.SetActive(true);

				//アニメーション終了コールバック
				if (AnimeEndCallBack != null)
				{
					// The icon and effect are already visible here, so a listener sees the
					// finished state.
					AnimeEndCallBack(this);
				}
			}
		}
		else
		{
			//アイテム情報演出中
			if (IsChangeEquipment)
			{
				// Only new items reach this; the flag clears once ChangeEquipmentTime, 0.1 seconds
				// of counted frames, has run out.
				ChangeEquipmentTime -= ResultMenu.DeltaTime;
				if (ChangeEquipmentTime <= 0f)
				{
					IsChangeEquipment = false;
				}
			}
		}
	}
	#endregion

	#region アイテムアイコン生成
	/// <summary>
	/// アイテムアイコン生成
	/// </summary>
	public static ResultEquipmentData Create(Transform _parent, ResultBaseView _baseView)
	{
		// The prefab comes from ResultMenu, and its root must carry this component and a
		// RectTransform for the lines below to work.
		GameObject obj = FFO.Instantiate(ResultMenu.EquipmentObj);
		ResultEquipmentData Data = obj.GetComponent<ResultEquipmentData>();

		// Update reads CanChildAnimation from this view; with a null view the item never waits on
		// a parent.
		Data.ParentView = _baseView;
		Data.Count = 1;

		RectTransform rTransform = Data.GetComponent<RectTransform>();

		// Passing false keeps local values, and the next three lines reset scale, rotation and
		// anchored position so the item sits at the parent's origin.
		rTransform.SetParent(_parent, false);
		rTransform.localScale = Vector3.one;
		rTransform.localRotation = Quaternion.identity;
		rTransform.anchoredPosition = Vector2.zero;

		// Call an Init overload next; otherwise ShowItemTime is 0 and the first counted frame
		// reveals the item with no icon built.
		return Data;
	}
	#endregion

	#region 初期化
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_new">新規取得フラグ</param>
	/// <param name="_time">アイテム表示TIME</param>
	/// <param name="_Weapon">武器</param>
	public void Init(bool _new, float _time, FFOAPI.Weapon _Weapon)
	{
		// The lambda reads the field Weapon at tap time, after this assignment has finished; tap
		// and long tap both route to the same handler.
		Weapon = CommonMenuWeapon.Create(ImageParent, _Weapon, (_ret) =>
		{
			ResultMenu.OnTapWeapon(Weapon);
		}, CommonMenuBase.IconSize.Medium);

		Weapon.LongTapCbk = (_ret) =>
		{
			ResultMenu.OnTapWeapon(Weapon);
		};

		// BackImage shows this sprite until ShowEquipment disables it.
		BackImage.sprite = MenuIconManager.GetWeaponIcon(_Weapon);
		Init(_new, _time);
	}
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_new">新規取得フラグ</param>
	/// <param name="_time">アイテム表示TIME</param>
	/// <param name="_Armor">防具</param>
	public void Init(bool _new, float _time, FFOAPI.Armor _Armor)
	{
		Armor = CommonMenuArmor.Create(ImageParent, _Armor, (_ret) =>
		{
			ResultMenu.OnTapArmor(Armor);
		}, CommonMenuBase.IconSize.Medium);

		Armor.LongTapCbk = (_ret) =>
		{
			ResultMenu.OnTapArmor(Armor);
		};

		BackImage.sprite = MenuIconManager.GetArmorIcon(_Armor);
		Init(_new, _time);
	}
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_new">新規取得フラグ</param>
	/// <param name="_time">アイテム表示TIME</param>
	/// <param name="_Accessory">装飾品</param>
	public void Init(bool _new, float _time, FFOAPI.Accessory _Accessory)
	{
		//装飾品カテゴリ判定
		MenuEnums.EQUIPMENT_CATEGORY cat = MenuEnums.EQUIPMENT_CATEGORY.EAR_ACCESSORY;

		// The accessory icon's category is looked up by id, and cat is passed on as the lookup
		// leaves it.
		MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM.TryGetValue(_Accessory.id, out cat);

		Accessory = CommonMenuAccessory.Create(
			ImageParent, cat, _Accessory, (_ret) =>
			{
				ResultMenu.OnTapAccessory(Accessory);
			}, CommonMenuBase.IconSize.Medium);

		Accessory.LongTapCbk = (_ret) =>
		{
			ResultMenu.OnTapAccessory(Accessory);
		};

		BackImage.sprite = MenuIconManager.GetAccessoryIcon(_Accessory);
		Init(_new, _time);
	}
	/// <summary>
	/// Shared tail of the three overloads: with _time above 0 the item is hidden and revealed after
	/// the delay; with 0 or less _IsShow keeps its current value.
	/// </summary>
	private void Init(bool _new, float _time)
	{
		_IsNew = _new;
		ShowItemTime = _time;

		//演出の場合
		if (_time > 0)
		{
			_IsShow = false;
		}
	}
	#endregion

	/// <summary>
	/// アイテムの表示
	/// </summary>
	public void ShowEquipment()
	{
		PlaySE();

		_IsShow = true;
		ImageParent.gameObject.SetActive(true);
		BackImage.enabled = false;
		// The New marker appears only for items flagged as newly obtained.
		New.gameObject.SetActive(_IsNew);

	}

	/// <summary>
	/// レアリティに応じたSE
	/// </summary>
	private void PlaySE()
	{
		// Weapon is checked before Armor; accessories, and items with no icon, get the plain
		// sound.
		if (Weapon != null)
		{
			FFO_LocalMaster.weaponsWeapon Master = LocalMasterDataManager.GetWeapon(Weapon.WeaponData.id);

			// A mystery value of 1 or more in the master data selects the rare sound.
			if (Master.mystery >= 1)
			{
				AudioController.Play("Result_Item_Get_Rare");
			}
			else
			{
				AudioController.Play("Result_Item_Get");
			}
		}
		else if (Armor != null)
		{
			FFO_LocalMaster.armorsArmor Master = LocalMasterDataManager.GetArmor(Armor.ArmorData.id);

			if (Master.mystery >= 1)
			{
				AudioController.Play("Result_Item_Get_Rare");
			}
			else
			{
				AudioController.Play("Result_Item_Get");
			}
		}
		else
		{
			AudioController.Play("Result_Item_Get");
		}
	}
}
