using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "limitover_parameter" row of the limitover_parameters table.
	/// </summary>
	[Serializable]
	public class limitover_parametersLimitover_parameter
	{
		public int point;
		public int rate;
	}
}
