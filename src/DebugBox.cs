/*
 * A debug component holding a toggle, a name-to-flag dictionary and a serialized init flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugBox : MonoBehaviour {

	public bool toggle;
	public Dictionary<string, bool> DataTableList { get; set; }

    [SerializeField]
	bool _IsDebugBoxInit;
    public bool IsDebugBoxInit { get {return _IsDebugBoxInit; } set { _IsDebugBoxInit = value; } }




}
