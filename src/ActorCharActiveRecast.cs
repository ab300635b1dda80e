/*
 * Tracks active-ability cooldowns as a list of entries keyed by ability number. EntryActionRecast
 * adds an entry. RecastUpdate, called once per frame, advances each unfinished entry by the frame
 * time and removes it once it is due. GetRecastDate returns null when no cooldown is running for
 * that ability.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
/// <summary>
/// アクティブアビリティのリキャスト管理クラス
/// </summary>
[Serializable]
public class ActorCharActiveRecast
{
    /// <summary>アクションを実行したアビリティのリキャストリスト</summary>
    [SerializeField] List<ActiveRecastData> _ActiveRecastList = null;
    /// <summary>
    /// The list is created on first access, so a null left by serialization causes no failure.
    /// </summary>
    public List<ActiveRecastData> ActiveRecastList
    {
        get
        {
            if (_ActiveRecastList == null)
            {
                _ActiveRecastList = new List<ActiveRecastData>();
            }
            return _ActiveRecastList;
        }
    }


    /// <summary>
    /// リキャストデータの取得
    /// </summary>
    /// <param name="_abilityNumber"></param>
    public ActiveRecastData GetRecastDate(int _abilityNumber)
    {
        ActiveRecastData data = ActiveRecastList.Find((ActiveRecastData _r) => { return _r.AbilityNumber == _abilityNumber;});
        return data;
    }

    /// <summary>
    /// アクションを実行したアビリティのリキャストを登録
    /// </summary>
    /// <param name="_number">アビリティ番号</param>
    /// <param name="_recastTime">リキャスト時間</param>
    public ActiveRecastData EntryActionRecast(int _number,float _recastTime)
    {
        //既に登録されているかチェック
        ActiveRecastData data = ActiveRecastList.Find((ActiveRecastData _r) => { return _r.AbilityNumber == _number; });
        // A duplicate keeps the existing entry, so its elapsed time is not reset and the new
        // recast time is ignored.
        if(data != null)
        {
            Debug.Log("既に登録済みのアビリティ番号です");
            return data;
        }
        ActiveRecastData setData = new ActiveRecastData(_number, _recastTime);
        ActiveRecastList.Add(setData);
        return setData;
    }

    /// <summary>
    /// アビリティのリキャスト計算を更新．
    /// </summary>
    public void RecastUpdate()
    {
        if (ActiveRecastList.Count == 0)
            return;
        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for(int index = ActiveRecastList.Count - 1;index >= 0;index--) {
            if (ActiveRecastList[index].IsFinish)
            {
                continue;
            }
            // The check comes before the increment, so removal lags by one call: recast 1.0 at
            // deltaTime 0.5 gives elapsed 0.5, then 1.0, and the third call removes the entry.
            if(ActiveRecastList[index].RecastTime <= ActiveRecastList[index].ElapsedTime)
            {
                // The entry is flagged before removal so a caller still holding it sees that it
                // finished.
                ActiveRecastList[index].IsFinish = true;
                ActiveRecastList.RemoveAt(index);
            }
            else
            {
                ActiveRecastList[index].ElapsedTime += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// 指定したリキャストデータの削除
    /// </summary>
    /// <param name="_abilityNumber">削除したしたい番号</param>
    public void DestroyRecastData(int _abilityNumber)
    {
        ActiveRecastData data = ActiveRecastList.Find((ActiveRecastData _r) => { return _r.AbilityNumber == _abilityNumber; });
        // With no match, data is null and Remove simply returns false.
        ActiveRecastList.Remove(data);
    }

    public void DestroyAllRecastData(){
        for(int i=ActiveRecastList.Count-1;i>=0;i--){
            ActiveRecastList.RemoveAt(i);
        }
    }

    /// <summary>
    /// アビリティのリキャストデータ
    /// </summary>
    [Serializable]
    public class ActiveRecastData
    {
        public int AbilityNumber;
        public float RecastTime;
        public float ElapsedTime;
        public bool IsFinish;

        public ActiveRecastData(int _number,float _recastTime)
        {
            AbilityNumber = _number;
            RecastTime = _recastTime;
            ElapsedTime = 0; 
            IsFinish = false;
        }
    }
}
