using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table jobs (data/Resources/LocalMaster/jobs.xml): the "job" rows.
	/// </summary>
	[Serializable]
	public class jobs
	{
		[XmlElement( "job" )]
		public jobsJob[] Items;
	}
}
