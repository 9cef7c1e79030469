/*
 * Lower-case file extensions, each with its leading dot, that callers compare against lower-cased
 * Path.GetExtension results and pass to Path.ChangeExtension.
 */
namespace ConverterShared
{
    [System.Runtime.InteropServices.ComVisible(false)]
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
