//**************************************************
//FFOのカメラ操作
//**************************************************

using UnityEngine;
using System.Collections;
using NORVIRIX;
using UnityStandardAssets.ImageEffects;

//==============================
//カメラ操作全般
//==============================
public class FFOCamera : MonoBehaviour
{
	//==============================
	//定義
	//==============================

	//カメラの状態
	public enum CameraModes
	{
		/// <summary>
		/// Default mode, set by Start, InitCamera and the end of every cut coroutine: the camera
		/// orbits the player at CameraElevation and CurrentCameraAzimuth, and GetLerp blends it in
		/// after a mode switch.
		/// </summary>
		TrackCharacter,	//通常追尾
		TrackCharacterBlurZoom, //HP0時にする必殺カメラ
		GazePosition,	//任意の座標を見つめる（boss登場カット用）
		LockOnEnemy,	//ロックオン追尾
		SkillCamera,	//スキル使用時カメラ
		ManualZoomRote,	//手動ロテ用
		BossSpawning,	//ボス出現時カット
		BossFinishBlow, //ボス撃破時カット
	}

	//==============================
	//インスタンス get、set
	//==============================
	private static FFOCamera _instance;
	/// <summary>
	/// Only Start assigns _instance, and OnDestroy of the current instance clears it. Most static
	/// getters below read _instance fields with no null check, so they can only be used while the
	/// component exists.
	/// </summary>
	public static FFOCamera Instance
	{
		get{ return _instance; }
	}
	//activeとかtransformの取得
	private static bool _Active;
	public static bool Active
	{
		get { return _Active; }
		// Turns this component (and so its Update) and the Camera on or off together. Start sets
		// it false, so the camera stays off until InitCamera sets it true.
		set
		{
			_Active = value;
			_instance.enabled = value;
			Cam.enabled = value;
		}
	}
	private static Transform __Trans;
	public static Transform Trans
	{
		get
		{
			// Cached on first read. Unity's overloaded == treats a destroyed Transform as null, so
			// after the object is destroyed the getter fetches it again from _instance.
			if (__Trans == null)
			{
				__Trans = _instance.transform;
			}
			return __Trans;
		}
	}
	private static Camera __Cam;
	public static Camera Cam
	{
		get
		{
			// Unlike the other getters, this returns null instead of dereferencing a missing
			// instance. Otherwise it caches the GetComponent result.
			if (__Cam == null)
			{
				if (_instance == null)
					return null;
				__Cam = _instance.GetComponent<Camera>();
			}
			return __Cam;
		}
	}
	/// <summary>
	/// Returns null when there is no player controller. PlayerPosition covers that case, but
	/// GetTrackPositionCamera and GetLockonEnemyCamera read ActPlayer members directly.
	/// </summary>
	private static ActorPlayer ActPlayer
	{
		get
		{
			if (ActorManager.MyPlayerController == null)
				return null;
			if (ActorManager.MyPlayerController == null)
				return null;
			return ActorManager.MyPlayerController.CurrentActivePlayer;
		}
	}
	/// <summary>
	/// Falls back to the world origin when no player is active, so the camera modes that use it
	/// still get a position.
	/// </summary>
	private static Vector3 PlayerPosition
	{
		get
		{
			if (ActPlayer == null)
				return Vector3.zero;
			return ActPlayer.Trans.position;
		}
	}
	private static Vector3 BossEnemyPosition
	{
		get
		{
			if (ActorManager.CurrentBossEnemy == null)
				return Vector3.zero;
			return ActorManager.CurrentBossEnemy.Trans.position;
		}
	}

