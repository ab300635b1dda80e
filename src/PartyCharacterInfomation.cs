/*
 * Groups the five EquipInfomation slots of one party character: weapon, head, body, leg and
 * accessories. Each slot is passed by position to the constructor and can be replaced later
 * through its property.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 編成キャラクターのデータ
/// </summary>
public class PartyCharacterInfomation
{
    public PartyCharacterInfomation(EquipInfomation weapon,EquipInfomation head,EquipInfomation body,EquipInfomation leg,EquipInfomation accessories)
    {
        Weapon      =   weapon;
        Head        =   head;
        Body        =   body;
        Leg         =   leg;
        Accessories =   accessories;
    }

    public EquipInfomation Weapon      {get;set;}
    public EquipInfomation Head        {get;set;}
    public EquipInfomation Body        {get;set;}
    public EquipInfomation Leg         {get;set;}
    public EquipInfomation Accessories {get;set;}

}
