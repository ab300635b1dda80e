/// <summary>
/// 端末に保存するユーザーデータ：一覧の並び順と絞り込み（画面ごと）
/// </summary>
public partial class UserData
{
	/// <summary>
	/// Stored apart from the other parts, so sort data is read and written on its own.
	/// </summary>
	private const string PrefsKey_Sort = "UserData_Sort";

	public class SortSaveData
	{
		public class SortInfo
		{
			public class FilterInfo
			{
				public MenuSortPopup.FilterType Type;
				/// <summary>
				/// Empty arrays rather than null, so a default entry has no names and no filters.
				/// </summary>
				public MenuSortPopup.FilterName[] Names = new MenuSortPopup.FilterName[0];
			}

			public MenuSortPopup.SortName SortNo = MenuSortPopup.SortName.None;	// None: その一覧の最初の並び
			public bool IsAsc;
			public FilterInfo[] Filter = new FilterInfo[0];
		}

		/// <summary>
		/// One SortInfo per list screen, each starting with SortName.None, IsAsc false and no
		/// filters.
		/// </summary>
		public SortInfo PartyEditUnit = new SortInfo();
		public SortInfo PowerUpUnit = new SortInfo();
		public SortInfo ReleaseUnit = new SortInfo();
		public SortInfo PowerUpEquipmentWeapon = new SortInfo();
		public SortInfo PowerUpEquipmentArmor = new SortInfo();
		public SortInfo ReceRequest = new SortInfo();
	}

	public static SortSaveData SortData = new SortSaveData();

	/// <summary>
	/// Defines the partial method that UserData.Load calls last, replacing SortData from storage or
	/// with defaults.
	/// </summary>
	static partial void LoadSortData()
	{
		SortData = Read( PrefsKey_Sort, new SortSaveData() );
	}

	public static void SaveSortData()
	{
		Write( PrefsKey_Sort, SortData );
	}
}
