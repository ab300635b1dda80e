/*
 * Holds party state kept across menu changes: five parties, an IsEdit flag and per-party unit ID
 * lists. UpdataUnitData puts an updated unit into every party slot with the same user_unit_id.
 */
using System.Collections.Generic;

using FFOAPI;

public class PartiesEditData
{
    // T……状態保持クラス、 X……保持してないクラス
    // メニュー遷移時に必要な値

    public FFOAPI.Party[] PartiesData = new FFOAPI.Party[5];						// X 5パーティ情報保持
    public bool IsEdit;												// T 保存するかどうか
    public List<List<int>> OriginalUserUnitIds = new List<List<int>>();             // T パーティに所属しているユニット情報のid保持

    /// <summary>
    /// ユニットの情報が更新されたので、更新してあげる
    /// </summary>
    public void UpdataUnitData(FFOAPI.Unit _unit)
    {
        int count = 0;
        foreach (var party in PartiesData)
        {
            // Every PartiesData entry must be non-null with units set before this runs.
            for (int i = 0; party.units.Length > i; i++)
            {
                if (party.units[i].user_unit_id == _unit.user_unit_id)
                {
                    party.units[i] = _unit;
                }
            }
            count++;
        }
    }
}
