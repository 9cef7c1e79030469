using System;
using System.Collections.Generic;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls
{
	/// <summary>
	/// Specifies behavior like adding guess value and constraint items through <see cref="IAggregateMathboardModel"/>,
	/// setting the solver item, and providing grouped, sorted access to those items. 
	/// </summary>
	internal interface ISolveBlockModel : IAggregateMathboardModel, IVerticalWhiteboardSections
	{
		/// <summary>
		/// Raised when a child's calculation error changes, so the block can refresh its error
		/// display.
		/// </summary>
		event Action ChildCalcErrorChanged;

		/// <summary>
		/// Gets the item that will become the solver equation (SolveFor) when calculation is finished.
		/// If one has not been set by a call to AddItem with the appropriate EquationType argument,
		/// the last fragment will be returned.
		/// </summary>
		IWhiteboardItem SolverItem { get; }

		/// <summary>
		/// Gets the <see cref="IEnumerable{T}"/> of <see cref="IWhiteboardItem"/> instances that are
		/// guess values.  They will appear in the order in which they were added.
		/// </summary>
		IEnumerable<IWhiteboardItem> GuessValueItems { get; }

		/// <summary>
		/// Gets the <see cref="IEnumerable{T}"/> of <see cref="IWhiteboardItem"/> instances that are
		/// constraints.  They will appear in the order in which they were added.
		/// </summary>
		IEnumerable<IWhiteboardItem> ConstraintItems { get; }

		/// <summary>
		/// Total count of errors across the block's children.
		/// </summary>
		int ChildErrorCountTotal { get; }
	}
}
