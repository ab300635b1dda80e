// Stand-in for the game's server: units, parties, souls and equipment (lists, equip and unequip,
// power-up by merging equipment for gil).
using System;
using System.Linq;
using FFOAPI;
using FFO_LocalMaster;
using LitJson;

namespace GameServerStandIn
{
	public partial class Api
	{
		public PartyListReturn PartyList()
		{
			return new PartyListReturn { parties = Parties() };
		}

		/// <summary>All parties at once: [party][slot] user unit ids, 0 = empty.</summary>
		public ReplaceAllReturn PartyMemberReplaseALL()
		{
			int[][] parties = args.IntRows("user_unit_ids");
			if (parties.Length != user.Parties.Length || parties.Any(p => p.Length > 3 || p.Any(id => id != 0 && user.FindUnit(id) == null)))
			{
				throw ApiError.Refused("bad parties");
			}
			user.Parties = parties.Select(p => p.Concat(new int[3 - p.Length]).ToArray()).ToArray();
			return new ReplaceAllReturn { parties = Parties() };
		}

		public UnitListReturn UnitList()
		{
			return new UnitListReturn { units = user.Units.ToArray() };
		}

		/// <summary>The unit (none for id 0 or a unit the user hasn't got).</summary>
		public UnitinfoReturn UnitInfo()
		{
			return new UnitinfoReturn { header = Header(), unit = user.FindUnit(args.Int("user_unit_id")) };
		}

		/// <summary>Lets units go (not those in a party) for mana; what they had equipped goes back to the box.</summary>
		public UnitReleaseReturn UnitRelease()
		{
			int[] ids = args.Ints("user_unit_ids");
			if (ids.Any(id => user.FindUnit(id) == null || user.Parties.Any(p => p.Contains(id))))
			{
				throw ApiError.Refused("cannot release");
			}
			user.mana += ids.Sum(id => ReleaseMana(user.FindUnit(id)));
			foreach (int id in ids)
			{
				user.Units.Remove(user.FindUnit(id));
				user.Weapons.Where(w => w.user_unit_id == id).ToList().ForEach(w => w.user_unit_id = 0);
				user.Armors.Where(a => a.user_unit_id == id).ToList().ForEach(a => a.user_unit_id = 0);
				user.Accessories.Where(a => a.user_unit_id == id).ToList().ForEach(a => a.user_unit_id = 0);
			}
			return new UnitReleaseReturn
			{
				header = Header(),
				units = user.Units.ToArray(),
				weapons = user.Weapons.ToArray(),
				armors = user.Armors.ToArray(),
				accessories = user.Accessories.ToArray(),
			};
		}

		public SoulListReturn SoulList()
		{
			return new SoulListReturn { souls = user.Souls.Where(s => s.Value > 0).Select(s => new Soul { soul_id = s.Key, count = s.Value }).ToArray() };
		}

		public EQListWeaponReturn EquipWeaponList()
		{
			return new EQListWeaponReturn { equipments = Page(user.Weapons, args.Int("page")) };
		}

		public EQListArmorReturn EquipArmorList()
		{
			return new EQListArmorReturn { equipments = Page(user.Armors, args.Int("page")) };
		}

		/// <summary>Sets the slots named in the request (0 empties a slot); equipment moves off its earlier unit.</summary>
		public EQRelaceReturn EquipReplace()
		{
			Unit unit = user.FindUnit(args.Int("user_unit_id"));
			if (unit == null)
			{
				throw ApiError.Refused("no unit");
			}
			if (args.Has("user_weapon_id"))
			{
				unit.weapon = Equip(unit, unit.weapon, user.Weapons.FirstOrDefault(w => w.user_weapon_id == args.Int("user_weapon_id")), args.Int("user_weapon_id"),
					w => w.user_unit_id, (w, id) => w.user_unit_id = id, (u, w) => u.weapon = w);
			}
			if (args.Has("user_armor_id"))
			{
				unit.armor = Equip(unit, unit.armor, user.Armors.FirstOrDefault(a => a.user_armor_id == args.Int("user_armor_id")), args.Int("user_armor_id"),
					a => a.user_unit_id, (a, id) => a.user_unit_id = id, (u, a) => u.armor = a);
			}
			if (args.Has("user_accessory_ids"))
			{
				Accessoryid ids = JsonMapper.ToObject<Accessoryid>(args.Str("user_accessory_ids"));
				Accessoryset set = unit.accessories ?? new Accessoryset();
				set.neck = EquipAccessory(unit, set.neck, ids.neck);
				set.finger = EquipAccessory(unit, set.finger, ids.finger);
				set.wrist = EquipAccessory(unit, set.wrist, ids.wrist);
				set.ear = EquipAccessory(unit, set.ear, ids.ear);
				unit.accessories = set;
			}
			return new EQRelaceReturn { unit = unit };
		}

