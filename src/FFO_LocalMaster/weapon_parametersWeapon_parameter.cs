using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "weapon_parameter" row of the weapon_parameters table.
	/// </summary>
	[Serializable]
	public class weapon_parametersWeapon_parameter
	{
		public int id;
		[XmlArrayItem( "parameter" )]
		public weapon_parametersWeapon_parameterParameter[] parameters;
	}
}
