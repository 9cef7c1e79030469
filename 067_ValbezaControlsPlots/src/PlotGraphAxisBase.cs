/*
 * An abstract WPF axis element that holds state shared by plot axes: the line and grid-line
 * brushes, a tick-mark count, three editable limit equations (start, second tick, end) and three
 * limit labels, all hosted in its own VisualCollection. Property-change callbacks copy new colors
 * into brushes and, for PlotGraphAxis instances, forward grid-line and tick-mark changes. The
 * constructor builds the three equation editors inside a CommandScope wrapping a CompoundCommand.
 * Subclasses supply view-model hooking and the show-all and hide-all behavior of the limit
 * editors, which the focus handler calls whenever keyboard focus enters or leaves any editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.Undo;

namespace Valbeza.Controls.Plots; public abstract class PlotGraphAxisBase : FrameworkElement
{

    /// <summary>
    /// The number 11 is chosen.  The major units should be selected to give 10 major tick marks.
    /// If there are fewer, it is better that there are more ticks than fewer, to
    /// give a course graph.
    /// </summary>
    public const int TickMarksDefault = 11;
    /// <summary>
    /// Owner type for all four dependency-property registrations below.
    /// </summary>
    private static readonly Type _typeOfThis = typeof(PlotGraphAxisBase);
    /// <summary>
    /// Shared static brush; LineBrush and each label's foreground are separate copies, so changing
    /// those never recolors this one.
    /// </summary>
    protected static readonly SolidColorBrush NumbersBrush = new(Color.FromRgb(112, 112, 112));

    #region CLR Property LineColor

    /// <summary>
    /// Gets or sets the line color.
    /// </summary>
    /// <value>The color of the line.</value>
    public Color LineColor
    {
        get => (Color)GetValue(LineColorProperty);
        set => SetValue(LineColorProperty, value);
    }

    #endregion

    #region DependencyProperty LineColorProperty

    /// <summary>
    /// LineColor -- Line Stroke Color
    /// </summary>
    public static readonly DependencyProperty LineColorProperty =
        DependencyProperty.Register("LineColor", typeof(Color), _typeOfThis,
            new FrameworkPropertyMetadata(Color.FromRgb(112, 112, 112),
                FrameworkPropertyMetadataOptions.AffectsRender,
                LineColorChanged));

    private static void LineColorChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        if (d is PlotGraphAxisBase plotGraphAxis)
        {
            // Reads the property's current value, which is already the new value when the callback
            // runs. LineBrush starts at the same gray as the property default, so no callback is
            // needed at startup.
            plotGraphAxis.LineBrush.Color = plotGraphAxis.LineColor;
        }
        else
        {
            DebugTools.DevAssert(false);
        }
    }

    #endregion

    /// <summary>
    /// A clone rather than NumbersBrush itself, so LineColorChanged can mutate its Color without
    /// touching the shared static brush.
    /// </summary>
    protected readonly SolidColorBrush LineBrush = NumbersBrush.Clone();
    protected EquationControlWithTransform? _endEquation;
    protected EquationControlWithTransform? _secondTickEquation;
    protected EquationControlWithTransform? _startEquation;

    #region CLR Property ViewModel

    /// <summary>
    /// May be null until a view model is assigned.
    /// </summary>
    private IAxisViewModel _viewModel;

    public IAxisViewModel ViewModel
    {
        get => _viewModel;
        set
        {
            // Unhook event handers to the current VM, if there is one
            if (_viewModel != null) UnhookFromViewModel();

            // UnhookFromViewModel takes no argument, so it must run before this assignment while
            // _viewModel still refers to the old view model. DataContext is kept equal to the view
            // model so child bindings resolve against it.
            DataContext = _viewModel = value;

            // Add event handers to the new VM, if there is one
            if (_viewModel != null) HookToViewModel();
        }
    }

    protected abstract void UnhookFromViewModel();

    protected abstract void HookToViewModel();

    #endregion

    #region CLR Property ShowGridLines

    public bool ShowGridLines
    {
        get => (bool)GetValue(ShowGridLinesProperty);
        set => SetValue(ShowGridLinesProperty, value);
    }

    #endregion

    #region DependencyProperty ShowGridLinesProperty

    /// <summary>
    /// ShowGridLines -- Bool
    /// </summary>
    public static readonly DependencyProperty ShowGridLinesProperty =
        DependencyProperty.Register("ShowGridLines", typeof(bool), _typeOfThis,
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.AffectsRender,
                ShowGridLinesChanged));

    private static void ShowGridLinesChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        // Only PlotGraphAxis instances forward the change; other subclasses just rerender through
        // AffectsRender.
        if (d is PlotGraphAxis artifact)
            artifact.FireShowGridLinesChanged();
    }

    #endregion

    #region CLR Property GridLineColor

    public Color GridLineColor
    {
        get => (Color)GetValue(GridLineColorProperty);
        set => SetValue(GridLineColorProperty, value);
    }

    #endregion

    #region DependencyProperty GridLineColorProperty

    /// <summary>
    /// GridLineColor -- Line Stroke Color
    /// </summary>
    public static readonly DependencyProperty GridLineColorProperty =
        DependencyProperty.Register("GridLineColor", typeof(Color), _typeOfThis,
            new FrameworkPropertyMetadata(PlotCommonConstants.DefaultGridLineColor,
                FrameworkPropertyMetadataOptions.AffectsRender,
                GridLineColorChanged));

    /// <summary>
    /// Starts at the same color as the GridLineColor default, so it matches before any change
    /// callback fires.
    /// </summary>
    internal readonly SolidColorBrush GridLineBrush =
        new(PlotCommonConstants.DefaultGridLineColor);

    private static void GridLineColorChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        var color = (Color)e.NewValue;
        // PlotGraphAxis is tested first so it also gets GridLineColorPropertyChanged; any other
        // instance of this class only has its brush recolored.
        if (d is PlotGraphAxis plotGraphAxis)
        {
            plotGraphAxis.GridLineBrush.Color = color;
            plotGraphAxis.GridLineColorPropertyChanged();
        }
        else if (d is PlotGraphAxisBase plotGraphAxisBase)
        {
            plotGraphAxisBase.GridLineBrush.Color = color;
        }
        else
        {
            DebugTools.DevAssert(false);
        }
    }

    #endregion

    #region DependencyProperty TickMarksProperty

    /// <summary>
    /// TickMarksProperty -- Number of Tick Marks, 11 by default. [integer]
    /// </summary>
    public static readonly DependencyProperty TickMarksProperty =
        DependencyProperty.Register("TickMarks", typeof(int), _typeOfThis,
            CreateTickmarksPropertyMetadata(TickMarksDefault));

    /// <summary>
    /// Hook that TickmarksChanged calls before FireTickMarksChanged, so an override sees the new
    /// count before listeners are notified.
    /// </summary>
    protected virtual void TickMarksChanged()
    {
    }

    protected internal readonly Label _firstLabel = new AxisLimitLabel
    {
        LabelType = AxisLimitLabelType.Lower
    };

    protected internal readonly Label _secondLabel = new AxisLimitLabel
    {
        LabelType = AxisLimitLabelType.Interval
    };

    protected internal readonly Label _lastLabel = new AxisLimitLabel
    {
        LabelType = AxisLimitLabelType.Upper
    };

    /// <summary>
    /// Acts only when the element is a PlotGraphAxis; for any other instance the change just
    /// triggers render and arrange.
    /// </summary>
    protected static void TickmarksChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        var artifact = d as PlotGraphAxis;
        if (artifact != null)
        {
            artifact.TickMarksChanged();
            artifact.FireTickMarksChanged();
        }
    }

    /// <summary>
    /// Shared factory so every metadata built from it gets the same AffectsRender and
    /// AffectsArrange flags and the TickmarksChanged callback.
    /// </summary>
    protected static FrameworkPropertyMetadata CreateTickmarksPropertyMetadata(
        int defaultValue)
    {
        return new FrameworkPropertyMetadata(defaultValue,
            FrameworkPropertyMetadataOptions.AffectsRender |
            FrameworkPropertyMetadataOptions.AffectsArrange,
            TickmarksChanged);
    }

    public int TickMarks
    {
        get => (int)GetValue(TickMarksProperty);
        set
        {
            // The setter is marshalled to the element's dispatcher thread; the getter is not, and
            // GetValue from another thread throws.
            Dispatch(() => SetValue(TickMarksProperty, value));
        }
    }

    #endregion

    /// <summary>
    /// Runs the action inline on the owning thread; otherwise Dispatcher.Invoke runs it
    /// synchronously, blocking the caller until it finishes.
    /// </summary>
    protected void Dispatch(Action action)
    {
        if (Dispatcher.CheckAccess())
            action();
        else
            Dispatcher.Invoke(DispatcherPriority.Normal, action);
    }

    protected VisualCollection VisualChildren;

    protected PlotGraphAxisBase()
    {
        // Must exist before InitializeLimitEquation, which adds each editor to it.
        VisualChildren = new VisualCollection(this);
        InitializeLimitEquation();
    }

    /// <summary>
    /// These properties dereference fields set by InitializeLimitEquation, so they are usable once
    /// the constructor has run.
    /// </summary>
    public EquationControl StartExpressionEqn => _startEquation.Control;
    public EquationControl SecondTickExpressionEqn => _secondTickEquation.Control;
    public EquationControl EndExpressionEqn => _endEquation.Control;

    protected void InitializeLimitEquation()
    {
        using (new CommandScope(new CompoundCommand()))
        {
            _startEquation = new EquationControlWithTransform(8)
            {
            };
            // Called after the field assignment because it reaches the control through
            // StartExpressionEqn.
            InitializeLimitEquation(StartExpressionEqn);

            _secondTickEquation = new EquationControlWithTransform(8)
            {
            };
            InitializeLimitEquation(SecondTickExpressionEqn);

            _endEquation = new EquationControlWithTransform(8)
            {
            };
            InitializeLimitEquation(EndExpressionEqn);
        }
    }

    private void InitializeLimitEquation(EquationControl limitEquation)
    {
        limitEquation.Style = new Style(typeof(EquationControl));
        // A new editor starts invisible and not hit-testable unless it already has focus or
        // errors.
        HideLimit(limitEquation);
        // IsKeyboardFocusWithinChanged fires on both gain and loss, so the handler runs whenever
        // focus enters or leaves the editor.
        limitEquation.IsKeyboardFocusWithinChanged +=
            LimitEditorLostFocus;
        limitEquation.SExpressionChanging += LimitEquationSExpressionChanging;
        VisualChildren.Add(limitEquation);
    }

    /// <summary>
    /// Set to true by any editor's SExpressionChanging event; this class never clears it.
    /// </summary>
    protected bool LimitSExpressionChanging;

    private void LimitEquationSExpressionChanging(string sExpression)
    {
        LimitSExpressionChanging = true;
    }

    private void LimitEditorLostFocus(object sender,
        DependencyPropertyChangedEventArgs e)
    {
        // All three editors are checked so that moving focus from one limit editor to another
        // keeps the expressions shown.
        if (StartExpressionEqn.IsKeyboardFocusWithin
            || EndExpressionEqn.IsKeyboardFocusWithin
            || SecondTickExpressionEqn.IsKeyboardFocusWithin)
        {
            ShowLimitsExpressions();
        }
        else
        {
            HideLimitsExpressions();
        }
    }

    protected abstract void ShowLimitsExpressions();

    protected abstract void HideLimitsExpressions();

    protected static void ShowLimit(UIElement limit)
    {
        // Full opacity plus hit-testing makes the editor both visible and clickable.
        limit.Opacity = 1.0;
        limit.IsHitTestVisible = true;
    }

    private static void HideLimit(EquationControl limit)
    {
        // An editor that still has focus or has errors stays visible so its expression can be seen
        // and corrected.
        if (!limit.IsKeyboardFocusWithin && limit.ErrorCount == 0)
        {
            // Zero opacity hides the editor but keeps it in the visual tree and layout.
            limit.Opacity = 0.0;
            limit.IsHitTestVisible = false;
        }
    }

    public void ShowStartExpression()
    {
        ShowLimit(StartExpressionEqn);
    }

    public void ShowSecondTickExpression()
    {
        ShowLimit(SecondTickExpressionEqn);
    }

    public void ShowEndExpression()
    {
        ShowLimit(EndExpressionEqn);
    }

    /// <summary>
    /// Shows the axis' limit editors and puts the keyboard in the start limit's, its caret at
    /// the end of the math when atEnd, else at its start.
    /// </summary>
    public void ActivateStartLimitEditor(bool atEnd) => ActivateLimitEditor(StartExpressionEqn, atEnd);

    public void ActivateSecondTickLimitEditor(bool atEnd) => ActivateLimitEditor(SecondTickExpressionEqn, atEnd);

    public void ActivateEndLimitEditor(bool atEnd) => ActivateLimitEditor(EndExpressionEqn, atEnd);

    private void ActivateLimitEditor(EquationControl editor, bool atEnd)
    {
        // All limit editors are shown before the target is activated, then the caret is placed at
        // the region's end or start.
        ShowLimitsExpressions();
        editor.Activate(true);
        if (atEnd)
            editor.NavigateRegionEnd();
        else
            editor.NavigateRegionStart();
    }

    public void HideStartExpression()
    {
        HideLimit(StartExpressionEqn);
    }

    public void HideSecondTickExpression()
    {
        HideLimit(SecondTickExpressionEqn);
    }

    public void HideEndExpression()
    {
        HideLimit(EndExpressionEqn);
    }

    protected void InitializeLimitLabel(Control limitLabel,
        MouseButtonEventHandler eventHandler)
    {
        // The label joins the same visual collection as the limit editors.
        VisualChildren.Add(limitLabel);
        limitLabel.FontSize = 8;
        limitLabel.FontFamily = FontConstants.DefaultMathFontFamily;
        // Each label gets its own copy of the gray brush, so changing one label's foreground
        // leaves the other labels and NumbersBrush alone.
        limitLabel.Foreground = NumbersBrush.CloneCurrentValue();
        limitLabel.Padding = new Thickness(0);
        // The caller's handler receives left-button presses on this label.
        limitLabel.MouseLeftButtonDown += eventHandler;
    }
}
