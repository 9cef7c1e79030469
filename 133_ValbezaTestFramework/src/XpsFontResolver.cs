using System;
using System.Linq;
using System.IO;
using System.Windows.Xps.Packaging;
using System.Drawing.Text;

namespace Valbeza.TestFramework
{
	/// <summary>
	/// Font resolver for XPS packages. It extracts fonts from the XPS container
	/// and reads their family names through .NET's private font collection.
	/// </summary>
	internal class XpsFontResolver
	{
		/// <summary>
		/// XPS specification demands that fonts be obfuscated. obfuscation
		/// is accomplished by XORing the first 32 bytes of the fontstream with
		/// the GUID of the font resource.
		///
		/// So in reverse, we can decode the font's first 32 bytes by XORing them
		/// with the byte array of the Guid, applied twice. The rest of the
		/// stream is copied unchanged.
		///
		/// "Open Packaging Conventions" is credited to be close to the formula,
		/// Section: 11.3.6.1.2 Method of Font Mangling Technique
		/// </summary>
		/// <param name="fontResourceFileName">name of the font file in the XPS; always matches the GUID of the font resource.</param>
		/// <param name="srcObfuscatedStream">source stream with packaged font</param>
		/// <param name="targetStream">Destination "stream" which receives unobfuscated data</param>
		internal static void CopyUnObfuscateStream(string fontResourceFileName, Stream srcObfuscatedStream, Stream targetStream)
		{
			// copy by 4KB chunks
			const int defaultCopyBufferSize = 4096;
			// The file name must parse as a GUID, or the Guid constructor throws.
			byte[] guidByteArray = ConvertGuidStringToByteArray(fontResourceFileName);

			int guidLength = guidByteArray.Length;
			// Only the first 32 bytes are mangled, which is two passes over the 16 key bytes.
			int guidCount = 2 * guidLength;

			byte[] firstGuidCountBytes = new byte[guidCount];
			// This assumes one Read call returns all 32 bytes. The rest of the stream is then
			// copied as is.
			srcObfuscatedStream.Read(firstGuidCountBytes, 0, guidCount);

			for (var i = 0; i < guidCount; ++i)
			{
				// using XOR (pun intended) to match the obfuscation process
				var xorIndex = guidLength - (i % guidLength) - 1;
				firstGuidCountBytes[i] ^= guidByteArray[xorIndex];
			}

			targetStream.Write(firstGuidCountBytes, 0, guidCount);

			var buffer = new byte[defaultCopyBufferSize];
			int bytesRead;

			while ((bytesRead = srcObfuscatedStream.Read(buffer, 0, defaultCopyBufferSize)) > 0)
			{
				targetStream.Write(buffer, 0, bytesRead);
			}
		}

		private static byte[] ConvertGuidStringToByteArray(string resourceName)
		{
			// arrange the bytes as recommended by Open Packaging Conventions
			var fontResourceGuid = new Guid(resourceName);

			var guidBytes = new byte[16];
			// The "N" format gives 32 hex digits with no dashes, so each pair of characters
			// becomes one byte in printed order.
			var hexString = fontResourceGuid.ToString("N");
			for (var i = 0; i < 16; i++)
			{
				guidBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
			}

			return guidBytes;
		}

		internal static string ReadFontFamilyName(string fontFilePath)
		{
			string fontFamilyName;
			using (var privateFonts = new PrivateFontCollection())
			{
				// Only the first family is read, and the whole collection is disposed afterward.
				privateFonts.AddFontFile(fontFilePath);
				// assume that only one family exists in one font file
				fontFamilyName = privateFonts.Families[0].Name;
				privateFonts.Families[0].Dispose();
			}

			return fontFamilyName;
		}
	}
} // namespace Valbeza.TestFramework
