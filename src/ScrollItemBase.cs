/*
 * Base for scroll list items that switch between Small, Middle and Large looks. ChangeSize scales
 * LargeBack, shows the mask on the smaller sizes and the light on Large, then calls a virtual hook
 * that subclasses override. ChangeScale derives a shrink factor from the item's vertical distance
 * to its parent's origin.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// スクロールアイテムのベース
/// </summary>
public class ScrollItemBase : MonoBehaviour
{
    /// <summary>
    /// そのアイテムの状態
    /// </summary>
    public enum SizeStatus
    {
        None,
        Small,
        Middle,
        Large,
    }

    protected bool IsMask { set { this.Mask.SetActive( value ); } }
    [SerializeField] protected Text MainTittle;
    [SerializeField] protected GameObject LargeBack;
    [SerializeField] private GameObject Mask;
    [SerializeField] protected GameObject MenuLight;

    protected SizeStatus _SizeStatus;
    public SizeStatus GetSizeStatus { get { return this._SizeStatus; } }

    private RectTransform _RectTransform;
    public RectTransform GetRectTransform
    {
        get
        {
            // Looked up once and cached, so later reads skip GetComponent.
            if( _RectTransform == null )
            {
                _RectTransform = GetComponent<RectTransform>();
            }
            return _RectTransform;
        }
    }

    public Vector2 SetPostion
    {
        // positionではなくanchoredPositionを使う為
        set { this.GetRectTransform.anchoredPosition = value; }
    }

    public Vector2 GetSize
    {
        get { return this.GetRectTransform.sizeDelta; }
    }

    private float _aspect;
    public float GetAspect
    {
        get { return this._aspect; }
    }

    /// <summary>
    /// 大きさを変える
    /// </summary>
    /// <param name="NextStatus">Next status.</param>
    public virtual void ChangeSize( SizeStatus NextStatus )
    {
        switch( NextStatus )
        {
            case SizeStatus.Small:
                LargeBack.transform.localScale = Vector3.zero;
                ChangeMiddleAndSmall();
                this.IsMask = true;
                this.MenuLight.SetActive(false);
                break;
            case SizeStatus.Middle:
                LargeBack.transform.localScale = Vector3.one * 0.9f;
                ChangeMiddleAndSmall();
                this.IsMask = true;
                this.MenuLight.SetActive(false);
                break;
            case SizeStatus.Large:
                LargeBack.transform.localScale = Vector3.one * 1.0f;
                ChangeLarge();
                this.IsMask = false;
                this.MenuLight.SetActive(true);
                break;
            // None leaves the visuals as they are but is still recorded as the current status.
            case SizeStatus.None:
                break;
        }
        _SizeStatus = NextStatus;
    }

    protected virtual void ChangeLarge()
    {
    }

    protected virtual void ChangeMiddleAndSmall()
    {
    }

    public void DestroyItem()
    {
        // Destroy only takes effect at the end of the frame, so the item is deactivated first to
        // vanish at once.
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }

    protected void ChangeScale()
    {
        Vector3 pos = this.transform.localPosition;
        // The factor falls from 1 at y 0 to 0.5 at a distance of 200 or more: y 100 gives 0.5,
        // halved to 0.25, so the result is 0.75.
        this._aspect = System.Math.Abs( pos.y ) * 0.005f;

        _aspect = System.Math.Min( _aspect, 1 );
        _aspect *= 0.5f;
        _aspect = 1 - _aspect;
    }
}
