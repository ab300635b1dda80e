// Stand-in for Unity Standard Assets (UnityStandardAssets.ImageEffects.Grayscale): a camera image
// effect. Nothing is drawn; it is on while enabled.
namespace UnityStandardAssets.ImageEffects
{
	public class Grayscale : UnityEngine.MonoBehaviour
	{
	}
}
