using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "parameter" entry of weapon_parametersWeapon_parameter.
	/// </summary>
	[Serializable]
	public class weapon_parametersWeapon_parameterParameter
	{
		public int exp;
		public int add_exp;
		public int str;
		public int mstr;
	}
}
