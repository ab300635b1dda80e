/*
 * Runs the options popup. It shows saved settings on switch, radio and slider controls, switches
 * between a system tab and a game tab, and writes each change straight back to
 * UserData.SaveOptionData, saving after every change. Show fills the controls through
 * OptionSetData, which reads from UserData and also pushes the volumes to FFOAudio. The public
 * Set* handlers go the other way, from a control into UserData. The three volume sliders turn grey
 * when their sound is off, which needs the Background images cached by Init, so Init has to run
 * before any SetPlay* call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FFOAPI;

public class MenuOptionPopup : PopUpBase
{

	/// <summary>
	/// False shows the system tab and true shows the game tab; Show resets it to false and
	/// ChangeWindow flips it.
	/// </summary>
	bool IsGameOptionFlag = false;

	[SerializeField]
	GameObject SystemSetting;
	[SerializeField]
	GameObject GameSetting;
	[SerializeField]
	GameObject ActiveSystemTab;
	[SerializeField]
	GameObject ActiveGameTab;
	[SerializeField]
	GameObject NonActiveSystemTab;
	[SerializeField]
	GameObject NonActiveGameTab;

	[SerializeField]
	ScrollRect	GameScrollRect;
	
	/// <summary>
	/// オプション項目宣言
	/// </summary>
	public RadioButton	Heighthandedness;			//利き腕設定 高さ
	public RadioButton	Widthhandedness;			//利き腕設定 左右
	public SwitchButton	LogView;					//バトルログ表示
	public SwitchButton	ZakoTargetCamera;			//雑魚戦自動カメラON　OFF
	public SwitchButton	BossTargetCamera;			//ボス戦自動カメラON　OFF
	public SwitchButton	SkillCamera;				//スキルターゲットカメラON　OFF
	public SwitchButton AutoBegin;					//戦闘開始時の自動カメラON　OFF
    public SwitchButton AutoRotate;                 //戦闘中の自動カメラON　OFF
    public SwitchButton AutoTarget;                 //敵選択のプレイヤー行動時の自動カメラON　OFF
    public SwitchButton MiniMap;					//ミニマップ回転固定
	public SwitchButton PlayBGM;					//BGM再生 ON OFF
	public SwitchButton PlaySE;						//SE再生 ON OFF
	public SwitchButton PlayVoice;					//Voice再生 ON OFF
	public RadioButton	CameraReset;				//カメラリセットの位置選択
	public SwitchButton AutoBossTarget;				//ボス敵の自動攻撃
	public Slider		AvoidanceLengthSlider;		//アバタ回避の感度
	public Slider		PowerSavingSlider;			//省電力レベル

	public Slider		BGMVolumeSlider;			//BGM音量
	public Slider		SEVolumeSlider;				//SE音量
	public Slider		VoiceVolumeSlider;			//Voice音量

	/// <summary>
	/// Background images of the three volume sliders, filled by Init and recoloured by SetPlayBGM,
	/// SetPlaySE and SetPlayVoice.
	/// </summary>
	private Image BGMSliderColor;
	private Image SESliderColor;
	private Image VoiceSliderColor;

	/// <summary>
	/// Set only once Init has run in Start; Update returns early until then.
	/// </summary>
	bool isInitialized;
		
	// Use this for initialization
	IEnumerator Start()
	{
		isInitialized = false;
		Init();

		isInitialized = true;

		yield break;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (isInitialized == false)
		{
			return;
		}
	}

	public void Init()
	{
		// Each volume slider needs a direct child named Background that carries an Image;
		// FindChild returns null otherwise and this line throws.
		GameObject BGM = BGMVolumeSlider.gameObject.transform.FindChild("Background").gameObject;
		BGMSliderColor = BGM.GetComponent<Image>();
		GameObject SE = SEVolumeSlider.gameObject.transform.FindChild("Background").gameObject;
		SESliderColor = SE.gameObject.GetComponent<Image>();
		GameObject Voice = VoiceVolumeSlider.gameObject.transform.FindChild("Background").gameObject;
		VoiceSliderColor = Voice.gameObject.GetComponent<Image>();
	}

	public void Show()
	{
		SetCenterPoint();

		// Opens the dialog with a scale animation and hands Close to the base popup as its
		// callback.
		DispGenericDialog_Close(true, ShowStyle.Scale, Close);
		// Every opening starts on the system tab, whatever tab was showing when the popup was last
		// closed.
		IsGameOptionFlag = false;
		TabSet();

		OptionSetData();

		// The scroll view is put at its top and frozen while the dialog opens; DialogShow turns it
		// back on and sets the top again.
		GameScrollRect.verticalNormalizedPosition = 1.0f;
		GameScrollRect.enabled = false;
	}

	protected override void DialogShow()
	{
		GameScrollRect.enabled = true;
		GameScrollRect.verticalNormalizedPosition = 1.0f;
	}

	/// <summary>
	/// Copies every saved option onto its control and applies the three saved volumes to FFOAudio;
	/// SetButtonStatus on RadioButton and SwitchButton fires no events, so filling the controls
	/// does not run the Set* handlers.
	/// </summary>
	public void OptionSetData()
	{
		UserData.OptionData Option = UserData.SaveOptionData;
		Heighthandedness.SetButtonStatus(Option.IsHeight);					//利き腕設定 高さ
		Widthhandedness.SetButtonStatus(Option.IsWidth);					//利き腕設定 左右
		LogView.SetButtonStatus(Option.IsLog);								//バトルログ表示
		ZakoTargetCamera.SetButtonStatus(Option.IsZakoTargetCamera);		//雑魚戦自動カメラON　OFF
		BossTargetCamera.SetButtonStatus(Option.IsBossTargetCamera);		//ボス戦自動カメラON　OFF
		SkillCamera.SetButtonStatus(Option.IsSkillCamera);					//スキルターゲットカメラON　OFF
		AutoBegin.SetButtonStatus(Option.IsAutoBegin);                      //戦闘開始時の自動カメラON　OFF
		AutoRotate.SetButtonStatus(Option.IsAutoRotate);                    //戦闘中の自動カメラON　OFF
        AutoTarget.SetButtonStatus(Option.IsAutoTarget);                    //敵選択のプレイヤー行動時の自動カメラON　OFF
		MiniMap.SetButtonStatus(Option.IsMiniMapRatateLock);				//ミニマップ固定
		PlayBGM.SetButtonStatus(Option.IsBGM);								//BGM再生 ON OFF
		PlaySE.SetButtonStatus(Option.IsSE);								//SE再生 ON OFF
		PlayVoice.SetButtonStatus(Option.IsVoice);							//Voice再生 ON OFF
		CameraReset.SetButtonStatus(Option.IsCameraReset);					//カメラのリセット位置
		AvoidanceLengthSlider.value = Option.AvoidanceSensitivity;			//アバター回避の感度
		PowerSavingSlider.value = Option.ElectricityConsumptionLevel;		//省電力レベル
		AutoBossTarget.SetButtonStatus(Option.IsAutoBossTarget);					//ボス敵の自動攻撃

		BGMVolumeSlider.value = Option.VolumeBGM;
		FFOAudio.SetBGMVolume(Option.VolumeBGM);
		SEVolumeSlider.value = Option.VolumeSE;
		FFOAudio.SetSEVolume(Option.VolumeSE);
		VoiceVolumeSlider.value = Option.VolumeVoice;
		FFOAudio.SetVoiceVolume(Option.VolumeVoice);

		// Only the off case is applied here. SetPlay* greys and blocks the slider, and it also
		// writes the flag back and saves. With BGM off, for example, the BGM slider turns 0.4 grey
		// and stops taking input.
		if (!Option.IsBGM) SetPlayBGM(Option.IsBGM);
		if (!Option.IsSE) SetPlaySE(Option.IsSE);
		if (!Option.IsVoice) SetPlayVoice(Option.IsVoice);
	}

	public void OptionReset()
	{
		UserData.OptionData Option = UserData.SaveOptionData;

		// Both resets change the record in UserData, and the record is saved before the lines
		// below read UserData.SaveOptionData again, so every line after this works from the reset
		// values.
		UserData.ResetApplicationSet();
		UserData.ResetGameSet();
		UserData.OptionDataSave();

		// The reset applies both the on and the off case, so a slider greyed before the reset is
		// made white and usable again if its default is on.
		SetPlayBGM(UserData.SaveOptionData.IsBGM);
		SetBGMVolume(UserData.SaveOptionData.VolumeBGM);
		BGMVolumeSlider.value = UserData.SaveOptionData.VolumeBGM;
		
		SetPlaySE(UserData.SaveOptionData.IsSE);
		SetSEVolume(UserData.SaveOptionData.VolumeSE);
		SEVolumeSlider.value = UserData.SaveOptionData.VolumeSE;

		SetPlayVoice(UserData.SaveOptionData.IsVoice);
		SetVoiceVolume(UserData.SaveOptionData.VolumeVoice);
		VoiceVolumeSlider.value = UserData.SaveOptionData.VolumeVoice;

		// Sends the reset level through the power-saving path. OptionSetData then redraws every
		// control from the reset record.
		SetElectricityConsumptionLevel(UserData.SaveOptionData.ElectricityConsumptionLevel);

		OptionSetData();
	}

	/// <summary>
	/// Shows exactly one tab pair and one settings page. With the flag false, the active system
	/// tab, the inactive game tab and the system page are on and the other three are off; true
	/// reverses all six.
	/// </summary>
	void TabSet()
	{
		ActiveSystemTab.SetActive(!IsGameOptionFlag);
		NonActiveGameTab.SetActive(!IsGameOptionFlag);
		SystemSetting.SetActive(!IsGameOptionFlag);

		NonActiveSystemTab.SetActive(IsGameOptionFlag);
		ActiveGameTab.SetActive(IsGameOptionFlag);
		GameSetting.SetActive(IsGameOptionFlag);


		GameScrollRect.verticalNormalizedPosition = 1.0f;
	}

	void Close()
	{
		OnTapGenericDialogCloseButton();
		DispGenericDialog_Close(true, ShowStyle.Scale, null);
	}

	/// <summary>
	/// Flips between the two tabs; two calls return to the tab the popup started on.
	/// </summary>
	public void ChangeWindow()
	{
		IsGameOptionFlag = !IsGameOptionFlag;
		TabSet();
	}

	public void OnTapReturn()
	{
		Close();
	}

	/// <summary>
	/// This handler and each one down to SetMiniMap store one field of the saved option record and
	/// save at once, so each change is kept without any confirm step.
	/// </summary>
	public void SetHeightHandedness(bool isRight)
	{
		UserData.SaveOptionData.IsHeight = isRight;
		UserData.OptionDataSave();
	}

	public void SetWidthHandedness(bool isRight)
	{
		UserData.SaveOptionData.IsWidth = isRight;
		UserData.OptionDataSave();
	}

	public void SetLogView(bool isOn)
	{
		UserData.SaveOptionData.IsLog = isOn;
		UserData.OptionDataSave();
	}

	public void SetZakoTargetCamera(bool isOn)
	{
		UserData.SaveOptionData.IsZakoTargetCamera = isOn;
		UserData.OptionDataSave();
	}

	public void SetBossTargetCamera(bool isOn)
	{
		UserData.SaveOptionData.IsBossTargetCamera = isOn;
		UserData.OptionDataSave();
	}

	public void SetSkillCamera(bool isOn)
	{
		UserData.SaveOptionData.IsSkillCamera = isOn;
		UserData.OptionDataSave();
	}

	public void SetCameraReset(bool isOn)
	{
		UserData.SaveOptionData.IsCameraReset = isOn;
		UserData.OptionDataSave();
	}

	public void SetAutoBossTarget(bool isOn)
	{
		UserData.SaveOptionData.IsAutoBossTarget = isOn;
		UserData.OptionDataSave();
	}

	public void SetAutoBegin(bool isOn)
	{
		UserData.SaveOptionData.IsAutoBegin = isOn;
		UserData.OptionDataSave();
	}

	public void SetAutoRotation(bool isOn)
	{
		UserData.SaveOptionData.IsAutoRotate = isOn;
		UserData.OptionDataSave();
	}

    public void SetAutoTarget(bool isOn)
    {
        UserData.SaveOptionData.IsAutoTarget = isOn;
        UserData.OptionDataSave();
    }

    public void SetMiniMap(bool isOn)
	{
		UserData.SaveOptionData.IsMiniMapRatateLock = isOn;
		UserData.OptionDataSave();
	}
	
	/// <summary>
	/// When off, greys the BGM slider to 0.4 and blocks its input; when on, makes it white and
	/// usable. Then it stores the flag through UserData and saves. The volume value itself is left
	/// as it is.
	/// </summary>
	public void SetPlayBGM(bool isOn)
	{
		BGMVolumeSlider.interactable = isOn;

		if (isOn)
		{
			BGMSliderColor.color = new Color(1.0f, 1.0f, 1.0f);
		}
		else
		{
			BGMSliderColor.color = new Color(0.4f, 0.4f, 0.4f);
		}
		 
		UserData.SetPlayBGM(isOn);
		UserData.OptionDataSave();
	}

	/// <summary>
	/// Applies the new volume to FFOAudio first, then stores and saves it; SetSEVolume and
	/// SetVoiceVolume follow the same steps.
	/// </summary>
	public void SetBGMVolume(float _volume)
	{
		FFOAudio.SetBGMVolume(_volume);
		UserData.SaveOptionData.VolumeBGM = _volume;
		UserData.OptionDataSave();
	}


	public void SetPlaySE(bool isOn)
	{
		SEVolumeSlider.interactable = isOn;

		if (isOn)
		{
			SESliderColor.color = new Color(1.0f, 1.0f, 1.0f);
		}
		else
		{
			SESliderColor.color = new Color(0.4f, 0.4f, 0.4f);
		}


		UserData.SetPlaySE(isOn);
		UserData.OptionDataSave();
	}

	public void SetSEVolume(float _volume)
	{
		FFOAudio.SetSEVolume(_volume);
		UserData.SaveOptionData.VolumeSE = _volume;
		UserData.OptionDataSave();
	}

	
	/// <summary>
	/// Same steps as SetPlayBGM and SetPlaySE, except that the interactable change comes after the
	/// colour instead of before it.
	/// </summary>
	public void SetPlayVoice(bool isOn)
	{
		if (isOn)
		{
			VoiceSliderColor.color = new Color(1.0f, 1.0f, 1.0f);
		}
		else
		{
			VoiceSliderColor.color = new Color(0.4f, 0.4f, 0.4f);
		}

		VoiceVolumeSlider.interactable = isOn;

		UserData.SetPlayVoice(isOn);
		UserData.OptionDataSave();
	}

	public void SetVoiceVolume(float _volume)
	{
		FFOAudio.SetVoiceVolume(_volume);
		UserData.SaveOptionData.VolumeVoice = _volume;
		UserData.OptionDataSave();
	}

	public void SetAvoidanceSensitivity(float length)
	{
		UserData.SaveOptionData.AvoidanceSensitivity = length;
		UserData.OptionDataSave();
	}

	/// <summary>
	/// When UserData.IsElectricityConsumptionLevel is true, the slider snaps back to the saved
	/// level and nothing is stored. Otherwise the slider is locked and the level goes to
	/// UserData.SetElectricityConsumptionLevel. The slider becomes usable again only when UserData
	/// calls back. The save runs right away and does not wait for that callback.
	/// </summary>
	public void SetElectricityConsumptionLevel(float length)
	{
		if (UserData.IsElectricityConsumptionLevel)
		{
			PowerSavingSlider.value = UserData.SaveOptionData.ElectricityConsumptionLevel;
		}
		else
		{
			PowerSavingSlider.interactable = false;

			UserData.SetElectricityConsumptionLevel(length, () =>
			{
				PowerSavingSlider.interactable = true;
			});
			UserData.OptionDataSave();
		}
	}
}
