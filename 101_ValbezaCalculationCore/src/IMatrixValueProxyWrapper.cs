using System;
using System.Collections.Generic;
using System.Xml;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Flags that are combined, so one matrix can report more than one kind. For example, a double
	/// matrix with one NaN gives Double | NaN = 6. Uninitialized (0) means no scan has run yet.
	/// </summary>
	[Flags]
	public enum PlainDataTypes : uint
	{
		/// <summary>
		/// No plain types are contained in the matrix
		/// </summary>
		Uninitialized = 0U,

		/// <summary>
		/// The matrix contains no plain data type
		/// </summary>
		NonPlainType = 1U,

		/// <summary>
		/// At least 1 NaN number present in the matrix
		/// </summary>
		NaN = 2U,

		/// <summary>
		/// The matrix contains an item of double type
		/// </summary>
		Double = 4U,

		/// <summary>
		/// The plain type of the matrix is a uniformly united double type
		/// </summary>
		UniformlyUnitedDouble = 8U,

		/// <summary>
		/// The matrix contains an item of united double type, but items have various types of the name
		/// </summary>
		NonUniformlyUnitedDouble = 16U,

		/// <summary>
		/// The mtrix contains an item of string type, but only a string type
		/// </summary>
		String = 32U,
	}

	/// <summary>
	/// This interface provides ability to access the matrix items of the plain data type (PlainDataTypes).
	/// </summary>
	public interface IMatrixValueDataAccessorWrapper
	{
		/// <summary>
		/// This method returns the list of data types of the matrix columns
		/// </summary>
		IList<PlainDataTypes> GetColumnsPlainDataTypes();

		/// <summary>
		/// This method returns the list of data arrays of the plain data items of the matrix columns. Items inside of the array are boxed.
		/// </summary>
		/// <param name="startIndex">Start index included in returning arrays</param>
		/// <param name="endIndex">End index included in returning arrays</param>
		IList<System.Collections.IList> GetColumnsPlainDataValues(int startIndex, int endIndex);

		/// <summary>
		/// This method returns the index of the first column of the matrix containing a non-plain data item.
		/// The index returned is of the [startIndex, EndIndex] column matrix.
		/// </summary>
		int GetFirstNonPlainDataColumnIndex();

		/// <summary>
		/// This method returns the index of the first row of the matrix containing a non-plain data item.
		/// The index returned is of the [startIndex, endIndex] column matrix.
		/// </summary>
		int GetFirstNonPlainDataRowIndex();

		/// <summary>
		/// This method returns the list of data types of the matrix rows
		/// </summary>
		IList<PlainDataTypes> GetRowsPlainDataTypes();

		/// <summary>
		/// This method returns the list of data arrays of the plain data items of the matrix rows. Items inside of the array are boxed.
		/// </summary>
		/// <param name="startIndex">Start index included in returning arrays</param>
		/// <param name="endIndex">End index included in returning arrays</param>
		IList<System.Collections.IList> GetRowsPlainDataValues(int startIndex, int endIndex);

		/// <summary>
		/// This method returns the data type of the whole matrix
		/// </summary>
		PlainDataTypes GetEntireMatrixDataTypes();
	}

	/// <summary>
	/// Engine-side matrix of values whose elements are read one at a time. Indices are unsigned,
	/// with rowIndex below Rows and columnIndex below Cols.
	/// </summary>
	public interface IMatrixValueProxyWrapper
	{
		/// <summary>
		/// True when all elements share one type, so readers can use a single transform.
		/// </summary>
		bool IsUniform { get; }
		uint Rows { get; }
		uint Cols { get; }

		/// <summary>
		/// The whole matrix serialized as XML, the same data WriteXml writes.
		/// </summary>
		string Xml { get; }

		/// <summary>
		/// Returns the element wrapper at the zero-based row and column.
		/// </summary>
		IValueProxyWrapper Get(uint rowIndex, uint columnIndex);

		/// <summary>
		/// This function support to keep all the information inside of matrix when dump from external symbol or variable
		/// to parameter node result tree node.
		/// </summary>
		void WriteXml(XmlWriter writer);

		/// <summary>
		/// This method returns provider of item value in a form
		/// </summary>
		public IMatrixValueDataAccessorWrapper GetPlainData();
	}
}
