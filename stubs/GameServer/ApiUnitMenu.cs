// Stand-in for the game's server: the unit menu's requests (the accessory list, power-up, equipment sale). Power-up raises one stat level of a unit
// by spending the mana and souls of the unit's growth table (the local master's unit_grows).
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using FFO_LocalMaster;

namespace GameServerStandIn
{
	public partial class Api
	{
		public const int SellGilPerRarity = 100;
		static readonly string[] Stats = { "hp", "mp", "str", "def", "mstr", "mdef" };

		/// <summary>Raises the stat by "lv" levels (up to the unit's maximum), for the growth table's costs.</summary>
		public UnitPowerupReturn UnitPowerup()
		{
			Unit unit = user.FindUnit(args.Int("user_unit_id"));
			int stat = System.Array.IndexOf(Stats, args.Str("status"));
			int up = args.Int("lv");
			unitsUnit local = unit == null ? null : Master.Local.UnitsLM.Items.FirstOrDefault(u => u.id == unit.id);
			if (local == null || stat < 0 || up < 1)
			{
				throw ApiError.Refused("cannot power up");
			}
			int level = StatLevel(unit, stat);
			int max = new[] { local.max_lv_hp, local.max_lv_mp, local.max_lv_str, local.max_lv_def, local.max_lv_mstr, local.max_lv_mdef }[stat];
			unit_growsUnit_grow grow = Master.Local.UnitGrowItems.Items.FirstOrDefault(g => g.id == local.unit_grow_id);
			if (level + up > max || grow == null || level + up > grow.items.Length)
			{
				throw ApiError.Refused("over the maximum level");
			}
			unit_growsUnit_growItem[] steps = grow.items.Skip(level).Take(up).ToArray();
			int mana = steps.Sum(s => s.mana);
			var souls = new Dictionary<int, int>();
			foreach (unit_growsUnit_growItemSoul soul in steps.Where(s => s.souls != null).SelectMany(s => s.souls))
			{
				souls[soul.soul_id] = (souls.ContainsKey(soul.soul_id) ? souls[soul.soul_id] : 0) + soul.count;
			}
			int have;
			if (user.mana < mana || souls.Any(s => !user.Souls.TryGetValue(s.Key, out have) || have < s.Value))
			{
				throw ApiError.Refused("not enough mana or souls");
			}
			user.mana -= mana;
			foreach (KeyValuePair<int, int> soul in souls)
			{
				user.Souls[soul.Key] -= soul.Value;
			}
			SetStatLevel(unit, stat, level + up);
			return new UnitPowerupReturn { header = Header(), unit = unit, souls = SoulList().souls, achievement_notices = new AchievementNotice[0] };
		}

		public EQListAccessoryReturn EquipAccessoryList()
		{
			return new EQListAccessoryReturn { equipments = Page(user.Accessories, args.Int("page")) };
		}

		/// <summary>Sells equipment no unit wears, each for its rarity x SellGilPerRarity gil.</summary>
		public EquipmentSaleReturn EquipmentSale()
		{
			int[] weaponIds = args.Ints("user_weapon_ids"), armorIds = args.Ints("user_armor_ids"), accessoryIds = args.Ints("user_accessory_ids");
			List<Weapon> weapons = weaponIds.Select(id => user.Weapons.FirstOrDefault(w => w.user_weapon_id == id && w.user_unit_id == 0)).ToList();
			List<Armor> armors = armorIds.Select(id => user.Armors.FirstOrDefault(a => a.user_armor_id == id && a.user_unit_id == 0)).ToList();
			List<Accessory> accessories = accessoryIds.Select(id => user.Accessories.FirstOrDefault(a => a.user_accessory_id == id && a.user_unit_id == 0)).ToList();
			if (weapons.Count + armors.Count + accessories.Count == 0 || weapons.Contains(null) || armors.Contains(null) || accessories.Contains(null)
				|| weaponIds.Distinct().Count() != weaponIds.Length || armorIds.Distinct().Count() != armorIds.Length || accessoryIds.Distinct().Count() != accessoryIds.Length)
			{
				throw ApiError.Refused("cannot sell");
			}
			int gil = SellGilPerRarity * (weapons.Sum(w => Master.Local.WeaponsLM.Items.First(m => m.id == w.id).rarity)
				+ armors.Sum(a => Master.Local.ArmorsLM.Items.First(m => m.id == a.id).rarity)
				+ accessories.Sum(a => Master.Local.AccessoriesLM.Items.First(m => m.id == a.id).rarity));
			weapons.ForEach(w => user.Weapons.Remove(w));
			armors.ForEach(a => user.Armors.Remove(a));
			accessories.ForEach(a => user.Accessories.Remove(a));
			user.gil += gil;
			return new EquipmentSaleReturn { header = Header(), gil = gil, weapons = user.Weapons.ToArray(), armors = user.Armors.ToArray(), accessories = user.Accessories.ToArray() };
		}

		static int StatLevel(Unit unit, int stat)
		{
			return new[] { unit.lv_hp, unit.lv_mp, unit.lv_str, unit.lv_def, unit.lv_mstr, unit.lv_mdef }[stat];
		}

		static void SetStatLevel(Unit unit, int stat, int level)
		{
			switch (stat)
			{
				case 0: unit.lv_hp = level; break;
				case 1: unit.lv_mp = level; break;
				case 2: unit.lv_str = level; break;
				case 3: unit.lv_def = level; break;
				case 4: unit.lv_mstr = level; break;
				case 5: unit.lv_mdef = level; break;
			}
		}
	}
}
