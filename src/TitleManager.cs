using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
   /// <summary>
   /// Singleton reference set in Awake and cleared in OnDestroy. The static entry points below use
   /// it directly, so they only work while a title scene instance is alive.
   /// </summary>
   private static TitleManager _instance;

   [SerializeField]
   private GameObject IpSelectPopup;

   [SerializeField]
   private GameObject IpSelectPopupSub;

   [SerializeField]
   private TakeOverWaitPopup TakeOverWait;

   [SerializeField]
   private TakeOverFailurePopup TakeOverFailure;

   [SerializeField]
   private BackupSettingPopup BackupSetting;

   [SerializeField]
   private TermsOfConfirmationPopup TermsOfConfirmation;

   [SerializeField]
   private Text VersionText;

   [SerializeField]
   private Toggle TutorialToggle;

   [SerializeField]
   private CommonButton GameStartButton;

   [SerializeField]
   private CommonButton CacheClearButton;

   // フェード
   [SerializeField]
   private FadeSystem TitleFade;
   [SerializeField]
   private Animator TitleAnim;
   [SerializeField]
   private ParticleSystem Butterflies;
   [SerializeField]
   private Image TapToStartImage;

   /// <summary>
   /// Gates Update so the Escape quit prompt is handled only after InitTitleCR has finished its
   /// whole sequence, including the server environment check.
   /// </summary>
   private bool isInitialized;

   private static System.Action btz;

   // Use this for initialization
   void Awake()
   {
      // A second instance only logs an error and still overwrites _instance, so the most recently
      // awakened one wins.
      if (_instance != null)
      {
         Debug.LogError("シングルトンのスクリプト「TitleMenu」が複数存在するようです。");
      }

      _instance = this;

      isInitialized = false;

   }

   void Start()
   {
      InitTitle();
   }

   /// <summary>
   /// Static, so callers outside this scene can rerun the title setup. The coroutine runs on the
   /// shared coroutine runner rather than on this MonoBehaviour, so it can be started before
   /// _instance exists.
   /// </summary>
   public static Coroutine InitTitle()
   {
      return NORVIRIX.CoroutineManager.StartCR(InitTitleCR());
   }

   static IEnumerator InitTitleCR()
   {
      // Waits for Awake to assign the singleton, then for the game and audio systems to report
      // ready, before touching any serialized reference.
      while (_instance == null)
      {
         yield return null;
      }

      // Reset here as well because InitTitle can be called again later. This turns off Update
      // input handling until setup completes.
      _instance.isInitialized = false;

      while (FFO.Isinitialized == false)
      {
         yield return null;
      }

      while (FFOAudio.Isinitialized == false)
      {
         yield return null;
      }

      _instance.VersionText.text = "Version." + FFO.APPVersion;
      _instance.TapToStartImage.enabled = false;
      _instance.TitleAnim.SetBool("push", false);
      // サムライならこの処理を入れる
      if (UserData.SaveOptionData.VolumeBGM == 0.0f)
      {
         if (UserData.SaveOptionData.IsBGM)
         {
            UserData.SaveOptionData.VolumeBGM = 0.5f;
         }
         else
         {
            UserData.SaveOptionData.VolumeBGM = 0.001f;
         }
      }

      if (UserData.SaveOptionData.VolumeSE == 0.0f)
      {
         if (UserData.SaveOptionData.IsSE)
         {
            UserData.SaveOptionData.VolumeSE = 0.5f;
         }
         else
         {
            UserData.SaveOptionData.VolumeSE = 0.001f;
         }
      }

      if (UserData.SaveOptionData.VolumeVoice == 0.0f)
      {
         if (UserData.SaveOptionData.IsVoice)
         {
            UserData.SaveOptionData.VolumeVoice = 1.0f;
         }
         else
         {
            UserData.SaveOptionData.VolumeVoice = 0.001f;
         }
      }
      FFOAudio.ApplyVolumes();
      FFOAudio.PlayBGM("BGM_Title_01", 0.5f, false);
      Debug.Log("■■■DspBufferSize■■■" + AudioSettings.GetConfiguration().dspBufferSize);
     
      _instance.TutorialToggle.isOn = true;

      _instance.IpSelectPopup.SetActive(false);


      Debug.Log("審査環境フラグ確認");
      // Production is the default. The environment check callback may switch to StagingMaster and
      // add a trailing "b" to the version label.
      HttpLitJsonRequest.UsingAPIServer = FFO_ServerAddress.APIServers.Production;
      FFOAPI.CheckEnvironmentReturn _ret = null;
      yield return HttpLitJsonRequest.CheckEnvironmentVersion((_r) =>
      {
         _ret = _r;
         Debug.Log("審査環境フラグ = " + _ret.environment_code);
         if (_ret.environment_code == 1)
         {
            HttpLitJsonRequest.UsingAPIServer = FFO_ServerAddress.APIServers.StagingMaster;
            _instance.VersionText.text += "b";
         }
      });
      // If the request produced no result, the coroutine stops here. The title screen then has no
      // fade-in, no active start button and no isInitialized, so no input is accepted.
      if (_ret == null)
      {
         yield break;
      }

      FFO.CheckUriSchemeAndAccount();

      //フェードに
      EventSystemUtil.UIEventEnabled = true;
      EventSystemUtil.UIEventEnabled_GlobalFade = true;
      LoadingAnimetion.End();
      // One frame is yielded after ending the loading animation, before the fade-in and title
      // animation start.
      yield return null;
      _instance.TitleFade.FadeIn(0.0f);
      _instance.TitleAnim.Play("title_root_set");
      _instance.Butterflies.Play();
      _instance.GameStartButton.IsActive = true;
      _instance.GameStartButton.IsSound = true;
      _instance.TapToStartImage.enabled = true;

      _instance.isInitialized = true;
   }

   // Update is called once per frame
   void Update()
   {
      if (!isInitialized)
      {
         return;
      }
      // Escape is ignored while a generic dialog or any popup is showing, or while the start
      // button is disabled, as it is during the start sequence or a takeover request. Answering
      // Yes quits the app.
      if (!GlobalDialog.NowDisplayingGenericDialog && GameStartButton.IsActive)
      {
         if (PopUpBase.ShowPopupCount > 0)
         {
            return;
         }
         if (Input.GetKeyUp(KeyCode.Escape))
         {
            GlobalDialog.DispGenericDialog_YesNo("終了確認", "「サムライ ライジング」 を終了しますか？", false,
         () =>
         {
            Application.Quit();
         });
         }

      }
   }

   void OnDestroy()
   {
      _instance = null;
   }

   /// <summary>
   /// The decline path re-enables the start button before calling the caller's callback. The yes
   /// callback is passed through unchanged, so the button stays disabled on that path.
   /// </summary>
   public static void ShowTermasOfConfirmationPopup(System.Action _yesCallback, System.Action _noCallback)
   {
      _instance.TermsOfConfirmation.Show(_yesCallback, () =>
      {
         _instance.GameStartButton.IsActive = true;
         _instance.GameStartButton.IsSound = true;
         _noCallback.Invoke();
      });

   }


   /// <summary>
   /// Runs on the instance, so the delayed voice is cancelled if the title object is destroyed
   /// before the wait ends.
   /// </summary>
   public static void PlayStartVoice(float _waitTime)
   {
      _instance.StartCoroutine(_instance.PlayStartVoiceCR(_waitTime));
   }
   IEnumerator PlayStartVoiceCR(float _waitTime)
   {
      yield return new WaitForSeconds(_waitTime);
      FFOAudio.PlayVoice(FFOAudio.VoicePattern.Title_000);
   }

   public void OnClickedGameStartBtn()
   {
      StartCoroutine(GameStartBtnCR());
   }

   /// <summary>
   /// Disables the start button and hides the tap prompt and cache clear button at once, so
   /// repeated taps cannot start a second sequence. The 0.5 s wait happens after the push animation
   /// flag is set.
   /// </summary>
   IEnumerator GameStartBtnCR()
   {
      Debug.Log("OnClickedGameStartBtn");
      TitleAnim.SetBool("push", true);
      GameStartButton.IsActive = false;
      GameStartButton.IsSound = false;
      TapToStartImage.enabled = false;
      CacheClearButton.gameObject.SetActive(false);
      yield return new WaitForSeconds(0.5f);
      UserData.LoadTakeOverData();
      // A pending takeover is resolved first. On success TakeOverCheck calls OnClickedGameStartBtn
      // again, which reloads the takeover data with IsTakeOver now false and falls through to
      // GameStart.
      if (UserData.TakeOverData.IsTakeOver)
      {
         StartCoroutine(TakeOverCheck(OnClickedGameStartBtn));
         yield break;
      }
      Debug.Log("Game Start Pushed");
      GameStart();
   }


   void GameStart()
   {
      // An existing account goes straight to login and the main menu. Without one, the player is
      // sent into the required tutorial.
      if (APIAccountManager.CheckExistAccountInfo())
      {
         TutorialSequence.IsTutorial = false;
         GlobalLoadingAnimation.SetTipsMode(GlobalLoadingAnimation.TIPS_TYPE.RANDOM_TIPS);
         FFO.LoginAndGotoMainMenu();
      }
      else
      {
         StartOrReturnToMustTutorial();
      }
   }

   void StartOrReturnToMustTutorial()
   {
      // With resume data the restart is skipped and the tutorial advances from its saved step.
      // Otherwise it is started fresh and then advanced to the current step.
      if (!UserData.IsExistTutorialResumeData)
      {
         TutorialSequence.StartMustTutorial();
      }
      TutorialSequence.AdvanceMustTutorial(UserData.Tutorial.GetCurrentTutorialSequence());
   }

   /// <summary>
   /// Three requests run in order: native token, session ID for the takeover UUID, then the
   /// takeover check. Each step needs the previous result, and a null at any point restores the
   /// start button and stops.
   /// </summary>
   IEnumerator TakeOverCheck(System.Action _Callback)
   {
      LoadingAnimetion.Start(string.Empty, false);
      FFOAPI.TokenReturn TokenRet = null;
      yield return HttpLitJsonRequest.GetNativeToken((_r) =>
      {
         TokenRet = _r;
      });

      if (TokenRet == null)
      {
         GameStartButton.IsActive = true;
         GameStartButton.IsSound = true;
         LoadingAnimetion.End();
         yield break;
      }

      FFOAPI.SessionReturn NativeSessionRet = null;
      yield return HttpLitJsonRequest.GetNativeSessionID(UserData.TakeOverData.TakeOver_UUID.ToString(), TokenRet, (_r) =>
      {
         NativeSessionRet = _r;
      });

      if (NativeSessionRet == null)
      {
         GameStartButton.IsSound = true;
         GameStartButton.IsActive = true;
         LoadingAnimetion.End();
         yield break;
      }

      FFOAPI.CheckTakeoverReturn ret = null;
      yield return HttpLitJsonRequest.GetTakeOverCheck(NativeSessionRet.nativeSessionId, (_r) =>
      {
         ret = _r;
      });

      LoadingAnimetion.End();

      // A null result returns before IsTakeOver is cleared, so the next tap retries the takeover.
      // The start button is re-enabled on this path.
      if (ret == null)
      {
         GameStartButton.IsActive = true;
         GameStartButton.IsSound = true;
         yield break;
      }

      // On failure the button is re-enabled and the failure popup is shown. IsTakeOver is still
      // cleared below, so the next tap starts normally instead of retrying.
      if (ret.success_flg == false)
      {
         GameStartButton.IsActive = true;
         GameStartButton.IsSound = true;
         TakeOverFailure.Show();
         NORVIRIX.Dbg.Log("引き継ぎ失敗");
      }
      else
      {
         // On success the takeover UUID becomes the stored account, cached parties are dropped,
         // and the quest data's area is reset to 1 and saved. The button stays disabled because
         // the callback restarts the start sequence.
         APIAccountManager.SaveUUIDToPrefs(new Guid(UserData.TakeOverData.TakeOver_UUID));
         MainMenu.Partys = null;
         UserData.LoadQuestData();
         UserData.QuestData.AreaId = 1;
         UserData.SaveQuestData();
         NORVIRIX.Dbg.Log("引き継ぎ成功");
      }

      // Cleared and saved on both the success and failure paths, so a finished check is not
      // repeated on the next launch.
      UserData.TakeOverData.IsTakeOver = false;
      UserData.SaveTakeOverData();
      if (ret.success_flg && _Callback != null)
      {
         _Callback.Invoke();
      }
   }

   public void OnTapTakeOver()
   {
      WebViewManager.IsClosedOnceRemoveCookie = true;
      TakeOverWait.Show();
   }

   public void OnTapCacheClear()
   {
      GlobalDialog.DispGenericDialog_YesNo("キャッシュの削除", "キャッシュを削除しますか？" +
       "\n<Color=#ff0000>※セーブデータは削除されません。\n※キャッシュをクリアするとゲームの開始時に\nデータを再ダウンロードします。</Color>", false, delegate
       {
          CacheClearWait();
       });
   }
   void CacheClearWait()
   {
      // The boolean result from Unity's cache cleanup only decides which dialog is shown; nothing
      // is retried.
      bool ret = Caching.CleanCache();
      if (!ret)
      {
         GlobalDialog.DispGenericDialog_OK("エラー", "キャッシュクリアに失敗しました。" +
         "\nゲームを再起動してからもう一度お試しください。", false, null);
         Debug.Log("Cache clear was failed");
      }
      else
      {
         GlobalDialog.DispGenericDialog_OK("キャッシュの削除", "キャッシュのクリアに成功しました。", false, null);
      }
   }

   public void OnTapSelectServer(int _server)
   {
      // 99 opens the sub popup and 3 is ignored; both return before the popups are closed. Any
      // other value is cast to APIServers, except that 0 leaves an already selected StagingMaster
      // in place.
      if (_server == 99)
      {
         ChangeSubSelectServer();
         return;
      }

      if (_server == 3)
      {
         return;
      }
      if (HttpLitJsonRequest.UsingAPIServer == FFO_ServerAddress.APIServers.StagingMaster && _server == 0)
      {
         Debug.Log("is staging master server");
      }
      else
      {
         HttpLitJsonRequest.UsingAPIServer = (FFO_ServerAddress.APIServers)_server;
      }
      // Both popups close, and the URI scheme and account check runs again against the chosen
      // server.
      IpSelectPopup.SetActive(false);
      IpSelectPopupSub.SetActive(false);
      FFO.CheckUriSchemeAndAccount();
   }

   public void ChangeSubSelectServer()
   {
      // The two popups are toggled as a pair, so exactly one of them is visible after this or
      // ReturnSelectServer.
      IpSelectPopup.SetActive(false);
      IpSelectPopupSub.SetActive(true);
   }

   public void ReturnSelectServer()
   {
      IpSelectPopup.SetActive(true);
      IpSelectPopupSub.SetActive(false);
   }

   public void OnTapTutorialEnable(bool _enable)
   {
      // Only records which state the must tutorial will start from. The toggle itself is forced on
      // in InitTitleCR.
      if (_enable)
      {
         TutorialSequence.Debug_StartMustTutorialState = TutorialSequence.MustTutorialStates.NotStarted;

      }
      else
      {
         TutorialSequence.Debug_StartMustTutorialState = TutorialSequence.MustTutorialStates.NameEntry;
      }
   }

   public void OnTapSlamABEnable(bool _enable)
   {
   }
}
