using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hashing and obfuscation helpers.
/// </summary>
public static class CryptoUtilities
{
	/// <summary>
	/// The MD5 hash of the data, as lower-case hex.
	/// </summary>
	public static string md5_hash(byte[] data)
	{
		return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
	}

	/// <summary>
	/// Obfuscates the text with RC4 under the key; the cipher bytes are given as Base64, so they survive JSON.
	/// </summary>
	public static string gc_rc4_encrypt(string key, string source)
	{
		return Convert.ToBase64String(rc4(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(source)));
	}

	/// <summary>
	/// The text gc_rc4_encrypt obfuscated under the same key.
	/// </summary>
	public static string gc_rc4_decrypt(string key, string source)
	{
		return Encoding.UTF8.GetString(rc4(Encoding.UTF8.GetBytes(key), Convert.FromBase64String(source)));
	}

	private static byte[] rc4(byte[] key, byte[] data)
	{
		byte[] state = new byte[256];
		for (int i = 0; i < 256; i++)
		{
			state[i] = (byte)i;
		}
		for (int i = 0, j = 0; i < 256; i++)
		{
			j = (j + state[i] + key[i % key.Length]) & 0xFF;
			byte swap = state[i]; state[i] = state[j]; state[j] = swap;
		}
		byte[] result = new byte[data.Length];
		for (int n = 0, i = 0, j = 0; n < data.Length; n++)
		{
			i = (i + 1) & 0xFF;
			j = (j + state[i]) & 0xFF;
			byte swap = state[i]; state[i] = state[j]; state[j] = swap;
			result[n] = (byte)(data[n] ^ state[(state[i] + state[j]) & 0xFF]);
		}
		return result;
	}
}
