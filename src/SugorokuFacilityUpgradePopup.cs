/*
 * Asks for confirmation before a facility upgrade. Show stores the action for Yes, sets the title
 * from the txt_w_StrengtheningFacility label and opens a yes/no dialog through the base class.
 * Return and No both close it through the base close button.
 */
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

public class SugorokuFacilityUpgradePopup : PopUpBase {
  [SerializeField]
  private Button PositiveButtonView;
  [SerializeField]
  private Button NegativeButtonView;

  [SerializeField]
  private Text Comment;
  [SerializeField]
  private Text TitleText;

  // YesNoボタン.
  private System.Action OnTapYes;
  private System.Action OnTapNo;

  public void SetActive(bool _active) {
    if (gameObject.activeSelf != _active) {
      gameObject.SetActive(_active);
    }
  }

  public void Show(System.Action _action) {
    string _commentString = string.Empty;
    string _facilityName = string.Empty;
    OnTapYes = _action;

    TitleText.text = TextManager.GetOutGameTextByLabel("txt_w_StrengtheningFacility");
    _commentString = "クリスタルHOGE個を使って施設の強化を行います。\nよろしいですか？";
    if (0 < _facilityName.Length) {
      TitleText.text = TitleText.text.Replace(TextManager.GetOutGameTextByLabel("wrd_w_Facility"), _facilityName);
      _commentString = _commentString.Replace(TextManager.GetOutGameTextByLabel("wrd_w_Facility"), _facilityName);
    }

    // OnTapYES and OnTapNO are the private handlers below, not the stored action fields.
    DispGenericDialog_YesNo(true ,ShowStyle.Scale, OnTapYES, OnTapNO);
  }

  public void OnTapReturn() {
    Close();
  }

  public void Close() {
    OnTapGenericDialogCloseButton();
  }

  // YES/NO.
  private void OnTapYES(){
    if (OnTapYes != null) {
      OnTapYes();
    }
  }

  private void OnTapNO(){
    Close();
  }

  void Start() {

  }

  void Update() {

  }
}
