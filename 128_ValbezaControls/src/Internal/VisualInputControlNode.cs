/*
 * Hosts a WPF input control created by a factory inside a math node, wrapped in a border with
 * one-pixel transparent left and right edges. The constructor wires the control's lost-focus event
 * to commit the equation, marks mouse-down and focus events handled, and binds both
 * OpenEditingMode commands to a modal editor window. Measuring copies the node's font onto the
 * control and computes a text baseline and script baseline, which the baseline properties return
 * afterward. The editor calls NavigateInto to focus the control when the caret enters it.
 */
using Valbeza.Controls.InputControls;
using Valbeza.Controls.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;
using Size = System.Windows.Size;

namespace Valbeza.Controls.Internal
{
    internal class VisualInputControlNode : VisualMathNode, EquationEditor.View.IVisualInputControlNode
    {
        protected readonly Border _border;
        protected readonly Control _inputControl;
        private double BORDER_THICKNESS = 1.0;

        /// <summary>
        /// Baseline values are filled in by MeasureStaticLayout and stay 0 until the first measure.
        /// </summary>
        private FormattedText _formattedText;
        private double _baseline;
        private double _exponentBaseline;

        public VisualInputControlNode(string mathNodeName, INodeInfo nodeInfo)
            : base()
        {
            _inputControl = VisualInputControlFactory.CreateVisualInputControl(mathNodeName, nodeInfo);
            // The background brush comes from the combo-box colour setting and is frozen before
            // assignment.
            var controlBrush = WpfUtils.ChangeBrushColor(null, MathcadSettings.Instance.ComboBoxColor);
            controlBrush.Freeze();
            _inputControl.Background = controlBrush;

            // Transparent one-pixel side edges make the border two pixels wider than the control
            // and zero pixels taller.
            _border = new Border
            {
                BorderThickness = new Thickness(BORDER_THICKNESS, 0, BORDER_THICKNESS, 0),
                BorderBrush = System.Windows.Media.Brushes.Transparent
            };
            Children.Add(_border);
            _border.Child = _inputControl;

            // Leaving the control commits the equation, so focus loss acts as the end of an edit.
            _inputControl.LostKeyboardFocus += ( sender, args ) => OnControlLostKeyboardFocusOrDataChanged();
            // Registering with handledEventsToo means these handlers run even when the inner
            // control already handled the event; marking the event handled keeps handlers further
            // up that don't ask for handled events from seeing it.
            AddHandler(MouseDownEvent, new MouseButtonEventHandler(this.HandleMouseDown), handledEventsToo: true);
            AddHandler(GotFocusEvent, new RoutedEventHandler(this.HandleGotFocusOrLostFocus), handledEventsToo: true);
            AddHandler(LostFocusEvent, new RoutedEventHandler(this.HandleGotFocusOrLostFocus), handledEventsToo: true);
            CommandBindings.Add(new CommandBinding(EditableComboBoxCommands.OpenEditingMode, this.HandleOpenEditingMode));
            CommandBindings.Add(new CommandBinding(InputScriptingControlCommands.OpenEditingMode, this.HandleOpenEditingMode));
        }

        protected virtual void HandleMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Builds an editor window for the control's type and view model, centres it over the main
        /// window when one exists, and blocks until the dialog closes.
        /// </summary>
        protected virtual void HandleOpenEditingMode(object sender, ExecutedRoutedEventArgs routedEventArgs)
        {
            var win = VisualInputControlFactory.CreateInputControlEditor(((IInputControlNodeInfo)this.NodeInfo).InputControlType, ((IInputControl)this._inputControl).ViewModel);
            var appWindow = Application.Current.MainWindow;
            if (appWindow!=null)
            {
                win.Owner = appWindow;
                win.WindowStartupLocation= WindowStartupLocation.CenterOwner;
            }
            win.ShowDialog();
        }

        protected virtual void HandleGotFocusOrLostFocus(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        public bool IsEditorFrameVisible { get; internal set; } = false;

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            // A Control doesn't have the font attributes used to measure/arrange visual child elements
            // that must have the same font as the parent math node. Set the font attributes to make the
            // Control independent of the parent math node.
            _inputControl.FontFamily = Font.FontFamily;
            _inputControl.FontSize = Font.FontSize;
            _inputControl.FontStretch = Font.FontStretch;
            _inputControl.FontStyle = Font.FontStyle;
            _inputControl.FontWeight = Font.FontWeight;
            _inputControl.Foreground = Font.Foreground;

            _border.Measure(availableSize);

            // Calculate baseline information that is used if the control appears in a text line.
            _formattedText = new FormattedText(
                "Qq",
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                this.Font.FontTypeface,
                this.Font.FontSize,
                this.Font.Foreground,
                VisualTreeHelper.GetDpi(this).PixelsPerDip );

            this._baseline = this._formattedText.Baseline;
            // The script baseline sits above the text baseline by the ink height of the font's
            // n_Run, e.g. baseline 15 and ink height 6 give 9.
            var exponentHeight = ExtendedFont.SafeComputeInkBoundingBox(this.Font.n_Run).Height;
            this._exponentBaseline = this._baseline - exponentHeight;

            return _border.DesiredSize;
        }

        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            _border.Arrange(new Rect(new Point(0, 0), finalSize));
            return finalSize;
        }

        public override double TextBaselineY => this._baseline;
        public override double EffectiveBaselineY => this._baseline;
        public override double EffectiveScriptBaselineY => this._exponentBaseline;

        /// <summary>
        /// Any hit on this node reports insertion on its left side.
        /// </summary>
        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            Direction insertion = Direction.Left;
            return new VisualMathNodeHitTestResult(this, insertion, Direction.None, hitPoint);
        }

        public virtual bool BlockFocus { get; } = true;

        public bool IsAdornerFocused { get; }

        /// <summary>
        /// Left and Right try to focus the control, but only while it is visible, and still return
        /// true when it is hidden; None returns true and does nothing, and any other direction
        /// returns false.
        /// </summary>
        public virtual bool NavigateInto(Direction direction)
        {
            bool navigatedInto = true;

            switch ( direction )
            {
                case Direction.Left:
                case Direction.Right:
                    if ( _inputControl.Visibility == Visibility.Visible )
                        _inputControl.Focus();
                    break;
                case Direction.None:
                    break;
                default:
                    navigatedInto = false;
                    break;
            }

            return navigatedInto;
        }

        public Control InputControl => _inputControl;

        public Calculation.Core.IDataExchangeModel DataExchangeModel { get; private set; } = null;

        /// <summary>
        /// Empty override, so the base class's preview key handling doesn't run for this node.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Commits with parameter true when the node info is an input-control info; any other type,
        /// including null, fails an assertion with the type name and nothing is committed.
        /// </summary>
        protected virtual void OnControlLostKeyboardFocusOrDataChanged()
        {
            if ( NodeInfo is IInputControlNodeInfo )
            {
                EquationCommands.Commit.Execute(new EquationCommands.CommitCommandParameter(true), this);
                return;
            }
            DebugTools.FailAssertion(NodeInfo?.GetType().Name);
        }

        public EquationEditor.View.IVisualMathNode[] MathChildren { get; }
        event RoutedEventHandler IVisualNode.Loaded
        {
            add => base.Loaded += value;
            remove => base.Loaded -= value;
        }

        bool IVisualNode.IsLoaded => base.IsLoaded;
    }
}
