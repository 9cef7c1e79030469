/*
 * Holds file-name extensions as compile-time string constants, each written in lower case with its
 * leading dot, for use across the converter's projects.
 */
using System.Runtime.InteropServices;

namespace ConverterShared
{
    [ComVisible(false)]
    public class SharedConstants
    {
        public const string ExtMCT = ".mct";
        public const string ExtXMCT = ".xmct";
        public const string ExtMCD = ".mcd";
        public const string ExtMCDX = ".mcdx";
        public const string ExtMCTX = ".mctx";
        public const string ExtHTML = ".html";
        public const string ExtXMCD = ".xmcd";
        public const string ExtXMCDZ = ".xmcdz";
    }
}
