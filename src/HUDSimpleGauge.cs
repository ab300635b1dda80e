/*
 * Shows a ratio as the width of a UI bar: the bar's width at start is full scale, and Numerator
 * divided by Denominator scales it. Start and SetUpHUDSimpleGauge set the bar to full width and
 * pick a target, and Update then moves the bar toward that target, either at once or eased over
 * one second. With IsAutoCheck set, later changes to Numerator are noticed once the bar is at
 * rest.
 */
using UnityEngine;

public class HUDSimpleGauge : MonoBehaviour 
{
	#region プロパティ

	public UnityEngine.UI.Image Bar
	{
		get { return _Bar; }
		set { _Bar = value; }
	}

	public UnityEngine.UI.Image Mask
	{
		get { return _Mask; }
		set { _Mask = value; }
	}
	
	public float Denominator
	{
		get { return _Denominator; }
		// Values of zero or less are ignored.
		set { if ( value > 0 ) _Denominator = value; }
	}

	public float Numerator
	{
		get { return _Numerator; }
		// Values above Denominator are rejected, so set Denominator first when both change.
		set { if( _Denominator >= value ) _Numerator = value; }
	}

	public bool Smooth
	{
		get { return _Smooth; }
		set { _Smooth = value; }
	}

	public bool IsAutoCheck
	{
		get { return _IsAutoCheck; }
		set { _IsAutoCheck = value; }
	}

	public bool IsUpdate
	{
		get { return ReqUpdate; }
	}

	#endregion

	#region フィールド
  
	[SerializeField]
	UnityEngine.UI.Image	_Bar;
	[SerializeField]
	UnityEngine.UI.Image	_Mask;
	[SerializeField]
	float		_Denominator;
	[SerializeField]
	float		_Numerator;
	[SerializeField]
	bool		_Smooth;
	[SerializeField]
	bool		_IsAutoCheck;

	float		CurrentValue;
	float		TargetValue;
	float		MaxValue;
	float		DeltaTime;
	bool		ReqUpdate;
	#endregion
  
	/// <summary>
	/// Without a bar the component disables itself, so Start and Update do not run.
	/// </summary>
	void Awake()
	{
		if( _Bar == null )
		{
			enabled = false;
			return;
		}
	}

	void Start()
	{
		// 初期値設定
		MaxValue = _Bar.rectTransform.rect.width;
		CurrentValue = MaxValue;
		TargetValue = (Numerator / Denominator) * MaxValue;
		DeltaTime = 0.0f;

		ReqUpdate = true;
	}

	void Update()
	{
		if( IsAutoCheck )
		{
			AutoCheckUpdate();
		}

		if( ReqUpdate )
		{
			// DeltaTime builds up each frame and acts as the Lerp fraction, so each step closes
			// more of the remaining gap. Once a full second has passed, the bar snaps to the
			// target.
			if( Smooth )
			{
				DeltaTime += Time.deltaTime;
				if( DeltaTime >= 1.0f )
				{
					ReqUpdate = false;
					DeltaTime = 0.0f;
					CurrentValue = TargetValue;
					UpdateGuage(CurrentValue);
				}
				else
				{
					CurrentValue = Mathf.Lerp(CurrentValue,TargetValue,DeltaTime);
					UpdateGuage(CurrentValue);
				}
			}
			else
			{
				ReqUpdate = false;
				CurrentValue = TargetValue;
				UpdateGuage(CurrentValue);
			}
		}
	}

	/// <summary>
	/// Checks are skipped while a change is animating. The target is recomputed from the fields, so
	/// a direct write to Numerator still takes effect.
	/// </summary>
	void AutoCheckUpdate()
	{
		if( ReqUpdate == true )
			return;
    
		// Check
		float _target = (Numerator / Denominator) * MaxValue;
		if( Mathf.Approximately(TargetValue,_target) == false )
		{
			TargetValue = _target;
			DeltaTime = 0.0f;

			ReqUpdate = true;
		}
	}

	public void SetUpHUDSimpleGauge(float numerator, float denominator)
	{
		Denominator = denominator;
		Numerator = numerator;

		// 初期値設定
		if( MaxValue <= 0.0f )
			MaxValue = _Bar.rectTransform.rect.width;
		// The bar restarts from full width before easing to the new ratio.
		CurrentValue = MaxValue;
		TargetValue = (Numerator / Denominator) * MaxValue;
		DeltaTime = 0.0f;
		
		ReqUpdate = true;
	}

	#region 外部公開関数
	/// <summary>
	/// CurrentValue is kept, so the bar moves from where it is; if the setter rejects the value,
	/// the old ratio is used.
	/// </summary>
	public void SetNumerator(float numerator)
	{
		Numerator = numerator;
		TargetValue = (Numerator / Denominator) * MaxValue;
		DeltaTime = 0.0f;
		
		ReqUpdate = true;
	}
	#endregion
  
	#region privateメソッド
	void UpdateGuage(float _val)
	{
		// Only the width changes; the height stays as it was.
		_Bar.rectTransform.sizeDelta = new Vector2( _val, _Bar.rectTransform.sizeDelta.y  );
	}
	#endregion
}
