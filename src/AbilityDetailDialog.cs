/*
 * Pops an ability detail panel out of a tapped icon and shrinks it back into it. Start assigns the
 * two tap handlers to AbilityIconView's events, and each handler receives the tapped icon's
 * Transform. SelectTrasn remembers that icon, so a second tap on the same one closes the panel and
 * a tap on another opens it from there. OpenAnime and CloseAmime both animate this object's own
 * transform, and IsClose stops a close from running twice.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AbilityDetailDialog : MonoBehaviour
{
    #region Value
    bool IsClose;

    [SerializeField]
    GameObject Dialog;
    [SerializeField]
    AbilityTopAbilityIconView AbilityIconView;
    [SerializeField]
    AbilityTopAbilityDetailView DetailAbilityView;

    /// <summary>
    /// Local position the panel settles at when open; when closed, the panel sits at the tapped
    /// icon's position with scale zero.
    /// </summary>
    readonly Vector3 VIEW_POS = new Vector3(0, 222, 0);

    [SerializeField]
    RectTransform SelectAbilityTrans;

    [SerializeField]
    TweenPos PosAnime;
    [SerializeField]
    TweenScale ScaleAnime;

    private bool isInitialized;

    private Transform SelectTrasn;

    #endregion

    #region Main
    
    private IEnumerator Start()
    {
        isInitialized = false;

        AbilityIconView.GetAbiliesIdEvents = OnTapAbiliesId;
        AbilityIconView.GetAbiliesUnitEvents = OnTapAbiliesUnit;

        isInitialized = true;

        yield break;
    }

    void Update()
    {
        // check system state.
        if (!isInitialized)
            return;
    }

    /// <summary>
    /// Ability Unitが押された時
    /// </summary>
    public void OnTapAbiliesUnit(FFO_LocalMaster.unit_abilitiesUnit_ability _ability, FFOAPI.Unit _unit, Transform _trans)
    {
        // ダイアログを開く
        if (SelectTrasn != null)
        {
            if (SelectTrasn == _trans)
            {
                CloseAmime();
                SelectTrasn = null;
                return;
            }
            else
            {
                SelectTrasn = _trans;
            }
        }
        else
        {
            SelectTrasn = _trans;
        }

        OpenAnime();
        DetailAbilityView.SetAbility(_ability , _unit);
    }

    /// <summary>
    /// Ability IDが押された時
    /// </summary>
    public void OnTapAbiliesId(int _id, FFOAPI.Unit _unit, Transform _trans)
    {
        // ダイアログを開く
        if (SelectTrasn != null)
        {
            if (SelectTrasn == _trans)
            {
                CloseAmime();
                return;
            }
            else
            {
                SelectTrasn = _trans;
            }
        }
        else
        {
            SelectTrasn = _trans;
        }

        OpenAnime();
        DetailAbilityView.SetAbility(_id, _unit);
    }

    /// <summary>
    /// Position runs from _fPos to _tPos, but scale runs from _tScale to _fScale. So OpenAnime,
    /// passing zero then one, grows the panel from 0 to 1 while it moves from the icon to VIEW_POS.
    /// Each step maps _f through Fade.Lerp with QuadOut easing and applies both values.
    /// </summary>
    private IEnumerator WindowAnimetionCR(Vector3 _tPos, Vector3 _fPos, Vector3 _tScale, Vector3 _fScale, float _time)
    {
        Vector3 Pos = new Vector3();
        Vector3 Scale = new Vector3();

        float current = 0;

        yield return StartCoroutine(NORVIRIX.Fade.FloatFade((_f) =>
        {
            current = NORVIRIX.Fade.Lerp(0.0f, 1.0f, _f, NORVIRIX.Easing.QuadOut);

            Pos = Vector3.Lerp(_fPos, _tPos, current);
            Scale = Vector3.Lerp(_tScale, _fScale, current);

            transform.localPosition = Pos;
            transform.localScale = Scale;

        }, _time));

        Debug.Log(SelectTrasn);
    }

    public void OpenAnime()
    {
        // SelectTrasn must already be set, because its local position is where the grow animation
        // starts.
        StartCoroutine(WindowAnimetionCR(VIEW_POS, SelectTrasn.localPosition , Vector3.zero, Vector3.one , 0.3f));
        IsClose = false;
    }

    public void CloseAmime()
    {
        // Returning early when the panel is already closed or nothing is selected avoids reading a
        // null SelectTrasn and replaying the shrink.
        if (IsClose)
            return;

        if (SelectTrasn == null)
            return;
        
        StartCoroutine(WindowAnimetionCR(SelectTrasn.localPosition, VIEW_POS , Vector3.one, Vector3.zero , 0.3f));
        IsClose = true;
        SelectTrasn = null;
    }

    #endregion
}
