using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;


/// <summary>
/// DES round trip between strings and Base64 text; Decrypt only reverses Encrypt.
/// </summary>
public class StringSecret
{
	//Valor doado externamente como senha de codificação para C#
	private const string EncryptKey = "KEY0";
	
	//Encrypt function
	public static string Encrypt(string str)
	{
		//Initialize the crypto provider
		DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
		//convert our Key and str (data to encrypt)
		//converts to Byte because is an array of Bytes the type used in .NET to encrypt data
		byte[] inputByteArray = Encoding.Unicode.GetBytes(EncryptKey);
		// UTF-16 here must match GetString in Decrypt.
		byte[] str2 = Encoding.Unicode.GetBytes(str);
		
		MemoryStream ms = new MemoryStream();
		// DES needs 8 bytes for both key and IV. UTF-16 gives two bytes per char, so EncryptKey
		// must stay four chars long.
		CryptoStream cs = new CryptoStream(ms, provider.CreateEncryptor(inputByteArray, inputByteArray), System.Security.Cryptography.CryptoStreamMode.Write);
		
		//After convert we write the result of encryption
		cs.Write(str2, 0, str2.Length);
		// Writes the final padded block; without it the last bytes never reach the stream.
		cs.FlushFinalBlock();
		
		//And give the output well encrypted
		return Convert.ToBase64String(ms.ToArray());
	}
	
	//Simplesmente a funcao de descriptografar o inverso de cima
	public static string Decrypt(string str)
	{
		DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
		
		byte[] inputByteArray = Encoding.Unicode.GetBytes(EncryptKey);
		// Throws FormatException on non-Base64 input, and CryptographicException if padding
		// doesn't check out after decryption.
		byte[] str2 = Convert.FromBase64String(str);
		
		MemoryStream ms = new MemoryStream();
		CryptoStream cs = new CryptoStream(ms, provider.CreateDecryptor(inputByteArray, inputByteArray), System.Security.Cryptography.CryptoStreamMode.Write);
		
		cs.Write(str2, 0, str2.Length);
		cs.FlushFinalBlock();
		
		return Encoding.Unicode.GetString(ms.ToArray());
	}
}
