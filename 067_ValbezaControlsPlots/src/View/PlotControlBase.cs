using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Internal;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Plots.View
{
	/// <summary>
	/// A plot region of a worksheet (2-D, 3-D or contour): the whiteboard item, the calculatables
	/// of its traces that it hands to the worksheet, its active equation and axis, its error frame
	/// and message, and the trace style commands the ribbon sends it.
	/// </summary>
	public abstract class PlotControlBase : UserControl, IWhiteboardItem, ICalculatableContainer, IPlotRegionCommonProperties,
		IDelegateFocus, ISupportCustomInitialization, IMathFormatForDeserialization, IDisposable
	{
		private static readonly Type _typeOfThis = typeof(PlotControlBase);

		#region Commands

		public static readonly RoutedCommand ChangeTraceColorCommand = new RoutedCommand(nameof(ChangeTraceColorCommand), _typeOfThis);
		public static readonly RoutedCommand ChangeTraceWeightCommand = new RoutedCommand(nameof(ChangeTraceWeightCommand), _typeOfThis);
		public static readonly RoutedCommand ChangeTraceLineCommand = new RoutedCommand(nameof(ChangeTraceLineCommand), _typeOfThis);
		public static readonly RoutedCommand ChangeTraceSymbolCommand = new RoutedCommand(nameof(ChangeTraceSymbolCommand), _typeOfThis);
		public static readonly RoutedCommand ChangeNumOfPointsCommand = new RoutedCommand(nameof(ChangeNumOfPointsCommand), _typeOfThis);
		// ReSharper disable once InconsistentNaming
		public static readonly RoutedCommand addRowCommand = new RoutedCommand(nameof(addRowCommand), _typeOfThis);
		public static readonly RoutedCommand DeleteTraceCommand = new RoutedCommand(nameof(DeleteTraceCommand), _typeOfThis);
		public static readonly RoutedCommand ActivateCommand = new RoutedCommand(nameof(ActivateCommand), _typeOfThis);

		#endregion

		#region Dependency properties

		/// <summary>
		/// The numbers of points the ribbon offers for the traces of this kind of plot.
		/// </summary>
		public static readonly DependencyProperty NumberOfPointsValuesCollectionProperty =
			DependencyProperty.Register("NumberOfPointsValuesCollection", typeof(string[]), _typeOfThis,
				new PropertyMetadata(new[] { "100", "500", "1000", "2000", "3000" }));

		/// <summary>
		/// The number of points of the selected traces that the ribbon shows; -1 when they differ or
		/// none is selected.
		/// </summary>
		public static readonly DependencyProperty SelectedTracesNumOfPointsProperty =
			DependencyProperty.Register("SelectedTracesNumOfPoints", typeof(int), _typeOfThis, new PropertyMetadata(-1));

		public static readonly DependencyProperty PlotBackgroundTypeProperty =
			AttachedProperties.PlotBackgroundTypeProperty.AddOwner(_typeOfThis,
				new FrameworkPropertyMetadata(default(BackgroundTypeE), (d, e) => ((PlotControlBase)d).OnBackgroundTypeChanged((BackgroundTypeE)e.NewValue)));

		public static readonly DependencyProperty ShowAxisExpressionsProperty =
			PlotCommonProperties.ShowAxisExpressionsProperty.AddOwner(_typeOfThis);

		public static readonly DependencyProperty ShowTicksProperty =
			PlotCommonProperties.ShowTicksProperty.AddOwner(_typeOfThis, new FrameworkPropertyMetadata(true));

		public static readonly DependencyProperty ShowNumbersProperty =
			PlotCommonProperties.ShowNumbersProperty.AddOwner(_typeOfThis, new FrameworkPropertyMetadata(true));

		#endregion

		private IPlotEquation _activePlotEquation;
		private PlotGraphAxis _activeAxis;
		private Size _gridCellSize;
		private bool _isActiveRegion;
		private RubberBandHighlighter _errorFrame;
		private TextBlock _errorMessage;

		protected PlotControlBase()
		{
			Focusable = false;
			// The background the ribbon chose (paper until one is) is drawn behind the plot.
			SetBinding(BackgroundProperty, new System.Windows.Data.Binding(nameof(PlotBackgroundType)) { Source = this, Converter = BackgroundTypeEToBackgroundConverter.Instance });
			BindCommands();
			AddHandler(Keyboard.LostKeyboardFocusEvent,
				new KeyboardFocusChangedEventHandler((s, e) => HandleLostFocus(e.OldFocus as DependencyObject, e.NewFocus as DependencyObject)), true);
		}

		#region Properties

		/// <summary>
		/// Serialization writes the plot's own properties after this one.
		/// </summary>
		[DefaultValue(null)]
		public string FirstPropertyForXamlSerialization
		{
			get => null;
			// ReSharper disable once ValueParameterNotUsed
			set { }
		}

		public virtual PlotType PlotType { get; protected set; }

		public BackgroundTypeE PlotBackgroundType
		{
			get => (BackgroundTypeE)GetValue(PlotBackgroundTypeProperty);
			set => SetValue(PlotBackgroundTypeProperty, value);
		}

		public bool ShowAxisExpressions
		{
			get => (bool)GetValue(ShowAxisExpressionsProperty);
			set => SetValue(ShowAxisExpressionsProperty, value);
		}

		public bool ShowTicks
		{
			get => (bool)GetValue(ShowTicksProperty);
			set => SetValue(ShowTicksProperty, value);
		}

		public bool ShowNumbers
		{
			get => (bool)GetValue(ShowNumbersProperty);
			set => SetValue(ShowNumbersProperty, value);
		}

		public virtual Size PlotGraphSize => RenderSize;

		public virtual bool HideFromCalculationContext { get; set; }

		public bool IsActiveRegion
		{
			get => _isActiveRegion;
			private set
			{
				if (_isActiveRegion == value)
					return;
				_isActiveRegion = value;
				IsActiveRegionChanged(value);
				OnPropertyChanged(nameof(IsActiveRegion));
			}
		}

		public IPlotEquation ActivePlotEquation
		{
			get => _activePlotEquation;
			set
			{
				if (ReferenceEquals(_activePlotEquation, value))
					return;
				_activePlotEquation = value;
				OnPropertyChanged(nameof(ActivePlotEquation));
			}
		}

		public PlotGraphAxis ActiveAxis
		{
			get => _activeAxis;
			set
			{
				_activeAxis = value;
				OnPropertyChanged(nameof(ActiveAxis));
			}
		}

		/// <summary>
		/// The axes whose limit editors belong to this plot.
		/// </summary>
		public PlotGraphAxis[] Axes { get; protected set; } = new PlotGraphAxis[0];

		public Size GridCellSize
		{
			get => _gridCellSize;
			set
			{
				if (_gridCellSize == value)
					return;
				_gridCellSize = value;
				OnPropertyChanged(nameof(GridCellSize));
			}
		}

		public virtual int NumberOfPointsMin => 100;

		public virtual int NumberOfPointsMax => 3000;

		public ITextStyleChangedHandler TextStyleChangedHandler { get; set; }

		public TextFormat InitialTextFormat { get; set; }

		public NumberFormat CurrentNumberFormat { get; set; }

		public MathFormat MathFormat => ActivePlotEquation is PlotEquationBase equation ? equation.MathFormat : null;

		public bool InCustomInitialization { get; set; }

		public IMathFormat DeserializeMathFormat { get; set; }

		public IDictionary<IdLabels, ExtendedFont> DeserializeLabeledIdFormat { get; set; }

		public bool HasOriginPositioning { get; protected set; }

		#endregion

		#region Equations

		protected abstract IEnumerable<IPlotEquation> GetPlotEquations();

		protected abstract IWhiteboardItem FirstChildItem { get; }

		protected abstract IWhiteboardItem LastChildItem { get; }

		/// <summary>
		/// The editors of the plot, for the worksheet's equation commands.
		/// </summary>
		public List<EquationControl> EquationControls => BuildEquationList();

		protected virtual List<EquationControl> BuildEquationList()
		{
			return new List<EquationControl>();
		}

		protected static void AddEquationsFromList(EquationList list, List<EquationControl> result)
		{
			foreach (var equation in list.Equations.OfType<PlotEquationBase>())
				result.AddRange(equation.ContainedEquationControls.OfType<EquationControl>());
		}

		public virtual void ChangeOriginPositioning(bool hasOriginPositioning)
		{
			HasOriginPositioning = hasOriginPositioning;
		}

		#endregion

		#region Calculation

		public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;
		public event Action<ICalculatable> CalculatableRemoved;
		public event Action<ICalculatable> CalculatableMoved;

		public abstract IEnumerable<ICalculatable> CalculatableChildren { get; }

		protected void FireCalculatableContainerCalculatableAdded(ICalculatable calculatable)
		{
			CalculatableAdded?.Invoke(this, calculatable);
		}

		protected void FireCalculatableContainerCalculatableRemoved(ICalculatable calculatable)
		{
			CalculatableRemoved?.Invoke(calculatable);
		}

		protected void FireCalculatableMoved(ICalculatable calculatable)
		{
			CalculatableMoved?.Invoke(calculatable);
		}

		protected virtual void Commit()
		{
			foreach (var equation in GetPlotEquations())
			{
				if (!equation.IsCommitted && !equation.IsPlotEquationEmpty)
					equation.Commit();
			}
		}

		/// <summary>
		/// Runs once a loaded plot has all its data.
		/// </summary>
		public virtual void DeserializeEpilog()
		{
			ShowHideErrorFrame();
		}

		#endregion

		#region Errors

		/// <summary>
		/// A frame around an element marks its error.
		/// </summary>
		internal static RubberBandHighlighter CreateErrorFrame(UIElement element)
		{
			return new RubberBandHighlighter(element, element) { Color = Colors.Red };
		}

		protected virtual bool ErrorIsNotNull => GetPlotEquations().Any(equation => equation.PlotCalculatableError != null);

		protected virtual string ErrorMessage => GetErrorMessage(ActivePlotEquation?.PlotCalculatableError);

		protected virtual bool ErrorFrameShouldBeVisible => ErrorIsNotNull;

		protected static string GetErrorMessage(EngineError error)
		{
			return error?.Message;
		}

		public int ErrorCount()
		{
			return GetPlotEquations().Count(equation => equation.PlotCalculatableError != null);
		}

		public string Error()
		{
			return GetPlotEquations().Select(equation => equation.PlotCalculatableError?.Message).FirstOrDefault(message => message != null);
		}

		protected void ShowHideErrorFrame()
		{
			if (ErrorFrameShouldBeVisible)
			{
				if (_errorFrame == null && IsLoaded)
					_errorFrame = CreateErrorFrame(this);
			}
			else if (_errorFrame != null)
			{
				_errorFrame.Remove();
				_errorFrame = null;
			}
		}

		protected void ShowHideErrorMessage()
		{
			var message = ErrorMessage;
			if (_errorMessage == null)
				_errorMessage = new TextBlock { Foreground = Brushes.Red, FontSize = 10 };
			_errorMessage.Text = message ?? string.Empty;
			ToolTip = string.IsNullOrEmpty(message) ? null : _errorMessage;
		}

		#endregion

		#region Focus and activation

		protected virtual void HandleLostFocus(DependencyObject oldFocused, DependencyObject newFocused)
		{
		}

		protected virtual void IsActiveRegionChanged(bool active)
		{
			if (!active)
				Commit();
		}

		public virtual void DelegateFocus()
		{
			(ActivePlotEquation ?? GetPlotEquations().FirstOrDefault())?.DelegateFocus();
		}

		protected virtual void OnBackgroundTypeChanged(BackgroundTypeE newValue)
		{
		}

		protected virtual void BindCommands()
		{
			CommandBindings.Add(new CommandBinding(ActivateCommand, (s, e) => Activate(true)));
			CommandBindings.Add(new CommandBinding(RegionCommands.ChangePlotBackgroundCommand, (s, e) => PlotBackgroundType = (BackgroundTypeE)e.Parameter,
				(s, e) => e.CanExecute = e.Parameter is BackgroundTypeE));
			// The parameter, when given, is whether the axis expressions show now (one value for a
			// whole selection); they then show the other way.
			CommandBindings.Add(new CommandBinding(RegionCommands.ShowAxisExpressionsCommand, (s, e) => ShowAxisExpressions = !(e.Parameter as bool? ?? ShowAxisExpressions)));
			// The number format bar sets a field of the active axis's format (its tick values'), before
			// an expression of the plot that holds the focus takes it; a command raised at an axis (as
			// here, or by the automation) the axis handles.
			this.AddPreemptiveCommandBinding(NumberFormat.SetNumberFormatFieldCommand, (s, e) =>
			{
				if (ActiveAxis == null || e.Source is PlotGraphAxis)
					return;
				((RoutedCommand)e.Command).Execute(e.Parameter, ActiveAxis);
				e.Handled = true;
			}, (s, e) => e.CanExecute = ActiveAxis != null && !(e.Source is PlotGraphAxis));
		}

		/// <summary>
		/// An axis's expression list shows as the plot's flag says.
		/// </summary>
		protected void BindToShowAxisExpressions(EquationList list)
		{
			list.SetBinding(VisibilityProperty, new System.Windows.Data.Binding(nameof(ShowAxisExpressions)) { Source = this, Converter = new BooleanToVisibilityConverter() });
		}

		/// <summary>
		/// A trace is added to or deleted from the expression list that holds the focus (none: the
		/// commands are disabled).
		/// </summary>
		protected void BindTraceRowCommands(Func<EquationList> focusedList)
		{
			CommandBindings.Add(new CommandBinding(addRowCommand, (s, e) => EquationCommands.InsertRow.Execute(null, focusedList()),
				(s, e) => e.CanExecute = focusedList() != null));
			CommandBindings.Add(new CommandBinding(DeleteTraceCommand, (s, e) => focusedList().RequestRemoveItem(focusedList().SelectedItem, Direction.Reverse),
				(s, e) => e.CanExecute = focusedList() != null));
		}

		#endregion

		#region IWhiteboardItem

		public event Action<IWhiteboardItem> OnGotFocusEvent;
		public event Action<IWhiteboardItem, Direction> RequestRemove;

		public double VerticalAlignmentOffset => 0.0;

		public void Activate(bool isActive)
		{
			IsActiveRegion = isActive;
			if (isActive)
			{
				DelegateFocus();
				OnGotFocusEvent?.Invoke(this);
			}
		}

		public Vector? NavigateIntoItem(Direction direction)
		{
			var item = direction == Direction.Left || direction == Direction.Up ? LastChildItem : FirstChildItem;
			return item?.NavigateIntoItem(direction);
		}

		public bool IsEmpty => GetPlotEquations().All(equation => equation.IsPlotEquationEmpty);

		public void SimulateMouseClick(Point location, int numberOfClicks)
		{
			Activate(true);
		}

		public string GetHelpContext() => "Plots";

		protected void FireRequestRemove(Direction direction)
		{
			RequestRemove?.Invoke(this, direction);
		}

		#endregion

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// A plot item (title, legend) whose border the user can show or hide.
	/// </summary>
	public interface IPlotItemWithToggleableBorder
	{
		bool ShowBorder { get; set; }
	}
}
