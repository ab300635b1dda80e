/*
 * Shows one gacha entry in a scrolling list. On start it converts the gacha's close_at seconds
 * into a local time and writes it into the Time label. It also toggles the Limited markers and
 * asks AssetBundleManager to load the banner texture through a callback. Gacha must be assigned
 * before Start runs, because Start reads it without a null check. A tap stores the Gacha in
 * MainMenu.GachaData and opens the detail screen.
 */
using FFOAPI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuGachaScrollItem : MonoBehaviour
{
    [SerializeField]
    private GameObject[] Limited;

    [SerializeField]
    private Text Time;

    [SerializeField]
    private RawImage Banner;

    [SerializeField]
    private CommonButton _Button;

    private bool isInitialized;

    public CommonButton Button
    {
        get
        {
            return this._Button;
        }
    }

    public Gacha Gacha
    {
        get;
        set;
    }

    public MenuGachaListView.GachaType Type
    {
        get;
        set;
    }

    /// <summary>
    /// Write-only: false greys the banner and deactivates the button, true restores white and
    /// reactivates it.
    /// </summary>
    public bool IsActiveBanner
    {
        set
        {
            this.Banner.color = ((!value) ? Color.gray : Color.white);
            this.Button.IsActive = value;
        }
    }

    private IEnumerator Start()
    {
        this.isInitialized = false;
        // close_at counts seconds from MainMenuConst.UNIX_EPOCH; for example 86400 gives one day
        // after that epoch, which is then shifted to local time.
        System.DateTime time = MainMenuConst.UNIX_EPOCH.AddSeconds((double)this.Gacha.close_at).ToLocalTime();
        Debug.Log(string.Format("{0}年{1,2}月{2,2}日({3}){4,2}:{5:D2}まで", new object[]
        {
            time.Year,
            time.Month,
            time.Day,
            MainMenuConst.DayOfWeekName[time.DayOfWeek],
            time.Hour,
            time.Minute
        }));
        // Same fields as the log line without the year. Month, day and hour are space-padded to
        // width 2 and the minute is zero-padded, so 9:05 shows as " 9:05".
        this.Time.text = string.Format("{0,2}月{1,2}日({2}){3,2}:{4:D2}まで", new object[]
        {
            time.Month,
            time.Day,
            MainMenuConst.DayOfWeekName[time.DayOfWeek],
            time.Hour,
            time.Minute
        });
        GameObject[] limited = this.Limited;
        for (int i = 0; i < limited.Length; i++)
        {
            GameObject gameObject = limited[i];
            // Any nonzero is_limited counts as limited and shows every marker; zero hides them
            // all.
            gameObject.SetActive(this.Gacha.is_limited != 0);
        }
        AssetBundleManager.LoadGachaBanner(this.Gacha.id, delegate (Texture2D _ret)
        {
            this.Banner.texture = _ret;
        });
        this.isInitialized = true;
        yield break;
    }

    private void Update()
    {
        if (!this.isInitialized)
        {
            return;
        }
    }

    public void OnTapGacha()
    {
        MainMenu.GachaData = this.Gacha;
        MainMenu.AccessGachaDetail();
    }
}
