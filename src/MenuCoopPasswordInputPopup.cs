using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// コーオプ合言葉入力ポップアップ
/// </summary>
public class MenuCoopPasswordInputPopup : PopUpBase
{

	bool isInitialized = false;
	// Use this for initialization
	IEnumerator Start()
	{
		isInitialized = false;
		
		isInitialized = true;
		yield break;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!isInitialized)
			return;
	}

	/// <summary>
	/// Its text is read only when "Yes" is pressed, so whatever the player typed by then is passed
	/// on.
	/// </summary>
	[SerializeField] InputField InputField;

	System.Action<string> ShowReturn;

	/// <summary>
	/// コーオプバトルボード合言葉入力ダイアログ
	/// </summary>
	/// <param name="_Yes">Yesボタン</param>
	public void Show( System.Action<string> _Yes)
	{
		ShowReturn = _Yes;
		DispGenericDialog_YesNo(true, ShowStyle.Scale, ShowCB);
	}

	void ShowCB()
	{
		if(ShowReturn != null)
			ShowReturn(InputField.text);
	}

	/// <summary>
	/// Focuses the input when the dialog opens so the keyboard comes up without a tap.
	/// </summary>
	protected override void DialogShow(){
		InputField.ActivateInputField ();
	}
}
