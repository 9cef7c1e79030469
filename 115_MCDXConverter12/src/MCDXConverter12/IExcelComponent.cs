using System;

using MCDXConverter12;

using System.Windows;

using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;
using Valbeza.Controls.Core.Serialization;

namespace MCDXConverter12
{
	/// <summary>
	/// Management of component properties (excel component specific)
	/// </summary>
	
	[Guid("B37C05E7-A379-43C2-8DB0-0BE2077AC733"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IExcelComponent
	{
		/// <summary>
		/// Sets the input expression
		/// </summary>
		/// <param name="input">expression of input</param>
		void SetInputExpression([MarshalAs(UnmanagedType.BStr)] String input);

		/// <summary>
		/// Sets the output expression
		/// </summary>
		/// <param name="output">expression of output</param>
		void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] String output);

		/// <summary>
		/// Sets the input ranges
		/// </summary>
		/// <param name="inputRanges">expression of ranges</param>
		void SetInputRanges([MarshalAs(UnmanagedType.SafeArray)] String[] inputRanges);

		/// <summary>
		/// Sets the output ranges
		/// </summary>
		/// <param name="outputRanges">expression of ranges</param>
		void SetOutputRanges([MarshalAs(UnmanagedType.SafeArray)] String[] outputRanges);

		/// <summary>
		/// Sets the storage path
		/// </summary>
		/// <param name="storagePath">storage path url</param>
		void SetStoragePath([MarshalAs(UnmanagedType.BStr)] String storagePath);

        /// <summary>
        /// SetExcelComponentSize
        /// </summary>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        void SetExcelComponentSize(Double width, Double height);

        /// <summary>
        /// SetDrawAspect
        /// </summary>
        /// <param name="drawAspect">drawAspect</param>
        void SetDrawAspect(DrawAspect drawAspect);

    }
}
