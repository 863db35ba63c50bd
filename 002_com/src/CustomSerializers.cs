/*
 * Registers two custom types with Photon so that RoomStatsTO objects and uint values can be sent
 * in network messages. RegisterSerializers must run before either type is sent or received. Each
 * registration pairs a type code byte with a serialize and deserialize delegate. Uint32 gets code
 * 131 because it follows RoomStatTOTypeId = 130 in the enum.
 */
using System;
using com.torvinex.orca;
using com.torvinex.orca.model;
using ExitGames.Client.Photon;
using JsonFx.Json;
using raksha;

public class CustomSerializers
{
	public enum CustomType : byte
	{
		RoomStatTOTypeId = 130,

		Uint32
	}

	public static void RegisterSerializers()
	{
		PhotonPeer.RegisterType(typeof(RoomStatsTO), (byte)CustomSerializers.CustomType.RoomStatTOTypeId, new SerializeMethod(CustomSerializers.SerializeStatTO), new DeserializeMethod(CustomSerializers.DeserializeStatTO));
		PhotonPeer.RegisterType(typeof(uint), (byte)CustomSerializers.CustomType.Uint32, new SerializeMethod(CustomSerializers.SerializeUint32), new DeserializeMethod(CustomSerializers.DeserializeUint32));
	}

	private static byte[] SerializeStatTO(object customobject)
	{
		return (customobject as RoomStatsTO).ToBytes(128);
	}

	private static object DeserializeStatTO(byte[] bytes)
	{
		return ProtoItem.FromBytes<RoomStatsTO>(bytes, null);
	}

	private static byte[] SerializeUint32(object uin32)
	{
		// BitConverter uses the machine's byte order, so both ends must share endianness.
		// DeserializeUint32 reads the four bytes starting at offset 0.
		byte[] bytes = BitConverter.GetBytes((uint)uin32);
		return bytes;
	}

	private static object DeserializeUint32(byte[] bytes)
	{
		return BitConverter.ToUInt32(bytes, 0);
	}
}
