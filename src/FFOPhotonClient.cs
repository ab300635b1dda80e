/*
 * Runs the Photon side of cooperative multiplayer: it configures the network, connects to a lobby
 * named after the client version, creates or joins four-player rooms, tracks who is in the room,
 * and moves everyone from the room into a quest. Public static entry points start coroutines that
 * wait for PUN callbacks on the single component instance. Those callbacks finish the coroutines
 * through the shared static callbacks ConnectLobbyCallBack and JoinRoomCallBack, or the coroutines
 * give up after ten seconds. Room data lives in Photon custom room properties, and each client
 * publishes its own app state and compressed player info as player properties. A ping RPC and a
 * frame-polled total-loss flag watch the live room, and a lost room ends in a dialog that returns
 * to the main menu or falls back to offline play.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using ExitGames.Client.Photon;

using NORVIRIX;
using FFOAPI;
using Ionic.Zlib;
using LitJson;

using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Static members that read _instance need this component to be alive in the scene, between Awake
/// and OnDestroy.
/// </summary>
public class FFOPhotonClient : Photon.MonoBehaviour
{
    /// <summary>
    /// Sent as the Photon game version and appended to the lobby name ("SamRis" + version), so only
    /// clients with the same value meet in the same lobby.
    /// </summary>
    private static readonly string MultiplayVersion = "1120";
    public const ViewSynchronization CharacterSyncMode = ViewSynchronization.UnreliableOnChange;

    /// <summary>
    /// Seconds (ten minutes) a created room may wait before BreakupCountDownCR dissolves it.
    /// </summary>
    public const float BreakupCountdownTime = 600f;
    /// <summary>
    /// Shared limit, in unscaled seconds, for the lobby connect, the room enter and each ping round
    /// trip.
    /// </summary>
    private const float PhotonTimeoutSeconds = 10f;

    private static FFOPhotonClient _instance;

    [SerializeField]
    private PhotonView _PhotonViewCommon;
    public static PhotonView PhotonViewCommon { get { return _instance._PhotonViewCommon; } }


    /// <summary>
    /// Guards Update so nothing runs until Start has applied the network settings.
    /// </summary>
    private bool isInitialized = false;

    public static string ClientVersion { get { return MultiplayVersion; } }

    /// <summary>
    /// While true, Update skips the total-loss check. InitRoom sets it true and QuestStartRet sets
    /// it false, so the check only runs during a quest and triggers the game over once.
    /// </summary>
    public static bool CurrentAllLostFlg;

    /// <summary>
    /// Last failure reason. It is reset to None at each connect or room-enter attempt and set by
    /// the PUN failure callbacks or by a timeout.
    /// </summary>
    private ErrorTypes _lastError = ErrorTypes.None;

    private static ConnectRoomTypes ConnectingRoomType;

    /// <summary>
    /// Zero means no ping is outstanding; otherwise it holds the random ID of the ping this client
    /// is waiting to see come back.
    /// </summary>
    private static int LatestPingID;
    /// <summary>
    /// Unscaled seconds since the outstanding ping was sent.
    /// </summary>
    private static float LatestPingElapsedTime;
    /// <summary>
    /// Optional action run when this client's own ping returns; replaced on each new send.
    /// </summary>
    private static Action PingCallBack;

    /// <summary>
    /// Set by ConnectLobbyCR. OnReceivedRoomListUpdate invokes it with true and then clears it once
    /// the lobby room list arrives.
    /// </summary>
    private static Action<bool> ConnectLobbyCallBack = null;

    private static int NormalDisconnectFrameCount = 0;



    /// <summary>
    /// Set by EnterRoomWaitCR. InitRoom calls it with true, and CreateRoomFailed or JoinRoomFailed
    /// call it with false; each clears it afterwards so it fires at most once.
    /// </summary>
    private static Action<bool> JoinRoomCallBack = null;

    /// <summary>
    /// Keys of room properties exposed to the lobby. Their order must match RoomPropOpenTypes,
    /// whose values index this array.
    /// </summary>
    private static readonly string[] RoomPropetiesOpen =
    {
        "q", // QuestID
        "c", // CoopType
        "r", // RoomID
        "h_name", // HostPlayerName,
        "h_rank", // HostPlayerRank,
        "h_id", // HostPlayerID
        "h_u_id", // HostPlayerUnitID
        "h_u_lv", // HostPlayerUnitLevel
        "req", // CoopRequest
    };

    /// <summary>
    /// Keys kept out of the lobby listing, indexed by RoomPropSecretTypes: index 0 holds the quest
    /// key and index 1 the team total-loss flag ("Yes" or "No").
    /// </summary>
    private static readonly string[] RoomPropetiesSecret =
    {
        "a",
        "TotalLossFlg",
    };


    /// <summary>
    /// Maps actor ID to player, sorted by ID. It is rebuilt from PhotonNetwork.playerList whenever
    /// someone joins or leaves, or MyNumberOfRoomPlayers is read.
    /// </summary>
    public static System.Collections.Generic.SortedList<int, PhotonPlayer> RoomPhotonPlayers = new SortedList<int, PhotonPlayer>();

    /// <summary>
    /// Indexed by the message ID passed to BreakupRoomImpl; OnMasterClientSwitched passes 1.
    /// </summary>
    public static readonly string[] BreakupMessage =
    {
        "部屋が解散されました。\nメインメニューに戻ります。", // None,
        "部屋が解散されました。\nメインメニューに戻ります。", // 他プレイヤー
    };


    /// <summary>
    /// This client's own state. UpdateCoopAppState also publishes it to the other players as a
    /// player property.
    /// </summary>
    private static CoopAppStates _myCoopAppState = CoopAppStates.None;



    /// <summary>
    /// Decoded player info keyed by actor ID. LoadPlayerInfo fills it, and an entry is removed when
    /// that player leaves.
    /// </summary>
    public static Dictionary<int, CoopRoomPlayerInfo> PlayerInfos = new Dictionary<int, CoopRoomPlayerInfo>();




    //------------------------------------------------------
    //------------------------------------------------------
    void Awake()
    {
        // A second instance only logs a warning; the newest one replaces the static reference.
        if (_instance != null)
            Debug.Log("シングルトンのスクリプト「FFOPhotonClient」が複数存在するようです。");
        _instance = this;

        isInitialized = false;
    }

    private IEnumerator Start()
    {
        isInitialized = false;

        // Five sends and five serialization passes per second.
        PhotonNetwork.sendRate = 5;
        PhotonNetwork.sendRateOnSerialize = 5;
        PhotonNetwork.EnableLobbyStatistics = false;
        PhotonNetwork.autoJoinLobby = false;
        // Networked objects of a player who leaves are not destroyed automatically by PUN.
        PhotonNetwork.autoCleanUpPlayerObjects = false;
        PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
        // Cleared here, so SetServerAddress must supply the address before ConnectLobby.
        PhotonNetwork.PhotonServerSettings.ServerAddress = string.Empty;
        // Seconds PUN keeps the connection alive after the app is paused or sent to the
        // background.
        PhotonNetwork.BackgroundTimeout = 5f;

        _lastError = ErrorTypes.None;

        isInitialized = true;

        yield break;
    }
    void Update()
    {
        if (!isInitialized)
            return;

        // Runs every frame, including the fallback to the main menu when the room is lost.
        UpdatePing();

        // チーム負け情報をチェック
        if (Time.frameCount % 150 == 0 && IsOnlinePlaying)
        {
            // Reached only every 150 frames (about 2.5 seconds at 60 fps), and only while in a
            // room.
            Room _room = PhotonNetwork.room;
            Hashtable roomProp = _room.customProperties;

            if (!CurrentAllLostFlg)
            {
                // SetGameOverFlag writes "Yes"; CreateRoomCB and QuestStartRet write "No".
                string TotalLoss = (string)roomProp[RoomPropetiesSecret[(int)RoomPropSecretTypes.TotalLoss]];
                if (TotalLoss == "Yes")
                {
                    // Set before the game-over call so later polls skip this block.
                    CurrentAllLostFlg = true;

                    PlayerController.PlayerContinueGameOver(true);
                }
            }
        }

    }
    void OnDestroy()
    {
        // Leaves and disconnects first, then drops the static references, so later static calls
        // that read them find null.
        DisconnectNow();
        _instance = null;
        ConnectLobbyCallBack = null;
        JoinRoomCallBack = null;
        CountdownCRExec = null;
        RoomPhotonPlayers = null;
        PingCallBack = null;
        PlayerInfos = null;
    }




    //-------------------------------------------------
    public static void BroadcastDebugMessageToRoom(string _message)
    {
        // AllBuffered keeps the message on the server, so players who join later also receive it
        // through DbgConsoleMessage.
        PhotonViewCommon.RPC("DbgConsoleMessage", PhotonTargets.AllBuffered, _message);
    }




    //-------------------------------------------------
    public static bool IsOnlinePlaying
    {
        get
        {
            if (PhotonNetwork.connected && PhotonNetwork.room != null)
                return true;
            else
                return false;
        }
    }




    //-------------------------------------------------
    public static void SetServerAddress(FFOAPI.Photon _photon)
    {
        // Must run before ConnectLobby because Start resets the address to empty.
        PhotonNetwork.PhotonServerSettings.ServerAddress = _photon.url;
        PhotonNetwork.PhotonServerSettings.ServerPort = _photon.port;
    }




    //-------------------------------------------------
    public static FFOPhotonClient.ErrorTypes LastError { get { return _instance._lastError; } }

    //-------------------------------------------------
    #region PunBehaviour CallBacks


    //-------------------------------------------------
    void OnConnectedToPhoton()
    {
        Debug.Log("<color=FFA93D>OnConnectedToPhoton:" + Time.frameCount + "</color>");
        MyCoopAppState = CoopAppStates.Connected;
    }
    void OnConnectedToMaster()
    {
        Debug.Log("<color=FFA93D>OnConnectedToMaster:[SamRis" + ClientVersion + "] " + Time.frameCount + "</color>");
        Dbg.Log("Photon接続完了。ロビー[SamRis" + ClientVersion + "]に接続します…");

        // The lobby name includes ClientVersion, so room lists only contain rooms created by the
        // same version. OnReceivedRoomListUpdate completes the connect.
        TypedLobby Lobby = new TypedLobby("SamRis" + ClientVersion, LobbyType.Default);
        PhotonNetwork.JoinLobby(Lobby);
    }
    //-------------------------------------------------

    void OnConnectionFail(DisconnectCause cause)
    {
        // Maps PUN disconnect causes to ErrorTypes the same way OnFailedToConnectToPhoton does;
        // any other cause becomes Unknown.
        switch (cause)
        {
            case DisconnectCause.AuthenticationTicketExpired:
            case DisconnectCause.InvalidAuthentication:
                _instance._lastError = ErrorTypes.AuthenticationFailed;
                break;
            case DisconnectCause.TimeoutDisconnect:
            case DisconnectCause.DisconnectByServer:
                _instance._lastError = ErrorTypes.Timeout;
                break;
            case DisconnectCause.DisconnectByServerUserLimit:
            case DisconnectCause.MaxCcuReached:
                _instance._lastError = ErrorTypes.MaxCccuReached;
                break;
            default:
                _instance._lastError = ErrorTypes.Unknown;
                break;
        }

        Debug.Log("<color=FFA93D>OnConnectionFail:" + cause + ", frame=" + Time.frameCount + "</color>");

        // In the room states the player is sent straight back to the main menu. During scene or
        // character loading only RoomBreakupAfterIngameLoadFlag is raised, and other states,
        // Ingame included, take no action here.
        switch (MyCoopAppState)
        {
            case CoopAppStates.RoomComplete:
            case CoopAppStates.RoomLoading:
            case CoopAppStates.RoomReady:
                DispDisconnectedDialogAndGotoMainMenu();
                break;
            case CoopAppStates.IngameCharactersLoading:
            case CoopAppStates.IngameSceneLoading:
                RoomBreakupAfterIngameLoadFlag = true;
                break;
        }
    }

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        switch (cause)
        {
            case DisconnectCause.AuthenticationTicketExpired:
            case DisconnectCause.InvalidAuthentication:
                _instance._lastError = ErrorTypes.AuthenticationFailed;
                break;
            case DisconnectCause.TimeoutDisconnect:
            case DisconnectCause.DisconnectByServer:
                _instance._lastError = ErrorTypes.Timeout;
                break;
            case DisconnectCause.DisconnectByServerUserLimit:
            case DisconnectCause.MaxCcuReached:
                _instance._lastError = ErrorTypes.MaxCccuReached;
                break;
            default:
                _instance._lastError = ErrorTypes.Unknown;
                break;
        }

        Debug.Log("<color=FFA93D>OnFailedToConnectToPhoton:" + cause + ", frame=" + Time.frameCount + "</color>");
    }

    //-------------------------------------------------
    void OnPhotonMaxCccuReached()
    {
        _instance._lastError = ErrorTypes.MaxCccuReached;
        Debug.Log("<color=FFA93D>OnPhotonMaxCccuReached:" + Time.frameCount + "</color>");
    }

    //-------------------------------------------------
    void OnDisconnectedFromPhoton()
    {
        Debug.Log("<color=FFA93D>OnDisconnectedFromPhoton:" + Time.frameCount + "</color>");

        // Stops the room breakup timer and returns to None, so UpdatePing's fallback no longer
        // matches a room state.
        StopBreakupCountDown();
        MyCoopAppState = CoopAppStates.None;
    }

    //-------------------------------------------------
    void OnCustomAuthenticationFailed(string debugMessage)
    {
        _instance._lastError = ErrorTypes.AuthenticationFailed;
        Debug.Log("<color=FFA93D>OnCustomAuthenticationFailed:" + Time.frameCount + "</color>");
    }
    void OnCustomAuthenticationResponse(Dictionary<string, object> data)
    {
        Debug.Log("<color=FFA93D>OnCustomAuthenticationResponse:" + Time.frameCount + "</color>");
    }


    //-------------------------------------------------
    void OnJoinedLobby()
    {
        Debug.Log("<color=FFA93D>OnJoinedLobby:" + Time.frameCount + "</color>");
        Dbg.Log("ロビー" + PhotonNetwork.lobby.Name + "接続完了:" + Time.frameCount);
    }
    void OnLeftLobby()
    {
        Debug.Log("<color=FFA93D>OnLeftLobby:" + Time.frameCount + "</color>");
    }

    //-------------------------------------------------
    void OnReceivedRoomListUpdate()
    {
        Debug.Log("<color=FFA93D>OnReceivedRoomListUpdate:" + Time.frameCount + "</color>");

        // Only logged here; callers read the list through GetJoinableRoomList.
        RoomInfo[] roomInfoList = PhotonNetwork.GetRoomList();
        foreach (RoomInfo roomInfo in roomInfoList)
        {
            Debug.Log("room Info:" + roomInfo.name);
        }

        Dbg.Log("ロビー内ルームリスト取得完了:" + Time.frameCount + ", ルーム数:" + roomInfoList.Length);

        // The first room list after joining the lobby marks ConnectLobbyCR as successful; later
        // updates find the callback already cleared.
        if (ConnectLobbyCallBack != null)
        {
            ConnectLobbyCallBack(true);
            ConnectLobbyCallBack = null;
        }
    }
    //-------------------------------------------------
    void OnCreatedRoom()
    {
        Debug.Log("<color=FFA93D>OnCreatedRoom:" + Time.frameCount + "</color>");
        Dbg.Log("ルーム" + PhotonNetwork.room.name + "を作成しました。");

        // Open and visible so the JoinRandomRoom property filters of other clients can match it.
        PhotonNetwork.room.visible = true;
        PhotonNetwork.room.open = true;

        // The creator reaches InitRoom from here. OnJoinedRoom skips the master client, so the
        // room is initialized once.
        InitRoom(true);


        // Only the creator runs the ten-minute countdown.
        StartBreakupCountDown();
    }
    void OnJoinedRoom()
    {
        Debug.Log("<color=FFA93D>OnJoinedRoom:" + Time.frameCount + "</color>");

        // Joiners initialize here; the master client was already handled in OnCreatedRoom.
        if (!PhotonNetwork.isMasterClient)
            InitRoom(false);

    }
    void OnLeftRoom()
    { }

    void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("<color=FFA93D>OnPhotonCreateRoomFailed:" + Time.frameCount + "</color>");
        Dbg.Log("ルーム作成失敗！\nCode:" + codeAndMsg[0] + "\nMessage:" + codeAndMsg[1]);

        _lastError = ErrorTypes.CreateRoomFailed_ReasonUnknown;

        // Disconnects and reports failure to the waiting EnterRoomWaitCR.
        CreateRoomFailed();
    }
    //-------------------------------------------------
    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("<color=FFA93D>OnPhotonJoinRoomFailed:" + Time.frameCount + "</color>");
        Dbg.Log("ルーム参加失敗！\nCode:" + codeAndMsg[0] + "\nMessage:" + codeAndMsg[1]);

        // The code maps 32765 to a full room and 32764 to a closed room; any other code becomes
        // JoinRoomFailed_ReasonUnknown.
        int code = Convert.ToInt32(codeAndMsg[0]);
        switch (code)
        {
            case 32765:
                _lastError = ErrorTypes.JoinRoomFailed_ReasonRoomFull;
                break;
            case 32764:
                _lastError = ErrorTypes.JoinRoomFailed_ReasonRoomClosed;
                break;
            default:
                _lastError = ErrorTypes.JoinRoomFailed_ReasonUnknown;
                break;
        }

        JoinRoomFailed();
    }
    //-------------------------------------------------
    private void OnPhotonRandomJoinFailed()
    {
        Debug.Log("<color=FFA93D>OnPhotonRandomJoinFailed:" + Time.frameCount + "</color>");

        // Failed random joins while a quest is loading, running or showing results are ignored. In
        // all other states the failure disconnects and ends the enter attempt with false.
        switch (MyCoopAppState)
        {
            case CoopAppStates.IngameCharactersLoading:
            case CoopAppStates.IngameSceneLoading:
            case CoopAppStates.Ingame:
            case CoopAppStates.Result:
                return;  // クエスト進行のランダムマッチング失敗だったらスルー
            default:
                Dbg.Log("ランダムルーム参加失敗");
                JoinRoomFailed();
                break;
        }
    }

    //-------------------------------------------------
    private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        Debug.Log("<color=FFA93D>OnMasterClientSwitched:" + Time.frameCount + "</color>");

        // Before the quest and on the result screen, the room is dissolved with BreakupMessage[1].
        // During loading only a flag is raised, and in game enemy control moves to the new
        // master's actor ID.
        switch (MyCoopAppState)
        {
            case CoopAppStates.RoomComplete:
            case CoopAppStates.RoomLoading:
            case CoopAppStates.Result:
            case CoopAppStates.RoomReady:
                BreakupRoomImpl(1);
                break;
            case CoopAppStates.IngameCharactersLoading:
            case CoopAppStates.IngameSceneLoading:
                RoomBreakupAfterIngameLoadFlag = true;
                break;
            case CoopAppStates.Ingame:
                ActorManager.ChangeEnemyPhotonMaster(newMasterClient.ID);
                break;
        }
    }

    //-------------------------------------------------
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("<color=FFA93D>OnPhotonPlayerConnected:" + Time.frameCount + "</color>");
        Dbg.Log(newPlayer.ID + "が入室してきました");

        // Rebuilds the sorted player list and asks the room view to refresh.
        UpdateRoomPhotonPlayers();
    }

    // あとから部屋に入室したプレイヤーは、自分より前から入っているプレイヤーのカスタムプロパティは取得できないため、
    // 入室者プレイヤーの入室時点で自分が取得しているカスタムプロパティしか取得できない。
    // 他プレイヤーからカスタムプロパティを取得するためには、OnPhotonPlayerPropertiesChangedイベントを受け取るのを待つ。
    //-------------------------------------------------
    void OnPhotonPlayerDisconnected(PhotonPlayer disconnectedPlayer)
    {
        Debug.Log("<color=FFA93D>OnPhotonPlayerDisconnected:" + Time.frameCount + "</color>");
        Dbg.Log(disconnectedPlayer.ID + "が退室しました");

        if (!IsOnlinePlaying)   // 自分が切断していた場合は何もしない
            return;

        // Drops the leaver's decoded info so it no longer appears among PlayerInfos.
        if (PlayerInfos.ContainsKey(disconnectedPlayer.ID))
            PlayerInfos.Remove(disconnectedPlayer.ID);

        UpdateRoomPhotonPlayers();

        // Only the master client removes the leaver's buffered RPCs, so players who join later
        // don't receive them.
        if (PhotonNetwork.isMasterClient)
            PhotonNetwork.RemoveRPCs(disconnectedPlayer);

        // DispatchGotoQuestOrderCR closes the room when a quest starts, so a closed room sends the
        // leaver's actor ID to in-game cleanup.
        if (PhotonNetwork.room != null && !PhotonNetwork.room.open)
            ActorManager.DisconnectedPlayerProcess(disconnectedPlayer.ID);
    }

    //-------------------------------------------------
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        Debug.Log("<color=FFA93D>OnPhotonPlayerPropertiesChanged:" + Time.frameCount + "</color>");

        PhotonPlayer updatedPlayer = playerAndUpdatedProps[0] as PhotonPlayer;
        Hashtable UpdatedProperties = playerAndUpdatedProps[1] as Hashtable;

        // Flags the room view for refresh, then re-decodes the changed player's info. This is how
        // players learn info that was set before they joined.
        MenuCoopRoomView.UpdateRequestFlagFromPhoton = true;

        LoadPlayerInfo(updatedPlayer);
    }


    #endregion

    //-------------------------------------------------
    //-------------------------------------------------
    public static UnityEngine.Coroutine ConnectLobby(Action<bool> _callBack)
    {
        return CoroutineManager.StartCR(ConnectLobbyCR(_callBack));
    }
    /// <summary>
    /// Disconnects, waits until fully disconnected, then connects with ClientVersion.
    /// OnConnectedToMaster joins the lobby, and OnReceivedRoomListUpdate sets connectState to 1
    /// through ConnectLobbyCallBack. Without that, the loop gives up after PhotonTimeoutSeconds
    /// with ErrorTypes.Timeout, and _callBack receives true only for state 1.
    /// </summary>
    public static IEnumerator ConnectLobbyCR(Action<bool> _callBack)
    {
        // 切断を確認してから再接続
        DisconnectNow();

        // Disconnect completes over later frames, so this waits one frame at a time until
        // connected turns false before starting a new connection.
        while (PhotonNetwork.connected)
            yield return null;


        if (PhotonNetwork.connectionState == ConnectionState.InitializingApplication)
        {
            PhotonNetwork.ReInitialize();
        }


        Dbg.Log("Connecting Photon:" + PhotonNetwork.PhotonServerSettings.ServerAddress);
        Debug.Log("Connecting Photon:" + PhotonNetwork.PhotonServerSettings.ServerAddress);
        Debug.Log("Client Version:" + ClientVersion);

        int connectState = 0;
        // Captures the local connectState: 0 while waiting, 1 for success, 2 for failure.
        ConnectLobbyCallBack = (_b) => { connectState = _b ? 1 : 2; };
        // Cleared before connecting, so only errors raised during this attempt remain.
        _instance._lastError = ErrorTypes.None;

        PhotonNetwork.ConnectUsingSettings(ClientVersion);


        float timeoutCount = 0f;
        while (connectState == 0)
        {
            yield return null;

            // Unscaled time, so a changed Time.timeScale does not stretch the timeout.
            timeoutCount += Time.unscaledDeltaTime;
            if (timeoutCount > PhotonTimeoutSeconds)
            {
                connectState = 2;
                _instance._lastError = ErrorTypes.Timeout;

                // Drops the attempt in progress; connectState 2 ends the loop after this frame.
                DisconnectNow();
            }
        }

        if (_callBack != null)
        {
            _callBack(connectState == 1);
            _callBack = null;
        }
    }


    //------------------------------------------------------
    public static void DisconnectNow()
    {
        Debug.Log("FFOPhotonClient.DisconnectNow");

        // RemoveRPCs needs a connection, so it is checked and done before leaving the room and
        // disconnecting.
        if (PhotonNetwork.connected)
            PhotonNetwork.RemoveRPCs(PhotonNetwork.player);

        StopBreakupCountDown();

        NormalDisconnectFrameCount = Time.frameCount;

        if (PhotonNetwork.room != null)
            PhotonNetwork.LeaveRoom();

        if (PhotonNetwork.connected)
            PhotonNetwork.Disconnect();
    }



    //------------------------------------------------------
    public static string GetQuestKey()
    {
        // A missing room or a missing key both give string.Empty. The value is written by
        // CreateRoomCB, SetQuestKey and SetRoomChangeQuest.
        Hashtable prop = PhotonNetwork.room != null ? PhotonNetwork.room.customProperties : null;

        if (prop == null || !prop.ContainsKey(RoomPropetiesSecret[(int)RoomPropSecretTypes.QuestKey]))
        {
            Debug.Log("QuestKey取得できません");
            return string.Empty;
        }

        return prop[RoomPropetiesSecret[(int)RoomPropSecretTypes.QuestKey]] as string;
    }
    //------------------------------------------------------
    public static void SetQuestKey(string _questKey)
    {
        // Updates the quest key in the room's property table and sends the whole table back to the
        // server.
        Hashtable prop = PhotonNetwork.room.customProperties;

        if (prop == null)
        {
            Debug.Log("QuestKey設定できません");
        }

        if (!prop.ContainsKey(RoomPropetiesSecret[(int)RoomPropSecretTypes.QuestKey]))
        {
            prop.Add(RoomPropetiesSecret[(int)RoomPropSecretTypes.QuestKey], _questKey);
        }
        else
        {
            prop[RoomPropetiesSecret[(int)RoomPropSecretTypes.QuestKey]] = _questKey;
        }

        PhotonNetwork.room.SetCustomProperties(prop, null, false);
    }


    //------------------------------------------------------
    public static void CreateRoom(FFORoomInfo _roomInfo, Action<bool> _callBack)
    {
        // Always starts from a fresh lobby connection; CreateRoomCB runs only after the room list
        // has arrived.
        ConnectLobby((_b) =>
        {
            if (_b)
                CreateRoomCB(_roomInfo, _callBack);
            else
            {
                // ロビー接続失敗
                CreateRoomFailed();
                if (_callBack != null)
                    _callBack(false);
            }
        });
    }
    private static void CreateRoomCB(FFORoomInfo _roomInfo, Action<bool> _callBack)
    {
        RoomOptions ro = new RoomOptions();

        // Four players per room; the join filters also ask for rooms of size four.
        ro.maxPlayers = 4;
        ExitGames.Client.Photon.Hashtable RoomProp = new ExitGames.Client.Photon.Hashtable();
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.QuestID], _roomInfo.QuestID);
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.CoopType], _roomInfo.CoopType);
        // RoomID is stored as int, and so are the join filters, so a value above int.MaxValue
        // becomes the same negative number on both sides (0x80000000 becomes -2147483648) and
        // still matches.
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.RoomID], (int)_roomInfo.RoomID);
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerRank], _roomInfo.HostPlayerRank);
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerName], _roomInfo.HostPlayerName);
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerID], _roomInfo.HostPlayerID);
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerUnitID], _roomInfo.HostPlayerUnitID);
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerUnitLevel], _roomInfo.HostPlayerUnitLevel);
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.CoopRequest], (int)_roomInfo.CoopRequest);

        // Secret properties: total loss starts as "No", and the quest key is the API string, e.g.
        // "101:2:000000255:4096".
        RoomProp.Add(RoomPropetiesSecret[(int)RoomPropSecretTypes.TotalLoss], "No");
        RoomProp.Add(RoomPropetiesSecret[(int)RoomPropSecretTypes.QuestKey], _roomInfo.GetAPIString());


        ro.customRoomProperties = RoomProp;
        // Only these open keys appear in the lobby room list, which JoinRandomRoom filters and
        // MakeRoomInfoFromPhotonRoom read; the secret keys are visible only inside the room.
        ro.customRoomPropertiesForLobby = RoomPropetiesOpen;


        ro.isVisible = true;

        ConnectingRoomType = ConnectRoomTypes.CreateRoom;

        // The room name is RoomID plus TimeStamp as 16 hex digits; RoomID 255 and TimeStamp 4096
        // give "000000FF00001000".
        EnterRoomWait(() => { PhotonNetwork.CreateRoom(_roomInfo.GetRoomNameString(), ro, PhotonNetwork.lobby); },
                      _callBack);
    }

    static void EnterRoomWait(Action _enterRoomAction, Action<bool> _callBack)
    {
        CoroutineManager.StartCR(EnterRoomWaitCR(_enterRoomAction, _callBack));
    }
    /// <summary>
    /// Runs one enter action and waits for JoinRoomCallBack, which InitRoom fires with true and the
    /// failure paths fire with false. After PhotonTimeoutSeconds of unscaled time it reports false
    /// with ErrorTypes.Timeout.
    /// </summary>
    static IEnumerator EnterRoomWaitCR(Action _enterRoomAction, Action<bool> _callBack)
    {
        int connectState = 0;
        // Set before the enter action runs, so an immediate result is not missed.
        JoinRoomCallBack = (_b) => { connectState = _b ? 1 : 2; };
        _instance._lastError = ErrorTypes.None;

        if (_enterRoomAction != null)
            _enterRoomAction();

        float timeoutCount = 0f;
        while (connectState == 0)
        {
            yield return null;

            timeoutCount += Time.unscaledDeltaTime;
            if (timeoutCount > PhotonTimeoutSeconds)
            {
                connectState = 2;
                _instance._lastError = ErrorTypes.Timeout;
            }
        }

        if (_callBack != null)
        {
            _callBack(connectState == 1);
            _callBack = null;
        }
    }


    //------------------------------------------------------
    public static void JoinClosedRoom(UInt32 _passPhrase, bool _isCloseJpin, Action<bool> _callBack)
    {
        ConnectLobby((_b) =>
        {
            if (_b)
                JoinClosedRoomCB(_passPhrase, _isCloseJpin, _callBack);
            else
            {
                // ロビー接続失敗
                JoinRoomFailed();
                if (_callBack != null)
                    _callBack(false);
            }
        });
    }

    /// <summary>
    /// Matches on the RoomID lobby property, since the passphrase is only the first half of the
    /// room name.
    /// </summary>
    static void JoinClosedRoomCB(UInt32 _passPhrase, bool _isCloseJpin, Action<bool> _callBack)
    {
        Debug.Log("join closed room:" + _passPhrase);

        ConnectingRoomType = ConnectRoomTypes.JoinClosedRoom;

        Hashtable RoomProp = new Hashtable();
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.RoomID], (int)_passPhrase);
        // Unless _isCloseJpin is set, only rooms with CoopType Open match. With it set, a room of
        // any CoopType with this passphrase matches.
        if (!_isCloseJpin)
            RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.CoopType], (int)FFORoomInfo.CoopTypes.Open);

        // A JoinRandomRoom with a property filter joins a matching room; no match leads to
        // OnPhotonRandomJoinFailed and a false result.
        EnterRoomWait(() => { PhotonNetwork.JoinRandomRoom(RoomProp, 4); },
                      _callBack);
    }
    //------------------------------------------------------
    public static void JoinRandomMatch(int _questID, Action<bool> _callBack)
    {
        ConnectLobby((_b) =>
        {
            if (_b)
                JoinRandomMatchCB(_questID, _callBack);
            else
            {
                // ロビー接続失敗
                JoinRoomFailed();
                if (_callBack != null)
                    _callBack(false);
            }
        });
    }
    /// <summary>
    /// Joins any open room for the given quest. No room is created when none matches; the attempt
    /// fails through OnPhotonRandomJoinFailed.
    /// </summary>
    public static void JoinRandomMatchCB(int _questID, Action<bool> _callBack)
    {
        Debug.Log("JoinRandomMatchCB:" + Time.frameCount + ", questID:" + _questID);

        Hashtable RoomProp = new Hashtable();
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.QuestID], _questID);
        RoomProp.Add(RoomPropetiesOpen[(int)RoomPropOpenTypes.CoopType], (int)FFORoomInfo.CoopTypes.Open);

        ConnectingRoomType = ConnectRoomTypes.JoinOrCreateRandomMatch;

        EnterRoomWait(() => { PhotonNetwork.JoinRandomRoom(RoomProp, 4); }, 
                      _callBack);
    }

    //------------------------------------------------------
    public void JoinRoom(string roomName, Action<bool> _callBack)
    {
        // Joins by exact room name without connecting to the lobby first, so the caller must
        // already be connected.
        Debug.Log("join room:" + roomName);

        ConnectingRoomType = ConnectRoomTypes.JoinClosedRoom;

        EnterRoomWait(() => { PhotonNetwork.JoinRoom(roomName); }, 
                      _callBack);
    }

    //------------------------------------------------------
    private static void InitRoom(bool _iAmCreater)
    {
        // Runs once per room entry: for the creator from OnCreatedRoom and for joiners from
        // OnJoinedRoom.
        InitPing();

        // Keeps the total-loss poll in Update off while in the room; QuestStartRet turns it back
        // on.
        CurrentAllLostFlg = true;

        // The cache must be fresh before RegistPlayerInfo republishes every cached property.
        // Clearing it also sets the local state to RoomLoading.
        ClearPlayerPropertyCache();
        PlayerInfos.Clear();
        RegistPlayerInfo(MainMenu.SelectedParty, MainMenu.Header.name, MainMenu.Header.rank, _iAmCreater);

        // Decodes whatever info already exists for each player, this one included. Info that
        // arrives later is picked up in OnPhotonPlayerPropertiesChanged.
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
            LoadPlayerInfo(player);

        UpdateCoopAppState(CoopAppStates.RoomLoading);

        // Only here does EnterRoomWaitCR see success.
        if (JoinRoomCallBack != null)
        {
            JoinRoomCallBack(true);
            JoinRoomCallBack = null;
        }
    }

    //------------------------------------------------------
    public static void LeaveRoom()
    {
        if (PhotonNetwork.room != null)
            PhotonNetwork.LeaveRoom();
    }


    //------------------------------------------------------
    private static void CreateRoomFailed()
    {
        // Disconnects before reporting, so the caller's callback runs with the client already
        // leaving.
        DisconnectNow();

        if (JoinRoomCallBack != null)
        {
            JoinRoomCallBack(false);
            JoinRoomCallBack = null;
        }
    }

    //------------------------------------------------------
    private static void JoinRoomFailed()
    {
        DisconnectNow();

        if (JoinRoomCallBack != null)
        {
            JoinRoomCallBack(false);
            JoinRoomCallBack = null;
        }
    }

    //------------------------------------------------------
    public static void SetRoomCoopRequest(FFORoomInfo.CoopRequestTypes requestType)
    {
        // Does nothing outside a room; otherwise it sends the whole property table back with the
        // new request value.
        Room _room = PhotonNetwork.room;
        if (_room == null)
            return;

        Hashtable roomProp = _room.customProperties;
        roomProp[RoomPropetiesOpen[(int)RoomPropOpenTypes.CoopRequest]] = (int)requestType;
        _room.SetCustomProperties(roomProp);
    }


    //------------------------------------------------------
    public static void SetRoomChangeQuest(QuestCreateReturn _ret)
    {
        Room _room = PhotonNetwork.room;
        if (_room == null)
            return;

        Hashtable roomProp = _room.customProperties;

        // Rebuilds the room info from the API room key, with host fields taken from this client's
        // own data, then rewrites every open property and the quest key.
        FFORoomInfo roomInfo = FFORoomInfo.MakeRoomInfoFromAPI(_ret.room_key);

        roomProp[RoomPropetiesOpen[(int)RoomPropOpenTypes.QuestID]] = roomInfo.QuestID;
        roomProp[RoomPropetiesOpen[(int)RoomPropOpenTypes.CoopType]] = roomInfo.CoopType;
        roomProp[RoomPropetiesOpen[(int)RoomPropOpenTypes.RoomID]] = (int)roomInfo.RoomID;
        roomProp[RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerRank]] = roomInfo.HostPlayerRank;
        roomProp[RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerName]] = roomInfo.HostPlayerName;
        roomProp[RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerID]] = roomInfo.HostPlayerID;
        roomProp[RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerUnitID]] = roomInfo.HostPlayerUnitID;
        roomProp[RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerUnitLevel]] = roomInfo.HostPlayerUnitLevel;
        roomProp[RoomPropetiesOpen[(int)RoomPropOpenTypes.CoopRequest]] = (int)roomInfo.CoopRequest;

        roomProp[RoomPropetiesSecret[(int)RoomPropSecretTypes.QuestKey]] = roomInfo.GetAPIString();


        _room.SetCustomProperties(roomProp);

        // Republishes this client's cached player properties after the room change.
        FFOPhotonClient.UpdatePlayerProperties();
    }

    //------------------------------------------------------
    public static List<FFORoomInfo> GetJoinableRoomList()
    {
        List<FFORoomInfo> _ret = new List<FFORoomInfo>();

        foreach (RoomInfo _r in PhotonNetwork.GetRoomList())
        {
            FFORoomInfo roomInfo = FFORoomInfo.MakeRoomInfoFromPhotonRoom(_r);
            // Skips rooms with missing properties (null info), full rooms, and closed rooms such
            // as those whose quest has started.
            if (roomInfo != null && _r.playerCount < _r.maxPlayers && _r.open)
                _ret.Add(roomInfo);
        }

        return _ret;
    }

    //-------------------------------------------------
    //-------------------------------------------------
    private static CoroutineExecuter CountdownCRExec { get; set; }
    public static float BreakupCountdownWaitTimer { get; set; }

    /// <summary>
    /// Restarting stops any running countdown first, so at most one timer runs at a time.
    /// </summary>
    public static void StartBreakupCountDown()
    {
        if (CountdownCRExec != null)
            CountdownCRExec.StopCRs();

        CountdownCRExec = CoroutineManager.StartCR_Stoppable(BreakupCountDownCR());
    }
    public static void StopBreakupCountDown()
    {
        if (CountdownCRExec != null)
            CountdownCRExec.StopCRs();
    }

    /// <summary>
    /// Counts down ten minutes of unscaled time, then shows the breakup dialog and disconnects.
    /// Stopping the coroutine earlier cancels both.
    /// </summary>
    private static IEnumerator BreakupCountDownCR() 
    {
        BreakupCountdownWaitTimer = BreakupCountdownTime;
        while (BreakupCountdownWaitTimer > 0f)
        {
            yield return null;
            BreakupCountdownWaitTimer -= Time.unscaledDeltaTime;
        }

        GlobalDialog.DispGenericDialog_OK("部屋解散", "時間内に出撃しなかったため、\n部屋を解散しました。", true, () => { FFO.LoginAndGotoMainMenu(); });
        DisconnectNow();
    }


    //-------------------------------------------------
    //-------------------------------------------------
    private static void UpdateRoomPhotonPlayers()
    {
        // Rebuilt from scratch each time, so a join or leave cannot leave stale entries.
        RoomPhotonPlayers.Clear();
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
            RoomPhotonPlayers.Add(player.ID, player);


        MenuCoopRoomView.UpdateRequestFlagFromPhoton = true;
    }



    //-------------------------------------------------
    //-------------------------------------------------
    public static int MyNumberOfRoomPlayers
    {
        get
        {
            // Refreshes the list first, so the index reflects the current players.
            UpdateRoomPhotonPlayers();

            int _id = PhotonNetwork.player.ID;
            // Returns this client's position in actor-ID order. With IDs 1, 3 and 7 and own ID 3
            // the result is 1; the result is -1 if this client is not in the list.
            for (int i = 0; i < RoomPhotonPlayers.Count; ++i)
            {
                if (_id == RoomPhotonPlayers.Keys[i])
                {
                    return i;
                }
            }
            return -1;
        }
    }



    //-------------------------------------------------
    //-------------------------------------------------
    public static void KickPlayer(int _targetID)
    {
        // Only players in the cached list can be kicked; the CloseConnection result is only
        // logged.
        if (!RoomPhotonPlayers.ContainsKey(_targetID))
        {
            Debug.Log("キックしようとしている相手のPhotonIDが見つかりません");
            return;
        }


        PhotonPlayer _player = RoomPhotonPlayers[_targetID];
        bool _result = PhotonNetwork.CloseConnection(_player);
        if (!_result)
        {
            Debug.Log("キックに失敗しました。");
        }

    }


    //-------------------------------------------------
    //-------------------------------------------------
    public static FFORoomInfo GetCurrentRoomInfo()
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.Log("ルーム入室していないのでルーム情報が取れません");
            return null;
        }


        return FFORoomInfo.MakeRoomInfoFromPhotonRoom(PhotonNetwork.room);
    }



    //-------------------------------------------------
    //-------------------------------------------------
    public static void InitPing()
    {
        // ID 0 means idle, so the next UpdatePing can send a fresh ping.
        LatestPingID = 0;
        LatestPingElapsedTime = 0f;
    }
    private static void UpdatePing()
    {
        // Outside a live room, a connected client whose state is still RoomComplete or RoomReady
        // is taken back to the main menu; other states are left alone.
        if (!IsOnlinePlaying)
        {
            #region ローカルに戻る処理

            if (PhotonNetwork.connected)
            {
                switch (MyCoopAppState)
                {
                    case CoopAppStates.RoomComplete:
                    case CoopAppStates.RoomReady:
                        DisconnectNow();
                        InitPing();
                        DispDisconnectedDialogAndGotoMainMenu();
                        break;
                    default:
                        break;
                }
            }

            #endregion

            return;
        }


        // While idle, a ping is sent every 60 frames. While waiting, the round trip is timed, and
        // anything past PhotonTimeoutSeconds counts as a lost connection.
        if (LatestPingID == 0)
        {
            if (Time.frameCount % 60 == 0)
                SendPingNow();
        }
        else
        {
            LatestPingElapsedTime += Time.unscaledDeltaTime;
            if (LatestPingElapsedTime > PhotonTimeoutSeconds)
                Timeout();
        }
    }

    //-------------------------------------------------
    //-------------------------------------------------
    private static void SendPingNow(Action _callBack = null)
    {
        // Random.Range with int bounds excludes the maximum, so the ID is between 1 and
        // int.MaxValue - 1 and never the idle value 0.
        LatestPingID = UnityEngine.Random.Range(1, int.MaxValue);
        // AllViaServer sends the RPC through the server to everyone, this client included, so
        // receiving it back measures a full round trip.
        PhotonViewCommon.RPC("PingRPC", PhotonTargets.AllViaServer, LatestPingID);
        LatestPingElapsedTime = 0f;
        PingCallBack = _callBack;
    }

    //-------------------------------------------------
    [PunRPC]
    public void PingRPC(int _pingID)
    {
        PingHasCome(_pingID);
    }
    /// <summary>
    /// Every client receives every ping, so an ID that differs from this client's outstanding one
    /// is ignored. A match runs the callback and returns to idle.
    /// </summary>
    private static void PingHasCome(int _pingID)
    {
        // 自分が送ったPingでなければ無視
        if (_pingID != LatestPingID)
            return;

        if (PingCallBack != null)
            PingCallBack();

        InitPing();
    }

    //-------------------------------------------------
    private static void Timeout()
    {
        // Disconnects, shows the disconnection dialog, then resets the ping state so no second
        // timeout fires.
        DisconnectNow();
        DispDisconnectedDialogAndGotoMainMenu();
        InitPing();
    }



    //-------------------------------------------------
    void OnApplicationPause(bool pause)
    {
        // Called on both pause and resume. When no ping callback is set, the outstanding ping is
        // dropped so time spent paused does not count toward the timeout.
        if (PingCallBack == null)
            InitPing();
    }

    //-------------------------------------------------
    private void BreakupRoomImpl(int _messageID)
    {
        // Once this client's published state is Result, the breakup dialog is skipped and the
        // connection is kept.
        CoopAppStates appState = GetCoopAppState(PhotonNetwork.player);
        if (appState == CoopAppStates.Result)
            return;

        GlobalDialog.DispGenericDialog_OK("部屋解散", BreakupMessage[_messageID], true, () => { FFO.LoginAndGotoMainMenu(); });

        DisconnectNow();
    }


    //-------------------------------------------------
    //-------------------------------------------------
    public static void DispDisconnectedDialogAndGotoMainMenu()
    {
        // Outside the game, pressing OK returns to the main menu; in game, pressing OK switches to
        // offline single play instead.
        if (FFO.GameState != FFO.GameStates.InGame)
        {
            GlobalDialog.DispGenericDialog_OK("接続切断",
                                              "接続に問題があったため、\nマルチプレイから切断されました。\nメインメニューに戻ります。",
                                              true,
                                              () => { FFO.LoginAndGotoMainMenu(); });
        }
        else    // オンラインインゲーム中の切断
        {
            GlobalDialog.DispGenericDialog_OK("接続切断",
                                              "接続に問題があったため、\nマルチプレイから切断されました。\nシングルプレイに切り替わります。",
                                              true,
                                              () => {
                                                    // After offline mode is set, this client's
                                                    // controller and its actors are handed to the
                                                    // offline master client's ID, and every other
                                                    // player's controller switches to automatic play.
                                                    PhotonNetwork.offlineMode = true;
                                                    
                                                    foreach (PlayerController pc in ActorManager.PlayerControllers)
                                                    {
                                                        if (pc == ActorManager.MyPlayerController)
                                                        {
                                                            pc.PView.ownerId = PhotonNetwork.masterClient.ID;
                                                            foreach (ActorPlayer p in pc.Players)
                                                                p.ChangePhotonMaster(pc.PView.ownerId);
                                                        }
                                                        else
                                                        {
                                                            pc.AutoModeChange();
                                                        }
                                                    }
                                                });
        }
    }



    //-------------------------------------------------
    //-------------------------------------------------
    public static int ConnectedPlayerNum
    {
        get
        {
            // Offline mode counts as one player; a null player list counts as zero.
            if (PhotonNetwork.offlineMode)
            {
                return 1;
            }

            if (PhotonNetwork.playerList == null)
                return 0;

            return PhotonNetwork.playerList.Length;
        }
    }




    //-------------------------------------------------
    /// <summary>
    /// ルーム画面で隊列やアイテムの成功率などを調節しているときに、
    /// 全員がサーバに送信するAPIリクエストが異なると、
    /// 限界突破システムのゲームデータが異常になる可能性がある。
    /// データ送信へステージを変更する前に、
    /// クエスト進行時の隊列を同期し、正常な隊列でクエスト進行APIを発行する。
    /// </summary>
    public static void DispatchGotoQuestOrder()
    {
        CoroutineManager.StartCR(DispatchGotoQuestOrderCR());
    }
    /// <summary>
    /// Host-side quest start. It stops the breakup timer, closes the room, confirms the connection
    /// with a ping, and waits until every player reports RoomComplete or RoomReady. It then calls
    /// the QuestStart API, tells the others through ___00GotoQuestOrderRPC, shows the popup, fades
    /// out and enters the quest.
    /// </summary>
    private static IEnumerator DispatchGotoQuestOrderCR()
    {
        // 集合カウントの停止
        StopBreakupCountDown();

        // ローディングアニメーション開始
        LoadingAnimetion.Start("", false);

        // 現在の部屋情報を保存
        FFORoomInfo roomInfo = GetCurrentRoomInfo();

        // 集合止める
        PhotonNetwork.room.open = false;

        // 全員から pong が帰ること
        bool pingWait = true;
        // Only this client's own ping is awaited. The loop still checks IsOnlinePlaying each
        // frame, because a ping timeout disconnects and the callback then never runs.
        SendPingNow(() => { pingWait = false; });
        while (pingWait == true)
        {
            yield return null;

            // ダイアログ閉じた場合
            if (!IsOnlinePlaying)
            {
                LoadingAnimetion.End();
                yield break;
            }
        }

        // 全員のルーム準備が完了していること
        bool roomLoadWait = true;
        while (roomLoadWait)
        {
            // ダイアログ閉じた場合
            if (!IsOnlinePlaying)
            {
                LoadingAnimetion.End();
                yield break;
            }

            roomLoadWait = false;
            foreach (PhotonPlayer p in PhotonNetwork.playerList)
            {
                // A player without the state property counts as RoomLoading and keeps the loop
                // waiting.
                CoopAppStates appState = GetCoopAppState(p);
                if (appState != CoopAppStates.RoomComplete && appState != CoopAppStates.RoomReady)
                {
                    roomLoadWait = true;
                    break;
                }
            }

            yield return null;
        }


        // クエス進行APIリクエストを発行
        QuestStartReturn qsRet = null;
        // Sends this client's map ID; guests pass 0.
        yield return HttpLitJsonRequest.QuestStart(QuestStartPhaseType.PhaseStart, GetQuestKey(), MainMenu.QuestData.UserMapId, (_r) => { qsRet = _r; });


        // エラー
        if (qsRet == null)
        {
            // A null result ends the loading animation and stops here, leaving the room closed.
            LoadingAnimetion.End();
            yield break;
        }


        // ↑でユーザーデータが変わっている
        // ネオクエの場合、今回進行したイベントマップは
        // もう２回と挑戦できないので、そのマップにいくリンクがでないように処理
        if (MainMenu.QuestData.UserMapId != 0)
        {
            // A nonzero UserMapId marks the map used by this start, and that map is removed from
            // the local list.
            MapQuest map = MainMenu.QuestMapList.Find((_ret)=>
            {
                return _ret.user_map_id == MainMenu.QuestData.UserMapId;
            });
            if (map != null)
                MainMenu.QuestMapList.Remove(map);
        }

        // ヘッダー更新
        MainMenuCommonManager.AceessHeader(qsRet.header);


        // ルーム内の他プレイヤーを待機画面へ
        PhotonViewCommon.RPC("___00GotoQuestOrderRPC", PhotonTargets.Others);


        // 部屋情報を変更
        RoomBreakupAfterIngameLoadFlag = false;
        // The flag is cleared before entering the loading state, so the disconnect and
        // master-switch handlers start fresh for this load.
        UpdateCoopAppState(CoopAppStates.IngameSceneLoading);

        LoadingAnimetion.End();


        // 部屋からクエストに入るコマンド
        bool popupEnd = false;

        MenuPopupManager.ShowCoopGoQuestPopup(() => { popupEnd = true; });


        while (popupEnd == false)
            yield return null;


        yield return GlobalFade.FadeOut(0.5f); // 黒くなるまでまつ

        QuestStartRet(qsRet);



    }

    //------------------------------------------------------
    [PunRPC]
    public void ___00GotoQuestOrderRPC()
    {
        // Runs as a coroutine on this instance, since the RPC arrives on the component.
        StartCoroutine(GotoQuestOrderRPC_CR());
    }
    /// <summary>
    /// Guest-side counterpart of DispatchGotoQuestOrderCR: enter the loading state, call QuestStart
    /// with map ID 0, then show the popup, fade and enter the quest. An HTTP error stops here, and
    /// a null result without an error sends the player to the main menu with an error dialog.
    /// </summary>
    private IEnumerator GotoQuestOrderRPC_CR()
    {
        RoomBreakupAfterIngameLoadFlag = false;
        UpdateCoopAppState(CoopAppStates.IngameSceneLoading);

        PhaseController.Instance.ChangeState(PhaseController.ConnectPhase.GotoQuestOrderRPC);

        QuestStartReturn qsReturn = null;
        FFOHttpError httpError = null;
        yield return HttpLitJsonRequest.QuestStart(QuestStartPhaseType.PhaseStart,
                                                   FFOPhotonClient.GetQuestKey(),
                                                   0, // 協力クエストではチケット使わないのでとりあえず0
                                                   (_r) => { qsReturn = _r; },
                                                   (_e) => { httpError = _e; });    // 協力クエストは一人でもエラーが出たら中断

        if (httpError != null)
            yield break;

        if (qsReturn == null)
        {
            FFO.LoginAndGotoMainMenu();
            GlobalDialog.DispGenericDialog_OK("処理エラー",
                                              "サーバに正しく処理されていませんでした。ホームに戻ります",
                                              true,
                                              () => { FFO.LoginAndGotoMainMenu(); });
            yield break;
        }

        // 部屋からクエストに入るコマンド
        bool popupEnd = false;
        MenuPopupManager.ShowCoopGoQuestPopup(() => { popupEnd = true; });
        while (popupEnd == false)
            yield return null;

        yield return GlobalFade.FadeOut(0.5f); // 黒くなるまでまつ
        

        MainMenuCommonManager.AceessHeader(qsReturn.header);
        QuestStartRet(qsReturn);
    }
    
    //-------------------------------------------------
    //-------------------------------------------------
    public static bool RoomBreakupAfterIngameLoadFlag { get; set; }

    //-------------------------------------------------
    private static void QuestStartRet(QuestStartReturn _qsReturn)
    {
        // The room must still exist; without it the disconnection dialog is shown instead of
        // starting the quest.
        FFORoomInfo roomInfo = GetCurrentRoomInfo();
        if (roomInfo == null)
        {
            DispDisconnectedDialogAndGotoMainMenu();
            return;
        }


        FFO_LocalMaster.questsQuest q = LocalMasterDataManager.GetQuest(roomInfo.QuestID);
        string sceneName = q.quest_scene_name;
        string mapSceneName = q.map_scene_name;


        // InGameSceneQuestIntroで表示するため値を保存しておく
        InGameQuestIntro.SetWorldNameAndQuestName(q.area_name, q.name);


        // ダイアログ表示にはならないので、ここで進行レベルを終了させる
        PhaseController.Instance.ChangeState(PhaseController.ConnectPhase.ACCEPT_JSON);


        // 進行に成功したのでデータを保存
        UserData.SaveQuestData();



        // Re-enables the total-loss poll in Update for this quest. The master resets the shared
        // flag to "No", so a "Yes" left from an earlier quest cannot end this one.
        CurrentAllLostFlg = false;
        if (PhotonNetwork.isMasterClient)
        {
            Hashtable prop = PhotonNetwork.room.customProperties;
            prop[RoomPropetiesSecret[(int)RoomPropSecretTypes.TotalLoss]] = "No";
            PhotonNetwork.room.SetCustomProperties(prop, null, false);
        }

        FFO.GotoQuest(sceneName,
                      mapSceneName,
                      q.map_bgm_id,
                      _qsReturn,
                      MainMenu.SelectedParty,
                      null,
                      true);
    }

    //-------------------------------------------------
    //-------------------------------------------------
    public static void SetGameOverFlag()
    {
        if (!IsOnlinePlaying)
            return;

        Room _room = PhotonNetwork.room;

        Hashtable roomProp = _room.customProperties;
        // Every client picks up "Yes" through the poll in Update within 150 frames and runs the
        // game over.
        roomProp[RoomPropetiesSecret[(int)RoomPropSecretTypes.TotalLoss]] = "Yes";
        _room.SetCustomProperties(roomProp);
    }







    //-------------------------------------------------
    //-------------------------------------------------
    public static CoopAppStates MyCoopAppState
    {
        get { return _myCoopAppState; }
        // The private setter logs every transition; other classes change the state through
        // UpdateCoopAppState, which also publishes it.
        private set
        {
            Debug.Log("CoopState = " + (_myCoopAppState) + " -> " + (value));
            _myCoopAppState = value;
        }
    }

    //-------------------------------------------------
    public static void UpdateCoopAppState(CoopAppStates _newState)
    {
        MyCoopAppState = _newState;
        // Stored as a byte, which GetCoopAppState unboxes.
        AddOrUpdatePlayerProperty(PlayerPropKey_CoopAppState, (byte)_newState);
    }
    public static CoopAppStates GetCoopAppState(PhotonPlayer _player)
    {
        // A player who has not yet published a state is treated as RoomLoading.
        if (!_player.customProperties.ContainsKey(PlayerPropKey_CoopAppState))
            return CoopAppStates.RoomLoading;

        // Unboxes as byte first, matching how UpdateCoopAppState stores the value.
        return (CoopAppStates)(byte)_player.customProperties[PlayerPropKey_CoopAppState];
    }


    //-------------------------------------------------
    public const string PlayerPropKey_CoopAppState = "A";

    //-------------------------------------------------
    public static void RegistPlayerInfo(FFOAPI.Party _currentParty,
                                        string _name,
                                        int _rank,
                                        bool _iAmCreater)
    {
        CoopRoomPlayerInfo info = new CoopRoomPlayerInfo();
        info.Party = _currentParty;
        info.PlayerName = _name;
        info.PlayerRank = _rank;
        info.InitialRoomMaster = _iAmCreater;

        // Serialized to JSON and gzip-compressed into a byte array; LoadPlayerInfo reverses both
        // steps.
        string json = LitJson.JsonMapper.ToJson(info);
        byte[] cband = Ionic.Zlib.GZipStream.CompressString(json);
        AddOrUpdatePlayerProperty(PlayerPropKey_PlayerInfo, cband);
    }
    public const string PlayerPropKey_PlayerInfo = "B";


    //-------------------------------------------------
    public static void RegistUserID()
    {
        AddOrUpdatePlayerProperty(PlayerPropKey_UserName, APIAccountManager.APIUserID.ToString());
    }
    public const string PlayerPropKey_UserName = "C";


    //-------------------------------------------------
    static Dictionary<string, object> PlayerPropertyCache { get; set; }
    /// <summary>
    /// Starting a new cache also resets the local state to RoomLoading without publishing it.
    /// </summary>
    static void ClearPlayerPropertyCache()
    {
        PlayerPropertyCache = new Dictionary<string, object>();
        MyCoopAppState = CoopAppStates.RoomLoading;
    }

    //-------------------------------------------------
    static void AddOrUpdatePlayerProperty(string _key, object _value)
    {
        // Creates the cache on first use.
        if (PlayerPropertyCache == null)
            ClearPlayerPropertyCache();

        if (!PlayerPropertyCache.ContainsKey(_key))
            PlayerPropertyCache.Add(_key, _value);
        else
            PlayerPropertyCache[_key] = _value;

        // Every change republishes the whole cache, not just the changed key.
        UpdatePlayerProperties();
    }

    //-------------------------------------------------
    static void UpdatePlayerProperties()
    {
        if (PlayerPropertyCache == null)
            return;

        // Copied into a Photon Hashtable, the type SetPlayerCustomProperties takes.
        Hashtable ht = new Hashtable();
        foreach (var kvp in PlayerPropertyCache)
            ht.Add(kvp.Key, kvp.Value);

        PhotonNetwork.SetPlayerCustomProperties(ht);
    }

    //-------------------------------------------------
    static void LoadPlayerInfo(PhotonPlayer _player)
    {
        // player info の取得
        if (!_player.customProperties.ContainsKey(PlayerPropKey_PlayerInfo)
            || _player.customProperties[PlayerPropKey_PlayerInfo] == null)
        {
            return;
        }

        // Missing, null or non-byte[] values, empty JSON and a null mapping result all leave
        // PlayerInfos unchanged.
        byte[] cband = _player.customProperties[PlayerPropKey_PlayerInfo] as byte[];
        if (cband == null)
            return;

        string json = Ionic.Zlib.GZipStream.UncompressString(cband);
        if (string.IsNullOrEmpty(json))
            return;

        CoopRoomPlayerInfo info = LitJson.JsonMapper.ToObject<CoopRoomPlayerInfo>(json);

        if (info == null)
            return;

        // Existing entries are replaced, so repeated updates keep one entry per actor ID.
        if (PlayerInfos.ContainsKey(_player.ID))
            PlayerInfos[_player.ID] = info;
        else
            PlayerInfos.Add(_player.ID, info);
    }



    //-------------------------------------------------
    [PunRPC]
    public void DbgConsoleMessage(string _message)
    {
        Dbg.Log(_message);
    }

    //-------------------------------------------------
    //-------------------------------------------------
    public enum ConnectRoomTypes
    {
        CreateRoom,
        JoinClosedRoom,
        JoinOrCreateRandomMatch,
    }
    //-------------------------------------------------
    //-------------------------------------------------
    public enum CoopAppStates : byte
    {
        /// <summary>
        /// These numbers travel between clients as bytes, so existing values must keep their
        /// numbers.
        /// </summary>
        RoomLoading = 0,
        RoomComplete = 1,
        IngameSceneLoading = 2,
        IngameCharactersLoading = 3,
        Ingame = 4,
        Result = 5,
        RoomReady = 6,

        None = 7,

        Connected = 8,
    }

    //-------------------------------------------------
    //-------------------------------------------------
    public enum ErrorTypes
    {
        None,

        Unknown,
        FailedToConnectToPhoton,
        MaxCccuReached,
        AuthenticationFailed,

        CreateRoomFailed_ReasonUnknown,

        JoinRoomFailed_ReasonUnknown,
        JoinRoomFailed_ReasonRoomFull,
        JoinRoomFailed_ReasonRoomClosed,

        RandomJoinFailed,

        Timeout,
    }

    //-------------------------------------------------
    //-------------------------------------------------
    public class FFORoomInfo
    {
        /// <summary>
        /// Values travel as int in the CoopType room property and the join filters; Open (2) is
        /// what random joins and non-closed passphrase joins require.
        /// </summary>
        public enum CoopTypes
        {
            Solo = 1,
            Open = 2,
            Friend = 3,
        }
        public enum CoopRequestTypes
        {
            None = 0,
            Normal = 1,
            Emergency = 2,
        }

        //-------------------------------------------------
        //-------------------------------------------------
        public int QuestID = 0;
        public int CoopType = 0;
        /// <summary>
        /// Shown to players as an eight-digit hex passphrase and used as the first half of the room
        /// name.
        /// </summary>
        public UInt32 RoomID = 0;
        /// <summary>
        /// Second half of the room name, also eight hex digits.
        /// </summary>
        public UInt32 TimeStamp = 0;
        public int HostPlayerRank = 0;
        public string HostPlayerName;
        public int HostPlayerID = 0;
        public int HostPlayerUnitID = 0;
        public int HostPlayerUnitLevel = 0;
        public CoopRequestTypes CoopRequest = CoopRequestTypes.None;

        public string PhotonRoomName;



        public static FFORoomInfo MakeRoomInfoFromAPI(string _apiRoomIDStr)
        {
            // Expects "quest:coopType:roomID:timeStamp". Fewer than four parts returns null, and
            // extra parts are ignored.
            string[] splits = _apiRoomIDStr.Split(':');
            if (splits.Length < 4)
            {
                Debug.Log("ルーム情報シリアライズ失敗");
                return null;
            }

            FFORoomInfo _ret = new FFORoomInfo();

            bool _bResult = true;

            // With &= every TryParse still runs after one fails, building one pass/fail result
            // that is checked after the host fields are filled.
            _bResult &= int.TryParse(splits[0], out _ret.QuestID);
            _bResult &= int.TryParse(splits[1], out _ret.CoopType);
            _bResult &= UInt32.TryParse(splits[2], out _ret.RoomID);
            _bResult &= UInt32.TryParse(splits[3], out _ret.TimeStamp);

            // Host fields describe this client, using the first unit of the selected party.
            _ret.HostPlayerRank = MainMenu.Header.rank;
            _ret.HostPlayerName = MainMenu.Header.name;
            _ret.HostPlayerID = UserData.UserID;
            _ret.HostPlayerUnitID = MainMenu.SelectedParty.units[0].id;
            _ret.HostPlayerUnitLevel = MainMenuUtility.GetUnitLevel(MainMenu.SelectedParty.units[0]);
            _ret.CoopRequest = CoopRequestTypes.None;


            // "101:2:000000255:4096" gives QuestID 101, CoopType 2, RoomID 255, TimeStamp 4096 and
            // the room name "000000FF00001000".
            _ret.PhotonRoomName = _ret.GetRoomNameString();
            
            

            if (!_bResult)
            {
                Debug.Log("ルーム情報シリアライズ失敗");
                return null;
            }

            return _ret;
        }

        public static FFORoomInfo MakeRoomInfoFromPhotonRoom(RoomInfo _room)
        {
            // Every open key except RoomID must be present; RoomID and TimeStamp come from the
            // room name instead.
            for (int i = 0; i < RoomPropetiesOpen.Length; ++i)
            {
                if (i == (int)RoomPropOpenTypes.RoomID)
                    continue;

                if (!_room.customProperties.ContainsKey(RoomPropetiesOpen[i]))
                {
                    Debug.Log("ルーム情報が不正です。");
                    return null;
                }
            }

            // The casts assume the types CreateRoomCB stored: ints, a string name, and CoopRequest
            // as int. The first eight characters of the name parse as the hex RoomID and the rest
            // as the hex TimeStamp.
            FFORoomInfo _ret = new FFORoomInfo()
            {
                QuestID = (int)_room.customProperties[RoomPropetiesOpen[(int)RoomPropOpenTypes.QuestID]],
                CoopType = (int)_room.customProperties[RoomPropetiesOpen[(int)RoomPropOpenTypes.CoopType]],
                RoomID = Convert.ToUInt32(_room.name.Substring(0, 8), 16),
                TimeStamp = Convert.ToUInt32(_room.name.Substring(8), 16),
                HostPlayerRank = (int)_room.customProperties[RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerRank]],
                HostPlayerName = (string)_room.customProperties[RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerName]],
                HostPlayerID = (int)_room.customProperties[RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerID]],
                HostPlayerUnitID = (int)_room.customProperties[RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerUnitID]],
                HostPlayerUnitLevel = (int)_room.customProperties[RoomPropetiesOpen[(int)RoomPropOpenTypes.HostPlayerUnitLevel]],
                CoopRequest = (CoopRequestTypes)(int)_room.customProperties[RoomPropetiesOpen[(int)RoomPropOpenTypes.CoopRequest]],

                PhotonRoomName = _room.name
            };

            return _ret;
        }

        // ルーム番号とタイムスタンプからPhotonのルーム名を作成
        public string GetRoomNameString()
        {
            // X8 pads each part to eight uppercase hex digits, giving the fixed 16-character name
            // that the Substring(0, 8) parsing relies on.
            return RoomID.ToString("X8") + TimeStamp.ToString("X8");
        }

        // ルーム表示などでプレイヤーに見せるパスフレーズ
        public string GetPassPhraseString()
        {
            // RoomID 255 is shown as "000000FF".
            return RoomID.ToString("X8");
        }

        public string GetAPIString()
        {
            // RoomID is zero-padded to nine decimal digits and TimeStamp is left plain, e.g.
            // "101:2:000000255:4096"; MakeRoomInfoFromAPI parses this back.
            string retStr = QuestID.ToString()
                        + ":" + CoopType
                        + ":" + RoomID.ToString("D9")
                        + ":" + TimeStamp.ToString("D");
            return retStr;
        }

        // ルーム番号から通信用文字列に変換
        public static string RoomIDToAPI(string _roomID)
        {
            UInt32 _roomIDValue;
            // Parses a decimal room number and returns unpadded hex, e.g. "255" gives "FF"; a
            // parse failure gives string.Empty.
            if (!UInt32.TryParse(_roomID, out _roomIDValue))
            {
                Debug.Log("Parse Error.");
                return string.Empty;
            }

            return _roomIDValue.ToString("X");
        }

        public static UInt32 RoomNameToTimeStamp(string _roomName)
        {
            // Parses everything from the ninth character on as hex.
            return Convert.ToUInt32(_roomName.Substring(8), 16);
        }


        public override string ToString()
        {
            // CoopType is printed through CoopTypes, so an undefined value appears as its number.
            string _ret =  "RoomID:" + RoomID
                        + ", QuestID:" + QuestID
                        + ", CoopType:" + (CoopTypes)CoopType
                        + ", TimeStamp:" + TimeStamp;
            return _ret;
        }
    }


    //-------------------------------------------------
    //-------------------------------------------------
    public enum RoomPropOpenTypes
    {
        /// <summary>
        /// Each value indexes RoomPropetiesOpen and must match that array's order.
        /// </summary>
        QuestID = 0, // クエストID
        CoopType = 1,// ルームタイプ
        RoomID = 2,// ルーム番号
        HostPlayerName = 3,
        HostPlayerRank = 4,
        HostPlayerID = 5,
        HostPlayerUnitID = 6,
        HostPlayerUnitLevel = 7,
        CoopRequest = 8,
    }

    public enum RoomPropSecretTypes
    {
        /// <summary>
        /// Each value indexes RoomPropetiesSecret and must match that array's order.
        /// </summary>
        QuestKey = 0, // クエストキー（クエストAPIのquest_key）
        TotalLoss = 1,// チーム全滅
    }

}
