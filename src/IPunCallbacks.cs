using ExitGames.Client.Photon;
using System.Collections.Generic;


/// <summary>
/// Every member must be implemented, even ones a class does not use. Hashtable here is
/// ExitGames.Client.Photon's type, picked up by the using directive, because System.Collections is
/// not imported. Callbacks that take object[] carry positional payloads, so each cast must follow
/// the documented index order. A wrong type gives null with "as" and throws with a direct cast.
/// </summary>
public interface IPunCallbacks
{
	/// <summary>Called when the initial connection became established. Token and AppID are in place, setup is complete.</summary>
	void OnConnectedToPhoton();

	/// <summary>Because the concurrent user limit was (temporarily) reached, this client is rejected by the server and disconnecting.</summary>
	void OnPhotonMaxCccuReached();

	/// <summary>Called when the custom authentication failed. Followed by disconnect!</summary>
	/// <remarks>Custom Authentication can fail due to user-input, bad tokens/secrets. If authentication is successful, this method is not called. Implement OnJoinedLobby() or OnConnectedToMaster() (as usual).</remarks>
	/// <param name="debugMessage">Contains a debug message why authentication failed. This has to be fixed during development.</param>	
	void OnCustomAuthenticationFailed(string debugMessage);

	/// <summary>Called when your Custom Authentication service responds with additional data.</summary>
	/// <remarks>
	/// Custom Authentication services can include some custom data in their response.
	/// When present, that data is made available in this callback as Dictionary. 
	/// While the keys of your data have to be strings, the values can be either string or a number (in Json).
	/// You need to make extra sure, that the value type is the one you expect. Numbers become (currently) int64.
	/// 
	/// Example: void OnCustomAuthenticationResponse(Dictionary&lt;string, object&gt; data) { ... }
	/// </remarks>
	void OnCustomAuthenticationResponse(Dictionary<string, object> data);

	/// <summary>Called when the local user/client left a room, so the game's logic can clean up it's internal state.</summary>
	void OnLeftRoom();

	/// <summary>Called after switching to a new MasterClient when the current one leaves.</summary>
	/// <remarks>
	/// This is not called when this client enters a room. 
	/// The former MasterClient is still in the player list when this method get called.
	/// </remarks>
	void OnMasterClientSwitched(PhotonPlayer newMasterClient);

	/// <summary>Called when a CreateRoom() call failed. The parameter provides ErrorCode and message (as array).</summary>
	/// <remarks>
	/// Most likely because the room name is already in use (some other client was faster than you). PUN logs some info if the PhotonNetwork.logLevel is &gt;= PhotonLogLevel.Informational.
	/// </remarks>
	/// <param name="codeAndMsg">codeAndMsg[0] is short ErrorCode. codeAndMsg[1] is string debug msg.</param>
	void OnPhotonCreateRoomFailed(object[] codeAndMsg);

	/// <summary>Called when this client created a room and entered it. OnJoinedRoom() will be called as well.</summary>
	/// <remarks>
	/// This callback is only called on the client which created a room (see PhotonNetwork.CreateRoom).
	/// 
	/// As any client might close (or drop connection) anytime, there is a chance that the
	/// creator of a room does not execute OnCreatedRoom.
	/// 
	/// If you need specific room properties or a "start signal", it is safer to implement
	/// OnMasterClientSwitched() and to make the new MasterClient check the room's state.
	/// </remarks>
	void OnCreatedRoom();

	/// <summary>Called on entering a lobby on the Master Server. The actual room-list updates will call OnReceivedRoomListUpdate().</summary>
	/// <remarks>
	/// Note: When PhotonNetwork.autoJoinLobby is false, OnConnectedToMaster() will be called and the room list won't become available.
	/// 
	/// While in the lobby, the roomlist is automatically updated in fixed intervals (which you can't modify).
	/// The room list gets available when OnReceivedRoomListUpdate() gets called after OnJoinedLobby().
	/// </remarks>
	void OnJoinedLobby();

	/// <summary>Called after leaving a lobby.</summary>
	/// <remarks>
	/// When you leave a lobby, [CreateRoom](@ref PhotonNetwork.CreateRoom) and [JoinRandomRoom](@ref PhotonNetwork.JoinRandomRoom)
	/// automatically refer to the default lobby.
	/// </remarks>
	void OnLeftLobby();

	/// <summary>Called after the connection to the master is established and authenticated but only when PhotonNetwork.autoJoinLobby is false.</summary>
	/// <remarks>
	/// If you set PhotonNetwork.autoJoinLobby to true, OnJoinedLobby() will be called instead.
	/// </remarks>
	void OnConnectedToMaster();

	/// <summary>Called if a connect call to the Photon server failed before the connection was established, followed by a call to OnDisconnectedFromPhoton().</summary>
	/// <param name="cause">The reason for the failure, as DisconnectCause.</param>
	void OnFailedToConnectToPhoton(DisconnectCause cause);

	/// <summary>Called when something causes the connection to fail (after it was established), followed by a call to OnDisconnectedFromPhoton().</summary>
	/// <remarks>
	/// If the server could not be reached in the first place, OnFailedToConnectToPhoton is called instead.
	/// The reason for the error is provided as DisconnectCause.
	/// </remarks>
	/// <param name="cause">This value is enum DisconnectCause based and is not be the same as the statusCode in other callbacks!
	/// [See DisconnectCause on PhotonNetwork class reference](@ref DisconnectCause).</param>
	void OnConnectionFail(DisconnectCause cause);

