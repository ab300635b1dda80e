// Stand-in for Photon PUN classic: PhotonView (a networked object's id, owner and RPCs),
// Photon.MonoBehaviour, the [PunRPC] mark, and the stream that observed components write and read.
// An RPC runs every [PunRPC] method of that name on the view's GameObject, on each client that has
// a view with the same viewID.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	[SerializeField]
	int viewIdField;
	public int ownerId;
	public ViewSynchronization synchronization;
	public OwnershipOption ownershipTransfer;
	public List<Component> ObservedComponents = new List<Component>();

	/// <summary>Every live view of the process, of all clients.</summary>
	internal static readonly List<PhotonView> views = new List<PhotonView>();
	internal List<object> lastSent;

	public int viewID
	{
		get { return viewIdField; }
		set
		{
			ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
			viewIdField = value;
		}
	}

	public Component observed
	{
		get { return ObservedComponents.Count > 0 ? ObservedComponents[0] : null; }
		set { ObservedComponents = value == null ? new List<Component>() : new List<Component> { value }; }
	}

	/// <summary>The client this view belongs to: the one that made its GameObject.</summary>
	internal PhotonClient Client
	{
		get { return PhotonClient.Get(gameObject.client); }
	}

	public bool isMine
	{
		get
		{
			PhotonClient c = Client;
			bool ownerActive = ownerId != 0 && c.players.ContainsKey(ownerId);
			return ownerId == c.player.ID || (!ownerActive && c.IsMasterClient);
		}
	}

	public PhotonPlayer owner
	{
		get { return Client.Find(ownerId); }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonClient.Rpc(this, methodName, target, null, parameters ?? new object[0]);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonClient.Rpc(this, methodName, PhotonTargets.Others, targetPlayer, parameters ?? new object[0]);
	}

	void Awake()
	{
		views.Add(this);
	}

	void OnDestroy()
	{
		views.Remove(this);
	}

	/// <summary>Runs the [PunRPC] methods of that name and these arguments on this GameObject.</summary>
	internal void ExecuteRpc(string methodName, object[] args, PhotonMessageInfo info)
	{
		int found = 0;
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true))
				{
					continue;
				}
				ParameterInfo[] ps = m.GetParameters();
				object[] callArgs = args;
				if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo))
				{
					callArgs = args.Concat(new object[] { info }).ToArray();
				}
				if (ps.Length != callArgs.Length || ps.Where((p, i) => callArgs[i] != null && !p.ParameterType.IsInstanceOfType(callArgs[i])).Any())
				{
					continue;
				}
				found++;
				try
				{
					if (m.Invoke(mb, callArgs) is IEnumerator routine)
					{
						mb.StartCoroutine(routine);
					}
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
		}
		if (found == 0)
		{
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property that takes " + args.Length + " arguments.");
		}
	}

	/// <summary>Calls OnPhotonSerializeView of each observed component with this stream.</summary>
	internal void Serialize(PhotonStream stream, PhotonMessageInfo info)
	{
		foreach (Component c in ObservedComponents.ToList())
		{
			MethodInfo m = c == null ? null : c.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null)
			{
				continue;
			}
			try
			{
				m.Invoke(c, new object[] { stream, info });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonStream
{
	readonly bool write;
	internal readonly List<object> data;
	int readPos;

	internal PhotonStream(bool write, List<object> data)
	{
		this.write = write;
		this.data = data;
	}

	public bool isWriting
	{
		get { return write; }
	}

	public void SendNext(object obj)
	{
		if (!write)
		{
			Debug.LogError("Error: you cannot write/send to a stream that's not writing!");
			return;
		}
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		if (write)
		{
			Debug.LogError("Error: you cannot read this stream that you are writing!");
			return null;
		}
		return data[readPos++];
	}
}

public class PhotonMessageInfo
{
	readonly double time;

	internal PhotonMessageInfo(double time)
	{
		this.time = time;
	}

	public double timestamp
	{
		get { return time; }
	}
}
