/*
 * Lets a COM client configure a data import through setters only. It covers the target expression
 * and source file, delimited, fixed-width, Excel and binary layouts, row and column skipping, and
 * number symbols. Parsing options such as delimiter, qualifier, decimal symbol and endian are
 * passed as uint codes whose meaning is not defined in this contract. Number display is set on a
 * separate child object.
 */
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B183511A-6365-44F3-93D6-3AC54014C9AA")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IImportWizard
    {
        void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string expression);
        void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName);
        void SetFileFormat(uint format);
        bool UseRelativePath { set; }
        bool DisplayAsIcon { set; }
        void SetDelimiter(uint delimiter);
        /// <summary>
        /// A custom delimiter travels as a string, separate from the uint code given to
        /// SetDelimiter.
        /// </summary>
        void SetCustomDelimiter([MarshalAs(UnmanagedType.BStr)] string delimiter);
        uint StartingRow { set; }
        uint FooterRows { set; }
        void SetBlankRows(uint blankRows);
        void SetBlankColumns(uint blankColumns);
        void SetColumnWidths([MarshalAs(UnmanagedType.BStr)] string widths);
        void SetTextQualifier(uint qualifier);
        void SetDecimalSymbol(uint symbol);
        void SetThousandsSeparator(uint separator);
        void SetMissingValue(uint value);
        void SetExcelDataRange([MarshalAs(UnmanagedType.BStr)] string data);
        int WorksheetNumber { set; }
        void SetWorksheet([MarshalAs(UnmanagedType.BStr)] string name);
        void SetBinaryDataType(uint type);
        void SetEndian(uint value);
        uint Columns { set; }
        uint Skip { set; }
        /// <summary>
        /// Rows and columns arrive as two separate BSTR strings, not numbers, so their syntax is
        /// parsed by the implementation.
        /// </summary>
        void SetDataRange([MarshalAs(UnmanagedType.BStr)] string rows, [MarshalAs(UnmanagedType.BStr)] string columns);
        /// <summary>
        /// Returns a new INumberFormat child on which the client then sets the number display
        /// options.
        /// </summary>
        INumberFormat CreateNumberFormat();
    }
}
