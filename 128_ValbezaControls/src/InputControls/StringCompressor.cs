/*
 * Converts text to and from a compact string form. UTF-8 bytes are GZip-compressed at the fastest
 * level and then Base64-encoded, and decompression reverses those steps. With the None algorithm,
 * both directions return the input unchanged.
 */
namespace Valbeza.Controls.InputControls;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

public static class StringCompressor
{
    public static string CompressString( string text, CompressStringAlgorithmTypes algorithm = CompressStringAlgorithmTypes.GZip )
    {
        // A null text throws here, since GetBytes rejects null.
        byte[] buffer = Encoding.UTF8.GetBytes( text );
        MemoryStream ms = new MemoryStream();
        switch( algorithm )
        {
        case CompressStringAlgorithmTypes.GZip:
            // Disposing the GZipStream flushes the final compressed block into ms; ToArray is read
            // only after this and still works on the closed MemoryStream.
            using( GZipStream zip = new GZipStream( ms, CompressionLevel.Fastest ) )
            {
                zip.Write( buffer, 0, buffer.Length );
            }
            break;

        case CompressStringAlgorithmTypes.None:
            // return the original one.
            return text;
        }

        return Convert.ToBase64String( ms.ToArray() );
    }


    public static string DecompressString( string? compressedText, CompressStringAlgorithmTypes algorithm = CompressStringAlgorithmTypes.GZip )
    {
        if (compressedText == null)
        {
            return null;
        }
        #nullable enable
        if( algorithm == CompressStringAlgorithmTypes.None )
        {
            return compressedText;
        }
        // Throws FormatException when the text is not valid Base64, for example text compressed
        // with None but decompressed as GZip.
        byte[] buffer = Convert.FromBase64String( compressedText );
        MemoryStream ms = new MemoryStream( buffer );
        MemoryStream outputStream = new MemoryStream();
        switch( algorithm )
        {
        case CompressStringAlgorithmTypes.GZip:
            using( GZipStream zip = new GZipStream( ms, CompressionMode.Decompress ) )
            {
                zip.CopyTo( outputStream );
            }
            break;

        case CompressStringAlgorithmTypes.None:
            // return the original one.
            return compressedText;
        }

        return Encoding.UTF8.GetString( outputStream.ToArray() );
    }
}
