/*
 * Shows a yes/no dialog through the base class and runs the given callback on Yes.
 */
using UnityEngine;

public class EquipmentConfirmationPopup : PopUpBase
{
	[SerializeField] System.Action YesCallback;

	void Start () {

	}
	
	void Update () {

	}

	public void Show(System.Action _YesCallback) {
		YesCallback = _YesCallback;
		DispGenericDialog_YesNo(true, ShowStyle.Scale, _YesCallback, null);
	}

}
