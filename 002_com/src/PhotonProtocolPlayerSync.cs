/*
 * A networked component that carries one player's kart sync data over Photon. Each instance is
 * spawned with PhotonNetwork.Instantiate, either for the local user or for an AI player whose
 * Clide travels as instantiation data. OnPhotonInstantiate uses that data, or the sender's ID, to
 * find the matching PlayerMultiplayer. During serialization the writing side sends the KartSync
 * returned by KartSyncRequested. The reading side decodes it and passes it to KartSyncReceived,
 * through a wrapper that exposes the stream as IMultiplayerReaderWriter.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class PhotonProtocolPlayerSync : Photon.MonoBehaviour
{
    private const string PREFAB_PATH = "network/PhotonProtocolPlayerSync";

    private PlayerMultiplayer player;
    private PhotonStreamWrapper streamWrapper;
	
	public static PhotonProtocolPlayerSync CreateForSelf()
	{
		GameObject gameobject = PhotonNetwork.Instantiate(PREFAB_PATH, Vector3.zero, Quaternion.identity, 0);
		PhotonProtocolPlayerSync component = gameobject.GetComponent<PhotonProtocolPlayerSync>();
		return component;
	}

	public static PhotonProtocolPlayerSync CreateForAI(PlayerProfile aiPlayer)
	{
		GameObject gameobject = PhotonNetwork.Instantiate(PREFAB_PATH, Vector3.zero, Quaternion.identity, 0, new object[] { aiPlayer.Clide });
        PhotonProtocolPlayerSync component = gameobject.GetComponent<PhotonProtocolPlayerSync>();
        return component;
	}

    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // DontDestroyOnLoad keeps this object alive when another scene is loaded.
        DontDestroyOnLoad(gameObject);
        streamWrapper = new PhotonStreamWrapper();

        string aiClide = null;
        object[] instantiationData = photonView.instantiationData;
        if (instantiationData != null && instantiationData.Length > 0)
        {
            aiClide = instantiationData[0] as string;
        }

        // Empty or missing instantiation data means the object belongs to a human player, matched
        // by the Photon sender's ID. Otherwise the Clide selects an AI player from the room.
        if (string.IsNullOrEmpty(aiClide))
        {
            // We are attached to a non ai player
            int photonPlayerId = info.sender.ID;
            player = ArrayUtils.Find<PlayerMultiplayer>(Session.Instance.Multiplayer.Players,
                delegate(PlayerMultiplayer p) { return p.Id == photonPlayerId; });
        }
        else
        {
            PlayerProfile aiPlayer = ArrayUtils.Find<PlayerProfile>(Session.Instance.Multiplayer.Room.GetAiPlayers(),
                delegate(PlayerProfile p) { return p.Clide == aiClide; });

            if (aiPlayer != null)
            {
                player = aiPlayer.Multiplayer;
            }
        }        

        // An unmatched player is only logged; with player left null, serialization skips both
        // reading and writing.
        if (player == null)
        {
            Logger.Error(ErrorCodes.Multiplayer,"OnPhotonInstantiate Player/AI NOT FOUND FOR ID "+info.sender.ID+". ai clide? "+aiClide);
        }
        else
        {
            Logger.InfoCh("Multiplayer", "Created PhotonProtocolPlayerSync " + info.sender.ID + ". ai clide? " + aiClide);
            gameObject.name = "Sync-" + player.Profile.Name;
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // Nothing is written while no callback is set, as after the race state clears them.
            if (player != null && player.KartSyncRequested != null)
            {
                KartSync sync = player.KartSyncRequested();
                streamWrapper.stream = stream;
                sync.Serialize(streamWrapper);
            }
        }
        else
        {
            if (player != null && player.KartSyncReceived != null)
            {
                streamWrapper.stream = stream;
                KartSync sync = KartSync.Deserialize(streamWrapper);
                player.KartSyncReceived(sync);
            }
        }
    }

    /// <summary>
    /// One wrapper is reused per component; its stream field is reassigned before every serialize
    /// or deserialize call.
    /// </summary>
    public class PhotonStreamWrapper : IMultiplayerReaderWriter
    {
        public PhotonStream stream;

        public void SendNext(object obj)
        {
            stream.SendNext(obj);
        }

        public object ReceiveNext()
        {
            return stream.ReceiveNext();
        }

        public PhotonStream GetStream()
        {
            return stream;
        }
    }
}
