/*
 * Holds a map door's data for other code to read: a state that can be changed (Close, Open or
 * Disable), a read-only broken flag and the door's minimap size in world units, all set in the
 * Inspector.
 */
using UnityEngine;

/// <summary>
/// マップ上の扉(壊れた扉は障害物として表示される).
/// </summary>
public class MapDoor : MonoBehaviour
{
	public enum DoorState
	{
		Close,
		Open,
		Disable,
	}

	[SerializeField]
	private DoorState _CurrentState = DoorState.Close;
	public DoorState CurrentState
	{
		get { return _CurrentState; }
		set { _CurrentState = value; }
	}

	[SerializeField]
	private bool _Broken = false;
	public bool Broken
	{
		get { return _Broken; }
	}

	/// <summary>
	/// ミニマップ上の扉の大きさ(ワールド単位).
	/// </summary>
	[SerializeField]
	private Vector2 _DoorSpriteSize = new Vector2(4.0f, 1.0f);
	public Vector2 DoorSpriteSize
	{
		get { return _DoorSpriteSize; }
	}
}
