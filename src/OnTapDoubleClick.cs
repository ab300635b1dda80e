/*
 * Turns two pointer clicks within 0.3 seconds into a call to the OnDoubleClick event. The first
 * click sets IsfirstTouch and starts a coroutine that clears the flag after the wait. Any click
 * while the flag is still set invokes the event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class OnTapDoubleClick : MonoBehaviour
    , IPointerClickHandler {

    //ダブルクリック時にUnityのイベントからコール
    [SerializeField]
    private UnityEngine.Events.UnityEvent OnDoubleClick;

    //変数------------------------------
    private bool IsfirstTouch;
    private bool isInitialized;
    private readonly float SECOND_TOUCH_WAIT_TIME = 0.3f;
    //-----------------------------------

    //初期化--------------------
    IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;

        yield break;
    }
    //--------------------------

    //更新--------
    void Update()
    {
        if (isInitialized == false)
            return;

    }
    //------------

    //CR----------
    IEnumerator SecondTouchReceptionCR() {
        // WaitForSeconds uses scaled time, so the window changes length with Time.timeScale.
        yield return new WaitForSeconds(SECOND_TOUCH_WAIT_TIME);

        IsfirstTouch = false;
    }
    //------------

    public void OnPointerClick(PointerEventData eventData)
    {
        // The flag is not cleared after a second click, so a third click within the same window
        // invokes the event again.
        if (IsfirstTouch == false)
        {
            IsfirstTouch = true;

            //1タップ目
            StartCoroutine(SecondTouchReceptionCR());

            return;
        }
        else if(IsfirstTouch == true)
        {
            //2タップ目
            OnDoubleClick.Invoke();
        }
    }
}
