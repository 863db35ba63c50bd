/*
 * Byte-backed enums for room join behaviour, for the property scope a change applies to, and for
 * which clients receive an event.
 */
using System;

namespace ExitGames.Client.Photon
{
    public enum JoinMode : byte
    {
        Default = 0,
        CreateIfNotExists = 1,
        JoinOrRejoin = 2,
        RejoinOnly = 3,
    }

    [Flags]
    public enum PropertyTypeFlag : byte
    {
        None = 0,
        Game = 1,
        Actor = 2,
        /// <summary>
        /// Combined flag value 3, covering both game and actor properties.
        /// </summary>
        GameAndActor = Game | Actor,
    }

    public enum ReceiverGroup : byte
    {
        Others = 0,
        All = 1,
        MasterClient = 2,
    }
}
