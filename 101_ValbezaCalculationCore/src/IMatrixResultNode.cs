namespace Valbeza.Calculation.Core
{
	/// <summary>Implements kind of tabular result node - may
	/// it be a simple  matrix or viewport of a matrix.</summary>
	public interface IMatrixResultNode : IResultNode, IVisitable<IResultNodeVisitor>
	{
		/// <summary>Returns proper result node placed at (r, c) table
		/// position. [0, 0] is the index of the elmenet at the left upper
		/// corner.</summary>
		/// <exception cref="IndexOutOfRangeException">Thrown if
		/// (r, c) are outside of table coordinates.</exception>
		IResultNode this[int r, int c] { get; }

		/// <summary>Returns size of this tabular result node = number
		/// of visible rows and columns.</summary>
		int Count { get; }

		/// <summary>Returns table size (number of rows and
		/// columns).</summary>
		TableSize Size { get; }

		/// <summary>Returns number of rows in the table.</summary>
		int Rows { get; }

		/// <summary>Returns number of columns in the table.</summary>
		int Columns { get; }
	}
}
