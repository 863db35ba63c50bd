/*
 * Creates, at construction, a 32-character lowercase hex id from 16 cryptographically random
 * bytes. The id never changes afterward.
 */
using System;
using System.Security.Cryptography;

public class RoomID
{
	public RoomID()
	{
		this.Id = this.GenerateRoomID();
	}

	public string Id { get; private set; }

	private string GenerateRoomID()
	{
		byte[] array = new byte[16];
		RNGCryptoServiceProvider rngcryptoServiceProvider = new RNGCryptoServiceProvider();
		rngcryptoServiceProvider.GetBytes(array);
		return BitConverter.ToString(array).Replace("-", string.Empty).ToLower();
	}
}
