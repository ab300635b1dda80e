/*
 * Collects a quest's rewards: four scalar amounts plus typed arrays of souls, units, weapons,
 * armors, accessories, items, points, keys, maps, dice, hources and gacha tickets. Nested classes
 * pair an id with a count; Questsoul also adds a bonus count. ToString writes the scalars, then
 * each array in declaration order, with each present element on an indexed line.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	/// <summary>
	/// Every reward array may be null independently; ToString checks each before iterating, so a
	/// partly filled reward set prints without error.
	/// </summary>
	public class Questitem {
		public Questitem() {}
		public int gem {
			get;
			set;
		}
		public int gil {
			get;
			set;
		}
		public int mana {
			get;
			set;
		}
		public int exp {
			get;
			set;
		}
		/// <summary>
		/// Elements are Questitem.Questsoul, reached from outside as Questitem.Questsoul.
		/// </summary>
		public Questsoul[] souls {
			get;
			set;
		}
		/// <summary>
		/// Unit, Weapon, Armor and Accessory are the shared top-level record types, so their full
		/// text is embedded when these arrays print.
		/// </summary>
		public Unit[] units {
			get;
			set;
		}
		public Weapon[] weapons {
			get;
			set;
		}
		public Armor[] armors {
			get;
			set;
		}
		public Accessory[] accessories {
			get;
			set;
		}
		public Questnormalitem[] items {
			get;
			set;
		}
		public Questpoint[] points {
			get;
			set;
		}
		public Questkey[] keys {
			get;
			set;
		}
		public Questmap[] maps {
			get;
			set;
		}
		public Questdice[] dice {
			get;
			set;
		}
		/// <summary>
		/// The property name hources is paired with the element type Questhorce; both spellings
		/// have to match wherever they are referenced.
		/// </summary>
		public Questhorce[] hources {
			get;
			set;
		}
		public Questgachaticket[] gacha_ticket {
			get;
			set;
		}
		/// <summary>
		/// The output order matches declaration order, and any code that parses this text depends
		/// on that sequence.
		/// </summary>
		public override string ToString(){
			string __ret = "Questitem:\r\n";
			__ret = __ret + "gem:" + gem + "\r\n";
			__ret = __ret + "gil:" + gil + "\r\n";
			__ret = __ret + "mana:" + mana + "\r\n";
			__ret = __ret + "exp:" + exp + "\r\n";
			__ret += "souls: + " + souls == null ? "null" : "\r\n";
			// Each loop adds lines only for a non-null array; with souls of length 2 it adds a
			// "\t0: " line and a "\t1: " line, each carrying the soul's braced text.
			if(souls != null)
			for(int __i=0;__i<souls.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + souls[__i] + "\r\n"; }

			__ret += "units: + " + units == null ? "null" : "\r\n";
			// Units reuse the top-level Unit text, so each entry spans several lines after its
			// index prefix.
			if(units != null)
			for(int __i=0;__i<units.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + units[__i] + "\r\n"; }

			__ret += "weapons: + " + weapons == null ? "null" : "\r\n";
			if(weapons != null)
			for(int __i=0;__i<weapons.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + weapons[__i] + "\r\n"; }

			__ret += "armors: + " + armors == null ? "null" : "\r\n";
			if(armors != null)
			for(int __i=0;__i<armors.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + armors[__i] + "\r\n"; }

			__ret += "accessories: + " + accessories == null ? "null" : "\r\n";
			if(accessories != null)
			for(int __i=0;__i<accessories.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + accessories[__i] + "\r\n"; }

			__ret += "items: + " + items == null ? "null" : "\r\n";
			// Items are Questnormalitem entries; each shows item_id and count inside braces.
			if(items != null)
			for(int __i=0;__i<items.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + items[__i] + "\r\n"; }

			__ret += "points: + " + points == null ? "null" : "\r\n";
			if(points != null)
			for(int __i=0;__i<points.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + points[__i] + "\r\n"; }

			__ret += "keys: + " + keys == null ? "null" : "\r\n";
			if(keys != null)
			for(int __i=0;__i<keys.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + keys[__i] + "\r\n"; }

			__ret += "maps: + " + maps == null ? "null" : "\r\n";
			if(maps != null)
			for(int __i=0;__i<maps.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + maps[__i] + "\r\n"; }

			__ret += "dice: + " + dice == null ? "null" : "\r\n";
			if(dice != null)
			for(int __i=0;__i<dice.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + dice[__i] + "\r\n"; }

			__ret += "hources: + " + hources == null ? "null" : "\r\n";
			// Prints the Questhorce entries, each with its hource_id and count.
			if(hources != null)
			for(int __i=0;__i<hources.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + hources[__i] + "\r\n"; }

			__ret += "gacha_ticket: + " + gacha_ticket == null ? "null" : "\r\n";
			// The last array printed; the return follows directly with no trailing summary line.
			if(gacha_ticket != null)
			for(int __i=0;__i<gacha_ticket.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + gacha_ticket[__i] + "\r\n"; }

			return __ret;
		}
		/// <summary>
		/// A soul reward with a base count and a separate bonus_count; the two are stored and
		/// printed apart and never added together here.
		/// </summary>
		public class Questsoul {
			public Questsoul() {}
			public int soul_id {
				get;
				set;
			}
			public int count {
				get;
				set;
			}
			public int bonus_count {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "Questsoul:{\r\n";
				__ret = __ret + "soul_id:" + soul_id + "\r\n";
				__ret = __ret + "count:" + count + "\r\n";
				__ret = __ret + "bonus_count:" + bonus_count + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
		/// <summary>
		/// A generic item reward, an item id with a count.
		/// </summary>
		public class Questnormalitem {
			public Questnormalitem() {}
			public int item_id {
				get;
				set;
			}
			public int count {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "Questnormalitem:{\r\n";
				__ret = __ret + "item_id:" + item_id + "\r\n";
				__ret = __ret + "count:" + count + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
		/// <summary>
		/// A point reward of a point id and a count.
		/// </summary>
		public class Questpoint {
			public Questpoint() {}
			public int point_id {
				get;
				set;
			}
			public int count {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "Questpoint:{\r\n";
				__ret = __ret + "point_id:" + point_id + "\r\n";
				__ret = __ret + "count:" + count + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
		/// <summary>
		/// A key reward of a key id and a count.
		/// </summary>
		public class Questkey {
			public Questkey() {}
			public int key_id {
				get;
				set;
			}
			public int count {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "Questkey:{\r\n";
				__ret = __ret + "key_id:" + key_id + "\r\n";
				__ret = __ret + "count:" + count + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
		/// <summary>
		/// A map reward of a map id and a count.
		/// </summary>
		public class Questmap {
			public Questmap() {}
			public int map_id {
				get;
				set;
			}
			public int count {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "Questmap:{\r\n";
				__ret = __ret + "map_id:" + map_id + "\r\n";
				__ret = __ret + "count:" + count + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
		/// <summary>
		/// A dice reward keyed by die_id with a count.
		/// </summary>
		public class Questdice {
			public Questdice() {}
			public int die_id {
				get;
				set;
			}
			public int count {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "Questdice:{\r\n";
				__ret = __ret + "die_id:" + die_id + "\r\n";
				__ret = __ret + "count:" + count + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
		/// <summary>
		/// Holds a hource_id and count; it is referenced through the hources array.
		/// </summary>
		public class Questhorce {
			public Questhorce() {}
			public int hource_id {
				get;
				set;
			}
			public int count {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "Questhorce:{\r\n";
				__ret = __ret + "hource_id:" + hource_id + "\r\n";
				__ret = __ret + "count:" + count + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
		/// <summary>
		/// A gacha ticket reward of a ticket id and a count.
		/// </summary>
		public class Questgachaticket {
			public Questgachaticket() {}
			public int gacha_ticket_id {
				get;
				set;
			}
			public int count {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "Questgachaticket:{\r\n";
				__ret = __ret + "gacha_ticket_id:" + gacha_ticket_id + "\r\n";
				__ret = __ret + "count:" + count + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
	}


}
