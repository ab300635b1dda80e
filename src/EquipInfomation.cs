/*
 * Plain data object that carries one equipment entry's ID, type, name and description strings. It
 * is filled either through the constructor or by copying all four values out of an EquipInfoUI
 * with SetInformation.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 装備情報
/// </summary>
public class EquipInfomation
{
    private string _IDName;
    private string _TypeName;
    private string _EquipName;
    private string _EquipComment;

    /// <summary>
    /// Takes id before type, the reverse of EquipInfoUI.EquipInitialize, so the arguments must be
    /// swapped when moving values between the two.
    /// </summary>
    public EquipInfomation(string id,string type,string name , string comment)
    {
        _IDName = id;
        _TypeName =type;
        _EquipName = name;
        _EquipComment = comment;
    }
    /// <summary>
    /// 装備のID名
    /// </summary>
    public string IDName
    {
        get { return _IDName; }
        set { _IDName = value; }
    }
    /// <summary>
    /// 装備の種類
    /// </summary>
    public string TypeName
    {
        get { return _TypeName; }
        set { _TypeName = value; }
    }
    /// <summary>
    /// 装備の名前
    /// </summary>
    public string EquipName
    {
        get { return _EquipName; }
        set { _EquipName = value; }
    }
    /// <summary>
    /// 装備の説明文
    /// </summary>
    public string EquipCommnet
    {
        get { return _EquipComment; }
        set { _EquipComment = value; }
    }
    public void SetInformation(EquipInfoUI ui)
    {
        this._IDName = ui.EquipID;
        this._TypeName = ui.EquipType;
        this._EquipName = ui.EquipName;
        this._EquipComment = ui.EquipComment;
    }
}
