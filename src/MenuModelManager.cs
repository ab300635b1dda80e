/*
 * Keeps one set of 3D character models per party under a single root object, built once and reused
 * by menu screens. LoadCR waits a frame and recreates the root and the party list if the root was
 * destroyed. It then rebuilds each party through ReLoadUnitsCR, which skips parties whose units
 * and weapon models are unchanged. Screens borrow models with SetUnitParent and give them back
 * with ResetParent, which moves them under the party's own parent and hides them. All builds run
 * as coroutines on CoroutineManager, and the callbacks fire only after every model of the call is
 * ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FFOAPI;
using FFO_LocalMaster;
using NORVIRIX;

/// <summary>
/// メニューで使うパーティの3Dモデル：全パーティ分を作って持ち、画面（ホーム、編成、出撃）が借りて表示する
/// 使わないときは控えの親の下で非表示
/// </summary>
public static class MenuModelManager
{
	/// <summary>
	/// 一パーティ分のモデル
	/// </summary>
	public class PartyModel
	{
		/// <summary>
		/// The object under which this party's models wait while no screen shows them.
		/// </summary>
		public Transform Parent;
		/// <summary>
		/// Units and Models are index-aligned: Units holds the non-null units the models were built
		/// from, in the same order.
		/// </summary>
		public Unit[] Units = new Unit[0];
		public List<CharacterBuilder> Models = new List<CharacterBuilder>();

		/// <summary>
		/// _index 番目のユニットを _parent の下に出す
		/// </summary>
		public void SetUnitParent(int _index, Transform _parent, bool _worldPositionStays)
		{
			// An index past the built models is ignored; for example, index 2 is ignored in a
			// party of two units.
			if (_index >= Models.Count)
			{
				return;
			}
			Models[_index].Trans.SetParent(_parent, _worldPositionStays);
			Models[_index].gameObject.SetActive(true);
		}

		/// <summary>
		/// メニューの待機モーションを始める
		/// </summary>
		public void StartAnime()
		{
			foreach (CharacterBuilder model in Models)
			{
				model.InitAnimation();
			}
		}

		/// <summary>
		/// 控えの親へ戻して隠す
		/// </summary>
		public void ResetParent()
		{
			foreach (CharacterBuilder model in Models)
			{
				// Null entries are skipped, which includes models whose objects Unity has already
				// destroyed.
				if (model == null)
				{
					continue;
				}
				model.Trans.SetParent(Parent, false);
				model.gameObject.SetActive(false);
			}
		}

		public void Clear()
		{
			foreach (CharacterBuilder model in Models)
			{
				if (model != null)
				{
					UnityEngine.Object.Destroy(model.gameObject);
				}
			}
			// Clear leaves Units empty, so the next IsSameUnits check fails for any non-empty
			// party and forces a rebuild.
			Models.Clear();
			Units = new Unit[0];
		}
	}

	private static GameObject Root;
	private static List<PartyModel> Parties = new List<PartyModel>();

	/// <summary>
	/// メインメニューの初めに全パーティのモデルを作る
	/// </summary>
	public static void Init(Party[] _parties, Action _callBack)
	{
		// Init and ReLoad run the same coroutine; unchanged parties are reused inside
		// ReLoadUnitsCR in both cases.
		CoroutineManager.StartCR(LoadCR(_parties, _callBack));
	}

	/// <summary>
	/// パーティが変わっていたら作り直す（同じものはそのまま）
	/// </summary>
	public static void ReLoad(Party[] _parties, Action _callBack)
	{
		CoroutineManager.StartCR(LoadCR(_parties, _callBack));
	}

	/// <summary>
	/// 一パーティだけ作り直す（編成の変更）
	/// </summary>
	public static void ReLoadUnits(int _partyNumber, Unit[] _units, Action _callBack)
	{
		CoroutineManager.StartCR(ReLoadUnitsCR(_partyNumber, _units, _callBack));
	}

	public static PartyModel GetParty(int _partyNumber)
	{
		// The party number must be below the number of parties created by a finished LoadCR.
		return Parties[_partyNumber];
	}

	/// <summary>
	/// 全モデルを控えへ戻す
	/// </summary>
	public static void ResetParent()
	{
		foreach (PartyModel party in Parties)
		{
			party.ResetParent();
		}
	}

	/// <summary>
	/// ユニット（装備の武器を持たせる）のモデルを作る
	/// </summary>
	public static Coroutine CreateUnitModel(Unit _unit, Transform _parent, Action<CharacterBuilder> _callBack, CharacterBuilder.CharacterBuildModes _buildMode)
	{
		return CoroutineManager.StartCR(CreateUnitModelCR(LocalMasterDataManager.GetUnit(_unit.id), LocalMasterDataManager.GetWeaponModelID(_unit), _parent, _callBack, _buildMode));
	}

	/// <summary>
	/// マスターのユニット（初期の武器を持たせる）のモデルを作る
	/// </summary>
	public static Coroutine CreateUnitModel(unitsUnit _unit, Transform _parent, Action<CharacterBuilder> _callBack, CharacterBuilder.CharacterBuildModes _buildMode)
	{
		return CoroutineManager.StartCR(CreateUnitModelCR(_unit, _unit.weapon_model_id, _parent, _callBack, _buildMode));
	}

	private static IEnumerator CreateUnitModelCR(unitsUnit _unit, string _weaponModelId, Transform _parent, Action<CharacterBuilder> _callBack, CharacterBuilder.CharacterBuildModes _buildMode)
	{
		CharacterBuilder chara = null;
		// The builder comes back through the callback, and the weapon is loaded only after the
		// body has been built.
		yield return CharacterBuilder.BuildCharacter(_unit, _buildMode, (_b) => chara = _b);
		yield return chara.LoadWeapon(_weaponModelId);
		// The local transform is reset so the model sits at the parent's origin, unrotated and at
		// scale 1.
		chara.Trans.SetParent(_parent, false);
		chara.Trans.localPosition = Vector3.zero;
		chara.Trans.localRotation = Quaternion.identity;
		chara.Trans.localScale = Vector3.one;
		if (_callBack != null)
		{
			_callBack(chara);
		}
	}

	private static IEnumerator LoadCR(Party[] _parties, Action _callBack)
	{
		// モデルの読み込みは次のフレームから（呼んだ画面は読み込み中の状態を一度通る）
		yield return null;
		// シーンが替わっていたら作り直す
		if (Root == null)
		{
			Root = new GameObject("MenuModels");
			Parties.Clear();
		}
		for (int i = 0; i < _parties.Length; i++)
		{
			// Party entries are only appended here. Parties beyond the length of _parties keep
			// their models until Root is recreated.
			if (Parties.Count <= i)
			{
				GameObject parent = new GameObject("Party" + i);
				parent.transform.SetParent(Root.transform, false);
				Parties.Add(new PartyModel { Parent = parent.transform });
			}
			// Parties are loaded one after another, each waiting for the previous one to finish.
			yield return ReLoadUnitsCR(i, _parties[i].units, null);
		}
		if (_callBack != null)
		{
			_callBack();
		}
	}

	private static IEnumerator ReLoadUnitsCR(int _partyNumber, Unit[] _units, Action _callBack)
	{
		PartyModel party = Parties[_partyNumber];
		// Empty slots are dropped first, so [A, null, B] becomes [A, B] and model index i matches
		// the i-th non-null unit.
		Unit[] units = _units.Where(_u => _u != null).ToArray();
		if (!IsSameUnits(party.Units, units))
		{
			party.Clear();
			foreach (Unit unit in units)
			{
				CharacterBuilder chara = null;
				yield return CreateUnitModel(unit, party.Parent, (_b) => chara = _b, CharacterBuilder.CharacterBuildModes.Outgame);
				// New models start hidden until a screen takes them with SetUnitParent.
				chara.gameObject.SetActive(false);
				party.Models.Add(chara);
			}
			party.Units = units;
		}
		if (_callBack != null)
		{
			_callBack();
		}
	}

	/// <summary>
	/// 同じユニットが同じ順で同じ武器を持っているか
	/// </summary>
	private static bool IsSameUnits(Unit[] _now, Unit[] _next)
	{
		if (_now.Length != _next.Length)
		{
			return false;
		}
		for (int i = 0; i < _now.Length; i++)
		{
			// A different weapon model counts as a change even when the unit ids match, because
			// the built model carries the weapon.
			if (_now[i].user_unit_id != _next[i].user_unit_id || LocalMasterDataManager.GetWeaponModelID(_now[i]) != LocalMasterDataManager.GetWeaponModelID(_next[i]))
			{
				return false;
			}
		}
		return true;
	}
}
