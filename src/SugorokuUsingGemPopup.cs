/*
 * Confirmation popup for spending gems on a dice roll. Show stores the yes and no callbacks, opens
 * the shared yes/no dialog wired to the private wrappers, and fills in the current gem count and
 * the cost. Each wrapper forwards the tap only if a callback was given.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class SugorokuUsingGemPopup : PopUpBase
{
	[SerializeField]
	private Button PositiveButtonView = null;				// 実行するボタン.

	[SerializeField]
	private Button NegativeButtonView = null;				// 取り消すボタン.

    [SerializeField]
    private Text GemPossession = null;                      // 所持数.

    [SerializeField]
    private Text Comment = null;                            // 説明文.

    [SerializeField]
    private Text TitleText = null;                          // タイトル.

    private UnityAction ActionLog = null;                   // アクション履歴.

    private Action OnTapYes = null;
    private Action OnTapNo = null;

    /** 
	 * @brief.  申請ビューの表示操作.
	 * @param.  _active		表示フラグ.
	 * @return  なし.
	 **/
    public void SetActive(bool _active)
    {
        if(gameObject.activeSelf != _active)
        {
            gameObject.SetActive(_active);
        }
        return;
    }

    public void Show(Action _yesCallBack,Action _noCallBack)
    {
        OnTapYes = _yesCallBack;
        OnTapNo = _noCallBack;

        // The dialog calls the wrappers rather than the stored delegates directly, so a null
        // callback is skipped instead of throwing.
        DispGenericDialog_YesNo(true ,PopUpBase.ShowStyle.Scale,OnTapYES,OnTapNO);

        {
            string _comment = string.Empty;
            GemPossession.text = MainMenu.Header.gem.ToString();

            _comment = "クリスタルHOGE個を使って\nサイコロを振ります。\nよろしいですか？";

            // The HOGE placeholder is swapped for the required gem count taken from the sugoroku
            // data.
            Comment.text = _comment.Replace("HOGE", MainMenu.SugorokuData.need_gem.ToString());
        }
    }

    #region UnityEventMethod.

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	#endregion

    /** 
	 * @brief.  はいが押された.
	 * @param.	なし.
	 * @return  なし.
	 **/
    private void OnTapYES()
    {
        // Null check lets callers pass null for either answer.
        if(OnTapYes != null)
        {
            OnTapYes();
        }
    }

    /** 
	 * @brief.  いいえが押された.
	 * @param.	なし.
	 * @return  なし.
	 **/
    private void OnTapNO()
    {
        if(OnTapNo != null)
        {
            OnTapNo();
        }
    }
}
