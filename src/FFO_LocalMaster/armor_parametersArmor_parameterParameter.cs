using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "parameter" entry of armor_parametersArmor_parameter.
	/// </summary>
	[Serializable]
	public class armor_parametersArmor_parameterParameter
	{
		public int exp;
		public int add_exp;
		public int def;
		public int mdef;
	}
}
