/*
 * Routes an event string of the form index/trigger to one Animator in a serialized array, so a
 * single string argument can fire a trigger on any registered Animator.
 */
using UnityEngine;
using System.Collections;


//アニメーター制御用
public class MecanimTriggerDispatcher : MonoBehaviour
{
    public Animator[] TargetAnimators{get{ return _TargetAnimators; }}
    [SerializeField]
    private Animator[] _TargetAnimators;

    private bool isInitialized = false;


    IEnumerator Start()
    {
        isInitialized = false;
        isInitialized = true;

        yield break;
    }
    void Update()
    {
        if (isInitialized == false) { return; }
    }

    /// <summary>
    /// AniamtionのTriggerを発火する
    /// </summary>
    /// <param name="TriggerIDName">発火する対象idの指定が入った、スラッシュ区切りの文字列。0/ExampleTrigger　など</param>
    public void DispatchTrigger(string TriggerIDName)
    {
        // Splits at the first slash only: "1/Attack" gives index 1 and trigger "Attack", "1/a/b"
        // gives trigger "a/b". int.Parse throws if the part before the slash is not a number.
        int SlashIndex = TriggerIDName.IndexOf('/');
        if (SlashIndex == -1) {
            Debug.LogWarning("スラッシュが含まれていないため、ターゲットのAnimatorを判別できません");
            return;
        }
        string TargetIDStr = TriggerIDName.Substring(0, SlashIndex);
        string TriggerStr = TriggerIDName.Substring(SlashIndex + 1);
        Debug.Log(TargetIDStr + "    " + TriggerStr);
        int TargetID = int.Parse(TargetIDStr);

        if (TargetID >= TargetAnimators.Length)
        {
            Debug.LogWarning("Target IDのAnimatorが登録されていません");
            return;
        }

        if (TargetAnimators[TargetID] == null)
        {
            Debug.LogWarning("AnimatorがNULLです");
            return;
        }
        TargetAnimators[TargetID].SetTrigger(TriggerStr);
       

    }
    public void SetTargetAnimator(int _index, Animator _animator)
    {
        // Indexes at or past the array length are ignored; the array is never grown.
        if (_index < TargetAnimators.Length)
        {
            TargetAnimators[_index] = _animator;
        }
    }


}
