// Stand-in for the MD5Core library: handed on to System.Security.Cryptography.MD5.
using System;
using System.Security.Cryptography;
using System.Text;

public static class MD5Core
{
	/// <summary>Uppercase hex of the MD5 of the UTF-8 bytes.</summary>
	public static string GetHashString(string p_input)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(p_input)));
	}
}
