using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table limitover_parameters (data/Resources/LocalMaster/limitover_parameters.xml): the "limitover_parameter" rows.
	/// </summary>
	[Serializable]
	public class limitover_parameters
	{
		[XmlElement( "limitover_parameter" )]
		public limitover_parametersLimitover_parameter[] Items;
	}
}