		T Equip<T>(Unit unit, T current, T item, int id, Func<T, int> owner, Action<T, int> setOwner, Action<Unit, T> setOnUnit) where T : class
		{
			if (id != 0 && item == null)
			{
				throw ApiError.Refused("no equipment " + id);
			}
			if (current != null)
			{
				setOwner(current, 0);
			}
			if (item == null)
			{
				return null;
			}
			Unit before = user.FindUnit(owner(item));
			if (before != null && before != unit)
			{
				setOnUnit(before, null);
			}
			setOwner(item, unit.user_unit_id);
			return item;
		}

		Accessory EquipAccessory(Unit unit, Accessory current, int id)
		{
			Accessory item = user.Accessories.FirstOrDefault(a => a.user_accessory_id == id);
			return Equip(unit, current, item, id, a => a.user_unit_id, (a, owner) => a.user_unit_id = owner, (u, a) =>
			{
				Accessoryset set = u.accessories;
				if (set == null) return;
				if (set.neck == item) set.neck = null;
				if (set.finger == item) set.finger = null;
				if (set.wrist == item) set.wrist = null;
				if (set.ear == item) set.ear = null;
			});
		}

		/// <summary>Merges materials into the equipment: each gives its exp (MaterialExp), for PowerUpGil.</summary>
		int PowerUp(int[] materialIds, Func<int, int> materialExp, Action<int> remove)
		{
			if (materialIds.Length == 0 || materialIds.Distinct().Count() != materialIds.Length)
			{
				throw ApiError.Refused("bad materials");
			}
			int exp = materialIds.Sum(materialExp);
			SpendGil(PowerUpGil * materialIds.Length);
			foreach (int id in materialIds)
			{
				remove(id);
			}
			return exp;
		}

		int WeaponExp(Weapon material)
		{
			weaponsWeapon weapon = Master.Local.WeaponsLM.Items.First(w => w.id == material.id);
			var rows = Master.Local.WeaponParametersLM.Items.First(p => p.id == weapon.weapon_archetype_id).parameters;
			return MaterialExp(rows.Select(r => r.exp).ToArray(), rows.Select(r => r.add_exp).ToArray(), material.exp, weapon.mystery);
		}

		int ArmorExp(Armor material)
		{
			armorsArmor armor = Master.Local.ArmorsLM.Items.First(a => a.id == material.id);
			var rows = Master.Local.ArmorParametersLM.Items.First(p => p.id == armor.armor_archetype_id).parameters;
			return MaterialExp(rows.Select(r => r.exp).ToArray(), rows.Select(r => r.add_exp).ToArray(), material.exp, armor.mystery);
		}

		/// <summary>What a material gives: the add_exp of its level's row (the rows from level 1, each from its exp on), a tenth more for each point of its mystery.</summary>
		static int MaterialExp(int[] levelExps, int[] addExps, int exp, int mystery)
		{
			int level = Math.Max(1, levelExps.Count(e => e <= exp));
			return (int)(addExps[level - 1] * (mystery * 0.1 + 1));
		}

		public EQPowerupWeaponReturn WeaponPowerUP()
		{
			Weapon target = user.Weapons.FirstOrDefault(w => w.user_weapon_id == args.Int("user_weapon_id"));
			int[] materialIds = args.Ints("material_ids");
			Func<int, Weapon> find = id => user.Weapons.FirstOrDefault(w => w.user_weapon_id == id && w != target && w.user_unit_id == 0);
			if (target == null || materialIds.Any(id => find(id) == null))
			{
				throw ApiError.Refused("cannot power up");
			}
			int exp = PowerUp(materialIds, id => WeaponExp(find(id)), id => user.Weapons.Remove(find(id)));
			target.exp += exp;
			return new EQPowerupWeaponReturn { header = Header(), equipments = user.Weapons.ToArray(), gil = PowerUpGil * materialIds.Length, exp = exp, achievement_notices = new AchievementNotice[0] };
		}

		public EQPowerupArmorReturn ArmorPowerUP()
		{
			Armor target = user.Armors.FirstOrDefault(a => a.user_armor_id == args.Int("user_armor_id"));
			int[] materialIds = args.Ints("material_ids");
			Func<int, Armor> find = id => user.Armors.FirstOrDefault(a => a.user_armor_id == id && a != target && a.user_unit_id == 0);
			if (target == null || materialIds.Any(id => find(id) == null))
			{
				throw ApiError.Refused("cannot power up");
			}
			int exp = PowerUp(materialIds, id => ArmorExp(find(id)), id => user.Armors.Remove(find(id)));
			target.exp += exp;
			return new EQPowerupArmorReturn { header = Header(), equipments = user.Armors.ToArray(), gil = PowerUpGil * materialIds.Length, exp = exp, achievement_notices = new AchievementNotice[0] };
		}
	}
}
