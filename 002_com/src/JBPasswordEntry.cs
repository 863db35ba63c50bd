using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Locks the debug console behind a password: until it is Accepted the console shows only the
/// password field. The password is kept only as the hex SHA-256 of salt and password.
/// </summary>
public class JBPasswordEntry : MonoBehaviour
{
	private string passwordHash;
	private string salt;
	private string entry = string.Empty;

	public bool Accepted { get; private set; }

	public static void RegisterHashedToConsole(string passwordHash, string salt)
	{
		JBPasswordEntry password = JBConsole.instance.gameObject.AddComponent<JBPasswordEntry>();
		password.passwordHash = passwordHash;
		password.salt = salt;
	}

	void OnGUI()
	{
		JBConsole console = GetComponent<JBConsole>();
		if (Accepted || !console.Visible)
		{
			return;
		}
		entry = GUILayout.TextField(entry);
		if (GUILayout.Button("OK"))
		{
			Accepted = string.Equals(Hash(salt + entry), passwordHash, StringComparison.OrdinalIgnoreCase);
			entry = string.Empty;
		}
		if (GUILayout.Button("Cancel"))
		{
			console.Visible = false;
		}
	}

	private static string Hash(string text)
	{
		using (SHA256 sha = SHA256.Create())
		{
			return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty);
		}
	}
}
