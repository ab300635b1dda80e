// Stand-in for the UnityChan spring bones (UnityChan.SpringManager, UnityChan.SpringBone): the
// hair and cloth physics. Nothing moves; they hold their bones and whether they are on.
using UnityEngine;

namespace UnityChan
{
	public class SpringManager : MonoBehaviour
	{
		public SpringBone[] springBones = new SpringBone[0];
	}

	public class SpringBone : MonoBehaviour
	{
	}
}
