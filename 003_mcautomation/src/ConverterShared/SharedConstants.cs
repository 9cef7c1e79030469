/*
 * File extension strings, each with a leading dot, so Path.ChangeExtension and Path.GetExtension
 * results work with them directly.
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
        /// <summary>
        /// ConvertWorksheet compares against this ignoring case to choose HTML output over MCDX.
        /// </summary>
        public const string ExtHTML = ".html";
        public const string ExtXMCD = ".xmcd";
        public const string ExtXMCDZ = ".xmcdz";
    }
}
