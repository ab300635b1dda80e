/*
 * Marks a destination as reached when a collider on the "Player" layer enters its trigger, or when
 * MarkAsReached is called directly. It also exposes a serialized priority and a lazily cached
 * transform and SphereCollider.
 */
using UnityEngine;

public class AutoModeDestination : MonoBehaviour {

	Transform __Trans;
	public Transform Trans
	{
		get
		{
			if(__Trans == null)
			{
				__Trans = transform;
			}
			return __Trans;
		}
	}

	[SerializeField] int _Priority;	public int Priority{ get { return _Priority; } }

	// Unreached / Reached
	public bool IsUnreached { get; set; }
		
	[SerializeField] SphereCollider _Col;
	public SphereCollider Col {
		get {
			if(_Col == null)
				_Col = GetComponent< SphereCollider >();
			
			return _Col;
		}
	}


	void OnTriggerEnter(Collider _other)
	{
		if(_other.gameObject.layer != LayerMask.NameToLayer("Player"))
			return;

		MarkAsReached();
	}

	public void MarkAsReached()
	{
		IsUnreached = false;
	}


}
