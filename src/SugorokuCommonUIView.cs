using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sugoroku Common UI View.
/// すごろくで使うカウンター、施設、テンバーボタンなどをここで制御しています。
/// </summary>
public class SugorokuCommonUIView : MonoBehaviour
{
	[SerializeField]
	private GameObject EndButtonGmObj = null;

	[SerializeField]
	private GameObject FacilityButtonGmObj = null;

	[SerializeField]
	private GameObject TemperButtonGmObj = null;

	[SerializeField]
	private GameObject ItemButtonGmObj = null;

	[SerializeField]
	private SugorokuMoveCounter MoveCounter = null;

	/// <summary>
	/// 移動カウンターの数値を設定
	/// </summary>
	/// <param name="_count">設定する数値</param>
	public void SetCounter(int _count)
	{
		MoveCounter.SetCount(_count);
	}

	/// <summary>
	/// 施設、テンバー、アイテムボタンのアクティブを変更する。
	/// </summary>
	/// <param name="_flag">falseの時非表示/trueの時表示</param>
	public void SetActiveButton(bool _flag)
	{
		// Shows or hides the facility, temper and item buttons together; the end button is left as
		// it is.
		FacilityButtonGmObj.gameObject.SetActive(_flag);
		TemperButtonGmObj.gameObject.SetActive(_flag);
		ItemButtonGmObj.gameObject.SetActive(_flag);
	}

	/// <summary>
	/// 移動カウンターのプラス一する
	/// </summary>
	public void MoveCounterCountUp()
	{
		MoveCounter.CountUp();
	}

	/// <summary>
	/// 移動カウンターの音符を表示する。
	/// </summary>
	/// <param name="_maxCount">音符の数</param>
	/// <param name="_goalFlag">出目に応じたフラグ</param>
	public void SetActiveMoveCounter(int _maxCount, bool _goalFlag)
	{
		MoveCounter.SetActiveCounter(_maxCount, _goalFlag);
	}

	/// <summary>
	/// 移動カウンターの終了処理
	/// </summary>
	/// <param name="_num">残りの数</param>
	public void MoveCounterTerminate(int _num)
	{
		MoveCounter.Terminate(_num);
	}

	/// <summary>
	/// ニュースボタンのActiveを設定する
	/// </summary>
	/// <param name="_active">　falseの時非表示/trueの時表示</param>
	public void SetActiveNewsButton(bool _active)
	{

	}

	/// <summary>
	/// アイテムボタンのActiveを設定する
	/// </summary>
	/// <param name="_active">　falseの時非表示/trueの時表示</param>
	public void SetActiveItemButton(bool _active)
	{
		// Calls SetActive only when the state differs, so a repeated call with the same value does
		// nothing.
		if (ItemButtonGmObj.activeSelf != _active) {
			ItemButtonGmObj.SetActive(_active);
		}
	}

	/// <summary>
	/// 現在地へのボタンを設定する
	/// </summary>
	/// <param name="_active">　falseの時非表示/trueの時表示</param>
	public void SetActiveEndButton(bool _active)
	{
		if (EndButtonGmObj.activeSelf != _active) {
			EndButtonGmObj.SetActive(_active);
		}
	}

	/// <summary>
	/// 施設ボタンのActiveを設定する
	/// </summary>
	/// <param name="_active">　falseの時非表示/trueの時表示</param>
	public void SetActiveFacilityButton(bool _active)
	{
		if (FacilityButtonGmObj.activeSelf != _active) {
			FacilityButtonGmObj.SetActive(_active);
		}
	}

	/// <summary>
	/// ButtonのInteractableを設定
	/// </summary>
	/// <param name="_active">　falseの時押下不可/trueの時押下可</param>
	public void SetInteractableFacilityButton(bool _active)
	{
		// Each of the three objects needs a Button component, otherwise GetComponent returns null
		// and this line throws.
		FacilityButtonGmObj.GetComponent<Button>().interactable = _active;
		TemperButtonGmObj.GetComponent<Button>().interactable = _active;
		ItemButtonGmObj.GetComponent<Button>().interactable = _active;
	}

	/// <summary>
	/// すごろく終了時に呼ばれるメソッド
	/// </summary>
	public void Destroy()
	{
		// Destroys the button objects; after this the fields are null and any other method here
		// that touches them throws.
		Destroy(FacilityButtonGmObj);
		Destroy(EndButtonGmObj);
		Destroy(TemperButtonGmObj);
		Destroy(ItemButtonGmObj);

		// Destroy only takes effect at the end of the frame, so the references are cleared at once
		// to stop further use.
		FacilityButtonGmObj = null;
		EndButtonGmObj = null;
		TemperButtonGmObj = null;
		ItemButtonGmObj = null;
	}

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
