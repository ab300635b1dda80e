/*
 * Runs the gacha result animation. Create clears earlier models, sorts the result rarities from
 * highest to lowest and loads one model per UnitParents slot. Each model's prefab is chosen by
 * rarity tier, and each gets the shared controller and avatar and is registered with
 * MecanimTrigger under its slot index. The sound methods use the sorted rarity list to pick sound
 * effects for each unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NORVIRIX;
using FFOAPI;
using FFO_LocalMaster;

/// <summary>
/// ガチャ演出の司令塔
/// </summary>
public class MenuGachaResultAnime : MonoBehaviour
{
	/// <summary>
	/// おしてねの演出
	/// </summary>
	[SerializeField]
	private GameObject _TapObj = null;
	public GameObject TapObj { get { return _TapObj; } }

	/// <summary>
	/// 上下演出
	/// </summary>
	[SerializeField]
	private GameObject _JoyObj = null;
	public GameObject JoyObj { get { return _JoyObj; } }

	/// <summary>
	/// 風車の下に出す親
	/// </summary>
	[SerializeField]
	private Transform _UnitPosition = null;
	public Transform UnitPosition { get { return _UnitPosition; } }

	/// <summary>
	/// ユニットの親要素
	/// </summary>
	[SerializeField]
	private Transform[] UnitParents = null;

	/// <summary>
	/// レア度ごとのユニットの名前
	/// </summary>
	[SerializeField]
	private string[] BaseUnitNames = null;

	/// <summary>
	/// 生成したユニットのリスト
	/// </summary>
	private List<GameObject> UnitList = new List<GameObject>();
	/// <summary>
	/// 登録されたレアリティ
	/// </summary>
	private List<int> UnitRareList = new List<int>();

	/// <summary>
	/// アニメータのコントローラ
	/// </summary>
	[SerializeField]
	private RuntimeAnimatorController UnitAnimatorController = null;
	/// <summary>
	/// メカニムのトリガー
	/// </summary>
	[SerializeField]
	private MecanimTriggerDispatcher MecanimTrigger = null;

	/// <summary>
	/// 初期化済み
	/// </summary>
	private bool isInitialized;

	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (!isInitialized)
			return;
	}
	/// <summary>
	/// 表示中のキャラクタの破棄
	/// </summary>
	public void UnitDestroy()
	{
		// Both lists are cleared together so that indexes into UnitRareList keep matching the
		// spawned models.
		foreach (GameObject obj in UnitList)
		{
			Destroy(obj);
		}
		UnitList.Clear();
		UnitRareList.Clear();
	}

	/// <summary>
	/// ガチャ結果の反映
	/// </summary>
	/// <param name="_gachaResult"></param>
	/// <returns></returns>
	public Coroutine Create(Unit[] _gachaResult)
	{
		// The coroutine is started through CoroutineManager and returned so a caller can yield
		// until every model is loaded.
		return CoroutineManager.StartCR(CreateCR(_gachaResult));
	}

	/// <summary>
	/// ガチャ結果の反映
	/// </summary>
	/// <param name="_gachaResult">結果</param>
	/// <returns></returns>
	private IEnumerator CreateCR(Unit[] _gachaResult)
	{
		///一回全部消す
		UnitDestroy();
		// レアで並び替え
		foreach (Unit unit in _gachaResult)
		{
			unitsUnit master = LocalMasterDataManager.GetUnit(unit.id);
			UnitRareList.Add(master.rarity);
		}
		// Sorting gives descending order, so results with rarities [3,5,4] fill the slots as 5, 4,
		// 3.
		UnitRareList.Sort((_a, _b) => _b - _a);
		// 物を作る
		int index = 0;
		foreach (Transform parent in UnitParents)
		{
			// The loop stops at whichever runs out first, slots or results, so results beyond the
			// number of slots get no model.
			if (index >= UnitRareList.Count)
				break;

			int rare = 0;
			// 該当のレア度で読み込み
			switch (UnitRareList[index])
			{
				case 1:
				case 2:
				case 3:
					rare = 0;
					break;
				case 4:
					rare = 1;
					break;
				case 5:
					rare = 2;
					break;
				default:
					rare = 0;
					break;
			}

			// ユニットをロードする
			GameObject obj = null;
			// The loop waits for the load; obj stays null unless the callback runs.
			yield return AssetBundleManager.LoadCharacterPrefab(BaseUnitNames[rare], (_obj) =>
			{
				obj = FFO.Instantiate(_obj);
			});
			// オブジェクトが見つからなかったら飛ばす
			if (obj == null)
			{
				// The index is not advanced on a skip, so the next slot takes the same rarity
				// entry and this slot stays empty.
				continue;
			}
			UnitList.Add(obj);
			Transform trans = obj.transform;
			trans.SetParent(parent, false);
			trans.localPosition = Vector3.zero;
			trans.localScale = Vector3.one;
			trans.localRotation = Quaternion.identity;
			Animator anime = obj.GetComponent<Animator>();
			if (anime == null)
			{
				anime = obj.AddComponent<Animator>();
			}
			// アニメののコントローラ設定
			anime.runtimeAnimatorController = UnitAnimatorController;
			anime.avatar = Resources.Load<Avatar>("Characters_Avatar");
			// The trigger slot number matches this unit's position in the sorted rarity list.
			MecanimTrigger.SetTargetAnimator(index, anime);

			index++;
		}
	}

	/// <summary>
	/// 指定のSEを鳴らす
	/// </summary>
	/// <param name="_sound">SEの種類</param>
	public void Sound(MenuSoundManager.SoundType _sound)
	{
		MenuSoundManager.Play(_sound);
	}

	/// <summary>
	/// 顔を表示するときのSEを鳴らす
	/// </summary>
	/// <param name="_unitNo">ユニットの番号</param>
	public void SoundOpenFace(int _unitNo)
	{
		bool isNew = false;
		// _unitNo indexes the sorted rarity list; a value out of range plays no sound, and rarity
		// 5 or more plays the full-character sound instead of the face sound.
		if (_unitNo < UnitRareList.Count)
		{
			isNew = UnitRareList[_unitNo] >= 5;
		}
		else
		{
			return;
		}
		// キャラの姿を表示するときのSE
		if (isNew)
		{
			MenuSoundManager.Play(MenuSoundManager.SoundType.GachaViewCharacter);
		}
		else
		{
			// 顔を表示するときのSE
			MenuSoundManager.Play(MenuSoundManager.SoundType.GachaFaceAppear);
		}
	}

	/// <summary>
	/// レアに合わせた音とアニメ
	/// </summary>
	public void SoundShowRank()
	{
		StartCoroutine(SoundShowRankCR());
	}

	/// <summary>
	/// レアに合わせた音とアニメ
	/// </summary>
	/// <returns></returns>
	private IEnumerator SoundShowRankCR()
	{
		// The rarity here comes from MainMenu.UnitData, not from this object's lists. Rarity 4
		// plays four star sounds 0.2 s apart.
		unitsUnit unit = LocalMasterDataManager.GetUnit(MainMenu.UnitData.id);
		for (int i = 0; i < unit.rarity; i++)
		{
			MenuSoundManager.Play(MenuSoundManager.SoundType.GachaStarCount);
			Debug.Log(i + "/" + unit.rarity);
			yield return new WaitForSeconds(0.2f);
		}
	}
}
