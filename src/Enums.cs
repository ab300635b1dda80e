public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication
}

internal enum JoinType
{
	CreateGame,
	JoinGame,
	JoinRandomGame,
	JoinOrCreateOnDemand
}

/// <summary>
/// Wraps up common Custom Authentication Values used by Photon.
/// </summary>
public enum CustomAuthenticationType : byte
{
	Custom = 0,
	Steam = 1,
	Facebook = 2,
	/// <summary>
	/// None uses 255, the byte maximum, apart from the codes 0–2.
	/// </summary>
	None = byte.MaxValue
}
