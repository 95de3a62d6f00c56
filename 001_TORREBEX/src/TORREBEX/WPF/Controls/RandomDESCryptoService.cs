/*
 * Encrypts and decrypts strings with Rijndael under a random 256-bit key made once, when the type
 * is first used. The key bytes are kept as SecureString characters; Encode and Decode copy them
 * into a BSTR, rebuild the bytes with ToBytes, and zero their copies afterwards. Encoded text is
 * Base64 of a fresh 16-byte IV followed by the ciphertext, which Decode splits apart, so decoding
 * needs the same Key.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.InteropServices;

namespace TORREBEX.WPF.Controls
{
	public static class RandomDESCryptoService
	{
		private static SecureString _key;
		public static SecureString Key
		{
			get { return _key; }
			set { _key = value; }
		}

		private static SecureString _iv;
		public static SecureString IV
		{
			get { return _iv; }
			set { _iv = value; }
		}

		static RandomDESCryptoService()
		{
			Rijndael des = System.Security.Cryptography.Rijndael.Create();
			des.KeySize = 256;
			des.BlockSize = 128;
			
			des.GenerateIV();
			des.GenerateKey();
			
			Key = new SecureString();
			IV = new SecureString();
			byte[] generatedKey = des.Key;
			for (int i = 0; i < generatedKey.Length; i++)
			{
				// Each byte becomes one char from 0 to 255, so 0xC8 becomes U+00C8 and ToBytes can
				// recover it; the source byte is then cleared.
				Key.AppendChar(Convert.ToChar(generatedKey[i]));
				generatedKey[i] = 0;
			}

			byte[] generatedIV = des.IV;
			for (int i = 0; i < generatedIV.Length; i++)
			{
				IV.AppendChar(Convert.ToChar(generatedIV[i]));
				generatedIV[i] = 0;
			}
			des.Dispose();
		}

		private static byte[] ToBytes(IntPtr bstr, int length)
		{
			byte[] bytes = new byte[length];
			for (int i = 0; i < length; i++)
			{
				// A BSTR stores UTF-16 units, two bytes per char, so char i sits at offset i*2;
				// truncating it to a byte undoes the constructor's conversion.
				bytes[i] = (byte)Marshal.ReadInt16(bstr, i * 2);
			}
			return bytes;
		}

		public static string Encode(string data)
		{
			IntPtr key = IntPtr.Zero;
			try
			{
				key = Marshal.SecureStringToBSTR(Key);
				byte[] bytesKey = ToBytes(key, Key.Length);

				Rijndael provider = Rijndael.Create();
				provider.BlockSize = 128;
				provider.GenerateIV();
				byte[] bytesIV = provider.IV;
				int nKeySize = provider.KeySize;

				MemoryStream streamMemory = new MemoryStream();
				// The IV is written in clear before the ciphertext so that Decode can read it
				// back.
				streamMemory.Write(bytesIV, 0, bytesIV.Length);
				CryptoStream streamCrypto = new CryptoStream(streamMemory, provider.CreateEncryptor(bytesKey, bytesIV), CryptoStreamMode.Write);
				StreamWriter sw = new StreamWriter(streamCrypto);

				sw.Write(data);
				sw.Flush();
				// FlushFinalBlock pads and writes the last block; without it the output would lack
				// that block.
				streamCrypto.FlushFinalBlock();
				sw.Flush();

				for (int i = 0; i < bytesKey.Length; i++)
				{
					bytesKey[i] = 0;
				}
				
				for (int i = 0; i < bytesIV.Length; i++)
				{
					bytesIV[i] = 0;
				}

				// GetBuffer can be longer than the data written, so only Length bytes are encoded.
				return Convert.ToBase64String(streamMemory.GetBuffer(), 0, (int)streamMemory.Length);
			}
			finally
			{
				Marshal.ZeroFreeBSTR(key);
			}
		}

		public static string Decode(string data)
		{
			// Null or empty input returns null instead of throwing.
			if (data == null || data == "")
				return null;

			IntPtr key = IntPtr.Zero;
			try
			{
				key = Marshal.SecureStringToBSTR(Key);

				byte[] bytesKey = ToBytes(key, Key.Length);

				byte[] streamByte = Convert.FromBase64String(data);

				Rijndael provider = Rijndael.Create();
				provider.BlockSize = 128;
				int ivLength = provider.BlockSize / 8;
				// Input shorter than 16 bytes cannot even hold the IV.
				if (streamByte.Length < ivLength)
					throw new CryptographicException();
				byte[] bytesIV = new byte[ivLength];
				Array.Copy(streamByte, bytesIV, ivLength);

				MemoryStream streamMemory = new MemoryStream(streamByte, ivLength, streamByte.Length - ivLength);
				CryptoStream streamCrypto = new CryptoStream(streamMemory, provider.CreateDecryptor(bytesKey, bytesIV), CryptoStreamMode.Read);
				StreamReader sr = new StreamReader(streamCrypto);

				for (int i = 0; i < bytesKey.Length; i++)
				{
					bytesKey[i] = 0;
				}
				
				for (int i = 0; i < bytesIV.Length; i++)
				{
					bytesIV[i] = 0;
				}

				return sr.ReadToEnd();
			}
			finally
			{
				Marshal.ZeroFreeBSTR(key);
			}
		}
	}
}
