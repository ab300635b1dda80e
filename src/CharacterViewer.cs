/*
 * Lets the user orbit and zoom a camera rig with touch input once start-up has finished. Update
 * calls UpdateCamera, which turns one-finger drags into rotations of this transform and two-finger
 * pinches into the camera's local z distance. Each gesture measures its change against the
 * previous frame's touch count and positions. Start first calls LoadCharacter, which removes any
 * previously built character, and only then lets input through.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CharacterViewer : MonoBehaviour {

    private Transform __Trans;
    [SerializeField]
    private string _CharacterDefineName;
	[SerializeField]
    private string _ArmorDefineName;
	[SerializeField]
    private string _WeaponDefineName;
	
	[SerializeField]
	private Camera _mainCamera;

	[SerializeField]
	float _FrontHairShadowIntensity;

	bool isInitialized;
	
	int lastFrameTouchCount;
	
	Vector3 lastMousePosition;
	Vector2 lastTouchPosition;
	float lastDualTouchDistance;

	
	private Transform Trans
	{
		get
		{
			// Looked up once and cached for later accesses.
			if( __Trans == null )
			{
				__Trans = transform;
			}
			return __Trans;
		}
	}

    public string CharacterDefineName{
        get{
            return _CharacterDefineName;
        }
    }
	
	public string ArmorDefineName{
        get{
            return _ArmorDefineName;
        }
    }
	
	public string WeaponDefineName{
        get{
            return _WeaponDefineName;
        }
    }
	
	
	public Camera mainCamera{
		get{
			return _mainCamera;
		}
	}
	
	public float FrontHairShadowIntensity{
		get{
			return _FrontHairShadowIntensity;
		}
		set{
			_FrontHairShadowIntensity = value;
		}
	}

	IEnumerator Start () {
		
		// Update ignores input until LoadCharacter has returned.
		isInitialized = false;

		LoadCharacter(CharacterDefineName, ArmorDefineName);

		isInitialized = true;
		yield break;
	}
	
	void Update () {
	   if(!isInitialized){
		   return;
	   }
	   
	   	UpdateCamera();
	}
	
	
	private void UpdateCamera()
	{
		if(Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);

			Vector2 deltaPos = touch.position - lastTouchPosition;

			// Skipped on the first frame of a touch, because lastTouchPosition still holds an old
			// position. For example, a 10 px drag on a 1000 px tall screen gives 10/1000*20000 =
			// 200 degrees per second of rotation.
			if(lastFrameTouchCount == 1)
			{
				ChangeCameraAngle(deltaPos / Screen.height * 20000);
			}

			lastTouchPosition = touch.position;
		}else if(Input.touchCount == 2)
		{
			Touch touch1 = Input.GetTouch(0);
			Touch touch2 = Input.GetTouch(1);

			float distance = (touch2.position - touch1.position).magnitude;

			float deltaDistance = distance - lastDualTouchDistance;

			if(lastFrameTouchCount == 2)
			{
				// Negated so that spreading the fingers lowers local z. For example, a 100 px
				// spread on a 1000 px screen subtracts 5.
				ChangeCameraZoom(-deltaDistance / Screen.height * 50);
			}

			lastDualTouchDistance = distance;

		}

		// Recorded after both branches so the next frame knows whether its stored positions are a
		// valid reference. Any other count, such as 0 or 3 touches, makes the next gesture skip
		// its first delta.
		lastFrameTouchCount = Input.touchCount;
	}

	void ChangeCameraAngle(Vector2 _deltaPos)
	{
		//回転量制限
		float cameraAngleZ = (Trans.localRotation * Vector3.forward).y;

		// Beyond 0.95 of vertical, a vertical drag whose sign differs from forward.y is dropped,
		// which limits pitch near straight up or down.
		if(Mathf.Abs(cameraAngleZ) > .95f)
        {
			if(Mathf.Sign(_deltaPos.y) != Mathf.Sign(cameraAngleZ))
		    {
			    _deltaPos.y = 0;
		    }
        }

		// Horizontal axis perpendicular to forward and world up, used as the pitch axis.
		Vector3 cross = Vector3.Cross(Trans.localRotation * Vector3.forward, Vector3.up).normalized;

		// Yaw about world up is applied outermost, pitch about the horizontal axis inside it. Both
		// are scaled by unscaled frame time, so rotation speed ignores Time.timeScale.
		Trans.localRotation = Quaternion.AngleAxis(_deltaPos.x * Time.unscaledDeltaTime, Vector3.up)*
			                            Quaternion.AngleAxis(_deltaPos.y * Time.unscaledDeltaTime, -cross)* Trans.localRotation;
	}

	void ChangeCameraZoom(float _deltaZoom)
	{
		// The result is clamped to the range 1–20, and x and y are reset to zero, so any other
		// local offset of the camera is discarded.
		float zoom = mainCamera.transform.localPosition.z+_deltaZoom;
		
		if( zoom < 1f )
			zoom = 1f;
		
		if( zoom >20f )
			zoom = 20f;
		
		mainCamera.transform.localPosition = new Vector3( 0, 0, zoom);
	}
	
	
	#region キャラセット
	CharacterBuilder CurrentCharacter{
		get;set;
	}


	public void LoadCharacter(string _charID, string _equipID)
	{
		// Destroys the previously built character's GameObject when one exists.
		if(CurrentCharacter != null)
        {
			Destroy(CurrentCharacter.gameObject);
        }

	}
	#endregion
	}
