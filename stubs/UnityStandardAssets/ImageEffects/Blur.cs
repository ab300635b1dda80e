// Stand-in for Unity Standard Assets (UnityStandardAssets.ImageEffects.Blur): a camera image effect.
// Nothing is drawn; it holds its settings.
namespace UnityStandardAssets.ImageEffects
{
	public class Blur : UnityEngine.MonoBehaviour
	{
		public int iterations = 3;
		public float blurSpread = 0.6f;
	}
}
