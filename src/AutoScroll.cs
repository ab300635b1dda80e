/*
 * Fires AutoUpdateCallBack each time NextScrollTime seconds of unscaled time pass with no reset. A
 * positive horizontal velocity or a call to OnValueChanged restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class AutoScroll : MonoBehaviour {
    [SerializeField  ]
    private float NextScrollTime = 0;
    private float NowTime = 0;
    [SerializeField  ]
    private ScrollRect ScrollRect = null;
    public Action AutoUpdateCallBack;

    private bool isInitialized = false;

    IEnumerator Start() {
        isInitialized = false;

        isInitialized = true;
        yield break;
    }

    void Update() {
        if (!isInitialized)
            return;

        NowTime += Time.unscaledDeltaTime;
        // Only positive x velocity resets the timer here; leftward or vertical motion does not.
        if (ScrollRect.velocity.x > 0) {
            NowTime = 0;
            return;
        }
        if (NowTime >= NextScrollTime) {
            NowTime = 0;
            if (AutoUpdateCallBack != null)
                AutoUpdateCallBack();
        }
    }

    public void OnValueChanged(Vector2 _vec) {
        NowTime = 0;
    }
}
