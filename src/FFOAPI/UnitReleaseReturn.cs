
/*
 * Holds sid, header, four arrays (units, weapons, armors and accessories) and then hash_json_hash.
 * ToString prints them in that order. Each array follows the same pattern: a label, then one
 * tab-indented, index-prefixed line per element, or null when the array is absent.
 */
namespace FFOAPI
{
	public class UnitReleaseReturn : IFFOSession
	{
		public UnitReleaseReturn()
		{
		}


		public string sid { get; set; }
		public Header header { get; set; }
		public Unit[] units { get; set; }
		public Weapon[] weapons { get; set; }
		public Armor[] armors { get; set; }
		 public Accessory[] accessories { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public override string ToString()
		{
			// One counter drives all four loops, and each loop resets it to 0, so an empty or null
			// array does not shift the indices of the arrays after it.
			int ii;
			string ret = "UnitReleaseReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			ret += "units: + "  + (units == null ? "null" : "\r\n");
			if( units  != null)
			{
				for( ii= 0; ii< units.Length; ii++)
				{
					ret += "\t" +  ii + ": " + units[ii] + "\r\n";
				}
			}
			ret += "weapons: + "  + (weapons == null ? "null" : "\r\n");
			if( weapons  != null)
			{
				for( ii= 0; ii< weapons.Length; ii++)
				{
					ret += "\t" +  ii + ": " + weapons[ii] + "\r\n";
				}
			}
			ret += "armors: + "  + (armors == null ? "null" : "\r\n");
			if( armors  != null)
			{
				for( ii= 0; ii< armors.Length; ii++)
				{
					ret += "\t" +  ii + ": " + armors[ii] + "\r\n";
				}
			}
			ret += "accessories: + "  + (accessories == null ? "null" : "\r\n");
			if( accessories  != null)
			{
				for( ii= 0; ii< accessories.Length; ii++)
				{
					ret += "\t" +  ii + ": " + accessories[ii] + "\r\n";
				}
			}
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			return ret;
		}
	}
}
