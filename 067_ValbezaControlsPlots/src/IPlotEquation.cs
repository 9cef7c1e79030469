using System;
using System.Collections.Generic;
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Plots
{
	/// <summary>
	/// An equation of a plot axis (PlotEquation, PlotEquationWOUnit): the expression the user types,
	/// its scale, and how it is saved.
	/// </summary>
	public interface IPlotEquation : IDelegateFocus, ISupportCustomInitialization, IMathFormatForDeserialization
	{
		event Action<IPlotEquation, Direction> RequestRemove;
		event Action RequestEvaluation;

		string EquationSExpression { get; set; }
		IEquationControl Expression { get; }
		IEquationControl ScalingEquation { get; }
		/// <summary>
		/// The equation control that has (or last had) the keyboard focus.
		/// </summary>
		EquationControl ActiveEquation { get; }
		/// <summary>
		/// The RL of the scale the axis applies to the expression's values.
		/// </summary>
		string ScalingRl { get; }
		bool IsPlotEquationEmpty { get; }
		bool AtLeftEdge { get; }
		EngineError PlotCalculatableError { get; set; }
		IList<Unit> Units { set; }
		double ActualWidth { get; }
		double ActualHeight { get; }

		IWhiteboardItem ExpressionItem { get; }
		IWhiteboardItem ScalingItem { get; }
		Valbeza.Controls.Plots.ViewModel.IPlotEquationViewModelBase ViewModel { get; }
		bool IsCommitted { get; }
		/// <summary>
		/// The calculation state and the error of the expression.
		/// </summary>
		SynchronizationStatus SynchronizationStatus { get; }
		CalculatingStatus CalculatingStatus { get; }
		int RegionErrorCount { get; }
		string RegionErrorCode { get; }
		string RegionErrorSExp { get; }

		void Commit();
		/// <summary>
		/// Readies an equation that undo or redo adds again.
		/// </summary>
		void ResetBeforeAdding();
		void SetRegionXmlNode(XmlNode value);
		XmlNode GetRegionXmlNode();
		plotEquation GetDataObject();
		void SetDataObject(plotEquation equationData);
	}
}
