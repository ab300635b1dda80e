using UnityEngine;
using UnityEngine.UI;
using FFO_LocalMaster;



#region IF
/// <summary>
/// メニューソートに使用するエントリーの抽象クラス
/// </summary>
public interface IMenuSortEntryBase
{
    /// <summary>
    /// ソートの結果
    /// </summary>
    long MainSortResult { get;set; }
    /// <summary>
    /// サブソートの結果
    /// </summary>
    int SubSortResult { get;set; }
    /// <summary>
    /// サブソートの種類
    /// </summary>
    int GetSubSort();
    /// <summary>
    /// ソート値の取得する。
    /// </summary>
    long GetSort(MenuSortPopup.SortName _sortNo);
    /// <summary>
    /// フィルター処理を行う場合はその値を取得する。
    /// </summary>
    bool IsFilter ( MenuSortPopup.FilterType _filterType, MenuSortPopup.FilterName _filterName);
    /// <summary>
    /// フィルター処理の値を設定する。
    /// </summary>
    void SetFilter(bool _enable);
    /// <summary>
    /// フィルター処理の値を取得する。
    /// </summary>
    bool GetFilter();
}
#endregion
