/*
 * Hides its own GameObject at start during online play and otherwise keeps it shown; Skip sets the
 * static EnemySpawn flag that marks the boss cut scene as skipped.
 */
using UnityEngine;

public class BossCutSceneCanceler : MonoBehaviour {
	#region Fields

	private bool _IsActive = true;

	#endregion


	#region Methods

	void Start(){
		if (FFOPhotonClient.IsOnlinePlaying) {
			this.IsActive = false;
		} else {
			this.IsActive = true;
		}
	}

	void Update(){
	}



	//----

	/// <summary>
	/// アクティブかどうか
	/// </summary>
	private bool IsActive{
		get{
			return _IsActive;
		}
		set{
			// Only a real change calls SetActive.
			if (_IsActive == value) {
				return;
			}

			_IsActive = value;
			this.gameObject.SetActive (_IsActive);
		}
	}


	public void Skip () {
		EnemySpawn.IsBossCutSceneSkipped = true;
	}


	#endregion


}
