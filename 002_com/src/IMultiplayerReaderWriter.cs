/*
 * Reads and writes objects in sequence over a PhotonStream, which it also exposes directly.
 */
using ExitGames.Client.Photon;

public interface IMultiplayerReaderWriter
{
    void SendNext( object obj );
    object ReceiveNext();
    PhotonStream GetStream();
}
