// Stand-in for the game's server: the unit menu's requests (the accessory list, power-up, limit-over, ability inheritance, equipment sale). Power-up raises one stat level of a unit
// by spending the mana and souls of the unit's growth table (the local master's unit_grows).
using System;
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

		/// <summary>Limit-over: each material (the same unit, in no party) gives a point, up to the master's last.</summary>
		public UnitLimitoverReturn UnitLimitover()
		{
			Unit unit = user.FindUnit(args.Int("user_unit_id"));
			int[] ids = args.Ints("material_ids");
			List<Unit> materials = ids.Select(user.FindUnit).ToList();
			if (unit == null || ids.Length == 0 || ids.Distinct().Count() != ids.Length
				|| materials.Any(m => m == null || m == unit || m.id != unit.id || user.Parties.Any(p => p.Contains(m.user_unit_id))))
			{
				throw ApiError.Refused("cannot limit over");
			}
			int max = Master.Local.LimitoverParametersLM.Items.Max(p => p.point);
			int added = Math.Min(unit.limitover + ids.Length, max) - unit.limitover;
			unit.limitover += added;
			materials.ForEach(LetGo);
			return new UnitLimitoverReturn { header = Header(), units = user.Units.ToArray(), add_point = added, achievement_notices = new AchievementNotice[0] };
		}

		/// <summary>Sets an ability another unit has on the unit, for the ability's mana; that unit (in no party) goes.</summary>
		public AsteriskSetReturn AsteriskSet()
		{
			Unit unit = user.FindUnit(args.Int("user_unit_id")), used = user.FindUnit(args.Int("used_user_unit_id"));
			int abilityId = args.Int("ability_id");
			abilitiesAbility ability = Master.Local.AbilitiesLM.Items.FirstOrDefault(a => a.id == abilityId);
			if (unit == null || used == null || unit == used || ability == null || user.Parties.Any(p => p.Contains(used.user_unit_id))
				|| !Master.Local.UnitAbilitiesLM.Items.Any(a => a.unit_id == used.id && a.ability_id == abilityId))
			{
				throw ApiError.Refused("cannot set the ability");
			}
			if (user.mana < ability.mana)
			{
				throw ApiError.Refused("not enough mana");
			}
			user.mana -= ability.mana;
			unit.ability_id = abilityId;
			LetGo(used);
			return new AsteriskSetReturn { header = Header(), units = user.Units.ToArray(), achievement_notices = new AchievementNotice[0] };
		}

		/// <summary>A released unit's mana: its release base x the rate of its level (per cent), as the release screen shows it.</summary>
		int ReleaseMana(Unit unit)
		{
			if (Master.Local == null || Master.Local.UnitsLM == null || Master.Local.UnitReleasePointRates == null)
			{
				return 0;
			}
			unitsUnit local = Master.Local.UnitsLM.Items.First(u => u.id == unit.id);
			int level = 1 + unit.lv_hp + unit.lv_mp + unit.lv_str + unit.lv_def + unit.lv_mstr + unit.lv_mdef;
			unit_release_point_ratesUnit_release_point_rate rate = Master.Local.UnitReleasePointRates.Items.Where(r => r.lv <= level).OrderBy(r => r.lv).LastOrDefault();
			return rate == null ? 0 : local.release_point_base * rate.rate / 100;
		}

		/// <summary>The unit leaves; what it had equipped goes back to the box.</summary>
		void LetGo(Unit unit)
		{
			user.Units.Remove(unit);
			user.Weapons.Where(w => w.user_unit_id == unit.user_unit_id).ToList().ForEach(w => w.user_unit_id = 0);
			user.Armors.Where(a => a.user_unit_id == unit.user_unit_id).ToList().ForEach(a => a.user_unit_id = 0);
			user.Accessories.Where(a => a.user_unit_id == unit.user_unit_id).ToList().ForEach(a => a.user_unit_id = 0);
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
