/*
 * Recovers UTF-8 text from byte blocks. It applies the raw RSA public-key operation (EncryptValue)
 * of a 1024-bit key to each 128-byte block, then drops the leading zero bytes and decodes what
 * remains.
 */
using System;
using System.Text;
using UnityEngine;
using System.Runtime.InteropServices;
using Mono.Security.Cryptography;
using System.Security.Cryptography;

namespace h
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class Decrypt
	{
		public Decrypt()
		{
		}
		// RSA public key blob placeholder
		private static byte[] publicKey  = new byte[0];

		static private string Translate(byte[] bytes)
		{
			int i = 0;
			// Finds the first nonzero byte; if the array is empty or every byte is zero, the
			// result is string.Empty.
			for(i = 0; i < bytes.Length; i++){
				if (bytes[i] != 0) break;
			}
			if(i != bytes.Length)
			{
				byte[] b2 = new byte[bytes.Length - i];
				Buffer.BlockCopy(bytes, i, b2, 0, bytes.Length - i);
				return Encoding.UTF8.GetString(b2);
			}
			return string.Empty;
		}

		static public string DecryptLiteral(byte[] cipher, bool trimEnds)
		{
			int rsaSize = 1024;

			RSAManaged rsaUnity = new RSAManaged(rsaSize);
			rsaUnity.UseKeyBlinding = false;

			RSA rsa = CryptoConvert.FromCapiKeyBlob(publicKey);
			rsaUnity.ImportParameters(rsa.ExportParameters(false));

			int bSize = (rsaSize / 8);

			if (cipher.Length == bSize)
			{
				byte[] data = rsa.EncryptValue(cipher);
				string str = Translate(data);
				if(trimEnds)
				{
						// Drops the first and last characters; a result shorter than two
						// characters makes Substring throw.
						return str.Substring(1, str.Length -2);
				}
				else
				return str;
			}
			else
			{
				StringBuilder sb = new StringBuilder();

				// Integer division: a 300-byte cipher gives two blocks, and its last 44 bytes are
				// never read.
				for (int i = 0; i < cipher.Length/bSize; ++i)
				{
					byte[] data = new byte[bSize];
					Buffer.BlockCopy(cipher, i * bSize, data, 0, bSize);
					byte[] arr = rsa.EncryptValue(data);
					sb.Append(Translate(arr));
				}
				if(trimEnds)
				{
					string str2 = sb.ToString();
					return str2.Substring(1, str2.Length -2);
				}
				else
				return sb.ToString();
			}
		}
	}
}
