/*
 * Provides BinaryReader helpers that read a fixed-length header from the current position and
 * report whether it equals an expected text signature or byte sequence.
 */
using System.IO;
using System.Text;

namespace Garlarel.Utils
{
    public static class BinaryUtils
    {
		#region Binary read\write

		/// <summary>
		/// Reads as many bytes as the expected string has characters, decodes them as UTF-8 and
		/// compares. The stream advances even on a mismatch, and a short stream yields a shorter
		/// string, so the result is false.
		/// </summary>
		public static bool CheckSignature(this BinaryReader reader, string expectedSignature)
		{
			var signatureBytes = reader.ReadBytes(expectedSignature.Length);
			var signature = Encoding.UTF8.GetString(signatureBytes);

			return signature == expectedSignature;
		}

		/// <summary>
		/// Returns false if fewer bytes remain than expected, otherwise compares byte by byte and
		/// stops at the first difference. An empty expected array gives true.
		/// </summary>
		public static bool CheckMagic(BinaryReader reader, byte[] expectedMagic)
		{
			var magicBytes = reader.ReadBytes(expectedMagic.Length);
			if (magicBytes.Length < expectedMagic.Length)
				return false;

			bool correct = true;

			for (int i = 0; i < expectedMagic.Length; i++)
			{
				if (expectedMagic[i] != magicBytes[i])
				{
					correct = false;
					break;
				}
			}

			return correct;
		}

		#endregion
	}
}
