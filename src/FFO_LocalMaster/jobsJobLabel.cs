using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "label" entry of jobsJob.
	/// </summary>
	[Serializable]
	public class jobsJobLabel
	{
		[XmlAttribute]
		public string label;
	}
}
