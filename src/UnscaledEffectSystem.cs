/*
 * Lets child particle systems run at real-time speed by setting each one's playback speed to the
 * inverse of the time scale every frame.
 */
using UnityEngine;

/// <summary>
/// エフェクトをゲーム時間の停止・減速に関係なく再生させる（召喚演出などの一時停止中）
/// </summary>
public class UnscaledEffectSystem : MonoBehaviour
{
	ParticleSystem[] Particles;

	void Start()
	{
		Particles = GetComponentsInChildren<ParticleSystem>(true);
	}

	void Update()
	{
		if (Particles == null)
		{
			return;
		}
		// 時間の進みが遅い分だけ再生速度を上げて実時間で進める
		float scale = Time.timeScale > 0.0001f ? 1f / Time.timeScale : 1f;
		// E.g. a time scale of 0.5 gives speed 2; at 0.0001 or less the speed stays 1.
		foreach (ParticleSystem ps in Particles)
		{
			if (ps != null)
			{
				ps.playbackSpeed = scale;
			}
		}
	}
}
