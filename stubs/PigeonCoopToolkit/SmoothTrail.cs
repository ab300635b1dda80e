// Stand-in for PigeonCoopToolkit's trail renderer (PigeonCoopToolkit.Effects.Trails.SmoothTrail):
// nothing is drawn; it holds whether it emits.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class SmoothTrail : MonoBehaviour
	{
		public bool Emit = true;
	}
}
