// Stand-in for the Photon protocol between PUN and the Photon server (PhotonClient, PhotonServer):
// a message is an operation's or event's name and its parameters, sent as its length and then each
// value after a mark of its type. Only the types that the game's properties, RPC arguments and
// views' streams hold cross, each as itself (an RPC finds its method by the argument types).
using System;
using System.IO;
using ExitGames.Client.Photon;
using UnityEngine;

internal static class PhotonWire
{
	static readonly Type[] types =
	{
		null, typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float), typeof(double), typeof(string),
		typeof(byte[]), typeof(int[]), typeof(string[]), typeof(object[]), typeof(Hashtable), typeof(Vector2), typeof(Vector3), typeof(Quaternion)
	};

	public static void Send(Stream stream, params object[] message)
	{
		var body = new MemoryStream();
		body.Write(new byte[4], 0, 4);
		Write(new BinaryWriter(body), message);
		byte[] frame = body.ToArray();
		BitConverter.GetBytes(frame.Length - 4).CopyTo(frame, 0);
		stream.Write(frame, 0, frame.Length);
	}

	/// <summary>The next message; an IOException once the other side has closed.</summary>
	public static object[] Receive(Stream stream)
	{
		var head = new byte[4];
		stream.ReadExactly(head);
		var body = new byte[BitConverter.ToInt32(head, 0)];
		stream.ReadExactly(body);
		return (object[])Read(new BinaryReader(new MemoryStream(body)));
	}

	static void Write(BinaryWriter w, object value)
	{
		int mark = value == null ? 0 : Array.IndexOf(types, value.GetType());
		if (mark < 0)
		{
			throw new NotSupportedException("Photon cannot send a " + value.GetType());
		}
		w.Write((byte)mark);
		switch (value)
		{
			case bool b: w.Write(b); break;
			case byte b: w.Write(b); break;
			case short s: w.Write(s); break;
			case int i: w.Write(i); break;
			case long l: w.Write(l); break;
			case float f: w.Write(f); break;
			case double d: w.Write(d); break;
			case string s: w.Write(s); break;
			case byte[] bytes: w.Write(bytes.Length); w.Write(bytes); break;
			case Array a:
				w.Write(a.Length);
				foreach (object o in a)
				{
					Write(w, o);
				}
				break;
			case Hashtable h:
				w.Write(h.Count);
				foreach (var pair in h)
				{
					Write(w, pair.Key);
					Write(w, pair.Value);
				}
				break;
			case Vector2 v: w.Write(v.x); w.Write(v.y); break;
			case Vector3 v: w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
			case Quaternion q: w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
		}
	}

	static object Read(BinaryReader r)
	{
		Type type = types[r.ReadByte()];
		if (type == null) return null;
		if (type == typeof(bool)) return r.ReadBoolean();
		if (type == typeof(byte)) return r.ReadByte();
		if (type == typeof(short)) return r.ReadInt16();
		if (type == typeof(int)) return r.ReadInt32();
		if (type == typeof(long)) return r.ReadInt64();
		if (type == typeof(float)) return r.ReadSingle();
		if (type == typeof(double)) return r.ReadDouble();
		if (type == typeof(string)) return r.ReadString();
		if (type == typeof(byte[])) return r.ReadBytes(r.ReadInt32());
		if (type == typeof(Vector2)) return new Vector2(r.ReadSingle(), r.ReadSingle());
		if (type == typeof(Vector3)) return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		if (type == typeof(Quaternion)) return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		int count = r.ReadInt32();
		if (type == typeof(Hashtable))
		{
			var h = new Hashtable();
			for (int i = 0; i < count; i++)
			{
				object key = Read(r);
				h[key] = Read(r);
			}
			return h;
		}
		Array a = Array.CreateInstance(type.GetElementType(), count);
		for (int i = 0; i < count; i++)
		{
			a.SetValue(Read(r), i);
		}
		return a;
	}
}
