/*
 * Carries one kart's network update (throttle, steer, world state and a checkpoint snapshot) and
 * writes or reads it in a fixed order on a multiplayer stream. When a KartSyncMonitor exists, each
 * side also estimates the byte size of the stream's contents and reports it, flagged true for sent
 * and false for received.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using com.torvinex.orca.config;

[System.Serializable]
public struct KartSync
{
    public KartCheckpoint KartSnapshot;
    public short Throttle;
    public short Steer;
    public KartWorldState WorldState;

    public static KartSync Deserialize( IMultiplayerReaderWriter stream )
    {
        if (KartSyncMonitor.HasInstance()) {
            // Measured before anything is read, over every entry the stream holds at that moment:
            // strings count their UTF-16 byte length, TrackEntitySurfaceType counts 1 byte, other
            // values count their marshalled size, and values that cannot be marshalled add
            // nothing.
            object[] data = stream.GetStream().ToArray ();
            int totalBytes = 0;
            foreach( object entry in data ) {
                if( entry is string ) {
                    totalBytes += Encoding.Unicode.GetByteCount( (string) entry );
                }
                else if( entry is TrackEntitySurfaceType ) {
                    totalBytes += 1;
                } else if( entry != null ){
                    try {
                        totalBytes += Marshal.SizeOf( entry );
                    } catch( Exception )
                    {
                        // Cannot marshal this object.
                    }
                }
            }
            KartSyncMonitor.AddKartSync( totalBytes, false );
        }

        KartSync kartSync;
        kartSync = new KartSync ();
        // Reads must follow the order Serialize writes: throttle, steer, world state, then the
        // snapshot.
        kartSync.Throttle = (short)stream.ReceiveNext();
        kartSync.Steer = (short)stream.ReceiveNext();
        // The received object is unboxed as int before conversion to KartWorldState, so it must
        // arrive as a boxed int.
        kartSync.WorldState = (KartWorldState)(int)stream.ReceiveNext();
        kartSync.KartSnapshot = new KartCheckpoint ();
        kartSync.KartSnapshot.Deserialize ( stream );
        return kartSync;
    }

    public void Serialize( IMultiplayerReaderWriter stream )
    {
        stream.SendNext (Throttle);
        stream.SendNext (Steer);
        stream.SendNext (WorldState);
        KartSnapshot.Serialize (stream);

        // Measured after writing, so the count includes this kart's fields along with whatever the
        // stream already held.
        if (KartSyncMonitor.HasInstance()) {
            object[] data = stream.GetStream().ToArray ();
            int totalBytes = 0;
            foreach( object entry in data ) {
                if( entry is string ) {
                    totalBytes += Encoding.Unicode.GetByteCount( (string) entry );
                }
                else if( entry is TrackEntitySurfaceType ) {
                    totalBytes += 1;
                } else if( entry != null ){
                    try {
                        totalBytes += Marshal.SizeOf( entry );
                    } catch( Exception )
                    {
                        // Cannot marshal this object.
                    }
                }
            }
            KartSyncMonitor.AddKartSync( totalBytes, true );
        }
    }
}
