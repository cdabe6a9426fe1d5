using System;
using System.Security.Cryptography;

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
}
