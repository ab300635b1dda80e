/*
 * Tracks per-player hate for one enemy and picks its target. Each add or set goes through Find or
 * FindOrAdd and then Reflesh. Reflesh drops entries whose player is null and skips players with no
 * active unit or a dead one. It then chooses the top by type rank first and hate second. Serialize
 * and DeserializeAndApply copy the whole list between clients, keyed by each player's Photon view
 * ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 敵ごとのヘイトリスト.
/// プレイヤー(PlayerController)ごとにヘイト値を持ち、最もヘイトの高いプレイヤーを狙う.
/// 指定タイプ(StaticHighest/StaticLowest)は値に関係なく最優先/最後尾に並ぶ.
/// </summary>
public class EnemyHateList
{
	public enum SpecificTypes
	{
		Normal,
		StaticHighest,
		StaticLowest,
	}

	class HateData
	{
		public PlayerController Player;
		public float Hate;
		public SpecificTypes Type;
	}

	/// <summary>
	/// Entries are added only through FindOrAdd, which reuses a player's existing entry.
	/// </summary>
	List<HateData> hateList = new List<HateData>();

	/// <summary>
	/// 現在一番ヘイトの高いプレイヤー(Refleshで更新).
	/// </summary>
	public PlayerController TopHatePlayer
	{
		get
		{
			// Recomputed on every read, so a player who died after the last change is already
			// skipped.
			Reflesh();
			return _TopHatePlayer;
		}
	}
	PlayerController _TopHatePlayer;

	HateData Find(PlayerController _player)
	{
		return hateList.Find(_d => _d.Player == _player);
	}

	HateData FindOrAdd(PlayerController _player)
	{
		HateData data = Find(_player);
		if (data == null)
		{
			data = new HateData() { Player = _player, Hate = 0.0f, Type = SpecificTypes.Normal };
			hateList.Add(data);
		}
		return data;
	}

	/// <summary>
	/// 登録の有無にかかわらず加算(未登録なら登録する).
	/// </summary>
	public void ForceAddHate(PlayerController _player, float _addValue)
	{
		if (_player == null)
		{
			return;
		}
		FindOrAdd(_player).Hate += _addValue;
		Reflesh();
	}

	/// <summary>
	/// 登録済みのプレイヤーにだけ加算.
	/// </summary>
	public void AddHate(PlayerController _player, float _addValue)
	{
		HateData data = Find(_player);
		if (data == null)
		{
			return;
		}
		data.Hate += _addValue;
		Reflesh();
	}

	public void SetHate(PlayerController _player, float _hateValue)
	{
		if (_player == null)
		{
			return;
		}
		FindOrAdd(_player).Hate = _hateValue;
		Reflesh();
	}

	public bool HasPlayerHate(PlayerController _player)
	{
		HateData data = Find(_player);
		// A registered player counts only with hate above 0 or a special type. A Normal entry at 0
		// hate returns false even though Exist returns true.
		return data != null && (data.Hate > 0.0f || data.Type != SpecificTypes.Normal);
	}

	public bool Exist(PlayerController _player)
	{
		return Find(_player) != null;
	}

	/// <summary>
	/// 指定タイプを設定する.
	/// </summary>
	public void Set(PlayerController _player, SpecificTypes _type, bool _reflesh)
	{
		if (_player == null)
		{
			return;
		}
		FindOrAdd(_player).Type = _type;
		// Passing false lets several types be set before a single Reflesh. The stored top stays as
		// it was until the next Reflesh or TopHatePlayer read.
		if (_reflesh)
		{
			Reflesh();
		}
	}

	/// <summary>
	/// いなくなった・全滅したプレイヤーを外してトップを選び直す.
	/// </summary>
	public void Reflesh()
	{
		hateList.RemoveAll(_d => _d.Player == null);

		HateData top = null;
		foreach (HateData data in hateList)
		{
			if (data.Player.CurrentActivePlayer == null || data.Player.CurrentActivePlayer.CheckDeath())
			{
				continue;
			}
			// Rank wins over hate, so a StaticLowest player with 999 hate loses to a Normal player
			// with 50. At equal rank and equal hate, the earlier entry stays on top.
			if (top == null || Rank(data) > Rank(top) || (Rank(data) == Rank(top) && data.Hate > top.Hate))
			{
				top = data;
			}
		}
		// Null when no listed player has a living active unit.
		_TopHatePlayer = (top != null) ? top.Player : null;
	}

	static int Rank(HateData _data)
	{
		switch (_data.Type)
		{
			case SpecificTypes.StaticHighest:
				return 2;
			case SpecificTypes.StaticLowest:
				return 0;
			default:
				return 1;
		}
	}

	/// <summary>
	/// 同期用：PlayerControllerのViewID・ヘイト値・タイプの並び.
	/// </summary>
	public byte[] Serialize()
	{
		using (MemoryStream stream = new MemoryStream())
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			// Layout: the count, then for each entry the view ID, the hate and the type as one
			// byte, which is the order DeserializeAndApply reads back.
			writer.Write(hateList.Count);
			foreach (HateData data in hateList)
			{
				writer.Write(data.Player.PView.viewID);
				writer.Write(data.Hate);
				writer.Write((byte)data.Type);
			}
			return stream.ToArray();
		}
	}

	public void DeserializeAndApply(byte[] _bytes)
	{
		List<HateData> list = new List<HateData>();
		using (BinaryReader reader = new BinaryReader(new MemoryStream(_bytes)))
		{
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				PlayerController player = ActorManager.FindPlayerControllerFromPhotonID(reader.ReadInt32());
				float hate = reader.ReadSingle();
				SpecificTypes type = (SpecificTypes)reader.ReadByte();
				// Entries whose view ID finds no PlayerController are dropped, so the new list can
				// be shorter than count. The old list is replaced, not merged.
				if (player != null)
				{
					list.Add(new HateData() { Player = player, Hate = hate, Type = type });
				}
			}
		}
		hateList = list;
		Reflesh();
	}

	public override string ToString()
	{
		string str = "EnemyHateList:\n";
		foreach (HateData data in hateList)
		{
			str += (data.Player != null ? data.Player.PView.viewID.ToString() : "null") + " : " + data.Hate + " (" + data.Type + ")\n";
		}
		return str;
	}
}
