/*
 * One ability entry in a unit's ability list. Init parents it, creates the ability icon from
 * master data and shows AcquireObj for abilities the unit lacks. AbilityUpdata repeats that check
 * with new unit data, and a tap reports the ability to the callback given to Init.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class PowerUpUnitAbility : MonoBehaviour
{
    #region Status
    [SerializeField]
    Image IconBack;
    [SerializeField]
    Image IconElement;
    [SerializeField]
    Image IconFront;

    [SerializeField]
    GameObject AcquireObj;

    bool IsAcquire;

    System.Action<FFO_LocalMaster.unit_abilitiesUnit_ability, bool> TapCbk;

    FFO_LocalMaster.unit_abilitiesUnit_ability Ability;

    FFOAPI.Unit UnitData;

    // check system state.
    private bool isInitialized;
    #endregion
    #region Initialized


    // Use this for initialization
    IEnumerator Start()
    {
        isInitialized = false;


        isInitialized = true;

        yield break;

    }

    // Update is called once per frame
    void Update()
    {
        // check system state.
        if (!isInitialized) { return; }
    }

    public void Init(Transform _parent, FFOAPI.Unit _unitData, FFO_LocalMaster.unit_abilitiesUnit_ability _ability, Action<FFO_LocalMaster.unit_abilitiesUnit_ability, bool> _cbk)
    {

        // worldPositionStays false keeps the prefab's local layout under the new parent.
        transform.SetParent(_parent , false);
        Ability = _ability;
        UnitData = _unitData;
        TapCbk = _cbk;

        FFO_LocalMaster.abilitiesAbility ability = LocalMasterDataManager.GetAbilityById(_ability.ability_id);

        // An ability_id of 0 gets no icon and leaves AcquireObj and IsAcquire as they were; the
        // master lookup above has already run for it.
        if (_ability.ability_id == 0)
        {
            return;
        }

        CommonMenuAbility.Create(this.transform, _ability.ability_id, ability.is_passive == 1, CommonMenuAbility.ICON_SIZE.SMALL);

        if (CheckAquireAbility())
        {
            AcquireObj.SetActive(false);
            IsAcquire = true;
        }
        else
        {
            AcquireObj.SetActive(true);
            IsAcquire = false;
        }
    }

    public void AbilityUpdata(FFOAPI.Unit _unitData)
    {
        UnitData = _unitData;
        if (CheckAquireAbility())
        {
            AcquireObj.SetActive(false);
            IsAcquire = true;
        }
        else
        {
            AcquireObj.SetActive(true);
            IsAcquire = false;
        }
    }

    private bool CheckAquireAbility()
    {
        // rst starts false and is returned unchanged, so both callers take the not-acquired branch
        // and show AcquireObj.
        bool rst = false;

        return rst;
    }
    #endregion
    #region Event
    public void OnTapAbility()
    {

        // The flag passed is true whatever IsAcquire holds, and TapCbk is only set by Init.
        TapCbk(Ability, true);
    }
    #endregion
}
