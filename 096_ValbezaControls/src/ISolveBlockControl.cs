/*
 * Declares what a solve block control exposes: its guess value, constraint and solver whiteboard
 * items. It also lets a caller classify any item into the SolveBlockEquationTypes enum declared
 * alongside.
 */
using System.Collections.Generic;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Mathboard;

namespace Valbeza.Controls
{
	/// <summary>
	/// Interface to identify solveblocks
	/// </summary>
	public interface ISolveBlockControl : IAggregateMathboardControl, ICalculatableInfo
	{
		IEnumerable<Valbeza.Controls.Core.IWhiteboardItem> GuessValues { get; }
        IEnumerable<Valbeza.Controls.Core.IWhiteboardItem> Constraints { get; }
		/// <summary>
		/// The new modifier hides the inherited TextStyleChangedHandler, redeclaring it here with a
		/// setter.
		/// </summary>
		new ITextStyleChangedHandler TextStyleChangedHandler { get; set; }
		
		Valbeza.Controls.Core.IWhiteboardItem Solver { get; }
		SolveBlockEquationTypes GetSolveBlockEquationType(Valbeza.Controls.Core.IWhiteboardItem item);
	}

	public enum SolveBlockEquationTypes
	{
		/// <summary>
		/// As the first member, Unknown is the enum's default value.
		/// </summary>
		Unknown,
		Definition,
		Constraint,
		Solver
	}
}
