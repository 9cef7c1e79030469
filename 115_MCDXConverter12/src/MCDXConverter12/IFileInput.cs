using System;
using Valbeza;
using MCDXConverter12;


using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

namespace MCDXConverter12
{
	/// <summary>
	/// Management of file input component properties.
	/// </summary>
	
	[Guid("B21F1AF0-5299-40A9-9E64-220183C308A8"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IFileInput
	{
		/// <summary>
		/// Set the Output coded expressions of Region
		/// </summary>
		/// <param name="output">Coded expression specifies the output.</param>
		void SetOutputExpression([MarshalAs(UnmanagedType.BStr)]String output);

        /// <summary>
        /// Defines file format
        /// </summary>
        /// <param name="format">file format</param>
        void SetFileFormat(UInt32 format);

	    /// <summary>
	    /// Sets name of the file to be read
	    /// </summary>
	    /// <param name="fileName">name of the file</param>
        void SetFileName([MarshalAs(UnmanagedType.BStr)]String fileName);

        /// <summary>
        /// SetCommaAsDecimal
        /// </summary>
        Boolean UseCommaAsDecimal { set; }

        /// <summary>
        /// SetUseRelativePath
        /// </summary>
        Boolean UseRelativePath { set; }

        /// <summary>
        /// Sets the data range to be read
        /// </summary>
        /// <param name="dataRange">data range</param>
        void SetDataRangeAsString([MarshalAs(UnmanagedType.BStr)]String dataRange);

        /// <summary>
        /// Sets name of the Worksheet to be read
        /// </summary>
        /// <param name="worksheetName">Worksheet name</param>
        void SetWorksheetName([MarshalAs(UnmanagedType.BStr)]String worksheetName);

        /// <summary>
        /// Sets first row to be read from a file
        /// </summary>
        Int32 StartAtRow { set; }

        /// <summary>
        /// Sets last row to be read from a file
        /// </summary>
        Int32 StopAtRow { set; }

        /// <summary>
        /// Sets first column to be read from a file
        /// </summary>
        Int32 StartAtColumn { set; }

        /// <summary>
        /// Sets last column to be read from a file
        /// </summary>
        Int32 StopAtColumn { set; }
	}
}
