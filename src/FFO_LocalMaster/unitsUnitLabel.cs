using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "label" entry of unitsUnit.
	/// </summary>
	[Serializable]
	public class unitsUnitLabel
	{
		[XmlText]
		public string Value;
	}
}
