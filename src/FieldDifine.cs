/*
 * Describes one data field by index string, type, name and parent type.
 */
using UnityEngine;

public class FieldDifine : MonoBehaviour {

	public class DataFeild
	{
		public string FieldTypeIndex;
		public System.Type FieldType;
		public string FieldName;
		public System.Type ParentType;
	}

}
