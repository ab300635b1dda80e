/*
 * Runs the lifetime of a spawned visual effect. It can rotate the effect's particle systems and
 * set a playback speed on them and on one Animator. When its timer runs out it either goes back to
 * PoolManager or is handed to ActorEffectManager for destruction. Start prepares effects that are
 * not pooled, while Init re-arms a reused pooled instance with a lifetime. Update does nothing
 * until one of those sets isInitialized, and ReturnEffectPool clears it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActorEffect : Photon.MonoBehaviour
{
    /// <summary>
    /// Cached transform and game object, filled on first access by Trans and GObj.
    /// </summary>
    private Transform __Trans;

    private GameObject __GObj;

    /// <summary>
    /// Seconds of scaled time counted since Start or Init; the pooled and non-pooled branches of
    /// Update both advance it and compare it with ReturnTime or DestroyTime.
    /// </summary>
    private float DestroyTimeCount;

    [SerializeField]
    private float _DestroyTime;

    /// <summary>
    /// Lifetime in seconds for pooled effects, set by Init; not read when IsPoolEffect is false.
    /// </summary>
    private float _ReturnTime;

    [SerializeField]
    private bool _StartRotEdit;

    private Quaternion _StartRot;

    [HideInInspector]
    private float _AnimSpeed = 1f;

    [HideInInspector]
    private float _AnimSpeedSave = 1f;

    [HideInInspector]
    private Animator _ChangeSpdAnimator;

    [HideInInspector]
    private List<ParticleSystem> _EffectParticle;

    [HideInInspector]
    private bool _IsPoolEffect;

    private bool isInitialized;

    public Transform Trans
    {
        get
        {
            if (__Trans == null)
            {
                __Trans = base.transform;
            }
            return __Trans;
        }
    }

    public GameObject GObj
    {
        get
        {
            if (__GObj == null)
            {
                __GObj = base.gameObject;
            }
            return __GObj;
        }
    }

    public float DestroyTime
    {
        get
        {
            return _DestroyTime;
        }
        set
        {
            _DestroyTime = value;
        }
    }

    public float ReturnTime
    {
        get
        {
            return _ReturnTime;
        }
        set
        {
            _ReturnTime = value;
        }
    }

    public bool StartRotEdit
    {
        get
        {
            return _StartRotEdit;
        }
    }

    public Quaternion StartRot
    {
        get
        {
            return _StartRot;
        }
        set
        {
            _StartRot = value;
        }
    }

    public float AnimSpeed
    {
        get
        {
            return _AnimSpeed;
        }
        set
        {
            _AnimSpeed = value;
        }
    }

    public float AnimSpeedSave
    {
        get
        {
            return _AnimSpeedSave;
        }
        set
        {
            _AnimSpeedSave = value;
        }
    }

    public Animator ChangeSpdAnimator
    {
        get
        {
            return _ChangeSpdAnimator;
        }
        set
        {
            _ChangeSpdAnimator = value;
        }
    }

    public List<ParticleSystem> EffectParticle
    {
        // Created on first use so callers can Add without a null check.
        get
        {
            if (_EffectParticle == null)
            {
                _EffectParticle = new List<ParticleSystem>();
            }
            return _EffectParticle;
        }
        set
        {
            if (_EffectParticle == null)
            {
                _EffectParticle = new List<ParticleSystem>();
            }
            _EffectParticle = value;
        }
    }

    /// <summary>
    /// When true, ReturnEffectPool skips the pool return and only stops the update.
    /// </summary>
    public bool IsInbox
    {
        get;
        set;
    }

    public bool IsPoolEffect
    {
        get
        {
            return _IsPoolEffect;
        }
        set
        {
            _IsPoolEffect = value;
        }
    }

    public bool IsLocal { get; set; }
    public int EffectID { get; set; }
    public int ViewID { get; set; }

    private IEnumerator Start()
    {
        isInitialized = false;
        DestroyTimeCount = 0f;
        // A DestroyTime of 0 falls back to 0.5 s; a negative value is kept and makes Update skip
        // both speed syncing and destruction.
        if (DestroyTime == 0f)
        {
            DestroyTime = 0.5f;
        }
        if (StartRotEdit)
        {
            // Iterating a Transform visits direct children only, so particle systems deeper in the
            // hierarchy are not rotated here.
            foreach (Transform item2 in Trans)
            {
                if (item2.GetComponent<ParticleSystem>() != null)
                {
                    item2.gameObject.SetActive(value: false);
                    // StartRot's Y angle is converted to radians and added to the existing start
                    // rotation, e.g. a Y of 90° adds about 1.571 rad.
                    item2.GetComponent<ParticleSystem>().startRotation += StartRot.eulerAngles.y * ((float)Math.PI / 180f);
                    item2.gameObject.SetActive(value: true);
                    EffectParticle.Add(item2.GetComponent<ParticleSystem>());
                }
            }
            // The root's own ParticleSystem gets the same offset after its children.
            if (base.GetComponent<ParticleSystem>() != null)
            {
                base.gameObject.SetActive(value: false);
                base.GetComponent<ParticleSystem>().startRotation += StartRot.eulerAngles.y * ((float)Math.PI / 180f);
                base.gameObject.SetActive(value: true);
                EffectParticle.Add(base.GetComponent<ParticleSystem>());
            }
        }
        AnimSpeedSave = AnimSpeed;
        // Only a non-default speed triggers the Animator search, so an effect at speed 1 leaves
        // ChangeSpdAnimator unset here.
        if (AnimSpeed != 1f)
        {
            SetAnimatorSpd(Trans, AnimSpeed);
        }
        isInitialized = true;
        // Nothing is awaited, so the whole setup completes in the coroutine's first step.
        yield break;
    }

    /// <summary>
    /// Recursively sets playbackSpeed on every descendant ParticleSystem, depth-first, and
    /// registers each one in EffectParticle.
    /// </summary>
    private void SetParticleSystemSpd(Transform _parent, float _spd)
    {
        ParticleSystem particleSystem = null;
        foreach (Transform item in _parent)
        {
            particleSystem = item.GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                particleSystem.playbackSpeed = _spd;
                EffectParticle.Add(particleSystem);
            }
            SetParticleSystemSpd(item, _spd);
        }
    }

    /// <summary>
    /// Depth-first search for the first Animator among the descendants; the root itself is not
    /// checked. The Animator found is stored in ChangeSpdAnimator and given AnimSpeed. Returning
    /// true makes every recursion level break, so later siblings are not visited.
    /// </summary>
    private bool SetAnimatorSpd(Transform _parent, float _spd)
    {
        bool result = false;
        Animator animator = null;
        foreach (Transform item in _parent)
        {
            animator = item.GetComponent<Animator>();
            if (animator != null)
            {
                ChangeSpdAnimator = animator;
                result = true;
                ChangeSpdAnimator.speed = AnimSpeed;
                break;
            }
            if (SetAnimatorSpd(item, _spd))
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Re-arms an effect taken from the pool. The timer restarts, and when IsPoolEffect is set the
    /// effect goes back to the pool after _lifeTime seconds (10 by default).
    /// </summary>
    public void Init(float _lifeTime = 10f)
    {
        AnimSpeedSave = AnimSpeed;
        isInitialized = true;
        DestroyTimeCount = 0f;
        ReturnTime = _lifeTime;
    }

    /// <summary>
    /// Works like the rotation step in Start but assigns the angle instead of adding it, e.g. 45
    /// gives about 0.785 rad. Each call appends the affected systems to EffectParticle again, so
    /// the list can hold the same system more than once.
    /// </summary>
    public void SetInitRot(float _startRot)
    {
        if (StartRotEdit)
        {
            foreach (Transform item2 in Trans)
            {
                if (item2.GetComponent<ParticleSystem>() != null)
                {
                    item2.gameObject.SetActive(value: false);
                    item2.GetComponent<ParticleSystem>().startRotation = _startRot * ((float)Math.PI / 180f);
                    item2.gameObject.SetActive(value: true);
                    EffectParticle.Add(item2.GetComponent<ParticleSystem>());
                }
            }
            if (base.GetComponent<ParticleSystem>() != null)
            {
                base.gameObject.SetActive(value: false);
                base.GetComponent<ParticleSystem>().startRotation = _startRot * ((float)Math.PI / 180f);
                base.gameObject.SetActive(value: true);
                EffectParticle.Add(base.GetComponent<ParticleSystem>());
            }
        }
    }

    /// <summary>
    /// isInitialized is cleared in both cases, so Update stops counting even when IsInbox
    /// suppresses the pool return.
    /// </summary>
    public void ReturnEffectPool()
    {
        if (!IsInbox)
        {
            PoolManager.Instance.PoolReturnEffect(this);
        }
        isInitialized = false;
    }

    private void Update()
    {
        if (!isInitialized)
        {
            return;
        }
        // Pooled effects only count time against ReturnTime; speed changes are not propagated in
        // this branch.
        if (IsPoolEffect)
        {
            DestroyTimeCount += Time.deltaTime;
            // The comparison is strictly greater, so with ReturnTime 10 the return happens on the
            // first frame after more than 10 s have accumulated.
            if (DestroyTimeCount > ReturnTime)
            {
                PoolManager.Instance.PoolReturnEffect(this);
            }
        }
        else
        {
            if (!(DestroyTime >= 0f))
            {
                return;
            }
            // The new AnimSpeed is copied into AnimSpeedSave first, so the push to particles and
            // Animator happens once per change.
            if (AnimSpeed != AnimSpeedSave)
            {
                AnimSpeedSave = AnimSpeed;
                foreach (ParticleSystem item in EffectParticle)
                {
                    item.playbackSpeed = AnimSpeedSave;
                }
                if (ChangeSpdAnimator != null)
                {
                    ChangeSpdAnimator.speed = AnimSpeed;
                }
            }
            DestroyTimeCount += Time.deltaTime;
            // Destroys once the counter passes DestroyTime; with the 0.5 s default at a steady 60
            // fps that is after about 30 frames.
            if (!(DestroyTimeCount <= DestroyTime))
            {
                ActorEffectManager.DestroyEffect(this);
            }
        }
    }
}
