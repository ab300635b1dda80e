// Stand-in for the game's server: the sugoroku board. A throw takes one from the stock (or gems when
// the stock is empty), rolls the die set by an item (1-6: that face, 7: two dice, 8: three) or one
// plain die, moves round the board of the master data and gives the stopped square's reward: the
// square's n-th item on the n-th stay there (the last one after that). Facilities start at level 1
// and go up a level for their next level's cost: gil for ENHANCE (a dojo, upgraded while standing
// on its square, once a turn), gems for CAPACITY.
using System;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using FFO_LocalMaster;

namespace GameServerStandIn
{
	public partial class Api
	{
		const string DojoWord = "道場";

		/// <summary>The squares of a board of the master data; none if there is no such board.</summary>
		sugorokusItemSugoroku_square[] Squares(int sugorokuId)
		{
			sugorokusItem board = Master.Local == null || Master.Local.SugorokusLM == null ? null
				: Master.Local.SugorokusLM.Items.FirstOrDefault(s => s.sugoroku_id == sugorokuId);
			return board != null ? board.sugoroku_squares : new sugorokusItemSugoroku_square[0];
		}

		/// <summary>The faces rolled with a die item (0: none).</summary>
		int[] Roll(int dieId)
		{
			if (dieId >= 1 && dieId <= 6)
			{
				return new[] { dieId };
			}
			int dice = dieId == 7 ? 2 : dieId == 8 ? 3 : 1;
			return Enumerable.Range(0, dice).Select(i => state.Random(6) + 1).ToArray();
		}

		public SugorokuCastReturn SugorokuCast()
		{
			Board();
			sugorokusItemSugoroku_square[] squares = Squares(user.SugorokuId);
			if (squares.Length == 0)
			{
				throw ApiError.Refused("no sugoroku board");
			}
			RecoverCastPoints();
			bool useGem = user.CastPoint == 0 && args.Has("use_gem") && args.Str("use_gem") == "true";
			if (user.CastPoint > 0)
			{
				user.CastPoint--;
			}
			else if (useGem)
			{
				SpendGem(CastGem);
			}
			else
			{
				throw ApiError.Refused("no throw left");
			}

			int dieId = user.DieId;
			user.DieId = 0;
			int[] faces = Roll(dieId);
			int position = user.SugorokuPosition + faces.Sum();
			user.SugorokuLap += position / squares.Length;
			position %= squares.Length;
			user.SugorokuPosition = position;
			user.SugorokuStayCounts[position]++;
			user.SugorokuFacilityLevelUp = false;

			var acquisitions = new List<SugorokuCastReturn.SugorokuResult.Cast.SugorokuAcquisition>();
			sugorokusItemSugoroku_squareSugoroku_square_item[] items = squares[position].sugoroku_square_items ?? new sugorokusItemSugoroku_squareSugoroku_square_item[0];
			if (items.Length > 0)
			{
				var item = items[Math.Min(user.SugorokuStayCounts[position], items.Length) - 1];
				Grant(item.kind, item.item_id, item.count);
				acquisitions.Add(new SugorokuCastReturn.SugorokuResult.Cast.SugorokuAcquisition { kind = item.kind, item_id = item.item_id, count = item.count });
			}

			Sugoroku board = Board();
			return new SugorokuCastReturn
			{
				header = Header(),
				result = new SugorokuCastReturn.SugorokuResult
				{
					use_die_id = dieId,
					current_position = position,
					friends = board.friends.Select(f => new SugorokuCastReturn.SugorokuResult.SugorokuFriend { uid = f.uid, name = f.name, rank = f.rank, last_login = f.last_login, unit = f.unit, stay_position = f.sttay_position }).ToArray(),
					casts = new[] { new SugorokuCastReturn.SugorokuResult.Cast { appear_number = faces, forward_count = faces.Sum(), acquisitions = acquisitions.ToArray() } },
				},
				sugoroku = board,
				current_sugoroku_id = user.SugorokuId,
				next_item_die_id = user.DieId,
				next_cast_time = NextCastTime(),
				is_shifted = user.SugorokuShifted,
				gem = useGem,
				cast_point = user.CastPoint,
				cast_recovered_time = user.CastRecoveredTime,
				cast_recovery_sec = CastRecoverySec,
				achievement_notices = new AchievementNotice[0],
			};
		}

