/*
 * Lets a COM client configure file output through setters only, so nothing it sets can be read
 * back. It supplies the input and output expressions, the file format and name, two number and
 * path flags, and the worksheet range. The range can be given as a string, a worksheet name and
 * four signed row and column bounds.
 */
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B20C0FBA-20EA-4E6B-A4B8-6D14E277EA40")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IFileOutput
    {
        void SetInputExpression([MarshalAs(UnmanagedType.BStr)] string input);
        void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output);
        void SetFileFormat(uint format);
        void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName);
        bool UseCommaAsDecimal { set; }
        bool UseRelativePath { set; }
        void SetDataRangeAsString([MarshalAs(UnmanagedType.BStr)] string dataRange);
        void SetWorksheetName([MarshalAs(UnmanagedType.BStr)] string worksheetName);
        /// <summary>
        /// The four bounds are int, while IImportWizard takes its row counts as uint, so a client
        /// must match each interface's declared type.
        /// </summary>
        int StartAtRow { set; }
        int StopAtRow { set; }
        int StartAtColumn { set; }
        int StopAtColumn { set; }


    }
}
