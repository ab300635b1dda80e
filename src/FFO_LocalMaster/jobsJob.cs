using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "job" row of the jobs table.
	/// </summary>
	[Serializable]
	public class jobsJob
	{
		public int id;
		[XmlArrayItem( "label" )]
		public jobsJobLabel[] labels;
		[XmlArrayItem( "weapon" )]
		public jobsJobWeapon[] weapons;
	}
}
