/*
 * Plays the dice animation for the stored number, then moves the dice rect 90 units down and
 * resizes it to 160 by 148.
 */
using UnityEngine;

public class SUgoorkuFinishAnimation : MonoBehaviour {
  [SerializeField]
  private Animator DiceAnimator;

  public RectTransform DiceTrans;
  private int DiceNo;
  public void SetDiceno(int _no) {
    DiceNo = _no;
  }

  public void ShowDice() {
    DiceAnimator.Play("sug_dice_" + DiceNo);
    Vector2 _size = DiceTrans.anchoredPosition;
    DiceTrans.anchoredPosition = new Vector2(_size.x , _size.y - 90);
    DiceTrans.sizeDelta = new Vector2(160 ,148);
  }
  void Start() {

  }

  void Update() {

  }
}
