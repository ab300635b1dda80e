/*
 * Keeps the player's settings and progress as static objects, each stored as JSON under its own
 * key. Load replaces every object, falling back to a fresh default when a key is missing or its
 * JSON fails to parse. Changes stay in memory until the matching Save method writes that one
 * object back. The option setters apply audio volumes at once. The power-saving level reaches the
 * frame rate only after the end of the current frame.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// 端末に保存するユーザーデータ
/// Each part (options, quest, takeover, tutorial, achievements, sort) is kept as JSON under its own
/// FFOPlayerPrefs key: Load reads them all at start-up, the Save methods write one part. What the
/// server gives at login (user id, capacities, enhances) is held for the run only.
/// </summary>
public partial class UserData
{
	// 保存キー
	private const string PrefsKey_Option		= "UserData_Option";
	/// <summary>
	/// Renaming a key leaves data saved under the old key unread, so the player gets defaults for
	/// that part.
	/// </summary>
	private const string PrefsKey_Quest			= "UserData_Quest";
	private const string PrefsKey_TakeOver		= "UserData_TakeOver";
	private const string PrefsKey_Tutorial		= "UserData_Tutorial";
	private const string PrefsKey_Achievement	= "UserData_Achievement";

	/// <summary>
	/// オプション（初期値がリセットの値）
	/// </summary>
	public class OptionData
	{
		// アプリケーション設定
		public bool IsBGM = true;
		public bool IsSE = true;
		public bool IsVoice = true;
		public float VolumeBGM = 0.5f;
		public float VolumeSE = 0.5f;
		public float VolumeVoice = 1.0f;
		public float ElectricityConsumptionLevel = 0.0f;	// 省電力 (0: off - 1: max)

		// ゲーム設定
		public bool IsHeight = true;			// 利き腕 高さ（右）
		public bool IsWidth = true;				// 利き腕 左右（右）
		public bool IsLog = true;
		public bool IsZakoTargetCamera = true;
		public bool IsBossTargetCamera = true;
		public bool IsSkillCamera = true;
		public bool IsAutoBegin = true;
		public bool IsAutoRotate = true;
		public bool IsAutoTarget = true;
		public bool IsAutoBossTarget = true;
		public bool IsMiniMapRatateLock = false;
		public bool IsCameraReset = false;
		public bool IsScreenLock = false;
		public int DeviceOrientationMode = 0;
		public float AvoidanceSensitivity = 0.5f;
	}

	/// <summary>
	/// 選んでいるクエスト
	/// </summary>
	public class QuestSaveData
	{
		/// <summary>
		/// With no quest save, AreaId starts at 1 while QuestId and ResultQuestId start at 0.
		/// </summary>
		public int AreaId = 1;
		public int QuestId;
		public int ResultQuestId;				// 結果を見せるクエスト
		public bool IsChangeStoryUnit;			// ストーリーでユニットが変わった（ホームで知らせる）
	}

	/// <summary>
	/// 引き継ぎ：引き継ぎページで選んだアカウントを次のスタートで引き継ぐ
	/// </summary>
	public class TakeOverSaveData
	{
		public bool IsTakeOver;
		public string TakeOver_UUID = string.Empty;
	}

	/// <summary>
	/// チュートリアルの進み
	/// </summary>
	public class TutorialSaveData
	{
		/// <summary>
		/// 見た操作説明
		/// </summary>
		public class ScreenData
		{
			public bool Difficulty;
			public bool Area;
			public bool UnitRelease;
			public bool EquipmentList;
			public bool EquipmentSell;
			public bool EquipmentPowerUP;
			public bool AsteriskAbilityTop;
			public bool AsteriskAbilitySelect;
			public bool ASteriskAbilityUnit;
			public bool LimitOverTop;
			public bool LimitOverSelect;
			public bool LimitOverStart;
			public bool MapList;
			public bool MapDetail;
			public bool CoopLobby;
			public bool CoopHost;
			public bool CoopRequest;
			public bool Sugoroku;
			public bool SugorokuFacilityList;
			public bool MapCoopLobby;
		}

		/// <summary>
		/// Created here so that a default tutorial save always has a Screen object.
		/// </summary>
		public ScreenData Screen = new ScreenData();

		// 必須チュートリアルの今の段階
		public TutorialSequence.MustTutorialStates MustState = TutorialSequence.MustTutorialStates.NotStarted;

		// 仮作成したアカウント（名前入力で作成するまで）
		public string UUID = string.Empty;
		public string HashedId = string.Empty;

		public TutorialSequence.MustTutorialStates GetCurrentTutorialSequence()
		{
			return MustState;
		}
	}

	public class AchievementSaveData
	{
		public bool LockStartLogin;			// 起動時にサインインしない
	}

	/// <summary>
	/// Each static starts as a default object, so reads before Load see defaults. Load and the Load
	/// methods assign new objects, so a reference kept from before points at the old object.
	/// </summary>
	public static OptionData SaveOptionData = new OptionData();
	public static QuestSaveData QuestData = new QuestSaveData();
	public static TakeOverSaveData TakeOverData = new TakeOverSaveData();
	public static TutorialSaveData Tutorial = new TutorialSaveData();
	public static AchievementSaveData AchievementData = new AchievementSaveData();

	// ログインで受け取る
	public static int UserID { get; set; }
	public static int UnitCapacityCount { get; set; }
	public static int WeaponCapacityCount { get; set; }
	public static int ArmorCapacityCount { get; set; }
	public static int AccessoryCapacityCount { get; set; }
	public static int FriendCapacityCount { get; set; }
	public static FFOAPI.Enhance[] EnhanceData { get; set; }

	/// <summary>
	/// 省電力の切り替え中
	/// </summary>
	public static bool IsElectricityConsumptionLevel { get; private set; }

	/// <summary>
	/// 必須チュートリアルの途中から再開できる
	/// </summary>
	public static bool IsExistTutorialResumeData
	{
		// Reads the in-memory stage, so after Load it reflects the saved one; any stage other than
		// NotStarted counts.
		get { return Tutorial.MustState != TutorialSequence.MustTutorialStates.NotStarted; }
	}

	/// <summary>
	/// 全部読む（起動時）
	/// </summary>
	public static void Load()
	{
		// Quest, takeover and sort data go through their own load methods, which can also be
		// called alone to reread one part.
		SaveOptionData = Read( PrefsKey_Option, new OptionData() );
		LoadQuestData();
		LoadTakeOverData();
		Tutorial = Read( PrefsKey_Tutorial, new TutorialSaveData() );
		AchievementData = Read( PrefsKey_Achievement, new AchievementSaveData() );
		// LoadSortData is a partial method; if no part of the class defines it, the call is
		// dropped by the language.
		LoadSortData();
	}

	static partial void LoadSortData();

	public static void OptionDataSave()
	{
		// Writes the whole option object, including changes made by the Reset and SetPlay methods,
		// which don't save on their own.
		Write( PrefsKey_Option, SaveOptionData );
	}

	public static void LoadQuestData()
	{
		// Rereading discards any unsaved in-memory quest changes.
		QuestData = Read( PrefsKey_Quest, new QuestSaveData() );
	}

	public static void SaveQuestData()
	{
		Write( PrefsKey_Quest, QuestData );
	}

	public static void LoadTakeOverData()
	{
		TakeOverData = Read( PrefsKey_TakeOver, new TakeOverSaveData() );
	}

	public static void SaveTakeOverData()
	{
		Write( PrefsKey_TakeOver, TakeOverData );
	}

	public static void TutorialSave()
	{
		Write( PrefsKey_Tutorial, Tutorial );
	}

	public static void SaveAchievementData()
	{
		Write( PrefsKey_Achievement, AchievementData );
	}

	/// <summary>
	/// アプリケーション設定（音と省電力）を初期値に
	/// </summary>
	public static void ResetApplicationSet()
	{
		// A fresh OptionData supplies the defaults, so the field initializers are the one place
		// defaults live. Only the sound and power-saving fields are reset here.
		OptionData _default = new OptionData();
		SaveOptionData.IsBGM = _default.IsBGM;
		SaveOptionData.IsSE = _default.IsSE;
		SaveOptionData.IsVoice = _default.IsVoice;
		SaveOptionData.VolumeBGM = _default.VolumeBGM;
		SaveOptionData.VolumeSE = _default.VolumeSE;
		SaveOptionData.VolumeVoice = _default.VolumeVoice;
		// This does not change the frame rate; only SetElectricityConsumptionLevel applies the
		// level.
		SaveOptionData.ElectricityConsumptionLevel = _default.ElectricityConsumptionLevel;
		// Volumes are reapplied so that playing sound follows the reset at once; nothing is saved
		// until OptionDataSave.
		FFOAudio.ApplyVolumes();
	}

	/// <summary>
	/// ゲーム設定（操作とカメラ）を初期値に
	/// </summary>
	public static void ResetGameSet()
	{
		// Uses the same source of defaults as ResetApplicationSet; there is no audio call, and
		// nothing is saved.
		OptionData _default = new OptionData();
		SaveOptionData.IsHeight = _default.IsHeight;
		SaveOptionData.IsWidth = _default.IsWidth;
		SaveOptionData.IsLog = _default.IsLog;
		SaveOptionData.IsZakoTargetCamera = _default.IsZakoTargetCamera;
		SaveOptionData.IsBossTargetCamera = _default.IsBossTargetCamera;
		SaveOptionData.IsSkillCamera = _default.IsSkillCamera;
		SaveOptionData.IsAutoBegin = _default.IsAutoBegin;
		SaveOptionData.IsAutoRotate = _default.IsAutoRotate;
		SaveOptionData.IsAutoTarget = _default.IsAutoTarget;
		SaveOptionData.IsAutoBossTarget = _default.IsAutoBossTarget;
		SaveOptionData.IsMiniMapRatateLock = _default.IsMiniMapRatateLock;
		SaveOptionData.IsCameraReset = _default.IsCameraReset;
		SaveOptionData.IsScreenLock = _default.IsScreenLock;
		SaveOptionData.DeviceOrientationMode = _default.DeviceOrientationMode;
		SaveOptionData.AvoidanceSensitivity = _default.AvoidanceSensitivity;
	}

	// 再生のオンオフ：鳴っている音にもすぐ効かせる
	public static void SetPlayBGM( bool _isOn )
	{
		SaveOptionData.IsBGM = _isOn;
		FFOAudio.ApplyVolumes();
	}

	public static void SetPlaySE( bool _isOn )
	{
		SaveOptionData.IsSE = _isOn;
		FFOAudio.ApplyVolumes();
	}

	public static void SetPlayVoice( bool _isOn )
	{
		SaveOptionData.IsVoice = _isOn;
		FFOAudio.ApplyVolumes();
	}

	/// <summary>
	/// 省電力レベル：フレームレートを下げる（60fps から最大で 30fps）。
	/// The frame rate changes at the end of the frame; _endCallBack runs then.
	/// </summary>
	public static void SetElectricityConsumptionLevel( float _level, Action _endCallBack )
	{
		SaveOptionData.ElectricityConsumptionLevel = _level;
		// Stays true from here until the end-of-frame step runs, so callers can tell that a change
		// is pending.
		IsElectricityConsumptionLevel = true;
		// The coroutine runs on CoroutineManager, since this static class has no component of its
		// own to run it.
		NORVIRIX.CoroutineManager.StartCR( SetElectricityConsumptionLevelCR( _endCallBack ) );
	}

	private static IEnumerator SetElectricityConsumptionLevelCR( Action _endCallBack )
	{
		yield return new WaitForEndOfFrame();
		// Level 0 gives 60, 0.5 gives 45 and 1 gives 30; Mathf.Lerp clamps the level, so the rate
		// stays within 30 to 60. The level is read when this runs, so with two calls in one frame
		// the later level is the one applied.
		Application.targetFrameRate = Mathf.RoundToInt( Mathf.Lerp( 60f, 30f, SaveOptionData.ElectricityConsumptionLevel ) );
		IsElectricityConsumptionLevel = false;
		// A null callback is allowed.
		if( _endCallBack != null )
		{
			_endCallBack();
		}
	}

	// 保存の読み書き：読めなければ初期値
	private static T Read<T>( string _key, T _default )
	{
		// A missing key is the first-run case and returns the default without a warning.
		if( !FFOPlayerPrefs.HasKey( _key ) )
		{
			return _default;
		}
		try
		{
			// Only a JsonException becomes a warning and the default; any other exception passes
			// to the caller.
			return JsonMapper.ToObject<T>( FFOPlayerPrefs.GetString( _key ) );
		}
		catch( JsonException _e )
		{
			Debug.LogWarning( "保存データが読めません:" + _key + " " + _e.Message );
			return _default;
		}
	}

	private static void Write( string _key, object _data )
	{
		// Serializes the whole object and overwrites the key's previous JSON.
		FFOPlayerPrefs.SetString( _key, JsonMapper.ToJson( _data ) );
	}
}
