/*
 * Exposes a unit's animator, AI state and local attack mode as fields.
 */
using UnityEngine;
using NORVIRIX;

public class UnitAIController : MonoBehaviour
{
	public Animator AIAnimator;
	public AIController.AIStates aiState;
	public AIController.LocalAttackMode localattackMode;
}
