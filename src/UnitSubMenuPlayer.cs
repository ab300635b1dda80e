/*
 * Shows one unit's 3D model in a menu. SetupPlayer clears any previous model and all children,
 * then builds the new model through MenuModelManager. It puts the model on the player layer,
 * resets its transform with a rotation about the up axis, and starts either the idle or the joy
 * animation before calling the completion callback. animeMode is a one-shot switch: set it before
 * a setup to get the joy animation, and each setup resets it.
 */
using UnityEngine;
using System.Collections;
using NORVIRIX;
using UnityEngine.UI;

/// <summary>
/// ユニットカテゴリ 3Dモデル表示サブメニュー
/// </summary>
public class UnitSubMenuPlayer : MonoBehaviour {
	#region variable
	[System.NonSerialized]
	private FFOAPI.Unit _UnitData;

	private GameObject _CharacterObj;

	bool isInitialized;

	private	bool	initAnimeMode;

	#endregion
	
	
	
	#region properties
	public GameObject CharacterObj
	{
		get { return this._CharacterObj; }
		private set { this._CharacterObj = value; }
	}

	public bool animeMode
	{
		set{ initAnimeMode = value;}
		private get{ return initAnimeMode;}
	}
	#endregion
	
	
	#region Unity lifecycle methods
	
	/// <summary>Use this for initialization.</summary>
	IEnumerator Start () {
		isInitialized = false;
		
		isInitialized = true;
		yield break;
	}
		
	#endregion
	
	
	#region public methods
	
	public Coroutine SetupPlayer(FFOAPI.Unit _unit, System.Action _endloadCallback = null, bool _shadowChange = false)
	{
		// Parents the model to this object and turns it 180 degrees about the up axis.
		return StartCoroutine(SetupPlayer(_unit, gameObject, 180, _endloadCallback, _shadowChange));
	}
	
	public IEnumerator SetupPlayer(FFOAPI.Unit _unit, GameObject parentObj, float rad, System.Action _endloadCallback = null, bool _shadowChange = false)
	{
		_UnitData = _unit;
		gameObject.SetActive(true);
		
		CharacterBuilder chara = null;
		// The old model and this object's children are removed first. When parentObj is a
		// different object, its own children are not cleared.
		RemoveExistChara();
		ClearChildren();
		yield return MenuModelManager.CreateUnitModel (_unit, parentObj.transform, (CharacterBuilder _b) => chara = _b, CharacterBuilder.CharacterBuildModes.Outgame);
		// One more frame passes before the builder handed over by the callback is used.
		yield return null;
		// result
		CharacterObj = chara.GObj;
		
		chara.Trans.SetLayerRecursive(FFO.Layer_Player);

		if(_shadowChange)
		{
			// Moves only the blob shadow child back to the default layer.
			Transform shadow = chara.Trans.Find("BlobShadow(Clone)");
			if(shadow != null)
			{
				shadow.SetLayerRecursive(FFO.Layer_Default);
			}
		}

		chara.Trans.localPosition = Vector3.zero;
		chara.Trans.localRotation = Quaternion.AngleAxis(rad, Vector3.up);
		chara.Trans.localScale = Vector3.one;
		
		chara.InitAnimation();
		
		if (!animeMode) {
			SetStartAnime ();
		}
		else { 
			SetEndAnime();
		}
		animeMode = false;
		
		if(_endloadCallback!=null) {
			_endloadCallback();
		}
	}

	IEnumerator RepositionUnitCR(Transform _trans, Vector3 _pos)
	{
		yield return new WaitForSeconds(0.1f);
		// Unity's null check also catches a transform that was destroyed during the wait.
		if(_trans != null)
		{
			_trans.localPosition = _pos;
		}
	}

	public void SetStartAnime()
	{
		if(CharacterObj == null){return;}
		Animator chaAnimator = CharacterObj.GetComponent<Animator>();
		chaAnimator.SetBool("set_idle", true);
		chaAnimator.SetBool("home", false);
	}
	
	public void SetEndAnime()
	{
		if(CharacterObj == null){return;}
		Animator chaAnimator = CharacterObj.GetComponent<Animator>();
		CharacterBuilder chara = CharacterObj.GetComponent<CharacterBuilder>();
		// When a builder is present, its animation setup is restarted before the joy and idle
		// flags are set.
		if(chara != null)
		{
			chara.InitAnimation();
		}
		chaAnimator.SetBool("set_joy", true);
		chaAnimator.SetBool("set_idle", true);
		chaAnimator.SetBool("home", false);
	}
	
	public void RemovePlayer()
	{
		RemoveExistChara();
		_UnitData = null;
	}
	
	
	#endregion
	
	
	#region privatemethods
	
	private void RemoveExistChara()
	{
		if(CharacterObj != null)
		{
			GameObject.Destroy(CharacterObj);
			CharacterObj = null;
		}
	}
	
	private void ClearChildren()
	{
		gameObject.transform.DestroyAllChildren();
	}
	
	#endregion
}
