/*
 * Shows a short-lived effect wherever the screen is touched or clicked, reusing a fixed pool of
 * effect objects in turn. Each frame, a new touch or left click places the next pooled object at
 * that point. Any shown object whose half-second display time has run out is then hidden.
 */
using UnityEngine;

public class TapEffect : MonoBehaviour {

    [SerializeField] TapInfo[] Taps;
    [System.Serializable]
    class TapInfo
    {
        public RectTransform Trans;
        public GameObject Obj;
        public float DispRestTime { get; set; }
    }

    int EffectNo;
	// Use this for initialization
	void Start () {
        foreach (TapInfo _tap in Taps)
        {
            _tap.Obj.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
        UpdateTapEffect();
	}

    /// <summary>
    /// タップした際の情報を取得。エフェクト準備
    /// </summary>
    void UpdateTapEffect()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch is read, and an effect spawns only on the frame that touch
            // begins.
            Touch t = Input.touches[0];
            if (t.phase == TouchPhase.Began)
            {
                SpawnTouch(new Vector2(t.position.x / Screen.width, t.position.y / Screen.height));
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (Input.GetMouseButtonDown(0))
            {
                SpawnTouch(new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height));
            }
        }

        foreach (TapInfo _tap in Taps)
        {
            if (_tap.Obj.activeSelf == true)
            {
                // Unscaled time keeps the countdown running even when Time.timeScale is zero or
                // slowed.
                _tap.DispRestTime -= Time.unscaledDeltaTime;
                if (_tap.DispRestTime < 0f)
                {
                    _tap.Obj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// タップエフェクトの出現処理
    /// </summary>
    /// <param name="_screenPositionRef"></param>
    void SpawnTouch(Vector2 _screenPositionRef)
    {
        TapInfo _tap = Taps[EffectNo];
        EffectNo++;
        // The index wraps around, so with three objects a fourth tap reuses the first one and
        // restarts its timer.
        if (EffectNo >= Taps.Length)
        {
            EffectNo = 0;
        }

        _tap.Obj.SetActive(true);
        // エフェクトを消す時間指定
        _tap.DispRestTime = 0.5f;

        // タッチ位置を特定
        Vector2 _touchPos = (_screenPositionRef - new Vector2(0.5f, 0.5f));
        // The position is centred on the screen, then scaled so the height spans 1600 units and
        // the width keeps the aspect ratio. On a 1920x1080 screen, a tap at (1440, 810) becomes
        // (0.25, 0.25), then about (711.1, 400).
        _touchPos = Vector2.Scale(_touchPos, new Vector2((float)Screen.width / (float)Screen.height * 1600f, 1600f));

        // スポーンさせる
        _tap.Trans.localPosition = _touchPos;
    }
}
