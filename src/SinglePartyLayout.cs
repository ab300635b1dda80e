/*
 * Shows up to three party members in the PartyUnits views, passing each its slot index and the tap
 * callback, and hides the slots left empty. IsTapSound and ShowLevel forward one setting to every
 * view.
 */
using UnityEngine;
using System.Collections;

public class SinglePartyLayout : MonoBehaviour
{
    [SerializeField]
    PartyItemUnitView[] PartyUnits;

    bool isInitialized = false;

    public bool SetActive
    {
        set
        {
            gameObject.SetActive(value);
        }
    }

    bool _IsTapSound = true;
    public bool IsTapSound
    {
        get
        {
            return _IsTapSound;
        }
        set
        {
            _IsTapSound = value;
            foreach(PartyItemUnitView view in PartyUnits)
            {
                view.IsTapButtonSound = _IsTapSound;
            }
        }
    }

    IEnumerator Start()
    {
        isInitialized = false;
        isInitialized = true;
        yield break;
    }

    void Update()
    {
        if (!isInitialized)
            return;
    }

    public void SetPartyInformation(FFOAPI.Party _party, System.Action<FFOAPI.Unit, int> _unitTapCallBack)
    {
        SetParty(_party, _unitTapCallBack);
    }

    private void SetParty(FFOAPI.Party _party, System.Action<FFOAPI.Unit, int> _unitTapCallBack)
    {
        // Units fill views from slot 0, and the remaining slots up to index 2 are hidden.
        // PartyUnits therefore needs at least three views and one for every unit.
        int index = 0;
        foreach(FFOAPI.Unit unit in _party.units)
        {
            PartyUnits[index].SetUnit(unit, index, _unitTapCallBack);
            index += 1;
        }

        for (; index < 3; index++)
        {
            PartyUnits[index].IsActive = false;
        }
    }

    public void ShowLevel(bool _isShow)
    {
        foreach (PartyItemUnitView unit in PartyUnits)
        {
            unit.ShowLevel = _isShow;
        }
    }
}
