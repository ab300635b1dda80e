/*
 * Plays a timed effect on an object in one of several modes. StartEffect stores a delay and a hold
 * time and launches a coroutine. The coroutine waits the delay, then either spawns a pooled effect
 * through PoolManager, or switches the local effect on with EffectOnOff and, after the hold time,
 * off again. A counter shared by StartEffect and the coroutine lets only the most recent call
 * switch the local effect. EndEffect stops the latest coroutine and switches the effect off at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;

public class LocalEffectController : MonoBehaviour
{
    private Transform __Trans;
    public Transform Trans
    {
        get
        {
            if (__Trans == null) { __Trans = transform; }
            return __Trans;
        }
    }//end Trans


    [System.Serializable]
    public class ParticleData
    {
        public ParticleSystem particleSystem;
        public float duration;
        public float startLifeTime;
    }

    public enum LocalEffectType
    {
        NORMAL,
        STATIC,
        TRAIL,
        ANGER,
        POOL_WORLD, // effect生成を行ったPrefabとは別に生成し、world空間に配置します
        POOL_LOCAL, //effect生成を行ったPrefab配下に生成し、配下に配置
    }
    private float startTime;
    private float holdTime;

    public GameObject effectPrefab;
    public List<ParticleData> particleDatas;
    public List<Animator> effectAnimators;
    public ActorEnemy actorEnemy;


    /// <summary>
    /// Incremented by each StartEffect, and a coroutine only switches if the value still matches
    /// its own. Example: two quick calls start coroutines with 1 and 2; when coroutine 1 wakes,
    /// effectID is 2, so it leaves the effect alone.
    /// </summary>
    int effectID;


    [SerializeField]
    private LocalEffectType _EffectType;
    public LocalEffectType EffectType { get { return _EffectType; } set { _EffectType = value; } }

    [SerializeField]
    private SmoothTrail _SmoothTrail;
    public SmoothTrail SmoothTrail { get { return _SmoothTrail; } set { _SmoothTrail = value; } }

    [SerializeField]
    private string _PooleffectName;
    public string PooleffectName { get { return _PooleffectName; } set { _PooleffectName = value; } }

    private IEnumerator setEffectCR;

    /// <summary>
    /// Last AlterSpeed pushed to particles and animators; it starts at 1, so at normal speed
    /// nothing is written.
    /// </summary>
    private float tmpSpeed = 1f;

    public void Start()
    {
        effectID = 0;

        // STATIC and TRAIL objects are switched on once here; EffectOnOff never touches STATIC,
        // and afterwards TRAIL only toggles emission.
        if(EffectType == LocalEffectType.STATIC)
        {
            effectPrefab.SetActive(true);
        }else if(EffectType == LocalEffectType.TRAIL)
        {
            effectPrefab.SetActive(true);
            SmoothTrail.Emit = false;
        }
        else
        {

        }
    }


    public void StartEffect(float _startTime, float _holdTime)
    {
        effectID++;

        startTime = _startTime;
        holdTime = _holdTime;
        setEffectCR=SetEffectCR(effectID);
        StartCoroutine(setEffectCR);
    }//end StartEffect()


    private IEnumerator SetEffectCR(int _setID)
    {
        yield return new WaitForSeconds(startTime);


        // Pooled types return right after spawning: holdTime goes to the pool instead of driving
        // an off-switch here, and no effectID check applies.
        if(EffectType == LocalEffectType.POOL_LOCAL)
        {
            
            ActorEffect effect=PoolManager.Instance.SpawnEffect(PooleffectName, Trans.position, holdTime);
            // Parenting and zeroing the local offset and rotation make the spawned effect follow
            // this transform.
            effect.Trans.parent = Trans;
            effect.Trans.localPosition = Vector3.zero; 
            effect.Trans.localRotation = Quaternion.identity;
            yield break;
        }
        else if(EffectType == LocalEffectType.POOL_WORLD)
        {
            PoolManager.Instance.SpawnEffect(PooleffectName, Trans.position, holdTime);
            yield break;
        }


        if (effectID==_setID)
        {
            // Switching off before on means a call arriving while the effect is still active shows
            // it again from the off state.
            EffectOnOff(false);
            EffectOnOff(true);
        }

        yield return new WaitForSeconds(holdTime);

        if(effectID==_setID)
        {
            EffectOnOff(false);
        }

        
    }

    public void EffectOnOff(bool _flag)
    {
        if (_flag)
        {
            if (EffectType == LocalEffectType.NORMAL || EffectType == LocalEffectType.ANGER)
            {
                effectPrefab.SetActive(true);
                // Particle start speed and animator speed follow the enemy's AlterSpeed, rewritten
                // only when it differs from the last value applied.
                if (actorEnemy.DynaParam.AlterSpeed != tmpSpeed)
                {
                    foreach (ParticleData particleData in particleDatas)
                    {
                        particleData.particleSystem.startSpeed = actorEnemy.DynaParam.AlterSpeed;
                    }

                    foreach (Animator anime in effectAnimators)
                    {
                        anime.speed=actorEnemy.DynaParam.AlterSpeed;
                    }

                    tmpSpeed=actorEnemy.DynaParam.AlterSpeed;
                }

            }
            else if(EffectType==LocalEffectType.TRAIL)
            {
                SmoothTrail.Emit = true;
            }
            
        }//end if flag
        else
        {
            if (EffectType == LocalEffectType.NORMAL || EffectType == LocalEffectType.ANGER)
            {
                effectPrefab.SetActive(false);
            }
            else if (EffectType == LocalEffectType.TRAIL)
            {
                SmoothTrail.Emit = false;
            }
        }
    }//end EffectOnOff()


    public void EndEffect()
    {
        // Only the last started coroutine is stopped; earlier ones have already lost their
        // effectID match.
        if (setEffectCR != null)
        {
            StopCoroutine(setEffectCR);
        }

        EffectOnOff(false);
    }//end EndEffect()


}
