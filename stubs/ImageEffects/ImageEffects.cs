// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects) and the
// post-effect base class in jp.valnovan: nothing is rendered, so each holds the values scripts set.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Blur : MonoBehaviour
	{
		public int iterations = 3;
		public float blurSpread = 0.6f;
	}

	public class MotionBlur : MonoBehaviour
	{
		public float blurAmount = 0.8f;
	}

	public class Grayscale : MonoBehaviour
	{
	}

	public class SepiaTone : MonoBehaviour
	{
	}
}

namespace jp.valnovan
{
	/// <summary>A post effect checks its resources and turns itself off where they are missing.</summary>
	public class PostEffectsBase : MonoBehaviour
	{
		protected bool isSupported = true;

		protected virtual bool CheckResources()
		{
			return isSupported;
		}

		protected bool CheckSupport(bool needDepth)
		{
			isSupported = true;
			return isSupported;
		}

		protected Material CreateMaterial(Shader s, Material m2Create)
		{
			if (s == null)
			{
				Debug.Log("Missing shader in " + ToString());
				enabled = false;
				return null;
			}
			if (m2Create != null && m2Create.shader == s)
			{
				return m2Create;
			}
			return new Material(s) { hideFlags = HideFlags.DontSave };
		}

		protected void NotSupported()
		{
			enabled = false;
			isSupported = false;
		}
	}
}
