/*
 * Displays one purchasable gem product as a list row and starts its purchase when tapped. Init
 * must run first: it stores the product and the end callback, fills the text fields through the
 * property setters, and starts an asynchronous icon load. OnTapBuy then buys by the stored
 * product_id and hands the state, this row and the returned gem data to that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MenuGemShopScrollItem : MonoBehaviour
{
	[SerializeField]
	private Text _Name;

	public string Name
	{
		get
		{
			return _Name.text;
		}
		set
		{
			_Name.text = value;
		}
	}

	private int CountNumber;
	[SerializeField]
	private Text _Count;

	public int Count
	{
		get
		{
			return CountNumber;
		}
		set
		{
			CountNumber = value;
			// Keeps the number and shows it with the 個 suffix, so 120 becomes 120個.
			_Count.text = string.Format( "{0}個", value );
		}
	}

	private int MoneyNumber;
	[SerializeField]
	private Text _Money;

	public int Money
	{
		get
		{
			return MoneyNumber;
		}
		set
		{
			MoneyNumber = value;
			// Shows a backslash before the number with group separators, so 12000 becomes \12,000
			// under a comma-grouping culture.
			_Money.text = string.Format( @"\{0:#,0}", value );
		}
	}

	[SerializeField]
	private Text _Bonus;

	public string Bonus
	{
		get
		{
			return _Bonus.text;
		}
		set
		{
			_Bonus.text = value;
		}
	}

	[SerializeField]
	private RawImage _IconImage;

	public RawImage IconImage
	{
		get
		{
			return _IconImage;
		}
		set
		{
			_IconImage = value;
		}
	}

	public FFOAPI.PaymentListReturn.PaymentProduct PaymentData { get; private set; }

    private System.Action<FFOPurchaseUtility.PurchaseEndState, MenuGemShopScrollItem, FFOAPI.UserGemsReturn> EndCallBack;

	/// <summary>初期化済みか.</summary>
	private bool isInitialized = false;

	// Use this for initialization
	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	// Update is called once per frame
	void Update()
	{
		if( !isInitialized )
			return;
	}

    public void Init(FFOAPI.PaymentListReturn.PaymentProduct _ret , System.Action<FFOPurchaseUtility.PurchaseEndState, MenuGemShopScrollItem, FFOAPI.UserGemsReturn> _EndCallBack)
	{
        EndCallBack = _EndCallBack;
		PaymentData = _ret;
		Name = _ret.name;
		Money = _ret.money;
		// The shown count includes the bonus: gem 100 and gem_free 20 show 120個, with a bonus line
		// of うちおまけ20個.
		Count = _ret.gem + _ret.gem_free;
		Bonus = string.Format( "うちおまけ{0}個", _ret.gem_free );
		// The icon stays hidden unless the loader returns a non-null texture.
		IconImage.gameObject.SetActive( false );
		AssetBundleManager.LoadPurchaseTexture( _ret.img_num,
		( tex ) =>
		{
			if( tex != null )
			{
				IconImage.gameObject.SetActive( true );
				IconImage.texture = tex;
			}
		} );
	}

	public void OnTapBuy()
	{
        //購入に成功したらゲットしたクリスタル情報をMenuGemShopPopupに返す
        FFOPurchaseUtility.Purchase(PaymentData.product_id, (_b, _retGem) =>
        {
            if (EndCallBack != null) EndCallBack(_b, this, _retGem);
        });
	}
}
