// Stand-in for PUN classic's Photon.MonoBehaviour, Photon.PunBehaviour (the callbacks the game
// overrides), PhotonView, PhotonStream, PhotonMessageInfo and PhotonStatsGui. No other client
// ever receives a view, so OnPhotonSerializeView is not called by the stand-in.
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
    }
}

/// <summary>
/// Holds only these three fields, whereas PUN's PhotonView also has viewID, owner, isMine and RPC.
/// </summary>
public class PhotonView : Photon.MonoBehaviour
{
    public ViewSynchronization synchronization;
    public Component observed;
    public object[] instantiationData;
}

/// <summary>Values are read back in the order they were written.</summary>
public class PhotonStream
{
    private readonly bool write;
    private readonly List<object> data;
    private int read;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting { get { return write; } }

    public void SendNext(object obj)
    {
        if (!write) {
            Debug.LogError("Error: you cannot write/send to this stream as it's not writable!");
            return;
        }
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (write) {
            Debug.LogError("Error: you cannot read this stream for its contents as it's set to writing!");
            return null;
        }
        return data[read++];
    }

    public object[] ToArray() { return data.ToArray(); }
}

/// <summary>
/// Carries only the sender, whereas PUN's PhotonMessageInfo also gives the photonView and a
/// timestamp.
/// </summary>
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;

    internal PhotonMessageInfo(PhotonPlayer player) { sender = player; }
}

/// <summary>Shows nothing: nothing is drawn.</summary>
public class PhotonStatsGui : UnityEngine.MonoBehaviour
{
}
