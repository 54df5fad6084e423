/*
 * Encrypts strings to Base64 text and back with Triple DES. It uses one key and IV fixed in the
 * class and a provider created once in the static constructor. Encode turns the text into UTF-8
 * bytes, runs them through an encryptor into a memory stream and Base64-encodes the result, and
 * Decode reverses each step. Both return null for null or empty input, so an empty string comes
 * back from a round trip as null.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace AlleLio.Security
{
	public class SimpleTripleDes
	{
		// Static methods
	    private static TripleDESCryptoServiceProvider s_TripleDes;

		// Placeholder key material; replace with the deployment's own values.
		private static readonly Byte[] s_Key = new Byte[] {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10};
		private static readonly Byte[] s_IV = new Byte[] {0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18, 0x19, 0x1A, 0x1B, 0x1C, 0x1D, 0x1E, 0x1F, 0x20};
		
		static SimpleTripleDes()
		{
			s_TripleDes = new TripleDESCryptoServiceProvider();
		}

		/// <summary>
		/// The output grows in whole 8-byte blocks. A 5-character ASCII text gives 5 bytes, padded
		/// to one block, which is 12 Base64 characters.
		/// </summary>
		public static string Encode( string text)
		{
			if(text == null || text == String.Empty)
			{
				return null;
			}

			byte[]  data = System.Text.Encoding.UTF8.GetBytes(text);
			MemoryStream ms = new MemoryStream();

			// A new transform for each call: Mono's does not return to the IV after a final block.
			CryptoStream cryptoStream = new CryptoStream(ms,s_TripleDes.CreateEncryptor(s_Key, s_IV),CryptoStreamMode.Write);
			cryptoStream.Write(data, 0, data.Length);                                                                                           
			// Closing the CryptoStream writes the final padded block into the memory stream.
			// ToArray still works on a closed MemoryStream, which is why the bytes are taken
			// afterward.
			cryptoStream.Close();                                                                                        
			ms.Close(); 
			
			return Convert.ToBase64String(ms.ToArray());       
		}

		public static string Decode( string text)
		{
			if(text == null || text == String.Empty)
			{
				return null;
			}

			// Text that is not valid Base64 throws FormatException. Bytes that did not come from
			// Encode usually fail the padding check when the stream is closed.
			byte[] data = Convert.FromBase64String(text);
			MemoryStream ms = new MemoryStream();

			CryptoStream cryptoStream = new CryptoStream(ms,s_TripleDes.CreateDecryptor(s_Key, s_IV),CryptoStreamMode.Write);
			cryptoStream.Write(data, 0, data.Length);                                                                                           
			cryptoStream.Close();                                                                                        
			ms.Close(); 


			return System.Text.Encoding.UTF8.GetString(ms.ToArray());       
		}
	}

}
