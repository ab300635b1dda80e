using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "armor_parameter" row of the armor_parameters table.
	/// </summary>
	[Serializable]
	public class armor_parametersArmor_parameter
	{
		public int id;
		[XmlArrayItem( "parameter" )]
		public armor_parametersArmor_parameterParameter[] parameters;
	}
}
