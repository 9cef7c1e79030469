using System;

namespace Valbeza.Controls.Plots
{
	/// <summary>
	/// An equation with a scale that shows only while the equation list has focus.
	/// </summary>
	public interface IPlotEquationScaled
	{
		event Action<IPlotEquationScaled> ScalingChanged;
		void ShowOrHideScaling(bool show);
	}

	/// <summary>
	/// An entry of an equation list: the equation and the traces drawn for it.
	/// </summary>
	public interface IEquationListItem
	{
		IPlotEquation Equation { get; set; }
		/// <summary>
		/// Whether this is the selected item of its equation list.
		/// </summary>
		bool IsItemActive { get; }
		event Action<EquationListItem> ItemChange;
		void ClearTraces();
	}

	/// <summary>
	/// Size of the symbols and lines of a trace.
	/// </summary>
	public interface ISymbolProperties
	{
		double SymbolWeight { get; }
		double LineWeight { get; }
	}

	/// <summary>
	/// Something drawn from a number of sampled points that the user may change.
	/// </summary>
	public interface IHasNumberOfPoints
	{
		int NumberOfPoints { get; set; }
		bool IsNumOfPointsMutable { get; set; }
		event Action NumberOfPointsChanged;
		event Action IsNumOfPointsMutableChanged;
	}
}
