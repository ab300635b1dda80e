/*
 * Wraps a ScrollRect's children around so the content appears endless. Start forces unrestricted
 * movement and calls UpdateSize, which records each child and a bounding box around all of them,
 * re-centred on zero. After that, UpdateScroll runs every frame and moves any child that has left
 * the box by one box width or height to the opposite side. UpdateScrollRight and UpdateScrollLeft
 * do the same for a single horizontal direction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class InfiniteScroll : MonoBehaviour {
    private ScrollRect ScrollRect;
    private RectTransform ScrollTrans;
    private bool isInitialized = false;

    private Rect ScrollSize = new Rect();
    private List<RectTransform> EntryList = new List<RectTransform>();

    IEnumerator Start() {
        isInitialized = false;

        if (ScrollRect == null) {
            ScrollRect = GetComponent<ScrollRect>();
        }
        // Unrestricted movement stops the ScrollRect from clamping the content at its edges, and
        // the wrapping depends on that.
        ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        ScrollTrans = ScrollRect.GetComponent<RectTransform>();
        UpdateSize();

        isInitialized = true;
        yield break;
    }

    void Update() {
        if (!isInitialized)
            return;
        UpdateScroll();
    }

    public void UpdateSize() {
        EntryList.Clear();
        // The rect starts at zero and only grows, so the bounds always include the origin even if
        // every child lies to one side.
        ScrollSize.Set(0, 0, 0, 0);
        if (ScrollRect==null ) {
            ScrollRect = GetComponent<ScrollRect>();
        }
        foreach (RectTransform rect in ScrollRect.content) {
            if (rect != null) {
                // Each edge is the local position minus or plus size times pivot; a child at x 100
                // with width 50 and pivot 0.5 spans 75 to 125.
                if (ScrollSize.xMin > rect.localPosition.x - rect.sizeDelta.x * rect.pivot.x) {
                    ScrollSize.xMin = rect.localPosition.x - rect.sizeDelta.x * rect.pivot.x;
                }
                if (ScrollSize.xMax < rect.localPosition.x + rect.sizeDelta.x * (1 - rect.pivot.x)) {
                    ScrollSize.xMax = rect.localPosition.x + rect.sizeDelta.x * (1 - rect.pivot.x);
                }
                if (ScrollSize.yMin > rect.localPosition.y - rect.sizeDelta.y * rect.pivot.y) {
                    ScrollSize.yMin = rect.localPosition.y - rect.sizeDelta.y * rect.pivot.y;
                }
                if (ScrollSize.yMax < rect.localPosition.y + rect.sizeDelta.y * (1 - rect.pivot.y)) {
                    ScrollSize.yMax = rect.localPosition.y + rect.sizeDelta.y * (1 - rect.pivot.y);
                }
                EntryList.Add(rect);
            }
        }
        // Re-centring keeps the width and height but moves the box so it is symmetric about zero:
        // bounds of -100 to 300 become -200 to 200.
        ScrollSize.center = Vector2.zero;
        Debug.Log(ScrollSize);
    }

    private void UpdateScroll() {
        foreach (RectTransform rect in EntryList) {
            Vector2 vec = rect.localPosition;
            if (ScrollRect.vertical) {
                // pos is the child's position as seen by the view once the content offset is
                // added; a child past an edge jumps one full extent the other way.
                float pos = vec.y + ScrollRect.content.localPosition.y;

                if (pos > ScrollSize.yMax) {
                    vec.y -= ScrollSize.height;
                }
                else if (pos < ScrollSize.yMin) {
                    vec.y += ScrollSize.height;
                }
            }

            if (ScrollRect.horizontal) {
                float pos = vec.x + ScrollRect.content.localPosition.x;
                if (pos > ScrollSize.xMax) {
                    vec.x -= ScrollSize.width;
                }
                else if (pos < ScrollSize.xMin) {
                    vec.x += ScrollSize.width;
                }
            }
            rect.localPosition = vec;
        }
    }

    /// <summary>
    /// Handles only children past xMax, moving each of them left by one box width.
    /// </summary>
    public void UpdateScrollRight() {
        foreach (RectTransform rect in EntryList) {
            Vector2 vec = rect.localPosition;
            if (ScrollRect.horizontal) {
                float pos = vec.x + ScrollRect.content.localPosition.x;
                if (pos > ScrollSize.xMax) {
                    vec.x -= ScrollSize.width;
                }
            }
            rect.localPosition = vec;
        }
    }

    public void UpdateScrollLeft() {
        foreach (RectTransform rect in EntryList) {
            Vector2 vec = rect.localPosition;
            if (ScrollRect.horizontal) {
                float pos = vec.x + ScrollRect.content.localPosition.x;
                if (pos < ScrollSize.xMin) {
                    vec.x += ScrollSize.width;
                }
            }
            rect.localPosition = vec;
        }
    }
}
