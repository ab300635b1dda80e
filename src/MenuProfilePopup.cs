/*
 * A profile sub-menu whose Init starts loading the user's profile and moves straight to FADE and
 * then EXEC, where the menu closes. Load fills the name field, ID, rank, room password, experience
 * text, experience bar and a unit icon from the profile reply, then shows the view. Name changes
 * go through ChangeName, which enables the button only for a new, non-empty name, and
 * OnTapChangeName, which sends the request. The room id, crystal and description taps open their
 * own popups.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FFOAPI;

/// <summary>
/// メインメニュープロフィール情報
/// </summary>
public class MenuProfilePopup : MainSubMenuBase
{
    [SerializeField] Text Rank;					// ランク
    [SerializeField] Text Id;						// ID
    [SerializeField] Text Watchword;		// 合言葉
    [SerializeField] Text Exp;					// 次のレベルに必要な経験値
    [SerializeField] InputField Input;			// プロフィール名入力欄
    [SerializeField] CommonButton NameChangeButton;
    [SerializeField] Slider ExpBar;				// 経験値バー

	[SerializeField] RoomIdConfirmationPopup RoomIdConfirmation;
	[SerializeField] RoomIdDescriptionPopup RoomIdDescription;

    [SerializeField] NameChangeErrorPopup NameChangeedError;     //  名前変更エラー時
    [SerializeField] NameChangeCompletion NameChangeedCompletion;        // 名前変更完了

	[SerializeField] GemViewPopup gemViewPopup;
	[SerializeField] Transform UnitIconPos;

	[SerializeField] GameObject View;

    /// <summary>
    /// Holds the name last loaded or accepted by the server. ChangeName and OnTapChangeName compare
    /// the input against it.
    /// </summary>
    string PlayerName;

    // Use this for initialization
	IEnumerator Start()
	{
        isInitialized = false;
        
        isInitialized = true;
		yield break;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isInitialized)
            return;
    }
    protected override void Init()
    {
        // Load runs as a coroutine while the status moves on. View is only activated inside the
        // reply callback.
        StartCoroutine(Load());
        _Status = MENUSTATUS.FADE;
    }
    protected override void Fade()
    {
        _Status = MENUSTATUS.EXEC;
    }
    protected override void Exec()
    {
		// 終了
        MenuClose();
    }

    IEnumerator Load()
    {
        Debug.Log("Load");

        LoadingAnimetion.Start();

        yield return HttpLitJsonRequest.GetProfileUser(_r => 
        {
            string username = _r.header.name;

            // プレイヤー名をセット
            Input.text = username;
            PlayerName = username;

            // IDをセット
            Id.text = _r.user_code.ToString();
            // ランクをセット
            Rank.text = _r.header.rank.ToString();

			Watchword.text = _r.room_id;

			int exp = 0;
            // 経験値をセット
            if ( _r.header.rank >= LocalMasterDataManager.MasterRanks.Items.Length )
            {
                Exp.text = TextManager.GetOutGameTextByLabel("wrd_p_NoneParam");
                ExpBar.value = 1;
            }else{    
                // The table entry at rank is the experience target and the entry at rank-1 is the
                // start. For example, with targets of 100 and 250 and 175 held, the text shows 75
                // to go and the bar is 75/150 = 0.5.
                exp = LocalMasterDataManager.MasterRanks.Items[_r.header.rank].exp;
                Exp.text = (exp - _r.header.exp).ToString();
	            int start_exp = LocalMasterDataManager.MasterRanks.Items[_r.header.rank-1].exp;

	            var diff_value = _r.header.exp - start_exp;
	            var ranks_diff_value = exp - start_exp;
	            float bar_rate = (float) diff_value / (float) ranks_diff_value;
	            ExpBar.value = Mathf.Abs(bar_rate);
            }

            var unit = CommonMenuUnit.Create(UnitIconPos, _r.unit,null,CommonMenuBase.IconSize.Medium);
			unit.SetMainMenuDetail(true,null);
			unit.IsTouchForFavo = true;
			unit.ShowFavorite = true;
			unit.ShowSortResult = true;

            ChangeName(PlayerName);
			View.SetActive(true);
            LoadingAnimetion.End();

        });
    }

    /// <summary>
    /// ユーザー名変更
    /// </summary>
    public IEnumerator ChangeUserName(string newName)
    {
        HttpLitJsonRequest.ChangeUserName(newName, (_r) =>
        {
            // A non-null name_change_error shows the error and stops, leaving PlayerName and the
            // header unchanged. On both paths this callback ends the loading animation that
            // OnTapChangeName started.
            if (_r.name_change_error != null)
            {
                NameChangeedError.Show(_r.name_change_error);
                LoadingAnimetion.End();
                return;
            }

            // MainMenu.Header.name is read here, before the header from the reply is handed to
            // AceessHeader.
            NameChangeedCompletion.Show(MainMenu.Header.name, Input.text);
            MainMenuCommonManager.AceessHeader(_r.header);
            PlayerName = newName;
            // Because PlayerName now equals the accepted name, this disables the button until the
            // input differs again.
            ChangeName(newName);

            LoadingAnimetion.End();
        });

        yield break;
    }

	/// <summary>
	/// 合言葉更新
	/// </summary>
	public IEnumerator UpdateRoomId()
	{
		LoadingAnimetion.Start();

		HttpLitJsonRequest.ChangeRoomId ((_r) => {
			
			Watchword.text = _r.room_id;
			APIAccountManager.CurrentRoomPass = _r.room_id;
			LoadingAnimetion.End();
		});

		yield break;
	}

	/// <summary>
	/// クリスタル情報取得
	/// </summary>
	/// <param name="_cbk">取得後のコールバック</param>
	public void GetCrstalInfo(System.Action<UserGemsReturn> _cbk)
	{
        LoadingAnimetion.Start();

		HttpLitJsonRequest.GetGemsUser ((_r) => {
			
			_cbk.Invoke(_r);
            LoadingAnimetion.End();
		});
	}

    /// <summary>
    /// 名前変更の処理
    /// </summary>
    public void ChangeName(string newName)
    {
        if (newName == PlayerName || newName == string.Empty)
            NameChangeButton.IsActive = false;
        else
            NameChangeButton.IsActive = true;
    }

    /// <summary>
    /// ユーザー名変更ボタン
    /// </summary>
    public void OnTapChangeName()
    {
        // Rechecks the same conditions as ChangeName and shows an error message instead of sending
        // the request.
        if (Input.text == PlayerName)
        {
            NameChangeedError.Show(TextManager.GetOutGameTextByLabel("txt_w_UserNameNoChange"));
            return;
        }
        
        if (Input.text == string.Empty)
        {
            NameChangeedError.Show(TextManager.GetOutGameTextByLabel("txt_w_UserNameNoInput"));
            return;
        }

        // The loading animation started here is ended in ChangeUserName's reply callback.
        LoadingAnimetion.Start();
        // 確認なしで変更する場合
        StartCoroutine(ChangeUserName(Input.text));
    }

	public void OnTapUpdatePassword()
	{
		RoomIdConfirmation.Show ();
	}

	/// <summary>
	/// 所持クリスタルをタップ
	/// </summary>
	public void OnTapGemView()
	{
		GetCrstalInfo ((_r) => {
			gemViewPopup.Show(_r);
		});
	}

	public void OnTapRoomIdDescription()
	{
		RoomIdDescription.Show ();
	}

	public void SetRoomId(string _id)
	{
		Watchword.text = _id;
	}
}
