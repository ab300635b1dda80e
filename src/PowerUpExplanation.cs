/*
 * Shows the explanation panel of the power-up screen in one of four states: nothing selected, a
 * selected status, that status at max level, or every status at max. SetPowerUpStatus chooses
 * between the two single-status views and keeps the status and dialog callbacks, which
 * OnTapPowerUpButton passes to the confirmation dialog. ResetExplanetion returns to the
 * nothing-selected view and releases the stored status.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpExplanation : MonoBehaviour
{
    /// <summary>
    /// Fixed slots for soul icons; SetSoulIcon uses each soul's index as its slot, so a fifth soul
    /// would throw an out-of-range exception.
    /// </summary>
    static readonly List<Vector2> SOUL_ICON_POS = new List<Vector2>()
    {
        new Vector2(-170, -8),
        new Vector2(-50, -8),
        new Vector2(70, -8),
        new Vector2(180, -8),
    };

    #region Main
    [SerializeField]
    GameObject NotSelect;
    [SerializeField]
    GameObject SelectStatus;
    [SerializeField]
    GameObject LevelMaxStatus;
    [SerializeField]
    GameObject ALLLevelMaxLevelView;

    [SerializeField]
    Text CountManaText;
    [SerializeField]
    Text HaveManaText;

    [SerializeField]
    CommonButton PowerUpButton;

    [SerializeField]
    PowerUpConfirmationDialog PowerUpConfirmationDialog;

    [SerializeField]
    Transform SoulIconParent;

    List<SoulIcon> SoulList = new List<SoulIcon>();

    PowerUpUnitStatus Status;
    System.Action DialogYes;
    System.Action DialogNo;

    // check system state.
    private bool isInitialized;

    // Use this for initialization
    private IEnumerator Start()
    {
        isInitialized = false;

        NotSelect.SetActive(true);

        isInitialized = true;

        yield break;
    }

    void Update()
    {
        // check system state.
        if (!isInitialized) { return; }
    }
    #endregion

    public void SetAllStatusLevelMax()
    {
        NotSelect.SetActive(false);
        LevelMaxStatus.SetActive(false);
        SelectStatus.SetActive(false);
        ALLLevelMaxLevelView.SetActive(true);

    }

    public void SetPowerUpStatus(PowerUpUnitStatus _status, System.Action _dialogYesCallback, System.Action _dialogNoCallback)
    {
        SoulIconClear();

        NotSelect.SetActive(false);

        // At max level the status and callbacks are not stored, so any earlier selection stays in
        // Status.
        if(_status.GetIsLevelMax)
        {
            LevelMaxStatus.SetActive(true);
            SelectStatus.SetActive(false);
            ALLLevelMaxLevelView.SetActive(false);
        }
        else
        {
            LevelMaxStatus.SetActive(false);
            SelectStatus.SetActive(true);
            ALLLevelMaxLevelView.SetActive(false);

            Status = _status;
            DialogYes = _dialogYesCallback;
            DialogNo = _dialogNoCallback;
        }
    }

    private void SetSoulIcon( FFOAPI.Statusinfo.SoulStatus[] _soulList)
    {
        for(int i = 0; i < _soulList.Length; i++)
        {
            SoulList.Add(SoulIcon.Create(SoulIconParent, SOUL_ICON_POS[i], _soulList[i]));

            // A single soul that cannot be used is enough to switch the power-up button off.
            if (!SoulList[SoulList.Count - 1].IsPowerUpOk)
                PowerUpButton.IsActive = false;
        }
    }

    private void SoulIconClear()
    {
        foreach(var soul in SoulList)
        {
            Destroy(soul.gameObject);
        }

        SoulList.Clear();
    }

    public void ResetExplanetion()
    {
        SelectStatus.SetActive(false);
        LevelMaxStatus.SetActive(false);
        ALLLevelMaxLevelView.SetActive(false);

        NotSelect.SetActive(true);

        SoulIconClear();

        // Null until a status below max level has been selected; in that case, that status is told
        // to release its selection.
        if (Status != null)
            Status.SelectRelease();
    }

    public void OnTapPowerUpButton()
    {
        // Passes the status name, current value and next value to the dialog, along with the
        // callbacks kept by SetPowerUpStatus.
        PowerUpConfirmationDialog.SetDialog( Status.GetStatusName, Status.GetNowStatusNum, Status.GetNextStatus, DialogYes, DialogNo);
    }
}
