using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "equipment_type_data" row of the equipment_types table.
	/// </summary>
	[Serializable]
	public class equipment_typesEquipment_type_data
	{
		public int equipment_type_id;
		public string equipment_type_name;
	}
}
