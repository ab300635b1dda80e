/*
 * Places one tutorial marker on the HUD at a world point converted by
 * InGameHUD.WorldToHUDTransPoint, either once or every frame while a Target transform is set. Its
 * visibility is its GameObject's active state, which TutorialHUD reads to find a free marker.
 */
using UnityEngine;
using System.Collections;

public class TutorialTargetMaker : MonoBehaviour
{
	#region SerializeField

	#endregion
	
	#region Static members

	#endregion
	
	#region Public members

	#endregion
	
	#region Private members

	private Transform __Trans;
	private Transform Trans { get { if( __Trans == null ) __Trans = this.transform; return __Trans; } }
	private GameObject __GObj;
	private GameObject GObj { get { if( __GObj == null ) __GObj = this.gameObject; return __GObj; } }
	
	public bool IsActive { get{ return GObj.activeSelf; } set { GObj.SetActive( value ); } }
	
	private Transform _Target;
	public Transform Target {
		get{ return _Target; }
		set {
			// A non-null target moves the marker at once, so it is in place before the next
			// Update; null only clears the field.
			_Target = value;
			
			if (_Target != null)
			{
				Trans.localPosition =  InGameHUD.WorldToHUDTransPoint(_Target.position);
			}
		}
	}
	
	public void Remove() {
		Target = null;
		IsActive = false;
	}
	public void SetTargetPos( Vector3 _pos ) {
		Trans.localPosition =  InGameHUD.WorldToHUDTransPoint( _pos );
	}
	#endregion
	
	#region Private properties
	
	#endregion
	
	
	#region Public properties
	
	#endregion

	#region Unity methods
	
	private bool isInitialized = false;

	IEnumerator Start()
	{
		isInitialized = false;

		//------------ ゲーム開始に必須な処理
		

		// 初期化処理完了
		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if( !isInitialized ) return;
		
		if( Target == null ) return;
		
		// A hidden target hides the marker but keeps Target, and the marker stays hidden until
		// something shows it again.
		if( !Target.gameObject.activeSelf ) {
			IsActive = false;
			return;
		}

		if( Target.gameObject.activeSelf ) {
			
			Trans.localPosition = InGameHUD.WorldToHUDTransPoint( Target.position );
			
		}
	}
	#endregion

	
	#region Public methods

	#endregion

	#region Private methods

	#endregion
}
