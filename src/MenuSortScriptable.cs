/*
 * Holds editor-authored data for the sort and filter popup: display text for each sort name,
 * filter type and filter name value of MenuSortPopup, plus preset lists that pair a sort type or
 * filter type with the names kept under it. Everything sits in serialized arrays exposed through
 * read-write properties that hand back the arrays themselves, so callers read and change the
 * asset's data directly.
 */
using System;
using UnityEngine;

public class MenuSortScriptable : ScriptableObject 
{
	[SerializeField]
	SortNameInfo[] _SortNameList;

	[SerializeField]
	FilterTypeInfo[] _FilterTypeList;

	[SerializeField]
	FilterNameInfo[] _FilterNameList;

	[SerializeField]
	FilterStateInfo[] _FilterStates;

	[SerializeField]
	SortStateInfo[] _SortState;

	public SortNameInfo[] SortNames { get{ return _SortNameList;} set{ _SortNameList = value;} }
	public FilterTypeInfo[] FilterTypes { get{ return _FilterTypeList;} set{ _FilterTypeList = value;} }
	public FilterNameInfo[] FilterNames { get{ return _FilterNameList;} set{ _FilterNameList = value;} }
	public FilterStateInfo[] FilterStates { get{ return _FilterStates;} set{ _FilterStates = value;} }
	public SortStateInfo[] SortStates { get{ return _SortState;} set{ _SortState = value;} }


	[System.Serializable]
	public class SortNameInfo
	{
		public MenuSortPopup.SortName Name;
		public string Text;
	}

	[System.Serializable]
	public class FilterTypeInfo
	{
		public MenuSortPopup.FilterType Type;
		public string Text;
	}

	[System.Serializable]
	public class FilterNameInfo
	{
		public MenuSortPopup.FilterName Name;
		public string Text;
	}

	/// <summary>
	/// Groups one sort type with the sort names and filter types listed under it in the asset.
	/// </summary>
	[System.Serializable]
	public class SortStateInfo
	{
		[SerializeField]
		MenuSortPopup.SortType _SortType;

		[SerializeField]
		MenuSortPopup.SortName[] _SortName;

		[SerializeField]
		MenuSortPopup.FilterType[] _FilterState;


		public MenuSortPopup.SortType SortType { get{ return _SortType;} set{ _SortType = value;} }
		public MenuSortPopup.SortName[] SortName { get{ return _SortName;} set{ _SortName = value;} }
		public MenuSortPopup.FilterType[] FilterState { get{ return _FilterState;} set{ _FilterState = value;} }
	}

	[System.Serializable]
	public class FilterStateInfo
	{
		[SerializeField]
		MenuSortPopup.FilterType _FilterType;

		[SerializeField]
		MenuSortPopup.FilterName[] _FilterName;

		/// <summary>
		/// FilterSpace has no initializer and starts at 0, while the three fields below start at
		/// 82, 82 and 5 for each newly created entry; values saved in the asset override these
		/// defaults.
		/// </summary>
		public int FilterSpace;

		public int FilterWight = 82;
		public int FilterHeight = 82;
		public int FilterLine = 5;


		public MenuSortPopup.FilterType FilterType { get{ return _FilterType;} set{ _FilterType = value;} }
		public MenuSortPopup.FilterName[] FilterName { get{ return _FilterName;} set{ _FilterName = value;} }
	}
}