		IEnumerable<facilitiesFacility> MasterFacilities()
		{
			return Master.Local == null || Master.Local.FacilitiesLM == null ? new facilitiesFacility[0] : Master.Local.FacilitiesLM.Items;
		}

		int FacilityLevel(int facilityId)
		{
			int lv;
			return user.FacilityLevels.TryGetValue(facilityId, out lv) ? lv : 1;
		}

		facilitiesFacilityFacility_parameter FacilityParameter(facilitiesFacility facility, int lv)
		{
			return facility.facility_parameters.FirstOrDefault(p => p.lv == lv);
		}

		Facility[] Facilities()
		{
			return MasterFacilities().Select(f => new Facility { facility_id = f.facility_id, lv = FacilityLevel(f.facility_id) }).ToArray();
		}

		/// <summary>A capacity: the parameter of its facility's level, or the default without one.</summary>
		int Capacity(FacilityType type, int withoutFacility)
		{
			facilitiesFacility facility = MasterFacilities().FirstOrDefault(f => f.facility_id == (int)type);
			facilitiesFacilityFacility_parameter parameter = facility != null ? FacilityParameter(facility, FacilityLevel(facility.facility_id)) : null;
			return parameter != null ? parameter.parameter : withoutFacility;
		}

		Capacity Capacities()
		{
			return new Capacity
			{
				unit = Capacity(FacilityType.UNITMAX, UnitCapacity),
				weapon = Capacity(FacilityType.WEAPONMAX, EquipmentCapacity),
				armor = Capacity(FacilityType.ARMERMAX, EquipmentCapacity),
				accessory = Capacity(FacilityType.ACCESERRYMAX, EquipmentCapacity),
				friend = Capacity(FacilityType.FRIENDMAX, FriendCapacity),
			};
		}

		/// <summary>A dojo ("&lt;equipment type&gt;道場") raises the attack of that equipment type's weapons by its rate.</summary>
		Enhance[] Enhances()
		{
			var types = Master.Local == null || Master.Local.EquipmentTypesLM == null ? new equipment_typesEquipment_type_data[0] : Master.Local.EquipmentTypesLM.Items;
			var enhances = new List<Enhance>();
			foreach (facilitiesFacility dojo in MasterFacilities().Where(f => f.facility_type == "ENHANCE" && f.name.Contains(DojoWord)))
			{
				string typeName = dojo.name.Substring(0, dojo.name.IndexOf(DojoWord));
				equipment_typesEquipment_type_data type = types.FirstOrDefault(t => t.equipment_type_name == typeName);
				facilitiesFacilityFacility_parameter parameter = FacilityParameter(dojo, FacilityLevel(dojo.facility_id));
				if (type != null && parameter != null && parameter.parameter > 0)
				{
					enhances.Add(new Enhance { id = type.equipment_type_id, rate = parameter.parameter });
				}
			}
			return enhances.ToArray();
		}

		public SugorokuFacilityReturn SugorokuFacility()
		{
			return new SugorokuFacilityReturn { facilities = Facilities() };
		}

		public SugorokuFacilityLvReturn SugorokuFacilityLv()
		{
			int facilityId = args.Int("facility_id");
			facilitiesFacility facility = MasterFacilities().FirstOrDefault(f => f.facility_id == facilityId);
			if (facility == null)
			{
				throw ApiError.Refused("no facility " + facilityId);
			}
			int lv = FacilityLevel(facilityId);
			facilitiesFacilityFacility_parameter next = FacilityParameter(facility, lv + 1);
			if (next == null || next.available_rank > user.rank)
			{
				throw ApiError.Refused("facility " + facilityId + " cannot go up a level");
			}
			if (facility.facility_type == "ENHANCE")
			{
				Board();
				sugorokusItemSugoroku_square[] squares = Squares(user.SugorokuId);
				bool onSquare = user.SugorokuPosition < squares.Length && squares[user.SugorokuPosition].square_kind == "FACILITY"
					&& squares[user.SugorokuPosition].square_kind_id == facilityId;
				if (!onSquare || user.SugorokuFacilityLevelUp)
				{
					throw ApiError.Refused("not on the facility's square");
				}
				SpendGil(next.amount);
				user.SugorokuFacilityLevelUp = true;
			}
			else
			{
				SpendGem(next.amount);
			}
			user.FacilityLevels[facilityId] = lv + 1;
			return new SugorokuFacilityLvReturn { header = Header(), sugoroku = Board(), facilities = Facilities(), enhances = Enhances() };
		}
	}
}
