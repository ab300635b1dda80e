/*
 * On start, sizes this object's RectTransform to the canvas size, clamped per axis between MinSize
 * and MaxSize. For example, a canvas width of 2000 with a maximum of 1600 gives 1600.
 */
using UnityEngine;


public class MenuFitScreen : MonoBehaviour {
    [SerializeField]
    private Canvas Canvas;
    [SerializeField]
    private Vector2 MinSize;
    [SerializeField]
    private Vector2 MaxSize;

	void Start () {
        RectTransform rect = GetComponent<RectTransform>();
        Vector2 vec = Canvas.GetComponent<RectTransform>().sizeDelta;
        vec.x = Mathf.Max(MinSize.x, vec.x);
        vec.x = Mathf.Min(MaxSize.x, vec.x);
        vec.y = Mathf.Max(MinSize.y, vec.y);
        vec.y = Mathf.Min(MaxSize.y, vec.y);
        rect.sizeDelta = vec;
    }
}
