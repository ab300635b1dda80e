using UnityEngine;

/// <summary>
/// ゲームの音：BGM、ボイスと音量（オプションの設定）
/// Plays through AudioController. The volumes are those of UserData.SaveOptionData (a sound that is
/// off plays at 0); the sound effects are played by AudioController directly.
/// </summary>
public class FFOAudio : MonoBehaviour
{
	/// <summary>
	/// ボイスの種類（ユニットごとに一揃い）
	/// </summary>
	public enum VoicePattern
	{
		Title_000,			// タイトルコール
		Menu_000,			// 出撃
		Menu_001,
		Menu_002,			// 報酬
		Menu_003,			// 加入・選択
		Action_000,			// 攻撃・コンボ
		Action_001,
		Action_002,
		Action_003,
		Action_004,
		Action_005,
		Action_006,
		Action_007,
		Action_008,
		Action_009,
		Action_010,
		Action_011,
		Action_012,			// 交代
		Emotion_000,
		Emotion_001,
		Emotion_002,
	}

	private static FFOAudio _instance;

	// 今のBGM
	private static AudioObject BGMObject;
	private static string BGMName = string.Empty;

	private static float BGMVolume = 1.0f;
	private static float SEVolume = 1.0f;
	private static float VoiceVolume = 1.0f;

	public static bool Isinitialized { get; private set; }

	void Awake()
	{
		if( _instance != null )
		{
			Debug.LogError( "シングルトンのスクリプト「FFOAudio」が複数存在するようです。" );
		}
		_instance = this;
		Isinitialized = false;
		BGMObject = null;
		BGMName = string.Empty;
	}

	void Start()
	{
		ApplyVolumes();
		Isinitialized = true;
	}

	void OnDestroy()
	{
		if( _instance == this )
		{
			_instance = null;
			Isinitialized = false;
		}
	}

	/// <summary>
	/// オプションの音量を鳴っている音にも効かせる
	/// </summary>
	public static void ApplyVolumes()
	{
		UserData.OptionData _option = UserData.SaveOptionData;
		SetBGMVolume( _option.IsBGM ? _option.VolumeBGM : 0.0f );
		SetSEVolume( _option.IsSE ? _option.VolumeSE : 0.0f );
		SetVoiceVolume( _option.IsVoice ? _option.VolumeVoice : 0.0f );
	}

	public static void SetBGMVolume( float _volume )
	{
		BGMVolume = _volume;
		if( BGMObject != null )
		{
			BGMObject.volume = _volume;
		}
	}

	public static void SetSEVolume( float _volume )
	{
		SEVolume = _volume;
	}

	public static void SetVoiceVolume( float _volume )
	{
		VoiceVolume = _volume;
	}

	/// <summary>
	/// BGMを鳴らす（_fadeTime 秒でフェードイン）。_isContinue なら同じ曲はそのまま続ける
	/// </summary>
	public static void PlayBGM( string _name, float _fadeTime, bool _isContinue )
	{
		if( _isContinue && BGMObject != null && BGMName == _name )
		{
			return;
		}
		StopBGM( _fadeTime );
		BGMObject = AudioController.Play( _name, BGMVolume );
		BGMName = BGMObject != null ? _name : string.Empty;
		if( BGMObject != null )
		{
			BGMObject.FadeIn( _fadeTime );
		}
	}

	/// <summary>
	/// BGMを止める（_fadeTime 秒でフェードアウト）
	/// </summary>
	public static void StopBGM( float _fadeTime )
	{
		if( BGMObject != null )
		{
			BGMObject.FadeOut( _fadeTime );
		}
		BGMObject = null;
		BGMName = string.Empty;
	}

	/// <summary>
	/// ユニットのボイス（_unitId 0 はユニット無し）を _probability % の確率で鳴らす。
	/// Null when it doesn't play (by chance, or the voice is off).
	/// </summary>
	public static AudioObject PlayVoice( VoicePattern _pattern, int _unitId = 0, int _probability = 100 )
	{
		if( !UserData.SaveOptionData.IsVoice || Random.Range( 0, 100 ) >= _probability )
		{
			return null;
		}
		string _name = _unitId == 0 ? "Voice_" + _pattern : "Voice_" + _unitId + "_" + _pattern;
		return AudioController.Play( _name, VoiceVolume );
	}
}
