/*
 * Exposes a plot's equation to automation. PlotEquationApi reads the S-expression, error and
 * calculation state from the plot equation, and for caret and selection state it wraps whichever
 * equation is active at the moment of the call. EquationItemApi adds whether the item is active,
 * taken either from a list item or from keyboard focus.
 */
using Valbeza.Controls;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.Presenter;
using System.Windows;
using JetBrains.Annotations;

namespace Valbeza.SpiritAutomation
{
	public class EquationItemApi : PlotEquationApi
	{
		private readonly IEquationListItem _item;
		private readonly DelegateFunction0<bool> _isItemActive;
		public EquationItemApi(IEquationListItem item) : base(item.Equation)
		{
			_isItemActive = () => item.IsItemActive;
		}

		public EquationItemApi(IPlotEquation plotEquation) : base(plotEquation)
		{
			// Without a list item, the equation counts as active only when it is a UIElement and
			// keyboard focus is inside it; any other type gives false.
			_isItemActive = () => plotEquation is UIElement && (plotEquation as UIElement).IsKeyboardFocusWithin;
		}

		[UsedImplicitly]
		public bool RegionIsActiveCell => _isItemActive();
	}
	public class PlotEquationApi : EquationCommandsApi
	{
		private readonly IPlotEquation _plotEquation;

		public PlotEquationApi(IPlotEquation plotEquation)
			: base(() => plotEquation.ActiveEquation)
		{
			_plotEquation = plotEquation;
		}

		[UsedImplicitly]
		public string RegionSExp => _plotEquation.EquationSExpression;

		internal EquationControl ActiveEquation => _plotEquation.ActiveEquation;
		/// <summary>
		/// A new EquationControlApi is built on every read, so each caret property below reflects
		/// the equation that is active at that moment.
		/// </summary>
		private EquationControlApi ActiveEquationControlApi => new EquationControlApi(ActiveEquation);

		[UsedImplicitly]
		public string EditorSExp => ActiveEquationControlApi.EditorSExp;
		[UsedImplicitly]
		public int CaretPosition => ActiveEquationControlApi.CaretPosition;
		[UsedImplicitly]
		public Valbeza.Direction CaretSide => ActiveEquationControlApi.CaretSide;
		public Valbeza.Direction NodeSide => ActiveEquationControlApi.NodeSide;
		public bool IsScoped => ActiveEquationControlApi.IsScoped;
		public string[] HighlightedOperands => ActiveEquationControlApi.HighlightedOperands;
		public bool IsTypeover => ActiveEquationControlApi.IsTypeover;
		public string TypeoverSExp => ActiveEquationControlApi.TypeoverSExp;
		public string SelectedOperator => ActiveEquationControlApi.SelectedOperator;

		[SerializableMember]
		public EquationControlApi Expression => new EquationControlApi((EquationControl)_plotEquation.Expression);

		[SerializableMember]
		public EquationControlApi Scaling => new EquationControlApi((EquationControl)_plotEquation.ScalingEquation);

		private bool HasPlotCalculatableError => _plotEquation.PlotCalculatableError != null;
		[UsedImplicitly]
		public string PlotErrorCode
		{
			get
			{
				if (!HasPlotCalculatableError)
					return string.Empty;
				return _plotEquation.PlotCalculatableError.ErrorCode;
			}
		}

		/// <summary>
		/// At most one plot error is tracked, so the count is 0 or 1, and PlotErrorCode is empty
		/// when it is 0.
		/// </summary>
		public int PlotErrorCount => HasPlotCalculatableError ? 1 : 0;

		[UsedImplicitly]
		public bool IsCommitted => _plotEquation.IsCommitted;

		[UsedImplicitly]
		public int RegionErrorCount => _plotEquation.RegionErrorCount;

		[UsedImplicitly]
		public string RegionErrorCode => _plotEquation.RegionErrorCode;

		[UsedImplicitly]
		public Valbeza.Calculation.Core.SynchronizationStatus SynchronizationStatus => _plotEquation.SynchronizationStatus;

		[UsedImplicitly]
		public Valbeza.Calculation.Core.CalculatingStatus CalculatingStatus => _plotEquation.CalculatingStatus;

		[UsedImplicitly]
		public string RegionErrorSExp => _plotEquation.RegionErrorSExp;

		[UsedImplicitly]
		public void SetRegionSExp(string str)
		{
			_plotEquation.EquationSExpression = str;
		}

		[UsedImplicitly]
		public void NewMatrixCol(Valbeza.Direction dir)
		{
			// Runs the routed InsertColumn command with the direction as its parameter and the
			// plot equation as its target; the overload below passes null and leaves the side to
			// the command handler.
			Valbeza.Controls.EquationCommands.InsertColumn.Execute(dir, (IInputElement)_plotEquation);
		}

		[UsedImplicitly]
		public void NewMatrixCol()
		{
			Valbeza.Controls.EquationCommands.InsertColumn.Execute(null, (IInputElement)_plotEquation);
		}
	}

}
