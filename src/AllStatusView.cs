/*
 * Switches between a status panel and an ability list for the unit in MainMenu.UnitData. Phase
 * starts as STATUS in Start and ChangeView flips it, but ViewPhaseChange only shows or hides
 * StatusView. SetAbility rebuilds one PowerUpUnitAbility per master-data ability under the scroll
 * content. AbilityUpdata pushes new unit data to the entries already built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllStatusView : MonoBehaviour
{
    private enum ViewPhase
    {
        STATUS,
        ABILITY,
    }

    [SerializeField]
    GameObject StatusView;

    [SerializeField]
    ScrollRect AbilityScrollRect;
    [SerializeField]
    SortList AbilitySortList;
    [SerializeField]
    GameObject AbilityPrefab;

    ViewPhase Phase;

    List<PowerUpUnitAbility> AbilityList = new List<PowerUpUnitAbility>();

    // check system state.
    private bool isInitialized;

    #region MAIN

    private IEnumerator Start()
    {
        isInitialized = false;

        // 状態初期化.
        Phase = ViewPhase.STATUS;

        isInitialized = true;
        yield break;
    }

    void Update()
    {
        // check system state.
        if (!isInitialized) { return; }

    }
#endregion

    //  スキルを生成
    private PowerUpUnitAbility Create(Transform _parent, FFOAPI.Unit _unitData, FFO_LocalMaster.unit_abilitiesUnit_ability _ability, Action<FFO_LocalMaster.unit_abilitiesUnit_ability, bool> _cbk)
    {
        GameObject createObj = FFO.Instantiate(AbilityPrefab);

        PowerUpUnitAbility ability = createObj.GetComponent<PowerUpUnitAbility>();
        ability.Init(_parent, _unitData, _ability, _cbk);

        ability.gameObject.SetActive(true);

        return ability;
    }

    public void Init()
    {
        // Applies the current Phase without changing it, so the panel reappears in whichever view
        // was last chosen.
        ViewPhaseChange(Phase);
    }

    private void SetAbility()
    {
        foreach(PowerUpUnitAbility abi in AbilityList)
        {
            // Destroy only takes effect at the end of the frame, so the entry is deactivated first
            // to disappear from the list straight away.
            abi.gameObject.SetActive(false);
            Destroy(abi.gameObject);
        }
        AbilityList.Clear();

        List<FFO_LocalMaster.unit_abilitiesUnit_ability> abilityList = LocalMasterDataManager.GetUnitAbilityList(MainMenu.UnitData.id);

        foreach (FFO_LocalMaster.unit_abilitiesUnit_ability abi in abilityList)
        {
            PowerUpUnitAbility powerUpUnitAbility = Create(AbilityScrollRect.content, MainMenu.UnitData, abi, OnTapAbility);
            AbilityList.Add(powerUpUnitAbility);
        }

        // The scroll size and positions are recomputed only after every new entry has been added,
        // so the list is laid out once for the full set.
        AbilitySortList.UpdateScrollSize();
        AbilitySortList.Reposition();
    }

    public void AbilityUpdata(FFOAPI.Unit _unitData)
    {

        foreach (PowerUpUnitAbility abi in AbilityList)
        {
            abi.AbilityUpdata(_unitData);
        }
    }

    private void ViewPhaseChange(ViewPhase _phase)
    {
        StatusView.SetActive(_phase == ViewPhase.STATUS);
    }

    #region Event

    public void ChangeView()
    {
        // With two phases, each call toggles: STATUS becomes ABILITY and ABILITY becomes STATUS.
        switch (Phase)
        {
            case ViewPhase.STATUS:
                Phase = ViewPhase.ABILITY;
                break;

            case ViewPhase.ABILITY:
                Phase = ViewPhase.STATUS;
                break;
        }

        ViewPhaseChange(Phase);
    }

    private void OnTapAbility(FFO_LocalMaster.unit_abilitiesUnit_ability _ability, bool _isAcquire)
    {
    }
    #endregion
}