	//カメラモードの値を値を取ってくる
	[SerializeField]
	public Vector3 _CameraOffset_Portrait;
	[SerializeField]
	public Vector3 _CameraOffset_Landscape;
	/// <summary>
	/// Each orientation-dependent setting picks the landscape or portrait field from
	/// InGameHUD.IsLandscapeMode on every read. A change of orientation therefore shows up on the
	/// next frame with no reinitialisation.
	/// </summary>
	public static Vector3 CameraOffset
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
				return _instance._CameraOffset_Landscape;
			else
				return _instance._CameraOffset_Portrait;
		}
	}
	[SerializeField]
	public float _CameraFoV_Portrait = 60;
	[SerializeField]
	public float _CameraFoV_Landscape = 60;
	public static float CameraFoV
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
				return _instance._CameraFoV_Landscape;
			else
				return _instance._CameraFoV_Portrait;
		}
	}

	[SerializeField]
	public float _CameraDistance_Portrait_Min = 10;
	[SerializeField]
	public float _CameraDistance_Portrait_Max = 30;
	[SerializeField]
	public float _CameraDistance_Landscape_Min = 10;
	[SerializeField]
	public float _CameraDistance_Landscape_Max = 30;
	/// <summary>
	/// With the default values, GetTrackCameraDistance interpolates between 10 and 30 by
	/// CurrentCameraDistanceLerp, so the initial ratio of 0.5 gives 20.
	/// </summary>
	public static float CameraDistance_Min
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
				return _instance._CameraDistance_Landscape_Min;
			else
				return _instance._CameraDistance_Portrait_Min;
		}
	}
	public static float CameraDistance_Max
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
				return _instance._CameraDistance_Landscape_Max;
			else
				return _instance._CameraDistance_Portrait_Max;
		}
	}

	[SerializeField]
	public float _CameraElevation_Portrait = 40;
	[SerializeField]
	public float _CameraElevation_Landscape = 40;
	public static float CameraElevation
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
				return _instance._CameraElevation_Landscape;
			else
				return _instance._CameraElevation_Portrait;
		}
	}

	[SerializeField]
	public float _ManualRotateSpeed = 1;
	public static float ManualRotateSpeed
	{
		get{ return _instance._ManualRotateSpeed; }
	}

	[SerializeField]
	public float _ManualZoomSpeed = 3;
	public static float ManualZoomSpeed
	{
		get{ return _instance._ManualZoomSpeed; }
	}

	[SerializeField]
	public float _AutomodeRotationSpeed = 10.0f;
	public static float AutomodeRotationSpeed
	{
		get{ return _instance._AutomodeRotationSpeed; }
	}

	[SerializeField]
	public float _AutomodeRotationSpeedPow = 0.5f;
	public static float AutomodeRotationSpeedPow
	{
		get{ return _instance._AutomodeRotationSpeedPow; }
	}

	[SerializeField]
	public float _AutoModeRotationStartWait = 1.0f;
	public static float AutoModeRotationStartWait
	{
		get{ return _instance._AutoModeRotationStartWait; }
	}

	[SerializeField]
	public float _LockonModeDistance = 20;
	[SerializeField]
	public float _LockonModeDistance_Landscape = 20;
	/// <summary>
	/// Returns the tracking orbit distance for the current zoom ratio rather than a separate value.
	/// Pinch zoom during lock-on therefore also rescales the lock-on geometry and its distance
	/// limits.
	/// </summary>
	public static float LockonModeDistance
	{
		get
		{
			return GetTrackCameraDistance(CurrentCameraDistanceLerp);
		}
	}

	[SerializeField]
	public float _LockonModeAngle = 15; 
	[SerializeField]
	public float _LockonModeAngle_Landscape = 15;
	private static float _LockonModeAngle_LerpRad_Landscape = 0.0f;
	private static float _LockonModeAngle_LerpRad_Portrait = 0.0f;
	/// <summary>
	/// The lock-on angle in radians, scaled by (1 - gaze fraction). For example, 15° with a gaze
	/// point of 0.3 gives 15 × 0.01745 × 0.7 ≈ 0.183 rad, about 10.5°. The backing statics only
	/// hold the last result, because every read recomputes it.
	/// </summary>
	public static float LockonModeAngle_LerpRad
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				_LockonModeAngle_LerpRad_Landscape = Instance._LockonModeAngle_Landscape * Mathf.Deg2Rad * (1 - Instance._LockonGazePoint_Landscape);
				return _LockonModeAngle_LerpRad_Landscape;
			}
			_LockonModeAngle_LerpRad_Portrait = Instance._LockonModeAngle * Mathf.Deg2Rad * (1 - Instance._LockonGazePoint);
			return _LockonModeAngle_LerpRad_Portrait;
		}
	}

	private static float _LockonModeAngle_LerpSin_Landscape = 0.0f;
	private static float _LockonModeAngle_LerpSin_Portrait = 0.0f;
	/// <summary>
	/// Sine of LockonModeAngle_LerpRad, about 0.182 for the 0.183 rad example. It is recomputed on
	/// each read.
	/// </summary>
	public static float LockonModeAngle_LerpSin
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				_LockonModeAngle_LerpSin_Landscape = Mathf.Sin(LockonModeAngle_LerpRad);
				return _LockonModeAngle_LerpSin_Landscape;
			}
			_LockonModeAngle_LerpSin_Portrait = Mathf.Sin(LockonModeAngle_LerpRad);
			return _LockonModeAngle_LerpSin_Portrait;
		}
	}

	[SerializeField]
	public float _LockonModeMaxAngularVelocityRad = 2.0f;
	public static float LockonModeMaxAngularVelocityRad
	{
		get{ return _instance._LockonModeMaxAngularVelocityRad; }
	}

	[SerializeField]
	public float _LockonElevationMax = 89.0f;
	[SerializeField]
	public float _LockonElevationMin = 50.0f;
	[SerializeField]
	public float _LockonElevationMax_Landscape = 89.0f;
	[SerializeField]
	public float _LockonElevationMin_Landscape = 50.0f;
	private static float _LockonElevationMaxRad_Landscape = 0.0f;
	private static float _LockonElevationMaxRad_Portrait = 0.0f;
	public static float LockonElevationMaxRad
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				_LockonElevationMaxRad_Landscape = Instance._LockonElevationMax_Landscape * Mathf.Deg2Rad;
				return _LockonElevationMaxRad_Landscape;
			}
			_LockonElevationMaxRad_Portrait = Instance._LockonElevationMax * Mathf.Deg2Rad;
			return _LockonElevationMaxRad_Portrait;
		}
	}

	private static float _LockonElevationMinRad_Landscape = 0.0f;
	private static float _LockonElevationMinRad_Portrait = 0.0f;
	public static float LockonElevationMinRad
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				_LockonElevationMinRad_Landscape = Instance._LockonElevationMin_Landscape * Mathf.Deg2Rad;
				return _LockonElevationMinRad_Landscape;
			}
			_LockonElevationMinRad_Portrait = Instance._LockonElevationMin * Mathf.Deg2Rad;
			return _LockonElevationMinRad_Portrait;
		}
	}

	private static float _LockonEnemyDistanceMax_Landscape = 0.0f;
	private static float _LockonEnemyDistanceMax_Portrait = 0.0f;
	/// <summary>
	/// Solves elevation = a + asin(D·sin a / d) for d at the minimum elevation: d = D·sin a /
	/// sin(elevMin - a). With D = 20, a ≈ 10.5° and elevMin = 50°, this gives 3.64 / sin 39.5° ≈
	/// 5.72. Enemies farther than this get clamped to the flattest view.
	/// </summary>
	public static float LockonEnemyDistanceMax
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				_LockonEnemyDistanceMax_Landscape = LockonModeDistance * LockonModeAngle_LerpSin / Mathf.Sin(Instance._LockonElevationMin_Landscape * Mathf.Deg2Rad - (LockonModeAngle_LerpRad));
				return _LockonEnemyDistanceMax_Landscape;
			}
			_LockonEnemyDistanceMax_Portrait = LockonModeDistance * LockonModeAngle_LerpSin / Mathf.Sin(Instance._LockonElevationMin * Mathf.Deg2Rad - (LockonModeAngle_LerpRad));
			return _LockonEnemyDistanceMax_Portrait;
		}
	}

	private static float _LockonEnemyDistanceMin_Landscape = 0.0f;
	private static float _LockonEnemyDistanceMin_Portrait = 0.0f;
	/// <summary>
	/// Same formula at the maximum elevation. With 89°, 3.64 / sin 78.5° ≈ 3.71, so enemies closer
	/// than this get the steepest view.
	/// </summary>
	public static float LockonEnemyDistanceMin
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				_LockonEnemyDistanceMin_Landscape = LockonModeDistance * LockonModeAngle_LerpSin / Mathf.Sin(Instance._LockonElevationMax_Landscape * Mathf.Deg2Rad - (LockonModeAngle_LerpRad));
				return _LockonEnemyDistanceMin_Landscape;
			}
			_LockonEnemyDistanceMin_Portrait = LockonModeDistance * LockonModeAngle_LerpSin / Mathf.Sin(Instance._LockonElevationMax * Mathf.Deg2Rad - (LockonModeAngle_LerpRad));
			return _LockonEnemyDistanceMin_Portrait;
		}
	}

	private static float _LockonGazePointDistanceMax_Landscape = 0.0f;
	private static float _LockonGazePointDistanceMax_Portrait = 0.0f;
	/// <summary>
	/// The gaze point sits at fraction g from player to enemy, so player-to-gaze is g/(1-g) times
	/// gaze-to-enemy. For example, 5.72 × 0.3 / 0.7 ≈ 2.45. g must stay below 1 because 1 - g is
	/// the divisor.
	/// </summary>
	public static float LockonGazePointDistanceMax
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				_LockonGazePointDistanceMax_Landscape = LockonEnemyDistanceMax * LockonGazePoint / (1 - LockonGazePoint);
				return _LockonGazePointDistanceMax_Landscape;
			}
			_LockonGazePointDistanceMax_Portrait = LockonEnemyDistanceMax * LockonGazePoint / (1 - LockonGazePoint);
			return _LockonGazePointDistanceMax_Portrait;
		}
	}

	private static float _LockonGazePointDistanceMin_Landscape = 0.0f;
	private static float _LockonGazePointDistanceMin_Portrait = 0.0f;
	public static float LockonGazePointDistanceMin
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				_LockonGazePointDistanceMin_Landscape = LockonEnemyDistanceMin * LockonGazePoint / (1 - LockonGazePoint);
				return _LockonGazePointDistanceMin_Landscape;
			}
			_LockonGazePointDistanceMin_Portrait = LockonEnemyDistanceMin * LockonGazePoint / (1 - LockonGazePoint);
			return _LockonGazePointDistanceMin_Portrait;
		}
	}

	[SerializeField]
	public float _LockonGazePoint = 0.3f;
	[SerializeField]
	public float _LockonGazePoint_Landscape = 0.3f;
	/// <summary>
	/// Fraction 0..1 along player→enemy that the lock-on camera aims at. The default 0.3 aims 30%
	/// of the way toward the enemy.
	/// </summary>
	public static float LockonGazePoint
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				return _instance._LockonGazePoint_Landscape;
			}
			return _instance._LockonGazePoint;
		}
	}

	[SerializeField]
	public float _LockonCameraLerpTime = 0.3f;
	public static float LockonCameraLerpTime
	{
		get{ return _instance._LockonCameraLerpTime; }
	}

	[SerializeField]
	public float _SkillCameraDistance = 4.0f;
	[SerializeField]
	public float _SkillCameraDistance_Landscape = 4.0f;
	public static float SkillCameraDistance
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				return _instance._SkillCameraDistance_Landscape;
			}
			return _instance._SkillCameraDistance;
		}
	}

	[SerializeField]
	public float _SkillCameraElevation = 50.0f;
	[SerializeField]
	public float _SkillCameraElevation_Landscape = 50.0f;
	public static float SkillCameraElevation
	{
		get
		{
			if (InGameHUD.IsLandscapeMode)
			{
				return _instance._SkillCameraElevation_Landscape;
			}
			return _instance._SkillCameraElevation;
		}
	}

	[SerializeField]
	public Vector3 _SkillCameraTimeSettings = new Vector3(0.5f, 1.0f, 1.0f);
	public static Vector3 SkillCameraTimeSettings
	{
		get{ return _instance._SkillCameraTimeSettings; }
	}

	//==============================

	//カメラの現状の状態
	public static CameraModes CameraMode
	{
		get;
		private set;
	}

	/// <summary>
	/// Written every frame by UpdateCameraPosition or the cut coroutines. The mode-change methods
	/// snapshot it as the start point of the next blend.
	/// </summary>
	public static Vector3 GazePoint
	{
		get;
		private set;
	}
	public static float GazeAzimuth
	{
		get;
		private set;
	}
	private static float _GazeDistance;
	/// <summary>
	/// Equal values are ignored. Any other assignment shifts the scene fog by the new distance
	/// through UpdateFog, so every place that sets this also moves the fog.
	/// </summary>
	public static float GazeDistance
	{
		get
		{ return _GazeDistance; }
		private set
		{
			if (_GazeDistance == value)
				return;
			_GazeDistance = value;
			UpdateFog(value);
		}
	}

	//シェイク用変数
	private static float ShakeElapsedTime = 0f;
	/// <summary>
	/// Shake state: ShakeCamera restarts it, and GetCameraShakeOffset decays and advances it each
	/// frame.
	/// </summary>
	private static float ShakeTotalTime = 0f;
	private static float ShakeInitialIntensity = 0f;

	//BlurZoomFadeOut用
	private static float BlurZoomFadeOutElapsedTime = 0f;
	private static float BlurZoomFadeOutTotalTime = 0f;
	//BlurZoomFadeOut終了時のカメラの角度
	private static readonly Quaternion BlurZoomFadeOutDstAngle = Quaternion.AngleAxis(-30f, Vector3.forward);

	//カットカメラ用情報
	private static Vector3 CutCameraPos = Vector3.zero;
	/// <summary>
	/// Written only by the boss cut coroutines. It is read back through GetCutCamera while in
	/// BossSpawning or BossFinishBlow.
	/// </summary>
	private static Quaternion CutCameraRot = Quaternion.identity;


	//===========================================================
	//Blur
	//===========================================================
	[SerializeField]
	private MotionBlur _MotionBlurPP;

	public static MotionBlur MotionBlurPP
	{
		get
		{
			return _instance._MotionBlurPP;
		}
	}

	private static bool _MotionBlurEnabled = false;
	/// <summary>
	/// The setter pushes the flag straight to the image effect, so the flag and the component's
	/// enabled state match.
	/// </summary>
	public static bool MotionBlurEnabled
	{
		get
		{
			return _MotionBlurEnabled;
		}
		set
		{
			_MotionBlurEnabled = value;
			UpdateMotionBlurPP();
		}
	}
	private static void UpdateMotionBlurPP()
	{
		MotionBlurPP.enabled = MotionBlurEnabled;
	}

	[SerializeField]
	private WarpDistortionEffect _WarpDistortion;
	public static WarpDistortionEffect WarpDistortion
	{
		get
		{
			return _instance._WarpDistortion;
		}
	}

	/// <summary>
	/// Runs on CoroutineManager rather than this component. The returned Coroutine completes after
	/// the screen fade and the callback.
	/// </summary>
	public static Coroutine NoiseFade(bool _isFadeIn, float _fadeTime, float _maxIntensity, System.Action _callBack = null)
	{
		return CoroutineManager.StartCR(NoiseFadeCR(_isFadeIn, _fadeTime, _maxIntensity, _callBack));
	}

	/// <summary>
	/// Fade-in starts at full noise and decays to 0 while the screen fades in. Fade-out ramps noise
	/// from 0 up to the maximum while the screen fades out. The FloatFade is started but not waited
	/// on; the wait is on GlobalFade with the same duration, so both ramps run side by side before
	/// the effect is disabled.
	/// </summary>
	private static IEnumerator NoiseFadeCR(bool _isFadeIn, float _fadeTime, float _maxIntensity, System.Action _callBack)
	{
		if (_isFadeIn)
		{
			WarpDistortion.RandIntensity = _maxIntensity;
		}
		else
		{
			WarpDistortion.RandIntensity = 0f;
		}
		WarpDistortion.EffectMode = WarpDistortionEffect.EffectModes.Noise;
		WarpDistortion.enabled = true;

		CoroutineManager.StartCR(Fade.FloatFade(
			(float _f) =>
			{
				if (_isFadeIn)
				{
					WarpDistortion.RandIntensity = Fade.Lerp(_maxIntensity, 0f, _f, Easing.Linear);
				}
				else
				{
					WarpDistortion.RandIntensity = Fade.Lerp(0f, _maxIntensity, _f, Easing.Linear);
				}
			},
			_fadeTime, true));

		if (_isFadeIn)
		{
			yield return GlobalFade.FadeIn(_fadeTime, null);
		}
		else
		{
			yield return GlobalFade.FadeOut(_fadeTime, null);
		}

		WarpDistortion.enabled = false;

		if (_callBack != null)
			_callBack();
	}

	/// <summary>
	/// An intensity of exactly 0 disables the effect instead of leaving it enabled at zero
	/// strength. Any other value also forces Noise mode.
	/// </summary>
	public static void SetNoiseFade(float _intensity)
	{
		if (_intensity == 0f)
		{
			WarpDistortion.enabled = false;
			return;
		}
		WarpDistortion.enabled = true;
		WarpDistortion.EffectMode = WarpDistortionEffect.EffectModes.Noise;
		WarpDistortion.RandIntensity = _intensity;
	}

	public static Coroutine ErosionFade(bool _isFadeIn, float _fadeTime, System.Action _callBack = null)
	{
		return CoroutineManager.StartCR(ErosionFadeCR(_isFadeIn, _fadeTime, _callBack));
	}

	/// <summary>
	/// The random offset, 0 to 0.5 on each axis, varies the erosion pattern between calls. Fade-in
	/// clears the screen fade at once and lets erosion retreat from 1 to 0 over _fadeTime. Fade-out
	/// grows erosion from 0 to 1, then fades the screen out over a further fixed 0.5 s.
	/// </summary>
	private static IEnumerator ErosionFadeCR(bool _isFadeIn, float _fadeTime, System.Action _callBack)
	{
		WarpDistortion.EffectMode = WarpDistortionEffect.EffectModes.Erosion;
		WarpDistortion.ErosionOffset = new Vector2(Random.value, Random.value) * 0.5f;
		WarpDistortion.RandIntensity = _isFadeIn ? 1f : 0f;
		WarpDistortion.enabled = true;

		if (WarpDistortion.enabled)
		{
			WarpDistortion.UpdateOrientation();

			if (_isFadeIn)
			{
				yield return GlobalFade.FadeIn(0f);
			}

			yield return CoroutineManager.StartCR(
			Fade.FloatFade(
				(float _f) =>
				{
					if (_isFadeIn)
					{
						WarpDistortion.RandIntensity = Fade.Lerp(1f, 0f, _f, Easing.Linear);
					}
					else
					{
						WarpDistortion.RandIntensity = Fade.Lerp(0f, 1f, _f, Easing.Linear);
					}
				}
			, _fadeTime, true));

			if (!_isFadeIn)
			{
				yield return GlobalFade.FadeOut(0.5f);
			}
		}
		else if (_isFadeIn)
		{
			yield return GlobalFade.FadeIn(_fadeTime);
		}
		else
		{
			yield return GlobalFade.FadeOut(_fadeTime);
		}

		WarpDistortion.enabled = false;

		if (_callBack != null)
			_callBack();
	}

	//===========================================================
	//GrabTexture
	//===========================================================
	[SerializeField]
	private SaveGrabTexPP _TexGrabber;
	public static SaveGrabTexPP TexGrabber
	{
		get
		{
			return _instance._TexGrabber;
		}
	}

	//Texture
	private static void SetGrabTexInMap()
	{
		// Grabbing is on only when the current scene uses the crystal shader. With no scene
		// settings it is off.
		if (SceneSettings.CurrentInstance != null && SceneSettings.CurrentInstance.UsingCrystalShader)
		{
			TexGrabber.enabled = true;
		}
		else
		{
			TexGrabber.enabled = false;
		}
	}

	//パラメータ----------------------------
	//BossFinishBlowCamera
	[SerializeField]
	public float _BossFinishBlowCameraDistance_Small = 8f;
	public static float BossFinishBlowCameraDistance_Small
	{
		get
		{
			return _instance._BossFinishBlowCameraDistance_Small;
		}
	}

	[SerializeField]
	public float _BossFinishBlowCameraDistance_Middle = 12f;
	public static float BossFinishBlowCameraDistance_Middle
	{
		get
		{
			return _instance._BossFinishBlowCameraDistance_Middle;
		}
	}

	[SerializeField]
	public float _BossFinishBlowCameraDistance_Large = 16f;
	public static float BossFinishBlowCameraDistance_Large
	{
		get
		{
			return _instance._BossFinishBlowCameraDistance_Large;
		}
	}

	/// <summary>
	/// -1 marks "not computed yet". The distance is squared once on first read and kept in a
	/// static, so later changes to _AnimationSleepDistance are not picked up. A computed 0 stays
	/// cached, since only negatives trigger recomputation.
	/// </summary>
	private static float _SqrAnimationSleepDist = -1;
	public static float SqrAnimationSleepDist
	{
		get
		{
			if (_SqrAnimationSleepDist < 0)
			{
				_SqrAnimationSleepDist = Instance._AnimationSleepDistance * Instance._AnimationSleepDistance;
			}
			return _SqrAnimationSleepDist;
		}
	}

	/// <summary>
	/// Update does nothing until Start has set the singleton and initial mode.
	/// </summary>
	private bool isInitialized = false;

	//スキルカメラ用
	private static IEnumerator SkillCameraEnumrator = null;

	//==============================
	//アップデート
	//==============================

	IEnumerator Start()
	{
		// Start sets up everything in its first step and ends with yield break, so initialisation
		// finishes on the frame Start runs. The camera is left inactive until InitCamera.
		isInitialized = false;
		//初期化処理--------------------

		_instance = this;

		Active = false;

		CameraMode = CameraModes.TrackCharacter;

		GazePoint = Vector3.zero;

		isInitialized = true;
		yield break;
	}

	/// <summary>
	/// While Active is false the component is disabled, so Unity stops calling Update and the
	/// camera keeps its last transform.
	/// </summary>
	void Update()
	{
		if (!isInitialized)
			return;

		UpdateCameraPosition();
	}

	[SerializeField]
	private float _AnimationSleepDistance;

	void OnDestroy()
	{
		// The current instance destroys its game object, then clears the static reference so the
		// static getters fail rather than pointing at a destroyed object; an older one leaves both.
		if (_instance == this)
		{
			Destroy(_instance.gameObject);
			_instance = null;
		}

	}


	//==============================
	//機能メソッド
	//==============================

	public static void InitCamera()
	{
		// Needs Start to have run, because Active dereferences _instance. It switches to tracking
		// without starting a blend.
		Active = true;
		SetGrabTexInMap();
		CameraMode = CameraModes.TrackCharacter;
	}

	/// <summary>
	/// Each mode writes a pose into cameraPos/cameraQua. The tracking-like modes then blend from
	/// the pose captured at the last mode switch and publish GazeAzimuth, GazePoint and
	/// GazeDistance. The cut and manual modes publish nothing.
	/// </summary>
	private static void UpdateCameraPosition()
	{
		Vector3 cameraPos = Vector3.zero;
		Quaternion cameraQua = Quaternion.identity;
		float gazeDist = GazeDistance;
		float gazeAz = GazeAzimuth;
		Vector3 gazePoint = PlayerPosition;

		//ここで現在のカメラの位置、向きを計算するらしい
		switch (CameraMode)
		{
			// gazePoint starts as PlayerPosition and gazeDist comes from the orbit, so GetLerp
			// blends the pose and the published gaze values together.
			case CameraModes.TrackCharacter:
				GetTrackPositionCamera(PlayerPosition, ref cameraPos, ref cameraQua, ref gazeDist);

				//multi用
				gazeAz = CurrentCameraAzimuth;

				GetLerp(ref cameraPos, ref cameraQua, ref gazeAz, ref gazePoint, ref gazeDist);

				GazeAzimuth = gazeAz;
				GazePoint = gazePoint;
				GazeDistance = gazeDist;
				break;

			//必殺演出用
			case CameraModes.TrackCharacterBlurZoom:
				GazeAzimuth = CurrentCameraAzimuth;
				GazePoint = PlayerPosition;
				GetTrackPositionCamera(PlayerPosition, ref cameraPos, ref cameraQua, ref gazeDist);
				GetBlurZoomCameraPos(CurrentCameraDistanceToPlayer, ref cameraPos, ref cameraQua);
				break;

			// Orbits the fixed GazingPointInGazePositionMode, while the blended gazePoint is still
			// the player position. Unscaled time matches the Time.unscaledTime that
			// ChangeCameraModeToGazePoint records, so the blend runs even when timeScale is
			// reduced.
			case CameraModes.GazePosition:
				GetTrackPositionCamera(GazingPointInGazePositionMode, ref cameraPos, ref cameraQua, ref gazeDist);

				//multi用
				gazeAz = CurrentCameraAzimuth;
				GetLerp(ref cameraPos, ref cameraQua, ref gazeAz, ref gazePoint, ref gazeDist, true);

				GazeAzimuth = gazeAz;
				GazePoint = gazePoint;
				GazeDistance = gazeDist;
				break;
			case CameraModes.LockOnEnemy:
				GetLockonEnemyCamera(ref cameraPos, ref cameraQua, ref gazePoint, ref gazeDist);

				// Unlike the other modes, the stored CurrentCameraAzimuth is passed by ref. During
				// a blend it is overwritten with the interpolated value, which
				// GetLockonEnemyCamera then uses as the starting angle on the next frame.
				GetLerp(ref cameraPos, ref cameraQua, ref CurrentCameraAzimuth, ref gazePoint, ref gazeDist);
				GazeAzimuth = CurrentCameraAzimuth;
				GazePoint = gazePoint;
				GazeDistance = gazeDist;
				break;
			case CameraModes.SkillCamera:
				// The pose is blended, but the published azimuth and gaze point are the unblended
				// current values.
				GetSkillCamera(ref cameraPos, ref cameraQua, ref gazeDist);
				GetLerp(ref cameraPos, ref cameraQua, ref gazeAz, ref gazePoint, ref gazeDist);
				GazeAzimuth = CurrentCameraAzimuth;
				GazePoint = PlayerPosition;
				GazeDistance = gazeDist;
				break;
			case CameraModes.BossSpawning:
			case CameraModes.BossFinishBlow:
				GetCutCamera(ref cameraPos, ref cameraQua);
				break;
			case CameraModes.ManualZoomRote:
				MoveCameraManual(ref cameraPos, ref cameraQua, RoteAngle);
				break;
		}

		// Added after all mode logic, so cut cameras shake too.
		cameraPos += GetCameraShakeOffset();

		//カメラが異常な位置に来た時用のif文かな
		if (float.IsNaN(cameraPos.x))
			return;

		// Only the x component is tested. A NaN there skips both writes, leaving last frame's pose
		// in place.
		Trans.position = cameraPos;
		Trans.rotation = cameraQua;


	}

	//かめらの位置lerp用変数
	private static Vector3 CameraPositionBeforeLerp;
	/// <summary>
	/// Snapshot of the pose and gaze at the last mode switch. GetLerp reads it as the blend start.
	/// </summary>
	private static Quaternion CameraRotationBeforeLerp;
	private static float CameraAzimuthBeforeLerp;
	private static Vector3 GazePositionBeforeLerp;
	private static float GazeDistanceBeforeLerp;
	private static float LerpStartTime;
	private static float LerpTotalTime;
	private static Vector3 GazingPointInGazePositionMode;

	/// <summary>
	/// The ratio is elapsed/total, eased with QuadOut. For example, LerpTotalTime 0.3 with 0.15 s
	/// elapsed gives a raw ratio of 0.5. Once elapsed exceeds the total, the targets pass through
	/// unchanged, so no state has to be cleared when a blend ends.
	/// </summary>
	private static void GetLerp(ref Vector3 _pos, ref Quaternion _rot, ref float _azimuth, ref Vector3 _gazePoint, ref float _gazeDist, bool _useUnscaledTime = false)
	{
		float elapsdTime = (_useUnscaledTime ? Time.unscaledTime : Time.time) - LerpStartTime;

		if (elapsdTime > LerpTotalTime)
			return;
		float lerp = (float)elapsdTime / (float)LerpTotalTime;
		_pos = Fade.Lerp(CameraPositionBeforeLerp, _pos, lerp, Easing.QuadOut);
		_rot = Fade.Lerp(CameraRotationBeforeLerp, _rot, lerp, Easing.QuadOut);
		_azimuth = Fade.LerpDegree(CameraAzimuthBeforeLerp, _azimuth, lerp, Easing.QuadOut);
		_gazePoint = Fade.Lerp(GazePositionBeforeLerp, _gazePoint, lerp, Easing.QuadOut);
		_gazeDist = Fade.Lerp(GazeDistanceBeforeLerp, _gazeDist, lerp, Easing.QuadOut);
	}

	/// <summary>
	/// Accepted only from tracking, lock-on or gaze mode. Skill, cut, blur-zoom and manual modes
	/// ignore the request. Calling it again in lock-on restarts the blend from the current pose.
	/// </summary>
	public static void ChangeCameraModeToLockOn()
	{
		if (CameraMode != CameraModes.TrackCharacter && CameraMode != CameraModes.LockOnEnemy && CameraMode != CameraModes.GazePosition)
			return;
		CameraPositionBeforeLerp = Trans.position;
		CameraRotationBeforeLerp = Trans.rotation;
		//multi
		CameraAzimuthBeforeLerp = CurrentCameraAzimuth;
		GazePositionBeforeLerp = GazePoint;
		GazeDistanceBeforeLerp = GazeDistance;
		LerpStartTime = Time.time;
		LerpTotalTime = LockonCameraLerpTime;
		CameraMode = CameraModes.LockOnEnemy;
		GazeDistance = GetTrackCameraDistance(CurrentCameraDistanceLerp);
	}

	/// <summary>
	/// Does nothing when already tracking. From any other mode, cuts included, it snapshots the
	/// current pose and blends back over LockonCameraLerpTime.
	/// </summary>
	public static void ChangeCameraModeToNormalTracking()
	{
		if (CameraMode == CameraModes.TrackCharacter)
			return;
		CameraPositionBeforeLerp = Trans.position;
		CameraRotationBeforeLerp = Trans.rotation;
		//multi
		CameraAzimuthBeforeLerp = CurrentCameraAzimuth;
		GazePositionBeforeLerp = GazePoint;
		GazeDistanceBeforeLerp = GazeDistance;

		LerpStartTime = Time.time;
		LerpTotalTime = LockonCameraLerpTime;

		CameraMode = CameraModes.TrackCharacter;

		GazeDistance = GetTrackCameraDistance(CurrentCameraDistanceLerp);
	}

	/// <summary>
	/// Records unscaled time, matching the unscaled GetLerp call in the GazePosition case.
	/// </summary>
	public static void ChangeCameraModeToGazePoint(Vector3 _gazePoint, float _lerpTime)
	{
		GazingPointInGazePositionMode = _gazePoint;

		CameraPositionBeforeLerp = Trans.position;
		CameraRotationBeforeLerp = Trans.rotation;
		//multi
		CameraAzimuthBeforeLerp = CurrentCameraAzimuth;
		GazePositionBeforeLerp = GazePoint;
		GazeDistanceBeforeLerp = GazeDistance;

		LerpStartTime = Time.unscaledTime;
		LerpTotalTime = _lerpTime;

		CameraMode = CameraModes.GazePosition;

		GazeDistance = GetTrackCameraDistance(CurrentCameraDistanceLerp);
	}

	//現在のカメラの回転角度
	private static float CurrentCameraAzimuth;
	private static float CurrentCameraDistanceLerp;
	private static float AutoModeEnteredElapsedTime;
	public static float CurrentCameraDistanceToPlayer
	{
		get;
		private set;
	}
	public static void InitializeCameraTrack(Quaternion _playerStartRot)
	{
		// +180 puts the camera behind the player's facing; a yaw of 90 gives azimuth 270. C#'s %
		// keeps the sign, so negative azimuths stay negative, which the sine/cosine maths accepts.
		// The fog values and mid distance saved here are the zero point for UpdateFog. With
		// defaults 10/30 that is 20, and the initial ratio 0.5 also gives 20, so fog starts
		// unshifted.
		CurrentCameraAzimuth = _playerStartRot.eulerAngles.y + 180;
		CurrentCameraAzimuth = CurrentCameraAzimuth % 360;
		CurrentCameraDistanceLerp = 0.5f;

		AutoModeEnteredElapsedTime = 0.0f;

		InitialFogStartThisScene = RenderSettings.fogStartDistance;
		InitialFogEndThisScene = RenderSettings.fogEndDistance;

		InitialDistance = (CameraDistance_Max + CameraDistance_Min) / 2;
	}
	/// <summary>
	/// Restores the fog captured by InitializeCameraTrack, so it needs that call first. The azimuth
	/// becomes a fixed 180 rather than one based on the player.
	/// </summary>
	public static void ResetCameraTrack()
	{
		CurrentCameraAzimuth = 180;
		CurrentCameraAzimuth = CurrentCameraAzimuth % 360;
		CurrentCameraDistanceLerp = 0.5f;
		AutoModeEnteredElapsedTime = 0.0f;
		RenderSettings.fogStartDistance = InitialFogStartThisScene;
		RenderSettings.fogEndDistance = InitialFogEndThisScene;
	}

	/// <summary>
	/// Stores the maximum distance value itself as the zoom ratio. Mathf.Lerp in
	/// GetTrackCameraDistance clamps the ratio to 1, so the result is the maximum orbit, and the
	/// next RotateAndZoomCamera Clamp01 brings the ratio back to 1.
	/// </summary>
	public static void SetMaxCameraDistance()
	{
		CurrentCameraDistanceLerp = CameraDistance_Max;
	}

	/// <summary>
	/// Leaves lock-on first, since lock-on recomputes the azimuth every frame and would overwrite
	/// this value.
	/// </summary>
	public static void SetAzimuth(float _azimuth)
	{
		if (CameraMode == CameraModes.LockOnEnemy)
		{
			ChangeCameraModeToNormalTracking();
		}

		CurrentCameraAzimuth = _azimuth;
		CurrentCameraAzimuth = CurrentCameraAzimuth % 360;
	}

	public static float GetAzimuth()
	{
		return CurrentCameraAzimuth;
	}

	public static void ResetAutoRotateCamera()
	{
		AutoModeEnteredElapsedTime = 0.0f;
	}

	/// <summary>
	/// Dragging one full screen width turns 360 × ManualRotateSpeed degrees; for example, 270 px on
	/// a 1080 px width at speed 1 turns 90°. Upward drag lowers the ratio: 100 px on a 1920 px
	/// height at speed 3 subtracts about 0.156. Either drag restarts the auto-rotate wait.
	/// </summary>
	public static void RotateAndZoomCamera(Vector2 _deltaPosition)
	{
		switch (CameraMode)
		{
			case CameraModes.TrackCharacter:
			case CameraModes.LockOnEnemy:
				break;
			default:
				return;
		}

		CurrentCameraAzimuth += _deltaPosition.x / Screen.width * 360 * ManualRotateSpeed;
		CurrentCameraAzimuth = CurrentCameraAzimuth % 360;
		CurrentCameraDistanceLerp += -_deltaPosition.y / Screen.height * ManualZoomSpeed;
		CurrentCameraDistanceLerp = Mathf.Clamp01(CurrentCameraDistanceLerp);
		GazeDistance = GetTrackCameraDistance(CurrentCameraDistanceLerp);
		AutoModeEnteredElapsedTime = 0.0f;
	}

	private static float GetTrackCameraDistance(float _lerp)
	{
		return Mathf.Lerp(CameraDistance_Min, CameraDistance_Max, _lerp);
	}

	/// <summary>
	/// Besides the pose, this updates CurrentCameraDistanceToPlayer, the FOV and the auto-rotated
	/// azimuth. Every call, including those from the boss cut, advances auto-rotation. Turning
	/// starts only after AutoModeRotationStartWait seconds of auto mode.
	/// </summary>
	private static void GetTrackPositionCamera(Vector3 _targetPosition, ref Vector3 _pos, ref Quaternion _rot, ref float _dist)
	{
		CurrentCameraDistanceToPlayer = GetTrackCameraDistance(CurrentCameraDistanceLerp);

		//プレイヤのキャラの視点がアクティブならば回転
		if (ActPlayer.IsAutoRotatingCamera)
		{
			if (AutoModeEnteredElapsedTime < AutoModeRotationStartWait)
			{
				AutoModeEnteredElapsedTime += Time.deltaTime;
			}
			else
			{
				//向きたい絶対方向
				float _dstAngle = ActPlayer.Trans.rotation.eulerAngles.y + 180;

				//向きたい方向との差//-180~+180
				float _angleDif = _dstAngle - CurrentCameraAzimuth;
				// Wraps the difference into -180..180 so the camera turns the short way round.
				while (_angleDif > 180)
					_angleDif -= 360;
				while (_angleDif < -180)
					_angleDif += 360;

				//回転方向計算
				float _sign = Mathf.Sign(_angleDif) * Mathf.Pow(Mathf.Abs(_angleDif), AutomodeRotationSpeedPow) * AutomodeRotationSpeed;

				//回転
				CurrentCameraAzimuth += _sign * Time.deltaTime;
				//0~360　/

				CurrentCameraAzimuth = CurrentCameraAzimuth % 360;
			}
		}
		else
		{
			AutoModeEnteredElapsedTime = 0;
		}
		//fov
		Cam.fieldOfView = CameraFoV;
		//位置と注視点と向きを同時に取得
		Vector3 dir;
		// Unit vector from target to camera: elevation measured up from horizontal, azimuth 0
		// along +z and 90 along +x. For example, elevation 40 and azimuth 180 give about (0,
		// 0.643, -0.766). The camera looks along -dir.
		dir.x = Mathf.Cos(CameraElevation * Mathf.Deg2Rad) * Mathf.Sin(CurrentCameraAzimuth * Mathf.Deg2Rad);
		dir.z = Mathf.Cos(CameraElevation * Mathf.Deg2Rad) * Mathf.Cos(CurrentCameraAzimuth * Mathf.Deg2Rad);
		dir.y = Mathf.Sin(CameraElevation * Mathf.Deg2Rad);
		_rot = Quaternion.LookRotation(-dir);
		// The offset moves the position but not the rotation, so the view stays parallel and the
		// target sits off-centre.
		_pos = _targetPosition + CurrentCameraDistanceToPlayer * dir + CameraOffset;
		_dist = CurrentCameraDistanceToPlayer;
	}

	private static void GetLockonEnemyCamera(ref Vector3 _pos, ref Quaternion _rot, ref Vector3 _gazePoint, ref float _gazeDist)
	{
		//対象がいなかったら通常追尾カメラに切り替える
		if (FFOVirtualPad.NowTargetingEnemy == null)
		{
			ChangeCameraModeToNormalTracking();
			return;
		}

		Vector3 _Enemy = Vector3.zero;

		// For a part target, the parent enemy's position is used, so the camera frames the whole
		// enemy.
		if (FFOVirtualPad.NowTargetingEnemy is ActorEnemyParts)
		{
			//ロックオン対象エネミー
			_Enemy = (FFOVirtualPad.NowTargetingEnemy as ActorEnemyParts).ParentEnemy.Trans.position;
		}
		else
		{
			//ロックオン対象エネミー
			_Enemy = FFOVirtualPad.NowTargetingEnemy.Trans.position;
		}
		//自プレイヤー
		Vector3 _player = ActPlayer.Trans.position;
		//ゲイズポイント
		_gazePoint = Vector3.Lerp(_player, _Enemy, LockonGazePoint);
		//注視点からエネミーへの単位ベクトル
		Vector3 _dirPlayerToEnemy = _Enemy - _gazePoint;
		//注視点からエネミーへの距離
		float _distPlayerToEnemy = _dirPlayerToEnemy.magnitude;
		// Normalises only when the distance is not near zero, leaving a near-zero direction
		// otherwise.
		if (_distPlayerToEnemy >= Mathf.Epsilon)
			_dirPlayerToEnemy /= _distPlayerToEnemy;
		float _elevation;

		// Outside the allowed range, the enemy distance and gaze point are clamped and the
		// elevation is pinned to its limit. A far enemy gets the flattest view and a near enemy
		// the steepest.
		if (_distPlayerToEnemy > LockonEnemyDistanceMax)
		{
			_gazePoint = _player + _dirPlayerToEnemy * LockonGazePointDistanceMax;
			_distPlayerToEnemy = LockonEnemyDistanceMax;
			_elevation = LockonElevationMinRad;
		}
		else if (_distPlayerToEnemy < LockonEnemyDistanceMin)
		{
			_gazePoint = _player + _dirPlayerToEnemy * LockonGazePointDistanceMin;
			_distPlayerToEnemy = LockonEnemyDistanceMin;
			_elevation = LockonElevationMaxRad;
		}
		else
		{
			// By the law of sines in the camera–gaze–enemy triangle, this keeps the angle at the
			// camera between the gaze point and the enemy equal to a. The enemy therefore stays a
			// fixed angle from screen centre. For example, D = 20, a ≈ 10.5° and d = 5 give 10.5°
			// + asin(0.728) ≈ 57.2°.
			_elevation = LockonModeAngle_LerpRad + Mathf.Asin(LockonModeDistance / _distPlayerToEnemy * LockonModeAngle_LerpSin);
		}

		//fov
		Cam.fieldOfView = CameraFoV;

		// Azimuth on the far side of the gaze point from the enemy, so the camera looks from
		// behind the player toward it.
		float _angle = Mathf.Atan2(_dirPlayerToEnemy.x, _dirPlayerToEnemy.z) + Mathf.PI;


		float _cosElevation = Mathf.Cos(_elevation);
		float _curAngle = CurrentCameraAzimuth * Mathf.Deg2Rad;
		float _difAngle = _angle - _curAngle;
		for (; _difAngle > Mathf.PI; _difAngle -= Mathf.PI * 2) ;
		for (; _difAngle < -Mathf.PI; _difAngle += Mathf.PI * 2) ;
		// Caps the turn per frame. At 2 rad/s and 60 fps, that is about 0.033 rad each frame.
		float _maxRadius = LockonModeMaxAngularVelocityRad * Time.deltaTime;
		if (Mathf.Abs(_difAngle) > _maxRadius)
			_angle = _curAngle + Mathf.Sign(_difAngle) * _maxRadius;
		Vector3 _dir;
		_dir.x = _cosElevation * Mathf.Sin(_angle);
		_dir.z = _cosElevation * Mathf.Cos(_angle);
		_dir.y = Mathf.Sin(_elevation);

		CurrentCameraAzimuth = _angle * Mathf.Rad2Deg;

		_gazeDist = LockonModeDistance;

		_rot = Quaternion.LookRotation(-_dir);
		_pos = _gazePoint + _gazeDist * _dir;
	}

	/// <summary>
	/// Runs only when the skill-camera option is on. A running skill camera is stopped and its
	/// saved mode restored first, so the new run records the pre-skill mode rather than
	/// SkillCamera.
	/// </summary>
	public static void DoSkillCamera()
	{
		if (UserData.SaveOptionData.IsSkillCamera)
		{
			if (SkillCameraEnumrator != null)
			{
				Instance.StopCoroutine(SkillCameraEnumrator);
				SkillCameraEnumrator = null;
				ResetSkillCamera();
			}

			SkillCameraEnumrator = SkillCameraCR();
			Instance.StartCoroutine(SkillCameraEnumrator);
		}
	}

	/// <summary>
	/// Blends back over z seconds into the mode saved when the skill camera started.
	/// </summary>
	private static void ResetSkillCamera()
	{
		CameraPositionBeforeLerp = Trans.position;
		CameraRotationBeforeLerp = Trans.rotation;
		//multi
		CameraAzimuthBeforeLerp = CurrentCameraAzimuth;
		GazePositionBeforeLerp = PlayerPosition;
		GazeDistanceBeforeLerp = GazeDistance;

		LerpStartTime = Time.time;
		LerpTotalTime = SkillCameraTimeSettings.z;

		CameraMode = SkillCameraPreviousMode;
	}

	private static CameraModes SkillCameraPreviousMode = CameraModes.TrackCharacter;
	/// <summary>
	/// WaitForSeconds uses scaled time, so slow motion stretches the hold. The coroutine runs on
	/// the Instance component, which lets DoSkillCamera stop it with Instance.StopCoroutine.
	/// </summary>
	private static IEnumerator SkillCameraCR()
	{
		SkillCameraPreviousMode = CameraMode;

		CameraPositionBeforeLerp = Trans.position;
		CameraRotationBeforeLerp = Trans.rotation;
		//multi
		CameraAzimuthBeforeLerp = CurrentCameraAzimuth;
		GazePositionBeforeLerp = PlayerPosition;
		GazeDistanceBeforeLerp = GazeDistance;

		LerpStartTime = Time.time;
		LerpTotalTime = SkillCameraTimeSettings.x;

		CameraMode = CameraModes.SkillCamera;

		yield return new WaitForSeconds(SkillCameraTimeSettings.x + SkillCameraTimeSettings.y);

		ResetSkillCamera();

		SkillCameraEnumrator = null;
	}

	/// <summary>
	/// A closer orbit at its own elevation, with no CameraOffset and no FOV change.
	/// </summary>
	private static void GetSkillCamera(ref Vector3 _pos, ref Quaternion _rot, ref float _distance)
	{
		//距離と角度計算
		Vector3 dir;
		dir.x = Mathf.Cos(SkillCameraElevation * Mathf.Deg2Rad) * Mathf.Sin(CurrentCameraAzimuth * Mathf.Deg2Rad);
		dir.z = Mathf.Cos(SkillCameraElevation * Mathf.Deg2Rad) * Mathf.Cos(CurrentCameraAzimuth * Mathf.Deg2Rad);
		dir.y = Mathf.Sin(SkillCameraElevation * Mathf.Deg2Rad);
		_rot = Quaternion.LookRotation(-dir);
		_pos = PlayerPosition + SkillCameraDistance * dir;
		_distance = SkillCameraDistance;
	}

	public static float RoteAngle
	{
		get;
		private set;
	}
	/// <summary>
	/// The angle is wrapped into -180..180 and turned at the same power-curve rate as auto mode,
	/// then added to the azimuth once more. An angle of 0 leaves the azimuth unchanged, since
	/// |0|^pow is 0.
	/// </summary>
	private static void MoveCameraManual(ref Vector3 _pos, ref Quaternion _rot, float _angle)
	{
		//速度0のbossとかだとこれ実値と異なる
		CurrentCameraDistanceToPlayer = GetTrackCameraDistance(CurrentCameraDistanceLerp);

		//向きたい絶対方向
		float _dstAngle = _angle;

		//向きたい方向との差//-180~+180
		float _angleDif = _dstAngle;
		while (_angleDif > 180)
			_angleDif -= 360;
		while (_angleDif < -180)
			_angleDif += 360;
		//回転方向計算
		float _sign = Mathf.Sign(_angleDif) * Mathf.Pow(Mathf.Abs(_angleDif), AutomodeRotationSpeedPow) * AutomodeRotationSpeed;


		//回転量指定
		CurrentCameraAzimuth += _sign * Time.deltaTime;//こっちで回ってる
		CurrentCameraAzimuth = CurrentCameraAzimuth % 360;
		CurrentCameraAzimuth += _angle;


		//得られた情報を反映
		Vector3 dir;
		dir.x = Mathf.Cos(CameraElevation * Mathf.Deg2Rad) * Mathf.Sin(CurrentCameraAzimuth * Mathf.Deg2Rad);
		dir.z = Mathf.Cos(CameraElevation * Mathf.Deg2Rad) * Mathf.Cos(CurrentCameraAzimuth * Mathf.Deg2Rad);
		dir.y = Mathf.Sin(CameraElevation * Mathf.Deg2Rad);
		_rot = Quaternion.LookRotation(-dir);
		_pos = PlayerPosition + CurrentCameraDistanceToPlayer * dir + CameraOffset;
	}

	public static void EndMultiTouch()
	{
		// Switches at once with no blend.
		CameraMode = CameraModes.TrackCharacter;
	}

	/// <summary>
	/// Overrides any shake in progress. A time of 0 turns shaking off.
	/// </summary>
	public static void ShakeCamera(float _intensity, float _time)
	{
		ShakeElapsedTime = 0.0f;
		ShakeTotalTime = _time;
		ShakeInitialIntensity = _intensity;
	}

	/// <summary>
	/// The offset points in a random direction within the camera's screen plane, and its length
	/// decays from the initial intensity to 0 on a QuadIn curve. Unscaled time keeps the duration
	/// unchanged in slow motion. Time advances only when this is called, once per
	/// UpdateCameraPosition.
	/// </summary>
	private static Vector3 GetCameraShakeOffset()
	{
		if (ShakeTotalTime == 0 || ShakeElapsedTime >= ShakeTotalTime)
		{
			return Vector3.zero;
		}

		float _intensity = Fade.Lerp(ShakeInitialIntensity, 0, ShakeElapsedTime / ShakeTotalTime, Easing.QuadIn);
		Vector3 _pos = Trans.rotation * Quaternion.AngleAxis(Random.value * 360f, Vector3.forward) * Vector3.right * _intensity;

		ShakeElapsedTime += Time.unscaledDeltaTime;
		return _pos;
	}

	public static Coroutine PlayBlurZoomFadeOut(bool _fadeIsGlobal, float _fadeTime, Color _fadeColor, System.Action _callBack = null)
	{
		return CoroutineManager.StartCR(PlayBlurZoomFadeOutCR(_fadeIsGlobal, _fadeTime, _fadeColor, _callBack));
	}
	/// <summary>
	/// The zoom runs for the first two thirds, then a colour fade covers the last third while the
	/// zoom finishes. For example, 3 s gives about 2 s of zoom, then a 1 s fade.
	/// </summary>
	private static IEnumerator PlayBlurZoomFadeOutCR(bool _fadeIsGlobal, float _fadeTime, Color _fadeColor, System.Action _callBack)
	{
		//初期化処理
		CameraMode = CameraModes.TrackCharacterBlurZoom;

		MotionBlurEnabled = true;

		MotionBlurPP.blurAmount = 0.92f;

		BlurZoomFadeOutElapsedTime = 0f;
		BlurZoomFadeOutTotalTime = _fadeTime;

		//ブラー計算
		CoroutineManager.StartCR(CountUpBlurElapesdTime());
		while ((BlurZoomFadeOutElapsedTime / BlurZoomFadeOutTotalTime) < 0.667f)
		{
			yield return null;
		}

		if (_fadeIsGlobal)
		{
			yield return GlobalFade.Fade(BlurZoomFadeOutTotalTime * 0.333f, 0f, 1f, _fadeColor);
		}
		else
		{
			yield return SummonFade.Fade(BlurZoomFadeOutTotalTime * 0.333f, 0f, 1f, _fadeColor);
		}

		//初期化
		MotionBlurEnabled = false;
		CameraMode = CameraModes.TrackCharacter;

		if (_callBack != null)
			_callBack();
	}

	/// <summary>
	/// Counts unscaled time up to the total. GetBlurZoomCameraPos reads the ratio every frame.
	/// </summary>
	private static IEnumerator CountUpBlurElapesdTime()
	{
		while (BlurZoomFadeOutElapsedTime < BlurZoomFadeOutTotalTime)
		{
			yield return null;
			BlurZoomFadeOutElapsedTime += Time.unscaledDeltaTime;
		}
	}


	/// <summary>
	/// The forward push reaches the full orbit distance at ratio 1, which places the camera on the
	/// target point. The roll reaches -30° at the same time.
	/// </summary>
	private static void GetBlurZoomCameraPos(float _initDistance, ref Vector3 _Vec, ref Quaternion _Quat)
	{
		float _lerp = (float)BlurZoomFadeOutElapsedTime / BlurZoomFadeOutTotalTime;
		_Vec += _Quat * Vector3.forward * Fade.Lerp(0, 1, _lerp, Easing.QuadIn) * _initDistance;
		_Quat *= Fade.Lerp(Quaternion.identity, BlurZoomFadeOutDstAngle, _lerp, Easing.QuadIn);
	}

	private static void GetCutCamera(ref Vector3 _pos, ref Quaternion _rot)
	{
		_pos = CutCameraPos;
		_rot = CutCameraRot;
	}

	/// <summary>
	/// The same orbit as tracking, but around the boss at a given azimuth, with no auto-rotation.
	/// </summary>
	private static void GetBossTrackCamera(float _azimuth, ref Vector3 _pos, ref Quaternion _rot)
	{
		//bossの正面に移動する
		CurrentCameraDistanceToPlayer = GetTrackCameraDistance(CurrentCameraDistanceLerp);
		Cam.fieldOfView = CameraFoV;

		Vector3 dir;
		dir.x = Mathf.Cos(CameraElevation * Mathf.Deg2Rad) * Mathf.Sin(_azimuth * Mathf.Deg2Rad);
		dir.z = Mathf.Cos(CameraElevation * Mathf.Deg2Rad) * Mathf.Cos(_azimuth * Mathf.Deg2Rad);
		dir.y = Mathf.Sin(CameraElevation * Mathf.Deg2Rad);
		_rot = Quaternion.LookRotation(-dir);
		_pos = BossEnemyPosition + CurrentCameraDistanceToPlayer * dir + CameraOffset;
	}

	public static Coroutine PlayBossStartCut(float _azimuth, System.Action _callBack = null)
	{
		return Instance.StartCoroutine(PlayBossStartCutCR(_azimuth, _callBack));
	}
	/// <summary>
	/// Holds on the boss for 4.5 s of scaled time, then blends to the player's tracking pose over 1
	/// s. In the second phase, _elapsedTime is used directly as the 0..1 ratio. The mode returns to
	/// tracking with no GetLerp blend.
	/// </summary>
	private static IEnumerator PlayBossStartCutCR(float _azimuth, System.Action _callBack)
	{
		//カメラの位置調整
		CameraMode = CameraModes.BossSpawning;
		ResetCameraTrack();

		float _elapsedTime = 0.0f;

		while (_elapsedTime < 4.5f)
		{
			GetBossTrackCamera(_azimuth, ref CutCameraPos, ref CutCameraRot);

			GazePoint = BossEnemyPosition;
			GazeAzimuth = _azimuth;

			yield return null;

			_elapsedTime += Time.deltaTime;
		}

		_elapsedTime = 0.0f;

		while (_elapsedTime < 1.0f)
		{
			//ゲームスタート
			Vector3 bossV = Vector3.zero, charaV = Vector3.zero;
			Quaternion bossQ = Quaternion.identity, charaQ = Quaternion.identity;
			float charaD = 0f;

			//ボスとプレイヤーの座標計算
			GetBossTrackCamera(_azimuth, ref bossV, ref bossQ);
			GetTrackPositionCamera(PlayerPosition, ref charaV, ref charaQ, ref charaD);

			//補間
			CutCameraPos = Fade.Lerp(bossV, charaV, _elapsedTime, Easing.QuadOut);
			CutCameraRot = Fade.Lerp(bossQ, charaQ, _elapsedTime, Easing.QuadOut);

			GazePoint = Fade.Lerp(BossEnemyPosition, PlayerPosition, _elapsedTime, Easing.QuadOut);
			GazeAzimuth = Fade.Lerp(_azimuth, CurrentCameraAzimuth, _elapsedTime, Easing.QuadOut);

			// Passing CameraDistance_Max as the end ratio works because Mathf.Lerp clamps it,
			// ending at the maximum orbit.
			CurrentCameraDistanceLerp = Fade.Lerp(0.5f, CameraDistance_Max, _elapsedTime, Easing.QuadOut);

			yield return null;
			_elapsedTime += Time.deltaTime;
		}

		CameraMode = CameraModes.TrackCharacter;

		if (_callBack != null)
			_callBack();
	}

	public static UnityEngine.Coroutine PlayBossFinalBlowCut(UnityEngine.Vector3 _skillPosition, UnityEngine.Vector3 _bossPosition, ActorEnemyBase.UnitSizeType _enemySize, System.Action _callBack = null)
	{
		return CoroutineManager.StartCR(PlayBossFinalBlowCutCR(_skillPosition, _bossPosition, _enemySize, _callBack));
	}
	private static IEnumerator PlayBossFinalBlowCutCR(Vector3 _skillPosition, Vector3 _bossPosition, ActorEnemyBase.UnitSizeType _enemySize, System.Action _callBack)
	{
		//カメラの位置調整
		CameraMode = CameraModes.BossFinishBlow;

		float elapsedUnscaledTime = 0.0f;

		//スキル発効位置と敵の位置からベクトル計算
		var _skillToBossVector = _bossPosition - _skillPosition;
		_skillToBossVector.y = 0;
		//距離が近すぎる場合
		if (_skillToBossVector.sqrMagnitude < 0.0001f)
		{
			_skillToBossVector = Vector3.forward;
		}
		//ベクトル正規化
		var _skillToBossNormalized = _skillToBossVector.normalized;
		// Rotates 150° about the vertical. The camera sits one unit above the boss at the
		// size-based distance and looks horizontally back toward it.
		var RightNorm = Quaternion.AngleAxis(150, Vector3.up) * _skillToBossNormalized;

		//カメラ位置計算
		CutCameraPos = _bossPosition + Vector3.up * 1 + RightNorm * GetBossCameraDistance(_enemySize);
		CutCameraRot = Quaternion.LookRotation(-RightNorm);

		Time.timeScale = float.Epsilon;

		Time.timeScale = 0.2f;

		MotionBlurEnabled = true;

		MotionBlurPP.blurAmount = 0.92f;

		elapsedUnscaledTime = 0.0f;

		ActorEnemy actorEnemyBoss = ActorManager.CurrentBossEnemy;

		float tmpTime = 0.0f;
		// Ends when the death motion finishes, when the boss's IsInbox is set, or after 5 s of
		// scaled time. Because time is slowed, that lasts longer in real time.
		while (actorEnemyBoss.IsDeathMotionEnd == false && actorEnemyBoss.IsInbox == false && tmpTime < 5.0f)
		{
			tmpTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
			elapsedUnscaledTime += Time.unscaledDeltaTime;

			const float SLOW_TOTAL_TIME = 4f;

			// Time scale rises linearly from 0.2 to 1 and blur drops from 0.92 to 0 over 4
			// unscaled seconds. At 2 s, for example, timeScale is 0.6.
			Time.timeScale = Fade.Lerp(0.2f, 1.0f, elapsedUnscaledTime / SLOW_TOTAL_TIME, Easing.Linear);
			MotionBlurPP.blurAmount = Fade.Lerp(0.92f, 0.0f, elapsedUnscaledTime / SLOW_TOTAL_TIME, Easing.Linear);
		}

		yield return GlobalFade.FadeOut(0.5f, Color.white);

		MotionBlurEnabled = false;

		Time.timeScale = 1.0f;

		CameraMode = CameraModes.TrackCharacter;

		if (_callBack != null)
			_callBack();
	}

	/// <summary>
	/// SMALL and any unlisted size both use the small distance.
	/// </summary>
	private static float GetBossCameraDistance(ActorEnemyBase.UnitSizeType _enemySize)
	{
		switch (_enemySize)
		{
			case ActorEnemyBase.UnitSizeType.MIDDLE:
				return BossFinishBlowCameraDistance_Middle;
			case ActorEnemyBase.UnitSizeType.LARGE:
				return BossFinishBlowCameraDistance_Large;
			case ActorEnemyBase.UnitSizeType.SMALL:
			default:
				return BossFinishBlowCameraDistance_Small;
		}
	}

	//fog


	private static float InitialDistance;
	private static float InitialFogStartThisScene, InitialFogEndThisScene;
	/// <summary>
	/// Shifts fog start and end by how far the camera is from InitialDistance, so the fog band
	/// stays the same distance from the target. For example, with initial distance 20 and fog
	/// 30/60, zooming to 26 gives 36/66.
	/// </summary>
	private static void UpdateFog(float cameraDistance)
	{
		float disDiff = cameraDistance - InitialDistance;
		RenderSettings.fogStartDistance = InitialFogStartThisScene + disDiff;
		RenderSettings.fogEndDistance = InitialFogEndThisScene + disDiff;
	}
}
