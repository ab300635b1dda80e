using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "label" entry of accessoriesAccessory.
	/// </summary>
	[Serializable]
	public class accessoriesAccessoryLabel
	{
		[XmlText]
		public string Value;
	}
}
