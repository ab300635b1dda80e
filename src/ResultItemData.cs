/*
 * A result-screen item icon that stays hidden for a delay and then reveals itself with a sound and
 * a color tween. Create instantiates ResultMenu's item prefab under a parent and links the owning
 * view, and Init then sets the boost sprite, the new flag, the delay and the count label. Each
 * frame, Update subtracts ResultMenu.DeltaTime from the delay. It pauses while the menu fades or
 * while the parent view disallows child animation, and it calls ShowItem when the delay reaches
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using NORVIRIX;

public class ResultItemData : MonoBehaviour
{
	/// <summary>
	/// Starts false, and only ShowItem sets it true, so an item with no positive delay is revealed
	/// on its first eligible Update.
	/// </summary>
	private bool _IsShow;
	public bool IsShow
	{
		get
		{
			return _IsShow;
		}
	}
	private bool _IsNew = true;
	public bool IsNew
	{
		get
		{
			return _IsNew;
		}
	}
	
	[SerializeField]
	private Image ItemImage;
	[SerializeField]
	private RawImage ItemRawImage;
	[SerializeField]
	private Text Count;
	[SerializeField]
	private Image New;
	public Sprite Sprite
	{
		set
		{
			ItemImage.sprite = value;
		}
	}
	public Texture2D Tex2D
	{
		set
		{
			ItemRawImage.texture = value;
		}
	}

	[SerializeField]
    private GameObject Boost;
	[SerializeField]
	private Image BoostImage;
	
	private float ShowItemTime;
	[HideInInspector]
	public ResultBaseView ParentView;

	[SerializeField]
	private TweenColor TweenColor;

	private bool isInitialized = false;
	// Use this for initialization
	IEnumerator Start () 
	{
		this.isInitialized = false;
		
		this.isInitialized = true;
		yield break;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( !this.isInitialized ) { return; }

		if( ResultMenu.IsFade ) { return; }

		// The nested guard applies only with a parent view; without one, the countdown runs every
		// frame.
		if( this.ParentView != null )
		if( !this.ParentView.CanChildAnimation ) { return; }
		
		if( !IsShow )
		{
			// Example: a delay of 0.5 at 60 unscaled frames per second reveals the item after
			// about 30 frames; DeltaTime is 0 once no ResultMenu instance exists, which freezes
			// the countdown.
			this.ShowItemTime -= ResultMenu.DeltaTime;
			if( this.ShowItemTime <= 0.0f )
			{
                ShowItem();
				TweenColor.Play();
			}
		}
	}

	public static ResultItemData Create( Transform _parent , ResultBaseView _baseView )
	{
		GameObject obj = FFO.Instantiate( ResultMenu.ItemObj ) as GameObject;
        ResultItemData data = obj.GetComponent<ResultItemData>();
        data.ParentView = _baseView;
        RectTransform rect = data.GetComponent<RectTransform>();        
        rect.SetParent(_parent);
		rect.localScale = Vector3.one;
		rect.localRotation = Quaternion.identity;
		rect.anchoredPosition = Vector2.zero;
		return data;
	}
	public void Init( bool _new , float _time , int _count , Sprite _boostSprite )
	{
		this.BoostImage.sprite = _boostSprite;
		this._IsNew = _new;
		ShowItemTime = _time;
		// A zero or negative delay leaves _IsShow unchanged.
		if( _time > 0.0f )
		{
			_IsShow = false;
		}
		TextManager.InsertValueOutLabel( Count , "wrd_b_XValue" , _count );
	}

	public void ShowItem()
	{
		AudioController.Play( "Result_GetSoul" );

        // The boost badge appears only when Init supplied a non-null boost sprite.
        Boost.gameObject.SetActive(this.BoostImage.sprite != null);

        _IsShow = true;

        if( ItemImage.sprite != null )
        {
            ItemImage.gameObject.SetActive(true);
        }

        if( ItemRawImage.texture != null )
        {
            ItemRawImage.gameObject.SetActive(true);
        }

        Count.gameObject.SetActive(true);

        New.gameObject.SetActive( _IsNew );
	}
}
