/*
 * A WPF element that draws one 2-D trace of a plot and keeps its style, point count, selection and
 * status in dependency properties. Most style callbacks raise TraceChanged, and two coercers
 * ensure a trace keeps at least a line or a symbol. OnRender takes one of two paths: it draws a
 * cached density bitmap clipped to ClippingGeometry inside ViewPortRect, or it asks the renderer
 * picked for the current Type to compute screen points and draw them. SetAxis subscribes to axis
 * events that recompute ViewPortRect and trigger redraws. While IsResizing is true, a
 * ScaleTransform stretches the last picture instead of recomputing it. For printing, the density
 * bitmap goes to a temporary file whose name is serialized, and it is reloaded through
 * CopiedImageBitmap into _copiedImageRenderer until a view model is attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using JetBrains.Annotations;

using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.Traces;
using Valbeza.Controls.Plots.ViewModel;

using static Valbeza.DebugTools;

using DoubleComparer = Valbeza.DoubleComparer;
using Trace2DResults = Valbeza.Calculation.Core.Trace2DResults;

namespace Valbeza.Controls.Plots
{
	public partial class PlotTrace : FrameworkElement, IPlotTrace, IPlotTraceStyle, ISymbolProperties, IHasNumberOfPoints
	{
		/// <summary>
		/// Owner type for every registration below; it is declared first so it is initialized
		/// before the static fields that use it.
		/// </summary>
		private static readonly Type _typeOfThis = typeof(PlotTrace);

		#region DependencyProperties

		/// <summary>
		/// Always written through a Style setter built by SetColorStyle, never by a direct
		/// SetValue, so style triggers can still act on it.
		/// </summary>
		public static readonly DependencyProperty RenderColorProperty =
			DependencyProperty.Register("RenderColor",
				typeof(Color),
				_typeOfThis,
				new FrameworkPropertyMetadata(default(Color), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// CoerceSymbol can refuse a new value, so after a set Symbol may still hold its old value;
		/// accepted changes raise TraceChanged.
		/// </summary>
		public static readonly DependencyProperty SymbolProperty =
			DependencyProperty.Register("Symbol", typeof(TraceSymbol), _typeOfThis,
				new FrameworkPropertyMetadata(Presenter.TraceSymbol.none,
					FrameworkPropertyMetadataOptions.AffectsRender,
					TraceSymbolChangedCallback,
					CoerceSymbol));

		public static readonly DependencyProperty SymbolWeightProperty =
			DependencyProperty.Register("SymbolWeight", typeof(double), _typeOfThis,
				new FrameworkPropertyMetadata(DefaultSymbolWeight,
					FrameworkPropertyMetadataOptions.AffectsRender, TraceChangedCallback));

		public static readonly DependencyProperty SymbolFrequencyProperty =
			DependencyProperty.Register("SymbolFrequency", typeof(double), _typeOfThis,
				new FrameworkPropertyMetadata(DefaultSymbolFrequency,
					FrameworkPropertyMetadataOptions.AffectsRender, TraceChangedCallback));

		/// <summary>
		/// CoerceLineStyle mirrors CoerceSymbol, so LineStyle None is only accepted while some
		/// symbol is drawn.
		/// </summary>
		public static readonly DependencyProperty LineStyleProperty =
			DependencyProperty.Register("LineStyle", typeof(LineStyle), _typeOfThis,
				new FrameworkPropertyMetadata(LineStyle.Solid,
					FrameworkPropertyMetadataOptions.AffectsRender, TraceLineStyleChangedCallback,
					CoerceLineStyle));

		/// <summary>
		/// Uses TypeChangedCallback, so a weight change also reapplies the z-index, raises
		/// TypeChanged and TraceChanged, and fetches a renderer for the current Type again.
		/// </summary>
		public static readonly DependencyProperty LineWeightProperty =
			DependencyProperty.Register("LineWeight", typeof(double), _typeOfThis,
				new FrameworkPropertyMetadata(DefaultLineWeight,
					FrameworkPropertyMetadataOptions.AffectsRender, TypeChangedCallback));

		public static readonly DependencyProperty TypeProperty =
			DependencyProperty.Register("Type", typeof(Trace2DResults.TraceType), _typeOfThis,
				new FrameworkPropertyMetadata(TraceTypeDefault,
					FrameworkPropertyMetadataOptions.AffectsRender, TypeChangedCallback));

		public static readonly DependencyProperty LabelProperty =
			DependencyProperty.Register("Label", typeof(string), _typeOfThis,
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
					TraceChangedCallback));

		/// <summary>
		/// Has no change callback; the style adjustment in ConformStyleToPointCount runs only
		/// through the CLR setter, so a binding or direct SetValue skips it. The getter casts to
		/// IList&lt;Point&gt;, which the PointCollection default satisfies.
		/// </summary>
		public static readonly DependencyProperty PlottingPointsProperty =
			DependencyProperty.Register("PlottingPoints", typeof(IEnumerable<Point>), _typeOfThis,
				new FrameworkPropertyMetadata(
					new PointCollection(),
					FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Written through DispatchSetValue, so callers on other threads are marshalled to the UI
		/// thread.
		/// </summary>
		public static readonly DependencyProperty SynchronizationStatusProperty =
			DependencyProperty.Register("SynchronizationStatus", typeof(SynchronizationStatus), _typeOfThis,
				new PropertyMetadata(SynchronizationStatus.Synchronized));

		/// <summary>
		/// Its callback forwards each change to CalculatingStatusChangedEvent.
		/// </summary>
		public static readonly DependencyProperty CalculatingStatusProperty =
			DependencyProperty.Register("CalculatingStatus", typeof(CalculatingStatus), _typeOfThis,
				new PropertyMetadata(CalculatingStatus.NotComputing, CalculatingStatusChanged));

		/// <summary>
		/// Recomputed by DoOnRender on every render that happens outside a resize.
		/// </summary>
		public static readonly DependencyProperty HasPointsProperty =
			DependencyProperty.Register("HasPoints", typeof(bool), _typeOfThis);

		public static readonly DependencyProperty IsSelectedProperty =
			DependencyProperty.Register("IsSelected", typeof(bool), _typeOfThis);

		public static readonly DependencyProperty IsCommittedProperty =
			DependencyProperty.Register("IsCommitted", typeof(bool), _typeOfThis,
				new PropertyMetadata(false));

		public static readonly DependencyProperty HasEquationErrorProperty =
			DependencyProperty.Register("HasEquationError", typeof(bool), _typeOfThis,
				                                new PropertyMetadata(false));

		/// <summary>
		/// Both events are raised from their property callbacks, and only when the value really
		/// changes.
		/// </summary>
		public event Action IsNumOfPointsMutableChanged;
		public event Action NumberOfPointsChanged;

		/// <summary>
		/// Defaults to 500, which lies inside the clamp range of NumberOfPointsCoerceValue.
		/// </summary>
		public static readonly DependencyProperty NumberOfPointsProperty =
			DependencyProperty.Register("NumberOfPoints",
				typeof(int),
				_typeOfThis,
				new FrameworkPropertyMetadata(
					500,
					NumberOfPointsChangedCallback,
					NumberOfPointsCoerceValue));


		/// <summary>
		/// Coercion can leave the value unchanged, so the event is raised only when the effective
		/// count really differs. The trace's presenter hears it as a trace change and passes the
		/// count to the model.
		/// </summary>
		static private void NumberOfPointsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var plotTrace = d as PlotTrace;
			if (plotTrace != null && plotTrace.NumberOfPointsChanged != null && (int)e.OldValue != (int)e.NewValue)
				plotTrace.NumberOfPointsChanged();
			if (plotTrace != null)
				plotTrace.FireTraceChanged();
		}

		/// <summary>
		/// When the count is immutable, returns the current value, so any new value is ignored.
		/// Otherwise clamps to 100..3000: 50 becomes 100, 5000 becomes 3000 and 800 stays 800.
		/// </summary>
		static private object NumberOfPointsCoerceValue(DependencyObject d, object baseValue)
		{
			var plotTrace = (PlotTrace)d;
			if (!plotTrace.IsNumOfPointsMutable)
				return plotTrace.NumberOfPoints;

			var defaultIntegerValue = (int)baseValue;
			defaultIntegerValue = defaultIntegerValue < 100 ? 100 : defaultIntegerValue;
			defaultIntegerValue = defaultIntegerValue > 3000 ? 3000 : defaultIntegerValue;
			return defaultIntegerValue;
		}

		/// <summary>
		/// Notifies listeners that the count may or may not be edited now; a repeated set of the
		/// same value raises nothing.
		/// </summary>
		static private void IsNumOfPointsMutableChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var plotTrace = d as PlotTrace;
			if (plotTrace != null && plotTrace.IsNumOfPointsMutableChanged != null && (bool)e.OldValue != (bool)e.NewValue)
				plotTrace.IsNumOfPointsMutableChanged();
		}

		// A 2-D trace always sends its count with its RL (a quick plot's samples), so it may change.
		public static readonly DependencyProperty IsNumOfPointsMutableProperty =
			DependencyProperty.Register("IsNumOfPointsMutable", typeof(bool), _typeOfThis,
				new FrameworkPropertyMetadata(true,
					IsNumOfPointsMutableChangedCallback));

		/// <summary>
		/// XMinGap and YMinGap are written only by SetMinGap, and only for column and bar traces.
		/// They stay 0 until the first such render.
		/// </summary>
		private static readonly DependencyPropertyKey _xMinGapPropertyKey =
			DependencyProperty.RegisterReadOnly("XMinGap", typeof(double), _typeOfThis,
				new FrameworkPropertyMetadata(0.0));

		private static readonly DependencyPropertyKey _yMinGapPropertyKey =
			DependencyProperty.RegisterReadOnly("YMinGap", typeof(double), _typeOfThis,
				new FrameworkPropertyMetadata(0.0));

		public static readonly DependencyProperty ResultValidProperty =
			DependencyProperty.Register("ResultValid", typeof(bool), typeof(PlotTrace));

		/// <summary>
		/// Holds the density-visualization bitmap that DoOnRender draws in place of the vector
		/// renderer.
		/// </summary>
		public static readonly DependencyProperty ImageRendererProperty =
			DependencyProperty.Register
				("ImageRenderer", typeof(BitmapSource), _typeOfThis,
					new FrameworkPropertyMetadata(null,
						FrameworkPropertyMetadataOptions.AffectsRender,
						OnImageRendererChanged));

		/// <summary>
		/// Its callback copies the flag into the view model's image renderer, but only while a view
		/// model is attached.
		/// </summary>
		public static readonly DependencyProperty UseTraceInvalidStyleProperty =
			DependencyProperty.Register
				("UseTraceInvalidStyle", typeof(bool), _typeOfThis,
					new FrameworkPropertyMetadata(false, HandleUseTraceInvalidStylechanged));

		public static readonly DependencyProperty XMinGapProperty = _xMinGapPropertyKey.DependencyProperty;
		public static readonly DependencyProperty YMinGapProperty = _yMinGapPropertyKey.DependencyProperty;

		/// <summary>
		/// Returning the current Symbol rejects the set. For example, with LineStyle None and
		/// Symbol point, setting none leaves point in place.
		/// </summary>
		private static object CoerceSymbol(DependencyObject d, object baseValue)
		{
			var plotTrace = (PlotTrace)d;
			// a trace needs at least a line or a symbol
			if (plotTrace.LineStyle == LineStyle.None && (Presenter.TraceSymbol)baseValue == Presenter.TraceSymbol.none)
				return plotTrace.Symbol;

			return baseValue;
		}

		/// <summary>
		/// None is refused when there is no symbol to draw instead.
		/// </summary>
		private static object CoerceLineStyle(DependencyObject d, object baseValue)
		{
			// Because both coercers read each other's current value, clearing both a line and a
			// symbol needs one to be set to a visible value first.
			var plotTrace = (PlotTrace)d;
			if ((LineStyle)baseValue == LineStyle.None
				&& (plotTrace.Symbol == Presenter.TraceSymbol.none))
				return plotTrace.LineStyle;

			return baseValue;
		}

		/// <summary>
		/// Shared by SymbolWeight, SymbolFrequency and Label. Raising TraceChanged is its only
		/// effect.
		/// </summary>
		private static void TraceChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var plotTrace = d as PlotTrace;
			if (plotTrace != null)
				plotTrace.FireTraceChanged();
		}

		/// <summary>
		/// AssertNotNull reports a sender that is not a PlotTrace and then skips the event.
		/// </summary>
		private static void TraceLineStyleChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			var plotTrace = sender as PlotTrace;
			if (AssertNotNull(plotTrace).Passed)
				plotTrace.FireTraceChanged();
		}

		private static void TraceSymbolChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			var plotTrace = sender as PlotTrace;
			if (AssertNotNull(plotTrace).Passed)
				plotTrace.FireTraceChanged();
		}

		/// <summary>
		/// Line traces get z-index 1 and all other types get 0, so lines are drawn above columns
		/// and bars in the same Panel. TypeChanged and TraceChanged fire before _renderer is
		/// replaced, so their handlers still see the previous renderer.
		/// </summary>
		private static void TypeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var plotTrace = d as PlotTrace;
			if (plotTrace == null)
				return;

			System.Windows.Controls.Panel.SetZIndex(plotTrace, plotTrace.Type == Trace2DResults.TraceType.Lines ? 1 : 0);
			plotTrace.FireTypeChanged();
			plotTrace._renderer = plotTrace._rendererFactory.GetRenderer(plotTrace.Type);
		}

		#endregion DependencyProperties
		#region Locals

		/// <summary>
		/// Cached result of ClippingRect, returned unchanged while resizing so the clip keeps
		/// matching the stretched picture.
		/// </summary>
		private Rect _clippingRect = Rect.Empty;
		/// <summary>
		/// Starts with an empty handler, so it is never null.
		/// </summary>
		public event Action CalculatingStatusChangedEvent = delegate { };

		public event Action<IPlotTrace> TraceChanged;
		public event Action<IPlotTrace> ErrorChanged;
		public event Action<IPlotTrace> TraceClicked;
		public event Action TypeChanged;

		private const double DefaultSymbolWeight = 1.5;
		private const double DefaultSymbolFrequency = 1.0;
		private const double DefaultLineWeight = 1.0;
		private const Trace2DResults.TraceType TraceTypeDefault = Trace2DResults.TraceType.Lines;

		/// <summary>
		/// Backing value for Color; RenderColor mirrors it through the style.
		/// </summary>
		private Color _color;
		/// <summary>
		/// The current engine error, copied to every attached equation whenever it is set.
		/// </summary>
		private Valbeza.Calculation.Core.EngineError _plotCalculatableError;
		/// <summary>
		/// Type-specific drawer supplied by _rendererFactory; TypeChangedCallback replaces it when
		/// Type or LineWeight changes.
		/// </summary>
		private TraceRenderer _renderer;
		private readonly TraceRendererFactory _rendererFactory;

		/// <summary>
		/// One slot per axis index, filled by SetEquation; a slot stays null until set.
		/// </summary>
		private readonly IPlotEquation[] _plotEquations = new IPlotEquation[3];
		private Valbeza.Controls.Plots.ViewModel.TraceViewModel _viewModel;
		/// <summary>
		/// Owns the temporary file that carries the density bitmap through print serialization.
		/// </summary>
		private readonly TemporaryStorageHelper _temporaryStorageHelper = new TemporaryStorageHelper();

		/// <summary>
		/// Style held aside while density restrictions force a simpler look;
		/// _previousStyleStateSaved says whether a restore is still pending.
		/// </summary>
		private TraceStyleState _savedStyleForSmallTrace;
		private bool _previousStyleStateSaved;

		/// <summary>
		/// Size captured when IsResizing turns true; OnSizeChanged divides the new size by it to
		/// get the scale.
		/// </summary>
		private Size _sizeBeforeResizing;
		private bool _isResizing;

		#endregion
		#region Constructors

		/// <summary>
		/// InitializeComponent loads the XAML resources, including BasicPlotTraceStyle, which
		/// SetColorStyle needs. The initial Lines renderer matches TraceTypeDefault. The style
		/// snapshot is taken from the defaults but marked as not pending.
		/// </summary>
		public PlotTrace()
		{
			InitializeComponent();
			Focusable = false;
			FocusVisualStyle = null;
			_rendererFactory = new TraceRendererFactory(this);
			_renderer = _rendererFactory.GetRenderer(Trace2DResults.TraceType.Lines);
			SizeChanged += OnSizeChanged;

			_savedStyleForSmallTrace = new TraceStyleState(Symbol, LineStyle, LineWeight);
			_previousStyleStateSaved = false;
		}

		/// <summary>
		/// Outside a resize, the element is reset to an unscaled, clipped view. During a resize,
		/// the old drawing is stretched instead: from 200x100 at the start to 300x100 now gives
		/// ScaleX 1.5 and ScaleY 1. The clip is turned off so the stretched picture is not cut.
		/// </summary>
		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (!IsResizing)
			{
				RenderTransform = Transform.Identity;
				ClipToBounds = true;
			}
			else
			{
				// An existing ScaleTransform is reused, so repeated size changes during one resize
				// do not allocate new transforms.
				var scaleTransform = RenderTransform as ScaleTransform;
				if (scaleTransform != null)
				{
					scaleTransform.ScaleX = ActualWidth/_sizeBeforeResizing.Width;
					scaleTransform.ScaleY = ActualHeight/_sizeBeforeResizing.Height;
				}
				else
				{
					RenderTransform = new ScaleTransform(ActualWidth/_sizeBeforeResizing.Width, ActualHeight/_sizeBeforeResizing.Height);
				}

				ClipToBounds = false;
			}
		}

		/// <summary>
		/// Each call replaces the whole Style, so any Style assigned to this element elsewhere is
		/// dropped.
		/// </summary>
		private void SetColorStyle(Color color)
		{
			// we need to create new style, preserving the triggers of the BasicPlotTraceStyle it is based on
			var newStyle = new Style(_typeOfThis, (Style)Resources["BasicPlotTraceStyle"]);
			newStyle.Setters.Add(new Setter(RenderColorProperty, color));
			Style = newStyle;
		}

		#endregion
		#region Style changes

		/// <summary>
		/// TypeChanged fires first, then the general TraceChanged.
		/// </summary>
		private void FireTypeChanged()
		{
			if (TypeChanged != null)
				TypeChanged();

			FireTraceChanged();
		}

		/// <summary>
		/// In restricted mode a symbol and a line are exclusive: any symbol removes the line, and
		/// none brings back a solid line. Returns false when coercion kept the old symbol. For
		/// example, with no line and Symbol point, ChangeSymbol(none) stays on point and returns
		/// false.
		/// </summary>
		public bool ChangeSymbol(TraceSymbol value)
		{
			Symbol = value;
			if (RestrictedToDensityPointsOrSolidLine)
				LineStyle = Symbol != Presenter.TraceSymbol.none ? LineStyle.None : LineStyle.Solid;

			return Symbol == value;
		}

		/// <summary>
		/// Setting None while no symbol is drawn is refused first. In restricted mode an accepted
		/// None switches to point symbols, and any other style clears the symbol.
		/// </summary>
		public bool ChangeLineStyle(LineStyle value)
		{
			LineStyle = value;
			if (RestrictedToDensityPointsOrSolidLine)
				Symbol = LineStyle == LineStyle.None ? Presenter.TraceSymbol.point : Presenter.TraceSymbol.none;

			return LineStyle == value;
		}

		/// <summary>
		/// Hands the held-aside style to the caller and clears the pending flag, so
		/// ConformStyleToPointCount will not restore it later. Returns null when nothing is held.
		/// UndoStyleChangeCommand puts the same state back.
		/// </summary>
		public TraceStyleState? DoStyleChangeCommand()
		{
			if (!_previousStyleStateSaved)
				return null;

			_previousStyleStateSaved = false;
			return _savedStyleForSmallTrace;
		}

		public void UndoStyleChangeCommand(TraceStyleState? doData)
		{
			if (!doData.HasValue)
				return;

			_savedStyleForSmallTrace = doData.Value;
			_previousStyleStateSaved = true;
		}

		#endregion
		#region IPlotTrace Members

		/// <summary>
		/// Both axes are assigned only by SetAxis and may be null before it runs.
		/// </summary>
		public IPlotAxisView XAxis { get; private set; }
		public IPlotAxisView YAxis { get; private set; }
        
		/// <summary>
		/// Column traces measure gaps along X and bar traces along Y. Other types leave
		/// the previous gap value untouched.
		/// </summary>
		private void SetMinGap()
		{
			Func<Point, double> getValue;
			DependencyPropertyKey minGapPropertyKey;
			switch (Type)
			{
				case Trace2DResults.TraceType.Columns:
					getValue = point => point.X;
					minGapPropertyKey = _xMinGapPropertyKey;
					break;
				case Trace2DResults.TraceType.Bars:
					getValue = point => point.Y;
					minGapPropertyKey = _yMinGapPropertyKey;
					break;
				default:
					return;
			}

			// Collects the chosen coordinate of every screen point across all of the renderer's
			// point collections.
			var values = new List<double>();
			foreach (var collection in _renderer.ScreenPoints)
			{
				foreach (var point in collection)
				{
					values.Add(getValue(point));
				}
			}

			SetValue(minGapPropertyKey, GetMinGap(values));
		}

		/// <summary>
		/// Sorts the caller's list in place and returns the smallest positive difference between
		/// neighbours, so equal values are skipped. For 5, 1, 3, 3 the sorted list 1, 3, 3, 5 gives
		/// differences 2, 0 and 2, so the result is 2. With fewer than two distinct values, the
		/// result is PositiveInfinity.
		/// </summary>
		private static double GetMinGap(List<double> values)
		{
			values.Sort();
			double minGap = double.PositiveInfinity;
			for (int i = 1; i < values.Count; ++i)
			{
				double diff = values[i] - values[i - 1];
				if (diff > 0)
					minGap = Math.Min(minGap, diff);
			}
			return minGap;
		}

		/// <summary>
		/// Asks for all the space offered, so the trace fills its plot area.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			if (double.IsInfinity(constraint.Width) || double.IsInfinity(constraint.Height))
			{
				// an infinite constraint must not be returned as the desired size.
				return new Size(10, 10);
			}

			return constraint;
		}
		/// <summary>
		/// Set it to true before a resize starts so the starting size is captured. Setting it to
		/// false redraws and recomputes ViewPortRect from the axes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsResizing
		{
			get { return _isResizing; }
			set
			{
				if (value)
					_sizeBeforeResizing = new Size(ActualWidth, ActualHeight);

				_isResizing = value;
				// when resizing is done, redraw the trace.
				if (!_isResizing)
				{
					InvalidateVisual();
				    ViewPortRect = ComputeViewPortRect();
				}
			}
		}

		/// <summary>
		/// Without an axis, a helper is built from the element's own width; YPoint2ScreenHelper
		/// does the same with the height.
		/// </summary>
		public PlotGraphAxis.Point2ScreenHelper XPoint2ScreenHelper
		{
			get
			{
				if (XAxis == null)
					return new PlotGraphAxis.Point2ScreenHelper(ActualWidth);

				return XAxis.Helper;
			}
		}

		public PlotGraphAxis.Point2ScreenHelper YPoint2ScreenHelper
		{
			get
			{
				if (YAxis == null)
					return new PlotGraphAxis.Point2ScreenHelper(ActualHeight);

				return YAxis.Helper;
			}
		}

		/// <summary>
		/// The drawing work is passed to WpfUtils.DoWork rather than run inline.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			Valbeza.Wpf.WpfUtils.DoWork(() => DoOnRender(drawingContext));
		}

		/// <summary>
		/// During a resize, screen points, HasPoints and the minimum gaps are not recomputed. The
		/// renderer draws what it already has, and the scale transform stretches it.
		/// </summary>
		private void DoOnRender(DrawingContext drawingContext)
		{
			var usesDensityVisualization = ViewModel != null && ViewModel.IsUsingDensityVisualization;

			if (!IsResizing)
			{
				ClipToBounds = true;
				if (RenderTransform != Transform.Identity)
					RenderTransform = Transform.Identity;

				if (usesDensityVisualization)
				{
					HasPoints = ImageRenderer != null;
				}
				else
				{
					// Must run before HasPoints and SetMinGap, since both read the points it
					// produces.
					_renderer.SetScreenPoints();

					HasPoints = _renderer.HasPoints;

					// set the XMinGap and YMinGap values for idisplay purposes.
					SetMinGap();
				}
			}

			if (usesDensityVisualization)
			{
				if (ImageRenderer != null)
				{
					// Clips to ClippingGeometry, which is an ellipse for polar plots, then draws
					// the bitmap stretched to the viewport.
					drawingContext.PushClip(ClippingGeometry);
					drawingContext.DrawImage(ImageRenderer, ViewPortRect);
					drawingContext.Pop();
				}
			}
			else
			{
				_renderer.Render(drawingContext);
			}
		}
		/// <summary>
		/// Marking the event handled keeps the click from bubbling to parent elements after the
		/// trace reports itself clicked.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			fireTraceClicked();
			e.Handled = true;
		}

		#endregion
		#region Accessors


		/// <summary>
		/// The setter pushes the error to every non-null equation and raises ErrorChanged even if
		/// the value did not change.
		/// </summary>
		[DefaultValue(null)]
		Valbeza.Calculation.Core.EngineError IPlotTrace.PlotCalculatableError
		{
			get { return _plotCalculatableError; }
			set
			{
				_plotCalculatableError = value;
				foreach (var equation in _plotEquations)
				{
					if (equation != null)
						equation.PlotCalculatableError = _plotCalculatableError;
				}
				FireErrorChanged();
			}
		}
		[DefaultValue(false)]
		public bool HasEquationError
		{
			get { return (bool)GetValue(HasEquationErrorProperty); }
			set { SetValue(HasEquationErrorProperty, value); }
		}
		/// <summary>
		/// Only a real change updates RenderColor, which builds a new style, and raises
		/// TraceChanged.
		/// </summary>
		public Color Color
		{
			get { return _color; }
			set
			{
				// NOTE: this assumes RenderColor is changed ONLY via Color
				if (_color != value)
				{
					_color = value;
					RenderColor = value;
					FireTraceChanged();
				}
			}
		}
		/// <summary>
		/// TraceClicked handlers run before IsSelected becomes true.
		/// </summary>
		public void fireTraceClicked()
		{
			if (TraceClicked != null)
				TraceClicked(this);

			IsSelected = true;
		}
		/// <summary>
		/// Both string properties format the current enum value.
		/// </summary>
		public string TraceLineStyle
		{
			get { return LineStyle.ToString(); }
		}

		/// <summary>
		/// This string property has the same name as the enum type, so code in this class writes
		/// Presenter.TraceSymbol to reach the enum's members.
		/// </summary>
		public string TraceSymbol
		{
			get { return Symbol.ToString(); }
		}
		#endregion

		private void FireErrorChanged()
		{
			if (ErrorChanged != null)
				ErrorChanged(this);
		}

		private void FireCalculatingStatusChangedEvent()
		{
			if (CalculatingStatusChangedEvent != null)
				CalculatingStatusChangedEvent();
		}

		/// <summary>
		/// Copying the delegate to a local keeps a concurrent unsubscribe from clearing it between
		/// the null check and the call.
		/// </summary>
		private void FireTraceChanged()
		{
			var handler = TraceChanged;
			if (handler != null)
				handler(this);
		}
		/// <summary>
		/// Triggers and BitmapEffect are never written during XAML serialization; every other
		/// property uses the base rule.
		/// </summary>
		protected override bool ShouldSerializeProperty(DependencyProperty dp)
		{
			switch (dp.Name)
			{
				case "Triggers":
				case "BitmapEffect":
					return false;
				default:
					return base.ShouldSerializeProperty(dp);
			}
		}

		#region DependencyProperty Helpers
		public bool ResultValid
		{
			get { return (bool)GetValue(ResultValidProperty); }
			set { SetValue(ResultValidProperty, value); }
		}
		/// <summary>
		/// Commands are requeried only when the image appears or disappears; swapping one bitmap
		/// for another does not requery them.
		/// </summary>
		private static void OnImageRendererChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs eventArgs)
		{
			if (eventArgs.OldValue == null || eventArgs.NewValue == null)
			{
				// let commands requery their state when the image appears or disappears
				System.Windows.Input.CommandManager.InvalidateRequerySuggested();
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BitmapSource ImageRenderer
		{
			get { return (BitmapSource)GetValue(ImageRendererProperty); }
			set { SetValue(ImageRendererProperty, value); }
		}
		public bool UseTraceInvalidStyle
		{
			get { return (bool)GetValue(UseTraceInvalidStyleProperty); }
			set { SetValue(UseTraceInvalidStyleProperty, value); }
		}
		/// <summary>
		/// Skipped while no view model is attached; the ViewModel setter does not pass the flag on
		/// later.
		/// </summary>
		private static void HandleUseTraceInvalidStylechanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var plotTrace = d as PlotTrace;
			if (plotTrace != null && e.OldValue != e.NewValue && plotTrace.ViewModel != null)
				plotTrace.ViewModel.ImageRendererViewModel.UseTraceInvalidStyle = (bool)e.NewValue;
		}
		/// <summary>
		/// Public read, private write through the read-only keys.
		/// </summary>
		public double XMinGap
		{
			get { return (double)GetValue(XMinGapProperty); }
			private set { SetValue(_xMinGapPropertyKey, value); }
		}

		public double YMinGap
		{
			get { return (double)GetValue(YMinGapProperty); }
			private set { SetValue(_yMinGapPropertyKey, value); }
		}
		public bool HasPoints
		{
			get { return (bool)GetValue(HasPointsProperty); }
			set { SetValue(HasPointsProperty, value); }
		}

		/// <summary>
		/// Also becomes the DataContext. If a bitmap was loaded before any view model existed, it
		/// is handed to the new view model together with its viewport, and the local copy is
		/// cleared. Otherwise the viewport is computed from the axes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TraceViewModel ViewModel
		{
			get { return _viewModel; }
			set
			{
				if (ReferenceEquals(_viewModel, value))
					return;
				_viewModel = value;
				DataContext = value;

				var rect = new Rect();
				if (_copiedImageRenderer.Bitmap != null)
				{
					ViewModel.ImageRendererViewModel.SetCachedBitmap(_copiedImageRenderer.Bitmap);
					rect = _copiedImageRenderer.ViewPortRect;
					_copiedImageRenderer = default(CopiedImageRenderer);
					DevAssert(rect != default(Rect));
				}

				// A default Rect means nothing was saved, so the axes decide the viewport.
				ViewPortRect = (rect != default(Rect)) ? rect : ComputeViewPortRect();
			}
		}

		/// <summary>
		/// DependsOn makes the XAML serializer write ImageFileNameForPrintXamlSerialization first,
		/// so on load the bitmap is restored before the viewport. The value lives in the view model
		/// when there is one, or in the local copy otherwise.
		/// </summary>
		[DependsOn(nameof(ImageFileNameForPrintXamlSerialization))]
		public Rect ViewPortRect
		{
			get { return ViewModel != null
					? ViewModel.ImageRendererViewModel.ViewPortRect
					: _copiedImageRenderer.ViewPortRect; }
			set
			{
				// A default Rect is ignored. ComputeViewPortRect returns one when it fails, so a
				// failed computation keeps the previous viewport.
				if (Rect.Equals(value, default(Rect)))
					return;

				if (ViewModel == null)
				{
					_copiedImageRenderer.ViewPortRect = value;
					return;
				}

				// The comparison uses the tolerant double comparer, so tiny float differences
				// neither store a new value nor trigger a redraw.
				var shouldInvalidate = DoubleComparer.DefaultDoubleComparer.Compare(value, ViewModel.ImageRendererViewModel.ViewPortRect) != 0;
				if (shouldInvalidate)
				{
					ViewModel.ImageRendererViewModel.ViewPortRect = value;
					if (ViewModel.IsUsingDensityVisualization)
						//render as a result of a call, so recompute clipping etc.
						InvalidateVisual();
				}
			}
		}

		/// <summary>
		/// Maps both clip bounds of each axis to screen coordinates. Rect built from two points
		/// orders the corners itself, so an inverted axis still gives a positive size. Any
		/// exception, such as an axis not yet set, is reported through FailAssertion, and a default
		/// Rect is returned.
		/// </summary>
		private Rect ComputeViewPortRect()
		{
			var result = default(Rect);
			try
			{
				result = new Rect(
					new Point(
						XAxis.Point2Screen(XAxis.ClipBounds.First),
						YAxis.Point2Screen(YAxis.ClipBounds.First)),
					new Point(
						XAxis.Point2Screen(XAxis.ClipBounds.Second),
						YAxis.Point2Screen(YAxis.ClipBounds.Second)));
			}
			catch (Exception e)
			{
				FailAssertion(e.Message);
			}

			return result;
		}

		/// <summary>
		/// On two linear axes the rectangle grows by 2*SymbolWeight on every side so that symbols
		/// on the edge are not cut. With the default weight 1.5, that is 3 pixels per side.
		/// </summary>
		public Rect ClippingRect
		{
			get
			{
				if (DevAssert(XAxis != null && YAxis != null).Failed)
					return Rect.Empty;
				if (IsResizing)
					return _clippingRect;
				_clippingRect = ComputeViewPortRect();
				if (XAxis is PlotGraphLinearAxis && YAxis is PlotGraphLinearAxis)
				{
					Vector expansion = new Vector(2 * SymbolWeight, 2 * SymbolWeight);
					_clippingRect.Union(_clippingRect.TopLeft - expansion);
					_clippingRect.Union(_clippingRect.BottomRight + expansion);
				}
				return _clippingRect;
			}
		}

		/// <summary>
		/// Polar plots clip to the ellipse inside ClippingRect, and all other plots clip to the
		/// rectangle.
		/// </summary>
		public Geometry ClippingGeometry
		{
			get
			{
				if (DevAssert(XAxis != null && YAxis != null).Failed)
					return null;

				// in case of polar plot - ClippingRect is the ellipse bounds.
				return ViewModel.PlotType == PlotType.Polar ? new EllipseGeometry(ClippingRect) : new RectangleGeometry(ClippingRect);
			}
		}
		#endregion

		#region Density Points regime

		/// <summary>
		/// All three density queries report false until a view model is attached.
		/// </summary>
		public bool RestrictedToDensityPointsOrSolidLine
		{
			get
			{
				if (_viewModel == null)
					return false;

				return _viewModel.RestrictedToDensityPointsOrSolidLine;
			}
		}

		public bool AreDensityPointsSupported
		{
			get
			{
				if (_viewModel == null)
					return false;
				return _viewModel.AreDensityPointsSupported;
			}
		}

		public bool ForcedToDensityVisualization
		{
			get
			{
				if (_viewModel == null)
					return false;

				return _viewModel.ForcedToDensityVisualization;
			}
		}

		#endregion

		/// <summary>
		/// The equation in that slot must be set and must be a UIElement, or the cast fails.
		/// </summary>
		public void MoveFocusToEquation(AxesIndex id)
		{
			((UIElement)_plotEquations[(int)id]).Focus();
		}

		public Color RenderColor
		{
			get { return (Color) GetValue(RenderColorProperty); }
			set { SetColorStyle(value); }
		}

		public TraceSymbol Symbol
		{
			get { return (TraceSymbol) GetValue(SymbolProperty); }
			set { SetValue(SymbolProperty, value); }
		}

		public double SymbolWeight
		{
			get { return (double) GetValue(SymbolWeightProperty); }
			set { SetValue(SymbolWeightProperty, value); }
		}

		public double SymbolFrequency
		{
			get { return (double) GetValue(SymbolFrequencyProperty); }
			set { SetValue(SymbolFrequencyProperty, value); }
		}

		public LineStyle LineStyle
		{
			get { return (LineStyle) GetValue(LineStyleProperty); }
			set { SetValue(LineStyleProperty, value); }
		}

		public double LineWeight
		{
			get { return (double) GetValue(LineWeightProperty); }
			set { SetValue(LineWeightProperty, value); }
		}

		public Trace2DResults.TraceType Type
		{
			get { return (Trace2DResults.TraceType) GetValue(TypeProperty); }
			set { SetValue(TypeProperty, value); }
		}

		public string Label
		{
			get { return (string) GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}
		
		/// <summary>
		/// The value is set through the dispatcher, and then the style is adjusted to the density
		/// rules that apply.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList<Point> PlottingPoints
		{
			get { return (IList<Point>) GetValue(PlottingPointsProperty); }
			set
			{
				DispatchSetValue(PlottingPointsProperty, value);
				ConformStyleToPointCount();
			}
		}

		/// <summary>
		/// Entering restricted or forced density mode takes one snapshot of the style. It then
		/// forces point symbols when there is no line, or a solid line with no symbol otherwise.
		/// Leaving the mode restores line style and symbol from the snapshot.
		/// </summary>
		private void ConformStyleToPointCount()
		{
			if (RestrictedToDensityPointsOrSolidLine || ForcedToDensityVisualization)
			{
				// A snapshot is already pending, so taking another would overwrite the user's
				// style with the forced one.
				if (_previousStyleStateSaved)
					return;
				_savedStyleForSmallTrace = new TraceStyleState(Symbol, LineStyle, LineWeight);
				if (LineStyle == LineStyle.None)
					Symbol = Presenter.TraceSymbol.point;
				else
				{
					// The line is set before the symbol is cleared, so CoerceSymbol does not
					// refuse none.
					LineStyle = LineStyle.Solid;
					Symbol = Presenter.TraceSymbol.none;
				}
				_previousStyleStateSaved = true;
			}
			else if (_previousStyleStateSaved)
			{
				LineStyle = _savedStyleForSmallTrace.LineStyle;
				Symbol = _savedStyleForSmallTrace.TraceSymbol;
				_previousStyleStateSaved = false;
			}
		}

		public SynchronizationStatus SynchronizationStatus
		{
			get { return (SynchronizationStatus) GetValue(SynchronizationStatusProperty); }
			set { DispatchSetValue(SynchronizationStatusProperty,value); }
		}

		public CalculatingStatus CalculatingStatus
		{
			get { return (CalculatingStatus) GetValue(CalculatingStatusProperty); }
			set { DispatchSetValue(CalculatingStatusProperty, value); }
		}
		/// <summary>
		/// IsNumOfPointsMutable is serialized first, so on load NumberOfPointsCoerceValue already
		/// sees the loaded mutability.
		/// </summary>
		[DependsOn(nameof(IsNumOfPointsMutable))]
		public int NumberOfPoints
		{
			get { return (int) GetValue(NumberOfPointsProperty); }
			set { SetValue(NumberOfPointsProperty, value); }
		}

		public bool IsNumOfPointsMutable
		{
			get { return (bool) GetValue(IsNumOfPointsMutableProperty); }
			set { SetValue(IsNumOfPointsMutableProperty, value); }
		}
		public bool IsCommitted
		{
			get
			{
					return (bool)GetValue(IsCommittedProperty);
			}
			set { SetValue(IsCommittedProperty, value); }
		}
		/// <summary>
		/// Changed only by SelectTrace, DeselectTrace and fireTraceClicked.
		/// </summary>
		public bool IsSelected
		{
			get { return (bool) GetValue(IsSelectedProperty); }
			private set { SetValue(IsSelectedProperty, value); }
		}

		public void SelectTrace()
		{
			IsSelected = true;
		}

		public void DeselectTrace()
		{
			IsSelected = false;
		}

		/// <summary>
		/// SetEquation converts AxesType to a slot through AxesTypeToIndex, while GetEquation takes
		/// the index directly; an index outside the three slots throws.
		/// </summary>
		public void SetEquation(AxesType axis, IPlotEquation equation)
		{
			_plotEquations[(int) AxesTypeToIndex.Index(axis)] = equation;
		}

		public IPlotEquation GetEquation(AxesIndex axesIndex)
		{
			return _plotEquations[(int) axesIndex];
		}

		/// <summary>
		/// Each old axis is unsubscribed before the new one is subscribed, so passing the same axis
		/// again does not double its handlers. Null is accepted. ViewPortRect is not recomputed
		/// here; it waits for the next axis event.
		/// </summary>
		public void SetAxis(IPlotAxisView xAxis, IPlotAxisView yAxis)
		{
			if (XAxis != null)
			{
				XAxis.PropertyChanged -= InvalidateVisualOnAxisPropertiesChanged;
				XAxis.SizeChanged -= InitializeViewPortBoxOnAxisSizeChanged;
			}

			XAxis = xAxis;
			if (XAxis != null)
			{
				XAxis.PropertyChanged += InvalidateVisualOnAxisPropertiesChanged;
				XAxis.SizeChanged += InitializeViewPortBoxOnAxisSizeChanged;
			}

			if (YAxis != null)
			{
				YAxis.PropertyChanged -= InvalidateVisualOnAxisPropertiesChanged;
				YAxis.SizeChanged -= InitializeViewPortBoxOnAxisSizeChanged;
			}

			YAxis = yAxis;
			if (YAxis != null)
			{
				YAxis.PropertyChanged += InvalidateVisualOnAxisPropertiesChanged;
				YAxis.SizeChanged += InitializeViewPortBoxOnAxisSizeChanged;
			}
		}

		private void InitializeViewPortBoxOnAxisSizeChanged(object sender, SizeChangedEventArgs e)
		{
			UpdateViewPortRectOnAxisPropertyChanged();
		}

		/// <summary>
		/// A change to StartValue or EndValue moves the viewport. The vector path redraws on those
		/// changes and on Offset and PositionTickmrak; in density mode the ViewPortRect setter
		/// handles the redraw.
		/// </summary>
		private void InvalidateVisualOnAxisPropertiesChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var viewportChanged =
				e.PropertyName == "EndValue" ||
				e.PropertyName == "StartValue";

			if (viewportChanged)
				UpdateViewPortRectOnAxisPropertyChanged();

			if ((ViewModel == null || !ViewModel.IsUsingDensityVisualization)
				&& (viewportChanged || e.PropertyName == "Offset" || e.PropertyName == "PositionTickmrak"))
				InvalidateVisual();
		}

		/// <summary>
		/// Skipped during a resize; turning IsResizing off recomputes the viewport instead.
		/// </summary>
		private void UpdateViewPortRectOnAxisPropertyChanged()
		{
			if (!IsResizing)
				ViewPortRect = ComputeViewPortRect();
		}

		private static void CalculatingStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var plotTrace = d as PlotTrace;
			if (plotTrace == null)
				return;
			plotTrace.FireCalculatingStatusChangedEvent();
		}

		#region Helpers
		/// <summary>
		/// Off the UI thread, the set runs through a synchronous Invoke at Send priority, so the
		/// caller blocks until the UI thread has applied it.
		/// </summary>
		private void DispatchSetValue(DependencyProperty dp, object value)
		{
			if (Dispatcher.CheckAccess())
			{
				SetValue(dp, value);
			}
			else
			{
				var doSetValue = new Action<DependencyProperty, object>(SetValue);
				Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send,doSetValue, dp, value);
			}
		}
		#endregion
		#region CopiedImageBitmap

	    private bool IsInPrinting =>(bool)GetValue(IsInPrintingProperty);

	    private bool IsCopyAsImage => DocumentAttachedProperties.GetCopyAsImageSettings(this) != null;

		/// <summary>
		/// Printing should start with no stored file, and ending printing cleans the storage.
		/// ShouldNotCopyResults is true only while printing a trace in density mode.
		/// </summary>
		private static void IsInPrintingPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			var plotTrace = sender as PlotTrace;
			if (!AssertNotNull(plotTrace).Passed)
				return;
			var readyToPrint = (bool)args.NewValue;
			if (readyToPrint)
				DevAssert(plotTrace._temporaryStorageHelper.StorageFileName.IsNullOrEmpty());
			else
				plotTrace._temporaryStorageHelper.CleanStorage(true);
			if (plotTrace.ViewModel != null)
				plotTrace.ViewModel.ShouldNotCopyResults = readyToPrint && plotTrace.ViewModel.IsUsingDensityVisualization;
		}
		public static readonly DependencyProperty IsInPrintingProperty =
			DocumentAttachedProperties.IsInPrintingProperty.AddOwner(
				_typeOfThis, new FrameworkPropertyMetadata(IsInPrintingPropertyChanged));
	    /// <summary>
	    /// Read once at type initialization, so later changes to the setting have no effect on
	    /// traces.
	    /// </summary>
	    private static readonly Size _printerDpi = new Size(Valbeza.Controls.Core.ControlSettings.Instance.DensityPointsPrintDPI, Valbeza.Controls.Core.ControlSettings.Instance.DensityPointsPrintDPI);

		/// <summary>
		/// Prefers the view model's cached bitmap and falls back to the local copy. The setter
		/// stores into the view model when one is attached.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BitmapSource CopiedImageBitmap
		{
			get { return ViewModel != null && ViewModel.ImageRendererViewModel.HasCachedBitmap
					? ViewModel.ImageRendererViewModel.RenderingBitmap
					: _copiedImageRenderer.Bitmap; }
			set 
			{
                if(ViewModel!=null)
                    ViewModel.ImageRendererViewModel.SetCachedBitmap(value);
                else
				    _copiedImageRenderer.Bitmap = value;
			}
		}
		/// <summary>
		/// Holds a bitmap and its viewport loaded before a view model exists; ViewModel moves them
		/// across and then resets this field.
		/// </summary>
		private struct CopiedImageRenderer
		{
			public BitmapSource Bitmap;
			public Rect ViewPortRect;
		}
		private CopiedImageRenderer _copiedImageRenderer;

		/// <summary>
		/// The getter yields a file name only while printing, and it reuses a file already saved.
		/// Otherwise it takes the copied bitmap or, in density mode, one of three bitmaps: a
		/// single-point bitmap in a collapsed whiteboard, the on-screen bitmap for copy-as-image,
		/// or a print-resolution bitmap. The setter, used on load, reads the bitmap back and cleans
		/// the storage.
		/// </summary>
		[UsedImplicitly]
		[DefaultValue(null)]
		public string ImageFileNameForPrintXamlSerialization
		{
			get
			{
				if (!IsInPrinting)
				{
					DevAssert(ViewModel != null && !ViewModel.ShouldNotCopyResults);
					return null;
				}

				if (!_temporaryStorageHelper.StorageFileName.IsNullOrEmpty())
					return _temporaryStorageHelper.StorageFileName;

				var bitmapToCopy = CopiedImageBitmap;
				if (bitmapToCopy == null
					&& ViewModel != null
					&& ViewModel.IsUsingDensityVisualization)
				{
					bitmapToCopy = AttachedProperties.GetContainedInCollapsedWhiteboard(this)
						? ViewModel.ImageRendererViewModel.CreateSinglePointBitmap()
						: IsCopyAsImage
							? ViewModel.ImageRendererViewModel.RenderingBitmap
							: ViewModel.ImageRendererViewModel.GetBitmapForPrint(_printerDpi);
				}
				DevAssert(ViewModel != null && (bitmapToCopy != null) == ViewModel.ShouldNotCopyResults);
				if (bitmapToCopy != null)
				{
					_temporaryStorageHelper.SaveIfFileNameNullOrEmpty(() => bitmapToCopy);
					return _temporaryStorageHelper.StorageFileName;
				}
				return null;
			}
			set
			{
				if (value == null)
					return;
				CopiedImageBitmap = _temporaryStorageHelper.LoadBitmap(value);
				_temporaryStorageHelper.CleanStorage(false);
			}
		}
		#endregion

		#region Raw Data

		/// <summary>
		/// Raising it is the only effect of ResetIsTypeDefault; listeners carry out the reset.
		/// </summary>
		public event Action RequestResetIsTypeDefault;
		/// <summary>
		/// Raises <see cref="RequestResetIsTypeDefault"/>.
		/// </summary>
		public void ResetIsTypeDefault()
		{
			if (RequestResetIsTypeDefault != null)
				RequestResetIsTypeDefault();
		}
		#endregion
	}
}
