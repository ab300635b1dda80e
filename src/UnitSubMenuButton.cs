/*
 * Holds a touch flag that EventTouchButton latches and that only Start or an assignment clears,
 * and exposes the sibling Button's interactable flag as enableState.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// サブメニュー画面ボタンの情報を管理します。
/// </summary>
public class UnitSubMenuButton : MonoBehaviour {

  private bool _touchState;

  public bool touchState {
    get { return _touchState; }
    set { _touchState = value; }
  }

  public bool enableState {
    get { return GetComponent<Button>().interactable; }
    set { GetComponent<Button>().interactable = value; }
  }

  private void Start () {
    touchState = false;
  }


  private void Update () {
  }

  public void EventTouchButton() {
    touchState = true;
  }
}
