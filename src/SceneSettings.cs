/*
 * Holds per-scene inspector values for the minimap texture and offset, rim light, character
 * emission and crystal shader flag behind plain get/set properties, and exposes the most recently
 * started instance through CurrentInstance. Start registers the instance at once, then waits frame
 * by frame until the actor manager is initialized before pushing rim colour and power to global
 * shader properties.
 */
using UnityEngine;
using System.Collections;

public class SceneSettings : MonoBehaviour
{
	[SerializeField]
	private Texture2D _MinimapTexture;
	[SerializeField]
	private Vector4 _MinimapTextureOffset;
	[SerializeField]
	private bool _UsingCrystalShader = false;

	[SerializeField]
	Color _RimLightColor = Color.gray;
	[SerializeField]
	float _RimLightPower = 3.0f;
	[SerializeField]
	Color _CharacterEmissionColor = new Color(0,0,0,1);

	public Texture2D MinimapTexture
	{
		get
		{
			return _MinimapTexture;
		}
		set
		{
			_MinimapTexture = value;
		}
	}
	public Vector4 MinimapTextureOffset
	{
		get
		{
			return _MinimapTextureOffset;
		}
		set
		{
			_MinimapTextureOffset = value;
		}
	}
	public Color RimLightColor
	{
		get
		{
			return _RimLightColor;
		}
		set
		{
			_RimLightColor = value;
		}
	}
	public float RimLightPower
	{
		get
		{
			return _RimLightPower;
		}
		set
		{
			_RimLightPower = value;
		}
	}
	public Color CharacterEmissionColor
	{
		get
		{
			return _CharacterEmissionColor;
		}
		set
		{
			_CharacterEmissionColor = value;
		}
	}
	public bool UsingCrystalShader
	{
		get
		{
			return _UsingCrystalShader;
		}
		set
		{
			_UsingCrystalShader = value;
		}
	}

	public static SceneSettings CurrentInstance { get; private set; }


	IEnumerator Start()
	{
		CurrentInstance = this;

		//リムライトの変更
		while(!ActorManager.IsInitialized)
		{
			yield return null;
		}
		Shader.SetGlobalColor("_GlobalRimColor", RimLightColor);
		Shader.SetGlobalFloat("_GlobalRimPower", RimLightPower);

		yield break;
	}
}
