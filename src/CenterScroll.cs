/*
 * Snaps a ScrollRect's content so that a chosen child sits at the content origin, easing toward it
 * and notifying listeners when it arrives. SetItem must run first: it stores the content, collects
 * its active children into ItemList and selects the first one. Any selection change sets IsMove,
 * and Update then calls MoveCenter each frame until the item is within 5 units. OnEndDrag picks
 * the item nearest the projected stop point, optionally limited to MoveIndex steps.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class CenterScroll : MonoBehaviour, IBeginDragHandler, IEndDragHandler {
    private RectTransform Content;
    private ScrollRect ScrollRect = null;

    private float ScrollSpeed = 0.1f;

    private bool IsMove = false;
    private int NearItemIndex = 0;
    private List<RectTransform> ItemList = new List<RectTransform>();
    [SerializeField]
    private int MoveIndex = 0;
    [SerializeField]
    private MenuSoundManager.SoundType Sound  ;

    private RectTransform _SelectItem = null;
    public RectTransform SelectItem {
        get { return _SelectItem; }
        set {
            if (value != null) {
                // Null, or an item not in ItemList, is ignored and leaves the current selection
                // unchanged.
                int nIndex = ItemList.FindIndex((RectTransform rect) => rect == value);
                if (nIndex != -1) {
                    NearItemIndex = nIndex;
                    IsMove = true;
                    _SelectItem = value;
                }
            }
        }
    }

    private List<Action<int>> _ScrollEnd = new List<Action<int>>();
    public Action<int> AddScrollEndList {
        set {
            // Null entries are pruned before adding, but duplicates are kept, so a handler added
            // twice runs twice.
            _ScrollEnd.RemoveAll(a => a == null);
            _ScrollEnd.Add(value);
        }
    }
    private Action<int> _ScrollMove = null;
    public Action<int> SetScrollMove {
        set { _ScrollMove = value; }
    }

    public int GetCenterNumber {
        get {
            return NearItemIndex;
        }
    }
    public int SetCenterNumber {
        set {
            // With three items, values 0 to 2 select an item and start the move; 3 or more are
            // ignored.
            if(value < GetCount) {
                IsMove = true;
                NearItemIndex = value;
                _SelectItem = ItemList[value];
            }
        }
    }

    public int GetCount {
        get {
            return ItemList.Count;
        }
    }


    /// <summary>
    /// Jumps without animation. On each scrolling axis the content is offset by the item's negated
    /// position, so an item at x 300 puts the content at x -300; a non-scrolling axis is set to 0.
    /// </summary>
    public int SetPosition {
        set {
            Debug.Log("" + value + "<" + ItemList.Count);
            if (value < ItemList.Count) {
                _SelectItem = ItemList[value];
                NearItemIndex = value;
                Vector2 vec = -_SelectItem.anchoredPosition;
                if (!ScrollRect.horizontal)
                    vec.x = 0;
                if (!ScrollRect.vertical)
                    vec.y = 0;
                Content.anchoredPosition = vec;
            }
        }
    }
    
    void Start () {
        if (ScrollRect == null)
            ScrollRect = GetComponent<ScrollRect>();
        if (ScrollRect!=null) {
            if (ScrollRect.content.childCount == 0)
                return;
            ScrollRect.onValueChanged.AddListener(OnChangeScroll);
        }
	}

    void Update() {
        // Destroyed items compare equal to null in Unity and are removed here. Reassigning through
        // SelectItem restarts the move to whichever item now holds the old index.
        while (ItemList.Contains(null)) {
            ItemList.Remove(null);
            if (NearItemIndex < ItemList.Count)
                SelectItem = ItemList[NearItemIndex];
        }
        if (IsMove)
            MoveCenter();
    }

    public void SetItem(RectTransform content) {
        if (ScrollRect == null) {
            ScrollRect = GetComponent<ScrollRect>();
        }

        if (ScrollRect == null)
            return;

        Content = content;
        _SelectItem = null;
        ItemList.Clear();
        foreach (RectTransform child in Content) {
            if (!child.gameObject.activeSelf)
                continue; ;
            ItemList.Add(child);
        }
        // This counts all children, inactive ones included, so content whose children are all
        // inactive still reaches the branch that sets NearItemIndex to -1.
        if (Content.childCount <= 0)
            return;

        Vector2 vec = content.anchoredPosition;
        if(ScrollRect.vertical)
            vec.y = 0;
        if (ScrollRect.horizontal)
            vec.x = 0;
        content.anchoredPosition = vec;
        if (ItemList.Count > 0) {
            SelectItem = ItemList[0];
            if(_ScrollEnd != null)
                foreach (var func in _ScrollEnd) {
                    func(NearItemIndex);
                }
        }
        else {
            NearItemIndex = -1;
        }
    }
    void MoveCenter() {
        if (_SelectItem == null)
            return;
        // Content position plus item position is the item's current offset from the origin, and
        // negating it gives the remaining gap. For example, an item at 200 with content at -150
        // leaves -50.
        Vector2 vec = -(_SelectItem.anchoredPosition + Content.anchoredPosition);
        if(!ScrollRect.horizontal)
            vec.x = 0;
        if(!ScrollRect.vertical)
            vec.y = 0;

        // Each frame moves by the gap times ScrollSpeed times unscaled frame time, so the approach
        // slows as the gap shrinks.
        Content.Translate(vec * ScrollSpeed * Time.unscaledDeltaTime);
        if (_ScrollMove != null)
            _ScrollMove(NearItemIndex);

        // Below 5 units the remainder is applied at once and inertia is cleared. The end listeners
        // then fire once before IsMove stops the loop.
        if (vec.magnitude < 5) {
            Content.anchoredPosition += vec;
            ScrollRect.velocity = Vector2.zero;
            if (_ScrollEnd != null)
                foreach (var func in _ScrollEnd) {
                    func(NearItemIndex);
                }
            IsMove = false;
        }
    }


    public void LeftScroll() {
        if (NearItemIndex - 1 < 0)
            return;
        NearItemIndex--;
        
        IsMove = true;
        _SelectItem = ItemList[NearItemIndex];
    }

    public void RightScroll() {
        if (NearItemIndex >= ItemList.Count - 1)
            return;
        NearItemIndex++;

        IsMove = true;
        _SelectItem = ItemList[NearItemIndex];
    }

    private void OnChangeScroll(Vector2 value) {
    }

    public void OnBeginDrag(PointerEventData ped) {
        IsMove = false;
    }

    public void OnEndDrag(PointerEventData ped) {
        // A quarter of the release velocity is added as a lookahead, so a fast flick lands farther
        // along.
        Vector2 vec = ScrollRect.velocity*0.25f;
        int nOldIndex = NearItemIndex;
        float nSize = 10000;
        int index = 0;
        foreach (RectTransform rect in ItemList) {
            if (rect == null)
                continue;
            Vector2 temp = Content.anchoredPosition + rect.anchoredPosition + vec;
            if (!ScrollRect.vertical)
                temp.y = 0;
            if (!ScrollRect.horizontal)
                temp.x = 0;
            float t = temp.magnitude;
            // Keeps the item closest to the origin on the scrolling axes; on a tie the earlier
            // index wins.
            if (nSize > t) {
                NearItemIndex = index;
                nSize = t;
            }
            index++;
        }

        if (nOldIndex != NearItemIndex) {
            // For example, an old index of 2, a nearest index of 6 and a MoveIndex of 1 give 3.
            if (MoveIndex > 0) {
                if (NearItemIndex > nOldIndex + MoveIndex)
                    NearItemIndex = nOldIndex + MoveIndex;
                if (NearItemIndex < nOldIndex - MoveIndex)
                    NearItemIndex = nOldIndex - MoveIndex;
            }
            _SelectItem = ItemList[NearItemIndex];
            MenuSoundManager.Play(Sound);
        }
        // This is set even when the index is unchanged, so a drag that stays on one item snaps
        // back to it.
        IsMove = true;
        ScrollRect.velocity = Vector2.zero;
    }
    
    private void OnMenuChange() {
        _ScrollEnd.Clear();
    }
}