	/// <summary>Called when the local user/client has been disconnected from the Photon server.</summary>
	/// <remarks>
	/// In some cases, other callbacks are called before OnDisconnectedFromPhoton is called.
	/// Examples: OnConnectionFail() and OnFailedToConnectToPhoton().
	/// </remarks>
	void OnDisconnectedFromPhoton();

	/// <summary>Called when a remote photon networking object gets instantiated. Called on all other clients.</summary>
	void OnPhotonInstantiate(PhotonMessageInfo info);

	/// <summary>Called when the room list was updated by the Photon server. The room list is available from PhotonNetwork.GetRoomList().</summary>
	/// <remarks>
	/// Each client that is in a lobby will receive a list of available rooms. 
	/// 
	/// Join a lobby via PhotonNetwork.JoinLobby(). Find more in <a href="https://doc.photonengine.com/en/pun/current/lobby-and-matchmaking/matchmaking-and-lobby">Photon Matchmaking Guide</a>.
	/// </remarks>
	void OnReceivedRoomListUpdate();

	/// <summary>Called when entering a room (by creating it or joining it). Called on all clients (including the Master Client).</summary>
	/// <remarks>
	/// This method is commonly used to instantiate player characters.
	/// If a match has to be started "actively", you can call an [PunRPC](@ref PhotonView.RPC) triggered by a user's button-press or a timer.
	/// 
	/// When this is called, you can usually already access the existing players in the room via PhotonNetwork.playerList, also all
	/// custom properties as Room.customProperties and Room.playerCount are already available.
	/// </remarks>
	void OnJoinedRoom();

	/// <summary>Called when another player entered the room (which means it gets added to the player list that is available via PhotonNetwork.playerList).</summary>
	/// <remarks>
	/// If you need to react to properties of new player, you might have to check their properties at this point.
	/// 
	/// This callback is not called for the local player.
	/// </remarks>
	/// <param name="newPlayer">The PhotonPlayer that entered the room. As remote player, it should have custom properties already.</param>
	void OnPhotonPlayerConnected(PhotonPlayer newPlayer);

	/// <summary>Called when a remote player left the room.</summary>
	/// <remarks>
	/// If another player leaves the room or if the server detects a lost connection, this callback will be used to notify your logic.
	/// </remarks>
	/// <param name="otherPlayer">The PhotonPlayer that left the game.</param>
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer);

	/// <summary>Called when the Master Server sent an update for the lobby statistics.</summary>
	/// <remarks>
	/// This callback is only relevant if you are using lobbies by explicitly joining or creating one.
	/// Read about them in the online documentation: <a href="https://doc.photonengine.com/en/pun/current/lobby-and-matchmaking/lobby-and-matchmaking">Lobby documentation</a>
	/// </remarks>
	void OnLobbyStatisticsUpdate();

	/// <summary>Called when a CreateRoom() or JoinRoom() call failed, with debug message as parameter. Most likely because the room name is already in use (some other client was faster than you). PUN logs error msgs automatically if PhotonNetwork.logLevel is at least PhotonLogLevel.Informational.</summary>
	void OnPhotonJoinRoomFailed(object[] codeAndMsg);

	/// <summary>Called when OpJoinRandom() failed. The parameter provides ErrorCode and message.</summary>
	/// <remarks>
	/// Most likely all rooms are full or no rooms are available.
	/// PUN logs error msgs automatically if PhotonNetwork.logLevel is at least PhotonLogLevel.Informational.
	/// </remarks>
	void OnPhotonRandomJoinFailed(object[] codeAndMsg);

	/// <summary>Called when a room's custom properties changed. The propertiesThatChanged contains all that was set via Room.SetCustomProperties.</summary>
	void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged);

	/// <summary>Called when custom player properties are changed. Player and the changed properties are passed as object[].</summary>
	/// <param name="playerAndUpdatedProps">Contains PhotonPlayer and the properties that changed.</param>
	void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps);

	/// <summary>Called when the server sent the response to a FindFriends request and updated PhotonNetwork.Friends.</summary>
	void OnUpdatedFriendList();

	/// <summary>
	/// Called by PUN when the response to a WebRPC is available. See PhotonNetwork.WebRPC.
	/// </summary>
	/// <remarks>
	/// Important: The response.ReturnCode is 0 if Photon was able to reach your web-service.
	/// The content of the response is what your web-service sent. You can create a WebResponse instance from it.
	/// Example: WebResponse webResponse = new WebResponse(response);
	///
	/// Please note: Class OperationResponse is in a namespace which needs to be "used":
	/// using ExitGames.Client.Photon; // includes OperationResponse (and other classes)
	///
	/// The OperationResponse.ReturnCode by Photon is:
	/// 0 for "OK"
	/// -3 for "Web-Service not configured" (see Dashboard / WebHooks)
	/// -5 for "Web-Service does not exist" (see Dashboard / WebHooks)
	/// 32752 (0x7FFF - 15) for "Web-Service comes with error" (see NetworkingPeer.WebRpcResponseCode)
	/// </remarks>
	/// <see cref="PhotonNetwork.WebRPC"/>
	/// <see cref="OperationResponse"/>
	void OnWebRpcResponse(OperationResponse response);

	/// <summary>Called when another player requests ownership of a PhotonView from you (the current owner).</summary>
	/// <remarks>The parameter viewAndPlayer contains:
	///
	/// PhotonView view = viewAndPlayer[0] as PhotonView;
	///
	/// PhotonPlayer requestingPlayer = viewAndPlayer[1] as PhotonPlayer;
	/// </remarks>
	void OnOwnershipRequest(object[] viewAndPlayer);
}
