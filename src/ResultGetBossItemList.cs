/*
 * Builds the list of equipment won in a quest. Each weapon, then each armor, then each accessory
 * becomes a ResultEquipmentData item under the scroll view's content. All three share one counter,
 * so each item's Init value keeps rising across types. LastEquipment points at the final item
 * created, and the skip and visibility checks depend on it. When nothing was created, a "no items"
 * message is shown instead and setup stops.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ResultGetBossItemList : ResultBaseView
{
    #region SerializeField
    [SerializeField] private ScrollRect ScrollRect;        // スクロールビュー
    #endregion

    #region 変数
    /// <summary>
    /// Holds the most recently created item of any type. It stays null when the result had no
    /// equipment.
    /// </summary>
    private ResultEquipmentData LastEquipment = null;   // 最後のアイテム
    private List<ResultEquipmentData> EquipmentList = new List<ResultEquipmentData>();
    /// <summary>
    /// This counter is shared by all three Create methods. For example, the third item overall gets
    /// 2 * 0.5 + 1.0 = 2.0, whatever its type.
    /// </summary>
    private int WaponCount = 0;
    #endregion

    [SerializeField]
    private GameObject NoGetItemMessage = null;

    /// <summary>
    /// EquipmentList is not cleared here, so a second call would add a new set of items alongside
    /// the first.
    /// </summary>
    public override void Init()
    {
        if (ResultMenu.QuestResultReturn.parts != null)
        {
            CreateWeaponList(ResultMenu.QuestResultReturn.parts.weapons);
            CreateArmorList(ResultMenu.QuestResultReturn.parts.armors);
            CreateAccessoryList(ResultMenu.QuestResultReturn.parts.accessories);
        }

        // 装備が一つも無い場合
        if (EquipmentList.Count <= 0)
        {
            NoGetItemMessage.SetActive(true);

            return;
        }
        else
        {
            NoGetItemMessage.SetActive(false);
        }

        // The callback returns early with a warning when the selected party has no units.
        // Otherwise it does nothing further.
        if (LastEquipment != null)
        {
            // アニメーション終了時のコールバック関数
            LastEquipment.AnimeEndCallBack = (ResultEquipmentData _item) =>
            {
                if (MainMenu.SelectedParty.units == null)
                {
                    Debug.LogWarning("パーティのユニットデータがありません");
                    return;
                }
            };
        }
    }

    public override void UpdateView()
    {
        // Only turns CanChildAnimation on. Once it is set, later calls change nothing.
        if (!CanChildAnimation)
        {
            CanChildAnimation = true;
        }
    }

    private void CreateWeaponList(FFOAPI.Weapon[] _weaponList)
    {
        // A null category from the response is skipped, so the other categories are still built.
        if (_weaponList == null)
            return;

        foreach(var weapon in _weaponList)
        {
            CreateWeapon(weapon);
        }
    }

    private void CreateArmorList(FFOAPI.Armor[] _armorList)
    {
        if (_armorList == null)
            return;
        foreach (var armor in _armorList)
        {
            CreateArmor(armor);
        }
    }

    private void CreateAccessoryList(FFOAPI.Accessory[] _accessoryList)
    {
        if (_accessoryList == null)
            return;
        foreach (var accessory in _accessoryList)
        {
            CreateAccessory(accessory);
        }
    }

    private void CreateWeapon(FFOAPI.Weapon _weapon)
    {
        var equipment = ResultEquipmentData.Create(ScrollRect.content, this);
        // Two weapons alone get 1.0 and 1.5.
        equipment.Init(false, WaponCount * 0.5f+1.0f, _weapon);
        EquipmentList.Add(equipment);
        LastEquipment = equipment;
        WaponCount++;
    }
    private void CreateArmor(FFOAPI.Armor _armor)
    {
        var equipment = ResultEquipmentData.Create(ScrollRect.content, this);
        equipment.Init(false, WaponCount * 0.5f + 1.0f,  _armor);
        EquipmentList.Add(equipment);
        LastEquipment = equipment;
        WaponCount++;
    }
    private void CreateAccessory(FFOAPI.Accessory _accessory)
    {
        var equipment = ResultEquipmentData.Create(ScrollRect.content, this);
        equipment.Init(false, WaponCount * 0.5f + 1.0f,  _accessory);
        EquipmentList.Add(equipment);
        LastEquipment = equipment;
        WaponCount++;
    }

    /// <summary>
    /// Reveals every created item at once, but only while this view's GameObject is active itself.
    /// </summary>
    public override void UpdateSkip()
    {
        // アクティブなら
        if (gameObject.activeSelf)
        {
            // クエストから入手したアイテム
            foreach (var equipment in EquipmentList)
            {
                equipment.ShowEquipment();
            }
        }
    }
    public override bool IsSkip()
    {
        // Skipping is offered while the last item created has not yet reported IsShow.
        return LastEquipment != null && LastEquipment.IsShow == false;
    }

    public override bool IsViewShow()
    {
        // The view counts as having content only if at least one item was created.
        return LastEquipment != null;
    }
}
