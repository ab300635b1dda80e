/*
 * Keeps the registry of loaded skill prefabs and of live skill instances, and holds the shared
 * summon state. Loading code registers prefabs by ID and name through SetUsedSkill and
 * SetUsedSkillChild. Spawn then looks up the ID, clones the prefab, fills in user, target and
 * flags, assigns a view ID and records the instance in Skills. DestroySkill and StopSkillCR take
 * instances out again, either back to the pool or through Object.Destroy, and ActorSkill.OnDestroy
 * calls RemoveSkill for anything destroyed another way.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ゲーム中で使うスキルの管理。ロードしたスキルのプレハブを ID で登録し、
/// スキルの生成と破棄、召喚演出の状態を受け持つ
/// </summary>
public static class ActorSkillManager
{
	// 登録したスキルのプレハブ（スキルID → プレハブ）
	static Dictionary<int, GameObject> UsedSkill = new Dictionary<int, GameObject>();
	// 子スキルのプレハブ（子スキルID → プレハブ）
	static Dictionary<int, GameObject> UsedSkillChild = new Dictionary<int, GameObject>();
	// スキル名 → スキルID
	static Dictionary<string, int> SkillNameID = new Dictionary<string, int>();
	// 子スキル名 → 子スキルID
	static Dictionary<string, int> SkillChildNameID = new Dictionary<string, int>();

	// 生成中のスキル（生成ID → スキル）
	static Dictionary<int, ActorSkill> _Skills = new Dictionary<int, ActorSkill>();
	public static Dictionary<int, ActorSkill> Skills
	{
		get { return _Skills; }
	}

	// 生成ID: clear of the scene's views and of those PhotonNetwork allocates (player x MAX_VIEW_IDS + n)
	static int NextViewID = PhotonNetwork.MAX_VIEW_IDS * PhotonNetwork.MAX_VIEW_IDS;

	/// <summary>
	/// 新しい生成ID
	/// </summary>
	public static int NewViewID()
	{
		// Post-increment: the first call returns MAX_VIEW_IDS squared and each later call returns
		// one more; the counter is never reset or reused.
		return NextViewID++;
	}

	/// <summary>
	/// 全スキルを読み込むか（デバッグ）
	/// </summary>
	public static bool usedAllSkill = false;

	#region 登録

	/// <summary>
	/// スキルのプレハブを登録して、その子スキルの名前を返す
	/// </summary>
	public static string[] SetUsedSkill(int _skillID, GameObject _skill)
	{
		ActorSkill actSkill = _skill.GetComponent<ActorSkill>();
		if (actSkill == null)
		{
			Debug.LogError("ActorSkill がありません:" + _skill.name);
			return null;
		}
		// The ID is written onto the prefab's own component, so every clone made from it starts
		// with this SkillID. Registering the same ID or name again overwrites the earlier entry.
		actSkill.SkillID = _skillID;
		UsedSkill[_skillID] = _skill;
		SkillNameID[_skill.name] = _skillID;

		// A prefab without a definition or player skill data still stays registered; only the
		// returned child name list is null.
		if (actSkill.PlaySkillDef == null || actSkill.PlaySkillDef.PlayerSkillData == null)
		{
			return null;
		}
		return actSkill.PlaySkillDef.PlayerSkillData.GetSkillChildren();
	}

	/// <summary>
	/// 子スキルのプレハブを登録する
	/// </summary>
	public static void SetUsedSkillChild(string _name, GameObject _skill, int _childID)
	{
		ActorSkill actSkill = _skill.GetComponent<ActorSkill>();
		if (actSkill != null)
		{
			actSkill.SkillID = _childID;
		}
		UsedSkillChild[_childID] = _skill;
		SkillChildNameID[_name] = _childID;
	}

	/// <summary>
	/// 名前から登録したスキルを取得（無ければ null）
	/// </summary>
	public static ActorSkill GetSkillByName(string _name)
	{
		int id;
		if (!SkillNameID.TryGetValue(_name, out id))
		{
			return null;
		}
		return UsedSkill[id].GetComponent<ActorSkill>();
	}

	/// <summary>
	/// 名前からスキルIDを取得（無ければ -1）
	/// </summary>
	public static int GetSkillIDByName(string _name)
	{
		int id;
		if (string.IsNullOrEmpty(_name) || !SkillNameID.TryGetValue(_name, out id))
		{
			return -1;
		}
		return id;
	}

	/// <summary>
	/// 名前から子スキルIDを取得（無ければ -1）
	/// </summary>
	public static int GetSkillChildIDByName(string _name)
	{
		int id;
		if (string.IsNullOrEmpty(_name) || !SkillChildNameID.TryGetValue(_name, out id))
		{
			return -1;
		}
		return id;
	}

	static GameObject GetSkillPrefab(int _skillID, out bool _isChild)
	{
		GameObject prefab;
		_isChild = false;
		// Main skills are searched first, so an ID present in both tables resolves to the main
		// prefab with _isChild false; an ID in neither table gives null.
		if (UsedSkill.TryGetValue(_skillID, out prefab))
		{
			return prefab;
		}
		_isChild = UsedSkillChild.TryGetValue(_skillID, out prefab);
		return prefab;
	}

	#endregion

	#region 生成・破棄

	/// <summary>
	/// 使用者の位置にスキルを生成する
	/// </summary>
	public static ActorSkill SpawnSkill(IActor _useChar, IActor _targetChar, int _skillID, int _skillIndex = 0, bool _isLocal = true)
	{
		Transform trans = _useChar.GetTrans();
		return Spawn(trans.position, trans.rotation, _useChar, _targetChar, _skillID, _skillIndex, _isLocal, -1);
	}

	/// <summary>
	/// 他のスキルから、指定位置にスキルを生成する。生成IDを返す（生成できなければ -1）
	/// </summary>
	public static int SpawnSkillIsLocal(Vector3 _pos, Quaternion _rot, IActor _useChar, IActor _targetChar, int _skillID, string _parentName, int _parentID, bool _isSync, bool _isChildSkill = true)
	{
		ActorSkill skill = Spawn(_pos, _rot, _useChar, _targetChar, _skillID, 0, true, -1);
		if (skill == null)
		{
			return -1;
		}
		skill.IsCreateChild = true;
		skill.IsChildSkill = _isChildSkill;
		// The clone is renamed to the parent name, a slash, then the prefab name: parent "A" and
		// prefab "B" give "A/B".
		skill.GObj.name = _parentName + "/" + skill.GObj.name;

		// 他のプレイヤーにも同じスキルを出す
		if (_isSync && FFOPhotonClient.IsOnlinePlaying && _useChar.GetActorPlayer != null)
		{
			// The RPC sends position, rotation, skill ID and the child flag; the view ID returned
			// below is not part of it.
			_useChar.GetActorPlayer.PView.RPC("SpawnChildSkillRPC", PhotonTargets.Others, _pos, _rot, _skillID, _isChildSkill);
		}
		return skill.ViewID;
	}

	/// <summary>
	/// スキルのプレハブを複製して開始させる
	/// </summary>
	public static ActorSkill Spawn(Vector3 _pos, Quaternion _rot, IActor _useChar, IActor _targetChar, int _skillID, int _skillIndex, bool _isLocal, int _viewID)
	{
		bool isChild;
		GameObject prefab = GetSkillPrefab(_skillID, out isChild);
		if (prefab == null)
		{
			Debug.LogError("スキルが登録されていません:" + _skillID);
			return null;
		}

		GameObject obj = (GameObject)Object.Instantiate(prefab, _pos, _rot);
		// Instantiate appends "(Clone)" to the name; resetting it keeps the instance named exactly
		// like the prefab.
		obj.name = prefab.name;
		ActorSkill skill = obj.GetComponent<ActorSkill>();
		skill.SkillID = _skillID;
		skill.SkillIndex = _skillIndex;
		skill.UseChar = _useChar;
		skill.TargetChar = _targetChar;
		skill.IsLocal = _isLocal;
		skill.IsCreateChild = isChild;
		skill.IsChildSkill = isChild;
		// -1 asks for a fresh ID from NewViewID; any other value is used as given.
		skill.ViewID = _viewID != -1 ? _viewID : NewViewID();

		PhotonView view = obj.GetComponent<PhotonView>();
		if (view == null)
		{
			view = obj.AddComponent<PhotonView>();
		}
		// The PhotonView gets the same ID as the Skills key, and a later spawn with an equal ID
		// replaces the dictionary entry.
		view.viewID = skill.ViewID;

		Skills[skill.ViewID] = skill;
		return skill;
	}

	/// <summary>
	/// スキルを破棄する
	/// </summary>
	public static void DestroySkill(ActorSkill _skill, float _delay = 0f)
	{
		if (_skill == null)
		{
			return;
		}
		// The entry is removed and the destroy flag set before pooling or destroying, so hits
		// arriving during a delayed Destroy are ignored.
		Skills.Remove(_skill.ViewID);
		if (_skill.PlaySkillState != null)
		{
			_skill.PlaySkillState.SkillDestroyFlag = true;
		}

		if (_skill.IsPoolSkill)
		{
			PoolManager.Instance.PoolReturnSkill(_skill);
			return;
		}
		Object.Destroy(_skill.GObj, _delay);
	}

	/// <summary>
	/// 生成IDのスキルを止めて終了処理を行う
	/// </summary>
	public static void StopSkillCR(int _viewID)
	{
		ActorSkill skill;
		if (!Skills.TryGetValue(_viewID, out skill))
		{
			return;
		}
		// An entry whose object was already destroyed compares equal to null in Unity; it is only
		// dropped from the list.
		if (skill == null)
		{
			Skills.Remove(_viewID);
			return;
		}
		// Order matters: coroutines stop first, then ReleaseSkillAliment runs on the state, and
		// only then is the instance destroyed or pooled.
		skill.StopSkill();
		if (skill.PlaySkillState != null)
		{
			skill.PlaySkillDef.ReleaseSkillAliment(skill.PlaySkillState);
		}
		DestroySkill(skill);
	}

	/// <summary>
	/// 破棄されたスキルを一覧から外す
	/// </summary>
	public static void RemoveSkill(ActorSkill _skill)
	{
		ActorSkill registered;
		// The identity check keeps a destroyed instance from removing a newer skill registered
		// under the same view ID.
		if (Skills.TryGetValue(_skill.ViewID, out registered) && registered == _skill)
		{
			Skills.Remove(_skill.ViewID);
		}
	}

	#endregion

	#region 召喚

	/// <summary>
	/// 召喚への応援回数
	/// </summary>
	public class SupportUser
	{
		public int PlayerID;
		public int SupportCount;
	}

	// 召喚したプレイヤー
	public static int CallPlayerIdSummon = -1;
	// 応援回数（プレイヤーごと）
	public static List<SupportUser> SupportUserCount = new List<SupportUser>();
	// 召喚アニメーション再生中
	public static bool isPlayingSummonAnim = false;
	// 召喚アニメーション開始の同期
	public static bool isSummonAnimAwake = false;
	// 全員の応援入力が終わった
	public static bool isSuportEnd = false;

	/// <summary>
	/// 自分が召喚したか
	/// </summary>
	public static bool isCallSummonMySelf()
	{
		return ActorManager.MyPlayerController != null && ActorManager.MyPlayerController.PView.viewID == CallPlayerIdSummon;
	}

	/// <summary>
	/// 召喚アニメーション開始を揃える
	/// </summary>
	public static void SyncSummonAnimAwake(bool _awake)
	{
		isSummonAnimAwake = _awake;
	}

	/// <summary>
	/// 自分の応援回数を記録する。参加者全員の入力が揃えば応援終了
	/// </summary>
	public static void SetResultSummonState(int _count)
	{
		int myID = ActorManager.MyPlayerController != null ? ActorManager.MyPlayerController.PView.viewID : 0;
		// One entry per player ID: repeated calls update the count instead of adding entries, and
		// without a local controller the ID is 0.
		SupportUser user = SupportUserCount.Find((SupportUser _u) => { return _u.PlayerID == myID; });
		if (user == null)
		{
			user = new SupportUser();
			user.PlayerID = myID;
			SupportUserCount.Add(user);
		}
		user.SupportCount = _count;

		int members = FFOPhotonClient.IsOnlinePlaying ? FFOPhotonClient.ConnectedPlayerNum : 1;
		// This counts entries, not totals: with 3 connected players and entries for 2, isSuportEnd
		// stays false; offline, one entry is enough.
		isSuportEnd = SupportUserCount.Count >= members;
	}

	#endregion
}
