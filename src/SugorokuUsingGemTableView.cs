/*
 * Inline panel that asks the player to confirm a gem spend. Init binds the confirm button to the
 * given action, shows the gem count the player holds, and chooses a message by UsingGemState,
 * putting the cost in place of HOGE. For facility upgrades it also sets the title and can replace
 * the generic facility word with a specific name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SugorokuUsingGemTableView : MonoBehaviour {

    /// <summary>
    /// Selects the message Init shows; None leaves the comment empty.
    /// </summary>
    public enum UsingGemState : int
    {
        None,                                           // なし.

        ThrowAgainDice,                                 // 再度サイコロを振る.
        FacilityUpGrade,                                // 施設の強化をする.
    }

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

    /** 
	 * @brief.  申請ビューの表示操作.
	 * @param.  _active		表示フラグ.
	 * @return  なし.
	 **/
    public void SetActive( bool _active )
    {
        if ( gameObject.activeSelf != _active )
        {
            gameObject.SetActive( _active );
        }
        return;
    }

    /** 
	 * @brief.  モーダルビューの初期化.
	 * @param.  _comment    内容.
	 * @param.  _needGem	必要数.
	 * @param.  _possession 所持数.
	 * @param.  _action		アクションログ.
	 * @param.  FacilityName	施設名.
	 * @return  なし.
	 **/
    public void Init( UsingGemState _comment, int _needGem,int _possession, UnityAction _action,string FacilityName = "")
    {
        {
            string _commnet = string.Empty;
            GemPossession.text = _possession.ToString();

            // Listeners are cleared first, so calling Init again replaces the action instead of
            // stacking actions on the button.
            PositiveButtonView.onClick.RemoveAllListeners();
            PositiveButtonView.onClick.AddListener( _action );

            switch ( _comment )
            {
            case UsingGemState.ThrowAgainDice:
                _commnet = "魔晶石HOGE個を使ってサイコロを振ります。\nよろしいですか？";
                break;
            case UsingGemState.FacilityUpGrade:
                TitleText.text = TextManager.GetOutGameTextByLabel("txt_w_StrengtheningFacility");
                _commnet = "魔晶石HOGE個を使って施設の強化を行います。\nよろしいですか？";
                // An empty default name keeps the generic title and message.
                if ( 0 < FacilityName.Length )
                {
                    // Replaces the localized facility word in both title and message with the
                    // given name.
                    TitleText.text = TitleText.text.Replace(TextManager.GetOutGameTextByLabel("wrd_w_Facility"), FacilityName);
                    _commnet = _commnet.Replace(TextManager.GetOutGameTextByLabel("wrd_w_Facility"), FacilityName);
                }
                break;
            default:
                break;
            }
            // Fills in the cost; with None the text is empty, so Comment is cleared.
            Comment.text = _commnet.Replace("HOGE", _needGem.ToString());
        }

    }

	#region UnityMethod.
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
#endregion

}
