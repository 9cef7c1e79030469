/*
 * Connects three parts: an EquationEditModel holding the math and caret, a VisualMathRegionNode
 * that draws it, and an EquationCalculatable that holds what the engine sends back. Text input,
 * mouse clicks and the commands wired in BindCommands change the model. The model's Changed event
 * runs HandleMathChanged, which records the S-expression in the history, clears the old result,
 * redraws through ShowMath and raises the change events. The calculation controller reads Rl and
 * answers through SetResult and SetError; ShowMath then draws the result after "=" in the number
 * and matrix formats, which are inherited dependency properties whose changes also redraw. The
 * persistence methods write and read the math as XML, together with any formats the region holds
 * of its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Internal;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Equation;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.Tree.Navigation;
using Valbeza.EquationEditor.Tree.Transform;
using Valbeza.EquationEditor.View;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Undo;
using Valbeza.Xml;

namespace Valbeza.Controls
{
    /// <summary>
    /// A math region of the worksheet: it shows its math (a <see cref="VisualMathRegionNode"/>),
    /// lets the user type and edit it (<see cref="EquationEditModel"/>: keys, the equation
    /// commands), and is calculated: the calculation controller takes its RL and gives back the
    /// result, which an evaluation shows after its "=".
    /// </summary>
    public partial class EquationControl : ContentControl, IEquationControl, ICurrentNumberFormatProperty, ICurrentMatrixFormatProperty
    {
        #region Dependency properties

        /// <summary>
        /// Attached and inherited down the element tree, so every element of the math reads the
        /// value set on the control; Activate sets it to 1.0 when the region becomes active.
        /// </summary>
        public static readonly DependencyProperty ActiveElementOpacityProperty = DependencyProperty.RegisterAttached(
            "ActiveElementOpacity", typeof(double), typeof(EquationControl),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Registered like the property above, with the same inherited default of 1.0.
        /// </summary>
        public static readonly DependencyProperty ActiveNonNavigatableElementOpacityProperty = DependencyProperty.RegisterAttached(
            "ActiveNonNavigatableElementOpacity", typeof(double), typeof(EquationControl),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Set on an element of the math: its label colour gives way to the element's own.
        /// </summary>
        public static readonly DependencyProperty OverrideLabelColorProperty = DependencyProperty.RegisterAttached(
            "OverrideLabelColor", typeof(bool), typeof(EquationControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// A change runs OnCalcIsDisabledChanged, which tells listeners and commits, so the engine
        /// gets the new Rl straight away: nil while disabled, the math's own otherwise.
        /// </summary>
        public static readonly DependencyProperty CalcIsDisabledProperty = DependencyProperty.Register(
            "CalcIsDisabled", typeof(bool), typeof(EquationControl),
            new FrameworkPropertyMetadata(false, (d, e) => ((EquationControl)d).OnCalcIsDisabledChanged()));

        /// <summary>
        /// Mirrors the calculatable's status for bindings; SetCalculatingStatus writes both places,
        /// and the CLR property CalculatingStatus reads the calculatable, not this value.
        /// </summary>
        public static readonly DependencyProperty CalculatingStatusProperty = DependencyProperty.Register(
            "CalculatingStatus", typeof(CalculatingStatus), typeof(EquationControl),
            new FrameworkPropertyMetadata(CalculatingStatus.NotComputing));

        /// <summary>
        /// Kept in step with the calculatable by SetSynchronizationStatus in the same way as
        /// CalculatingStatusProperty.
        /// </summary>
        public static readonly DependencyProperty SynchronizationStatusProperty = DependencyProperty.Register(
            "SynchronizationStatus", typeof(SynchronizationStatus), typeof(EquationControl),
            new FrameworkPropertyMetadata(default(SynchronizationStatus)));

        /// <summary>
        /// Shares the worksheet's attached property, so a region with no local value inherits the
        /// worksheet's format; the callback moves the field-change handler from the old format to
        /// the new one and redraws.
        /// </summary>
        public static readonly DependencyProperty DisplayNumberFormatProperty =
            AttachedProperties.DisplayNumberFormatProperty.AddOwner(typeof(EquationControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits,
                    (d, e) => ((EquationControl)d).OnDisplayNumberFormatChanged((NumberFormat)e.OldValue, (NumberFormat)e.NewValue)));

        /// <summary>
        /// Same pattern as the number format, for how a matrix result shows; the callback follows
        /// the format's FormatChanged event instead of PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ResultMatrixFormatProperty =
            AttachedProperties.ResultMatrixFormatProperty.AddOwner(typeof(EquationControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits,
                    (d, e) => ((EquationControl)d).OnResultMatrixFormatChanged((MatrixFormat)e.OldValue, (MatrixFormat)e.NewValue)));

        /// <summary>
        /// Attached accessors, so elements of the math can carry the flag that
        /// OverrideLabelColorProperty declares.
        /// </summary>
        public static bool GetOverrideLabelColor(DependencyObject element) => (bool)element.GetValue(OverrideLabelColorProperty);

        public static void SetOverrideLabelColor(DependencyObject element, bool value) => element.SetValue(OverrideLabelColorProperty, value);

        public bool CalcIsDisabled
        {
            get => (bool)GetValue(CalcIsDisabledProperty);
            set => SetValue(CalcIsDisabledProperty, value);
        }

        public NumberFormat DisplayNumberFormat
        {
            get => (NumberFormat)GetValue(DisplayNumberFormatProperty);
            set => SetValue(DisplayNumberFormatProperty, value);
        }

        /// <summary>
        /// How a matrix result shows: the worksheet's format, or the region's own once it has one
        /// (a region that inherits none gets its own).
        /// </summary>
        public MatrixFormat ResultMatrixFormat
        {
            // When GetValue gives null the getter falls back to OwnResultMatrixFormat, so readers
            // of this property get a format; drawing (ResultMath) uses GetValue with a fresh
            // MatrixFormat instead and does not go through this getter.
            get => (MatrixFormat)GetValue(ResultMatrixFormatProperty) ?? OwnResultMatrixFormat();
            set => SetValue(ResultMatrixFormatProperty, value);
        }

        /// <summary>
        /// Forwards to DisplayNumberFormat for ICurrentNumberFormatProperty;
        /// OnDisplayNumberFormatChanged raises PropertyChanged under this name so both stay in
        /// view.
        /// </summary>
        public NumberFormat CurrentNumberFormat
        {
            get => DisplayNumberFormat;
            set => DisplayNumberFormat = value;
        }

        /// <summary>
        /// The result matrix format, for a matrix result only (none otherwise).
        /// </summary>
        public MatrixFormat CurrentMatrixFormat
        {
            // The getter tests the current result on every read, so the same region gives null
            // while it holds a number and a format once a matrix result arrives; the setter writes
            // whatever the result is.
            get => _calculation.Result is IMatrixResultNode ? ResultMatrixFormat : null;
            set => ResultMatrixFormat = value;
        }

        #endregion

        /// <summary>
        /// Owns the math and the caret; the constructor subscribes HandleMathChanged to its Changed
        /// event and DetachFromModel removes it.
        /// </summary>
        private readonly EquationEditModel _model;
        /// <summary>
        /// Wraps the same model: its Rl is the model's, and it stores the result, error and
        /// statuses the engine sends back.
        /// </summary>
        private readonly EquationCalculatable _calculation;
        /// <summary>
        /// The control's Content; every drawing, caret and hit test goes through it.
        /// </summary>
        private readonly VisualMathRegionNode _region = new VisualMathRegionNode();
        /// <summary>
        /// The S-expressions the math has had, in order; HandleMathChanged adds one only when it
        /// differs from the last, and Restore indexes into it.
        /// </summary>
        private readonly List<string> _history = new List<string>();
        private string _typeoverSExpression;
        /// <summary>
        /// Built anew on each SetResult and SetError from the previous value and the new result or
        /// error, and written to and read from the file through EngineResult.
        /// </summary>
        private EngineResult _engineResult;
        /// <summary>
        /// Guards Activate against repeated calls and decides whether ShowCaret draws the caret.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// When set, Rl reports the nil RL so the engine skips the region.
        /// </summary>
        private bool _hideFromCalculationContext;
        private VisualMatrixNode _resizingMatrix;
        /// <summary>
        /// Created on first read of MathFormat and kept for the control's life.
        /// </summary>
        private MathFormat _mathFormat;
        /// <summary>
        /// Saved and read with the region; only Hidden hides the left side of a definition.
        /// </summary>
        private LhsOfDefinitionVisibility _lhsOfDefinitionVisibility;
        /// <summary>
        /// Holds only matrices that show part of their cells, as start row, start column, end row,
        /// end column; a full range removes the entry.
        /// </summary>
        private readonly Dictionary<MathNode, int[]> _visibleCellRanges = new Dictionary<MathNode, int[]>();

        #region Construction

        static EquationControl()
        {
            // Lets the control take keyboard focus, which Activate asks for and which text input
            // needs to reach OnTextInput.
            FocusableProperty.OverrideMetadata(typeof(EquationControl), new FrameworkPropertyMetadata(true));
        }

        /// <summary>
        /// Starts from a new EquationModel; the constructor below wires the editing, drawing and
        /// calculation together.
        /// </summary>
        public EquationControl()
            : this(new EquationModel())
        {
        }

        public EquationControl(string sExpression)
            : this(new EquationModel())
        {
            // A null or empty string leaves the math the new model starts with and does not run
            // HandleMathChanged, so the history stays empty.
            if (!string.IsNullOrEmpty(sExpression))
            {
                EquationSExpression = sExpression;
            }
        }

        public EquationControl(EquationModel model)
        {
            // The model and calculatable must exist before ShowMath and the command bindings,
            // which read both.
            _model = new EquationEditModel(model.EquationRoot);
            _model.Changed += HandleMathChanged;
            _calculation = new EquationCalculatable(_model);
            // The calculatable's events are raised again with this control as the sender, so the
            // controller sees the control and not the inner calculatable.
            _calculation.RequestEvaluation += c => RequestEvaluation?.Invoke(this);
            _calculation.TreatAsUpToDate += c => TreatAsUpToDate?.Invoke(this);
            Content = _region;
            // DataContext is the control itself, so bindings in the region's template read these
            // properties.
            DataContext = this;
            BindCommands();
            // An input control in the math raises ContentChanged when its script has computed a new
            // value: the region gives it to the engine.
            AddHandler(CommonRoutedEvents.ContentChangedEvent, new RoutedEventHandler((s, e) => Commit()));
            // Draws again once the region is loaded, besides the first drawing below, so the math
            // and caret show on the loaded visuals.
            _region.Loaded += (s, e) => ShowMath();
            ShowMath();
        }

        /// <summary>
        /// An equation holding the text typed into it.
        /// </summary>
        public static EquationControl CreateWithTextInput(string text)
        {
            // Keypress types the text one key at a time through the model, as if the user had
            // typed it; IsReadonly is always false, so it never returns early here.
            var control = new EquationControl();
            control.Keypress(text);
            return control;
        }

        /// <summary>
        /// The math being edited, with the caret.
        /// </summary>
        public EquationEditModel EditModel => _model;

        public MathNode EquationRoot => _model.Root;

        #endregion

        #region Editing

        /// <summary>
        /// Every binding marks its event handled, so the command does not go on to a parent; a
        /// binding without a can-execute test is always enabled.
        /// </summary>
        private void BindCommands()
        {
            // Backspace and Delete do not redraw here: the model's Changed event runs
            // HandleMathChanged, which does.
            Bind(EquationCommands.Backspace, () => _model.Backspace());
            Bind(EquationCommands.Delete, () => _model.Delete());
            Bind(EquationCommands.NavigateLeft, () => Navigate(_model.NavigateLeft));
            Bind(EquationCommands.NavigateRight, () => Navigate(_model.NavigateRight));
            // Up and down move the caret out to the enclosing operator or back in, through the
            // model's scope methods.
            Bind(EquationCommands.NavigateUp, () => Navigate(_model.ExpandScope));
            Bind(EquationCommands.NavigateDown, () => Navigate(_model.ContractScope));
            Bind(EquationCommands.NavigateLeftByTerm, NavigateLeftByTerm);
            Bind(EquationCommands.NavigateRightByTerm, NavigateRightByTerm);
            Bind(EquationCommands.NavigateToEquationStart, NavigateRegionStart);
            Bind(EquationCommands.NavigateToEquationEnd, NavigateRegionEnd);
            Bind(EquationCommands.ExpandScope, ExpandScope);
            Bind(EquationCommands.ContractScope, ContractScope);
            Bind(EquationCommands.FullyExpandScope, FullyExpandScope);
            Bind(EquationCommands.FullyContractScope, FullyContractScope);
            Bind(EquationCommands.NavigateToStartOfScope, ScopeHome);
            Bind(EquationCommands.NavigateToEndOfScope, ScopeEnd);
            Bind(EquationCommands.ScopeLeft, ExpandScopeLeft);
            Bind(EquationCommands.ScopeRight, ExpandScopeRight);
            // A caret at position 0 of its node goes to the node's end; any other position goes to
            // its start.
            Bind(EquationCommands.NavigateToOppositeOfScope, () =>
            {
                if (CurrentNodeCaretSide == Direction.Left)
                    ScopeEnd();
                else
                    ScopeHome();
            });
            Bind(EquationCommands.InsertPi, Pi);
            Bind(EquationCommands.TransformCharacter, TransformCharacter);
            Bind(EquationCommands.ToggleSubscript, () => Navigate(_model.ToggleSubscript));
            Bind(EquationCommands.Commit, Commit);
            // A line break changes how the math is drawn, not the math: the result stays.
            Bind(EquationCommands.SwitchLineBreak, () =>
            {
                // SwitchLineBreak reports whether anything changed; only then the region is drawn
                // again, without HandleMathChanged, so the history and the result stay.
                if (_model.SwitchLineBreak())
                    ShowMath();
            }, () => !IsReadonly);
            // Bold, italic and underline of the math are the region's math format.
            Bind(EditingCommands.ToggleBold, () => MathFormat.IsBold = MathFormat.IsBold != true);
            Bind(EditingCommands.ToggleItalic, () => MathFormat.IsItalic = MathFormat.IsItalic != true);
            Bind(EditingCommands.ToggleUnderline, () => MathFormat.IsUnderline = MathFormat.IsUnderline != true);
            // So are clear format, the size steps and the colours (ribbon, automation); each is undoable.
            Bind(MathFormat.ClearMathFormatCommand, () => MathFormat.ClearFormat());
            Bind(MathFormat.IncreaseFontSizeCommand, () => MathFormat.IncreaseFontSize());
            Bind(MathFormat.DecreaseFontSizeCommand, () => MathFormat.DecreaseFontSize());
            // The parameter is unboxed as a Color, so the command expects a Color.
            CommandBindings.Add(new CommandBinding(MathFormat.ChangeFontColorCommand, (s, e) =>
            {
                MathFormat.ChangeFontColor((Color)e.Parameter);
                e.Handled = true;
            }));
            CommandBindings.Add(new CommandBinding(MathFormat.ChangeHighlightColorCommand, (s, e) =>
            {
                // The parameter is read as a nullable Color, so null is passed on as it is.
                MathFormat.ChangeHighlightColor((Color?)e.Parameter);
                e.Handled = true;
            }));
            // Enabled only when the caret is in an identifier and the parameter is an IdLabels
            // value; Execute passes null for any other parameter.
            CommandBindings.Add(new CommandBinding(EquationCommands.SetIdLabel, (s, e) =>
            {
                _model.SetIdLabel(e.Parameter as IdLabels?);
                e.Handled = true;
            }, (s, e) => e.CanExecute = CurrentNodeIsIdentifier && e.Parameter is IdLabels));
            Bind(EquationCommands.UnsetIdLabel, () => _model.SetIdLabel(null), () => CurrentNodeIsIdentifier);
            Bind(EquationCommands.ToggleIdLabel, () => _model.ToggleIdLabel(IdLabels.Variable), () => CurrentNodeIsIdentifier);
            Bind(EquationCommands.ToggleUnitIdLabel, () => _model.ToggleIdLabel(IdLabels.Unit), () => CurrentNodeIsIdentifier);
            // ClearValue drops the region's own formats so the inherited ones take over; ShowMath
            // also redraws when nothing was set locally and no change callback runs.
            Bind(EquationCommands.ClearResultFormat, () =>
            {
                ClearValue(DisplayNumberFormatProperty);
                ClearValue(ResultMatrixFormatProperty);
                ShowMath();
            });
            // A field of the region's number or result matrix format is set on the region's own
            // copy, never on the format it inherits; a matrix of the math (resize adorners) has
            // its own format, set as it is.
            CommandBindings.Add(new CommandBinding(EquationCommands.SetNumberFormatFieldCommand, (s, e) =>
            {
                // OwnDisplayNumberFormat gives the region's own copy, so the field changes here
                // and not on the worksheet's shared format; that copy's PropertyChanged then
                // redraws.
                OwnDisplayNumberFormat().SetPropertyValueWithCommand(e.Command, (SetPropertyValueCommandParameter)e.Parameter);
                e.Handled = true;
            }));
            CommandBindings.Add(new CommandBinding(EquationCommands.SetMatrixFormatFieldCommand, (s, e) =>
            {
                var param = (SetPropertyValueCommandParameter)e.Parameter;
                // Compared by reference with the region's current result format: a match goes to
                // the region's own copy; any other target, such as one from
                // GetFormatForVisualMatrix, is cast to PropertyAggregate and set directly.
                var format = param.TargetObject == GetValue(ResultMatrixFormatProperty) ? OwnResultMatrixFormat() : (PropertyAggregate)param.TargetObject;
                format.SetPropertyValueWithCommand(e.Command, param);
                e.Handled = true;
            }));
            CommandBindings.Add(new CommandBinding(EquationCommands.ToggleVisibleLhsOfDefinition, (s, e) =>
            {
                ShowLhsOfDefinition = !ShowLhsOfDefinition;
                e.Handled = true;
            }, (s, e) => e.CanExecute = _model.Root.DescriptorName == "DEFINITION"));
            CommandBindings.Add(new CommandBinding(EquationCommands.InsertId, (s, e) =>
            {
                // An InsertIdCommandParameter gives its Name, a string is used as it is, and any
                // other parameter gives null, which InsertText skips.
                InsertText(e.Parameter is InsertIdCommandParameter id ? id.Name : e.Parameter as string);
                e.Handled = true;
            }));
            CommandBindings.Add(new CommandBinding(EquationCommands.InsertOperator, (s, e) =>
            {
                _model.InsertOperator(e.Parameter as string);
                e.Handled = true;
            }, (s, e) => e.CanExecute = !IsReadonly));
            // The ribbon and the automation API give the size as a TableSize or as its text
            // ("rows,columns"); Ctrl+M gives none and inserts a 1 by 1 matrix.
            CommandBindings.Add(new CommandBinding(EquationCommands.InsertMatrix, (s, e) =>
            {
                // A TableSize is used as it is, a string goes through TableSizeConverter (for
                // example "2,3" for two rows and three columns), and anything else inserts a 1 by
                // 1 matrix.
                var size = e.Parameter is TableSize tableSize ? tableSize
                    : e.Parameter is string text ? (TableSize)new TableSizeConverter().ConvertFrom(text)
                    : new TableSize(1, 1);
                _model.InsertMatrix(size.Rows, size.Columns);
                e.Handled = true;
            }, (s, e) => e.CanExecute = !IsReadonly));
            // The input control bar names the kind of control; the control takes the placeholder
            // at the caret (a new region becomes the control).
            CommandBindings.Add(new CommandBinding(EquationCommands.InsertInputControl, (s, e) =>
            {
                // InputControlNode builds a new node on every call, so the node tested in
                // CanExecute and the node inserted here are different objects.
                _model.InsertInputControl(InputControlNode(e.Parameter));
                e.Handled = true;
            }, (s, e) => e.CanExecute = !ProhibitInputControl && _model.Current.IsPlaceholder && InputControlNode(e.Parameter) != null));
            CommandBindings.Add(new CommandBinding(EquationCommands.InsertValue, (s, e) =>
            {
                // Converted with the invariant culture, so a number such as 2.5 is typed as "2.5"
                // whatever the user's culture.
                InsertText(Convert.ToString(e.Parameter, CultureInfo.InvariantCulture));
                e.Handled = true;
            }));
            CommandBindings.Add(new CommandBinding(EquationCommands.InsertFunction, (s, e) =>
            {
                if (e.Parameter is InsertFunctionCommandParameter function)
                {
                    // With no Arguments, as many empty arguments as ArgumentCount are joined, at
                    // least one; ArgumentCount 2 for f gives "f(,)", and 0 gives "f()". Any other
                    // parameter only marks the command handled.
                    InsertText(function.FunctionName + "(" + string.Join(",", function.Arguments ?? Enumerable.Repeat(string.Empty, Math.Max(1, function.ArgumentCount))) + ")");
                }
                e.Handled = true;
            }, (s, e) => e.CanExecute = !IsReadonly));
        }

        /// <summary>
        /// A new control of the kind named, with its data; null for a kind no equation holds.
        /// </summary>
        private static MathNode InputControlNode(object controlType) => controlType is InputControlTypes type
            ? InputControlNodeCreator.Create(type, InputControlDataCreator.Create(InputControlDataCreator.ScriptableControl, type), null)
            : null;

        /// <summary>
        /// A null canExecute makes the command always enabled.
        /// </summary>
        private void Bind(ICommand command, Action action, Func<bool> canExecute = null)
        {
            CommandBindings.Add(new CommandBinding(command, (s, e) =>
            {
                action();
                e.Handled = true;
            }, (s, e) => e.CanExecute = canExecute == null || canExecute()));
        }

        /// <summary>
        /// The caret is drawn again only when the move reports that it happened.
        /// </summary>
        private void Navigate(Func<bool> move)
        {
            if (move())
            {
                ShowCaret();
            }
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            // Empty text carries no keys and is left unhandled for the base class.
            if (!IsReadonly && !string.IsNullOrEmpty(e.Text))
            {
                Keypress(e.Text);
                e.Handled = true;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Activates first so that the caret this click places is drawn.
            Activate(true);
            if (_region.GetNodeAtPoint(e.GetPosition(_region)) is VisualMathNodeHitTestResult hit)
            {
                // A node of the result after "=" is no part of the math: the caret stays.
                var node = hit.NodeHit?.NodeInfo?.MathNode;
                // Only a node of this region's own math tree moves the caret; a miss or a node of
                // the result leaves it where it was.
                if (node?.Root == _model.Root)
                {
                    // The side of the node hit picks the caret position: 0 for the left,
                    // int.MaxValue for the right, the same end position EditNode and ScopeEnd use.
                    _model.MoveTo(node, hit.CaretSideHit == Direction.Left ? 0 : int.MaxValue);
                    ShowCaret();
                }
            }
            // Handled whether or not a node was hit, so the click does not reach a parent.
            e.Handled = true;
        }

        /// <summary>
        /// Types the text as keys.
        /// </summary>
        public void Keypress(string s)
        {
            if (IsReadonly)
            {
                return;
            }
            // The model applies the keys, and its Changed event redraws.
            _model.Keypress(s);
        }

        private void InsertText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // When the caret is on a leaf that is neither a placeholder nor inside a scope, a '*'
            // key is typed first, so the inserted text is typed after a multiplication sign and
            // not onto the leaf's own text.
            if (!_model.Current.IsPlaceholder && !_model.IsScoped)
            {
                _model.Keypress('*');
            }
            Keypress(text);
        }

        private void HandleMathChanged()
        {
            // Compared with the last entry only, so typing that leaves the math unchanged adds
            // nothing; the same S-expression after a different one is added again.
            string sExpression = _model.SExpression;
            if (_history.Count == 0 || _history[_history.Count - 1] != sExpression)
            {
                _history.Add(sExpression);
            }
            SExpressionChanging?.Invoke(sExpression);
            // The old result is cleared before the redraw, so the result after "=" never shows
            // beside math it was not computed for.
            _calculation.SetResult(new EmptySimpleResultNode());
            // Drawn before the notifications, so listeners that read the display see the new math.
            ShowMath();
            OnPropertyChanged(nameof(EquationSExpression));
            Changed?.Invoke(this, new RoutedEventArgs());
            ExpressionValueChanged?.Invoke(this);
            IORegionChanged?.Invoke(this, IORegionChangeType.Content);
        }

        private void ShowMath()
        {
            // The region is drawn with the current result; ResultMath gives null while there is
            // none.
            _region.Show(_model.Root, ResultMath);
            // Only a DEFINITION root has its left side hidden or shown; this runs after Show
            // because Show may build new visuals for the math.
            if (_model.Root.DescriptorName == "DEFINITION" && _region.VisualOf(_model.Root.Children[0]) is UIElement lhs)
            {
                lhs.Visibility = ShowLhsOfDefinition ? Visibility.Visible : Visibility.Collapsed;
            }
            RootNodeChanged?.Invoke();
            // The caret and the warning marker are placed on the visuals Show has just built.
            ShowCaret();
            ShowWarning();
        }

        private void ShowCaret()
        {
            // While inactive the caret is not drawn, but CurrentNodeSExpression is still reported
            // as changed.
            if (_isActive)
            {
                _region.ShowCaret(_model.Current, _model.CaretPosition, !IsReadonly);
            }
            OnPropertyChanged(nameof(CurrentNodeSExpression));
        }

        /// <summary>
        /// The result shows in the region's number format (its own, else the worksheet's): a new
        /// format, or a field of it set, shows it again.
        /// </summary>
        private void OnDisplayNumberFormatChanged(NumberFormat oldFormat, NumberFormat newFormat)
        {
            // Unsubscribing the old format keeps a format this region no longer uses from
            // redrawing it.
            if (oldFormat != null)
                oldFormat.PropertyChanged -= HandleDisplayNumberFormatFieldChanged;
            if (newFormat != null)
                newFormat.PropertyChanged += HandleDisplayNumberFormatFieldChanged;
            // Drawn again because the result after "=" is formatted with this format.
            ShowMath();
            OnPropertyChanged(nameof(CurrentNumberFormat));
        }

        /// <summary>
        /// The region's own number format: a copy of the one it inherits, set on it.
        /// </summary>
        private NumberFormat OwnDisplayNumberFormat() => AttachedProperties.GetOwnFormat<NumberFormat>(this, DisplayNumberFormatProperty, format => format.Clone());

        private void HandleDisplayNumberFormatFieldChanged(object sender, PropertyChangedEventArgs e) => ShowMath();

        /// <summary>
        /// A matrix result shows the part its matrix format gives: a new format, or a field of it
        /// set, shows it again.
        /// </summary>
        private void OnResultMatrixFormatChanged(MatrixFormat oldFormat, MatrixFormat newFormat)
        {
            // The matrix format reports field changes through FormatChanged, not PropertyChanged,
            // so that is the event followed here.
            if (oldFormat != null)
                oldFormat.FormatChanged -= HandleResultMatrixFormatFieldChanged;
            if (newFormat != null)
                newFormat.FormatChanged += HandleResultMatrixFormatFieldChanged;
            ShowMath();
        }

        private void HandleResultMatrixFormatFieldChanged(string name, object value) => ShowMath();

        /// <summary>
        /// What the evaluation shows after its "=": the result in the display number format and
        /// the result matrix format (its own, else the one it inherits, else a new one), or
        /// nothing yet.
        /// </summary>
        private MathNode ResultMath =>
            _calculation.ResultMath(DisplayNumberFormat, GetValue(ResultMatrixFormatProperty) as MatrixFormat ?? new MatrixFormat());

        public string EquationSExpression
        {
            // Reads the model's current S-expression, so it reflects every edit at once.
            get => _model.SExpression;
            set
            {
                // Null or empty gives a single placeholder; any other string is parsed into a new
                // math tree. HandleMathChanged is called directly to record history, clear the
                // result and redraw.
                _model.SetRoot(string.IsNullOrEmpty(value) ? MathNode.CreatePlaceholder() : SExpressionToMathNodeTransform.Default.Transform(value));
                HandleMathChanged();
            }
        }

        public string TypeoverSExpression => _typeoverSExpression;

        /// <summary>
        /// Returns the same string as EquationSExpression.
        /// </summary>
        public string EquationSExpressionWithResolvedLabels => EquationSExpression;

        /// <summary>
        /// A disabled equation and an input control report their own kinds (neither is read as a
        /// definition by the regions that hold them); the others are told by the root operator.
        /// </summary>
        public EquationTypes EquationType
        {
            get
            {
                // The tests run in this order, so a disabled region reports DisabledEquation even
                // when its root is a definition or an input control.
                if (CalcIsDisabled)
                    return EquationTypes.DisabledEquation;
                if (IsScriptableControl)
                    return EquationTypes.Input;
                switch (_model.Root.DescriptorName)
                {
                    case "DEFINITION":
                    case "GLOBAL_DEFINITION":
                        // A definition whose second child is an EVALUATION (the value defined is
                        // also shown after "=") reports DefinitionToEvaluatedResult; any other
                        // definition reports Definition.
                        return _model.Root.Children.Count > 1 && _model.Root.Children[1].DescriptorName == "EVALUATION"
                            ? EquationTypes.DefinitionToEvaluatedResult
                            : EquationTypes.Definition;
                    case "EVALUATION":
                        return EquationTypes.Evaluation;
                    default:
                        return EquationTypes.Expression;
                }
            }
        }

        /// <summary>
        /// A copy, so callers cannot change the stored history.
        /// </summary>
        public string[] History => _history.ToArray();

        public int GetRegionHistoryCount() => _history.Count;

        public void Restore(int historyIndex)
        {
            // Goes through EquationSExpression, so the restored entry is added again unless it
            // equals the last one: with history [a, b], Restore(0) makes it [a, b, a]. An index
            // outside the list throws ArgumentOutOfRangeException.
            EquationSExpression = _history[historyIndex];
        }

        public bool IsScriptableControl => _model.Root.DescriptorName == "INPUT_CONTROL";

        /// <summary>
        /// True only when the whole math is one identifier and the caret is at the end of its name;
        /// a null name counts as empty, so position 0 qualifies then.
        /// </summary>
        public bool IsChangeToTextBoxReady() => _model.Root.DescriptorName == DefaultDescriptorTable.Id && _model.CaretPosition == (_model.Root.Text ?? string.Empty).Length;

        public string CurrentNodeLabel => _model.Current.Label;

        public bool ErrorVisible => Error != null;

        /// <summary>
        /// The root is checked first, then its descendants; the first node whose label or text
        /// equals the string wins, and null comes back when none does.
        /// </summary>
        private MathNode FindByLabel(string label) =>
            Enumerable.Repeat(_model.Root, 1).Concat(_model.Root.Descendants()).FirstOrDefault(n => n.Label == label || n.Text == label);

        public void EditNode(string label) => EditNode(label, int.MaxValue);

        public void EditNode(string label, int caretPosition)
        {
            var node = FindByLabel(label);
            // An unknown label leaves the caret where it was.
            if (node != null)
            {
                _model.MoveTo(node, caretPosition);
                ShowCaret();
            }
        }

        public void EditNodeOnCaretSide(string label, Direction caretSide) => EditNode(label, caretSide == Direction.Left ? 0 : int.MaxValue);

        public void EditNodeOnNodeSide(string label, Direction nodeSide) => EditNode(label, nodeSide == Direction.Left ? 0 : int.MaxValue);

        public void ScopeTo(string label, Direction direction)
        {
            var node = FindByLabel(label);
            if (node != null)
            {
                // Moves to the parent of the node found, at position 0; when the node is the root,
                // to the root itself.
                _model.MoveTo(node.Parent ?? node, 0);
                ShowCaret();
            }
        }

        public int CurrentNodeCaretPosition => _model.CaretPosition;

        /// <summary>
        /// The operands of the scoped operator as S-expressions; an empty array when nothing is
        /// scoped.
        /// </summary>
        public string[] HighlightedOperands => _model.IsScoped ? _model.Current.Children.Select(c => c.SExpression).ToArray() : new string[0];

        public bool CurrentNodeIsIdentifier => _model.Current.DescriptorName == DefaultDescriptorTable.Id;

        public bool CurrentNodeIsNumeric => _model.Current.DescriptorName == DefaultDescriptorTable.Numeric;

        /// <summary>
        /// The math regions of this editor are always editable.
        /// </summary>
        public bool IsReadonly => false;

        public bool IsScoped => _model.IsScoped;

        public bool IsTypeover => _typeoverSExpression != null;

        public bool IsWithinSolveBlock { get; set; }

        /// <summary>
        /// Only position 0 counts as the left side; a caret in the middle of a name reports Right.
        /// </summary>
        public Direction CurrentNodeNodeSide => _model.CaretPosition == 0 ? Direction.Left : Direction.Right;

        public Direction CurrentNodeCaretSide => CurrentNodeNodeSide;

        public Direction ScopeDirection => _model.IsScoped ? Direction.Right : Direction.None;

        /// <summary>
        /// The operator's symbol when it has one, else its descriptor name; null when nothing is
        /// scoped.
        /// </summary>
        public string SelectedOperator => _model.IsScoped ? _model.Current.Descriptor.OperatorSymbol?.ToString() ?? _model.Current.DescriptorName : null;

        public string CurrentNodeSExpression => _model.Current.SExpression;

        /// <summary>
        /// Where typing goes at the caret: into the identifier's name or into its subscript.
        /// </summary>
        public CaretInsertionTypes CurrentNodeCaretInsertionType =>
            (_region.Editor as VisualIdentifierNodeEditor)?.CaretInsertionType ?? CaretInsertionTypes.Normal;

        /// <summary>
        /// The part of the scoped operator that the caret selects: the editor selects an operator
        /// whole, from its first part; -1 while the caret stands in a leaf.
        /// </summary>
        public int CurrentNodeOperatorPartIndex => _model.IsScoped ? 0 : -1;

        /// <summary>
        /// The display of the node the caret is in.
        /// </summary>
        public IVisualMathNode CurrentVisualMathNode() => _region.VisualOf(_model.Current);

        /// <summary>
        /// The display of a node of the math.
        /// </summary>
        internal UIElement VisualOf(MathNode node) => _region.VisualOf(node);

        /// <summary>
        /// Root first, then its descendants; combo box search, layout sizes and warnings all walk
        /// this order.
        /// </summary>
        private IEnumerable<MathNode> NodesInOrder => new[] { _model.Root }.Concat(_model.Root.Descendants());

        /// <summary>
        /// The combo boxes anywhere in the math.
        /// </summary>
        public IList<IVisualComboBoxControlNode> GetAllComboBoxControlsFromEquation() =>
            NodesInOrder.Select(_region.VisualOf).OfType<IVisualComboBoxControlNode>().ToList();

        /// <summary>
        /// The sizes the nodes of the math take on screen, in tree order ("WxH" each, rounded to
        /// the digits), for tests to compare layouts.
        /// </summary>
        public string GetEquationSizesAsString_ForTestsOnly(int digits) =>
            string.Join(" ", NodesInOrder.Select(_region.VisualOf).Where(v => v != null).Select(v => string.Format(
                CultureInfo.InvariantCulture, "{0}x{1}", Math.Round(v.DesiredSize.Width, digits), Math.Round(v.DesiredSize.Height, digits))));

        /// <summary>
        /// Whether the left side of a definition shows (an input control's definition may hide
        /// it); ToggleVisibleLhsOfDefinition switches it.
        /// </summary>
        public bool ShowLhsOfDefinition
        {
            // Only Hidden hides the left side; every other value shows it.
            get => _lhsOfDefinitionVisibility != LhsOfDefinitionVisibility.Hidden;
            set
            {
                // The setter maps true to Default and false to Hidden, then redraws so ShowMath
                // applies the visibility.
                _lhsOfDefinitionVisibility = value ? LhsOfDefinitionVisibility.Default : LhsOfDefinitionVisibility.Hidden;
                ShowMath();
                OnPropertyChanged(nameof(ShowLhsOfDefinition));
            }
        }

        /// <summary>
        /// The math's own format (font, colours), read and set on the region.
        /// </summary>
        public MathFormat MathFormat => _mathFormat ?? (_mathFormat = new MathFormat(this));

        public TableCoordinate ActiveMatrixCell
        {
            get
            {
                // The caret's node is a cell only when its immediate parent is a matrix.
                var cell = _model.Current;
                var matrix = cell.Parent;
                // Outside a matrix, or in one with no columns (which would divide by zero below),
                // the default coordinate comes back.
                if (matrix == null || matrix.DescriptorName != DefaultDescriptorTable.Matrix || matrix.Columns == 0)
                {
                    return new TableCoordinate();
                }
                int index = matrix.Children.IndexOf(cell);
                // Cells are kept row by row, so index / Columns is the row and index % Columns the
                // column; in a 2 by 3 matrix index 4 is row 1, column 1.
                return new TableCoordinate(index / matrix.Columns, index % matrix.Columns);
            }
        }

        /// <summary>
        /// Only the caret's immediate parent counts; a node deeper inside a cell gives null.
        /// </summary>
        private MathNode CurrentMatrix => _model.Current.Parent?.DescriptorName == DefaultDescriptorTable.Matrix ? _model.Current.Parent : null;

        public int MatrixRows => CurrentMatrix?.Rows ?? 0;

        public int MatrixColumns => CurrentMatrix?.Columns ?? 0;

        /// <summary>
        /// Whether the matrix the caret is in shows only part of its cells.
        /// </summary>
        public bool IsMatrixResized => CurrentMatrix != null && _visibleCellRanges.ContainsKey(CurrentMatrix);

        /// <summary>
        /// The cells that show of the matrix the caret is in: start row, start column, end row,
        /// end column; all of them until set; null outside a matrix.
        /// </summary>
        public int[] VisibleMatrixCellRange
        {
            get
            {
                var matrix = CurrentMatrix;
                if (matrix == null)
                    return null;
                // A stored range is returned as a copy so callers cannot change it; with none
                // stored the whole matrix is returned, for 3 by 4 [0, 0, 2, 3].
                return _visibleCellRanges.TryGetValue(matrix, out var range)
                    ? (int[])range.Clone()
                    : new[] { 0, 0, matrix.Rows - 1, matrix.Columns - 1 };
            }
        }

        /// <summary>
        /// Shows only the given cells of the matrix the caret is in (kept within the matrix); the
        /// whole matrix clears the range.
        /// </summary>
        public void SetVisibleMatrixCellRange(int startRow, int startColumn, int endRow, int endColumn)
        {
            var matrix = CurrentMatrix;
            if (matrix == null)
                return;
            // Starts are kept between 0 and the last index, ends between the start and the last
            // index. For 3 by 4 and (-1, 2, 5, 1): start row 0, start column 2, end row 2, end
            // column max(2, 1) = 2.
            startRow = Math.Max(0, Math.Min(startRow, matrix.Rows - 1));
            startColumn = Math.Max(0, Math.Min(startColumn, matrix.Columns - 1));
            endRow = Math.Max(startRow, Math.Min(endRow, matrix.Rows - 1));
            endColumn = Math.Max(startColumn, Math.Min(endColumn, matrix.Columns - 1));
            // A range covering the whole matrix removes the entry, so IsMatrixResized turns false
            // again.
            if (startRow == 0 && startColumn == 0 && endRow == matrix.Rows - 1 && endColumn == matrix.Columns - 1)
                _visibleCellRanges.Remove(matrix);
            else
                _visibleCellRanges[matrix] = new[] { startRow, startColumn, endRow, endColumn };
            OnPropertyChanged(nameof(VisibleMatrixCellRange));
        }

        public void ScopeLhs()
        {
            // A root without children, such as a lone placeholder, leaves the caret as it is.
            if (_model.Root.Children.Count > 0)
            {
                _model.MoveTo(_model.Root.Children[0], 0);
                ShowCaret();
            }
        }

        public void Cut()
        {
            // Copied first, so the clipboard holds the text before it is deleted.
            Copy();
            Delete();
        }

        public void Copy()
        {
            // With an operator scoped only its part is copied; otherwise the whole math, as its
            // S-expression in plain text.
            Clipboard.SetText(_model.IsScoped ? _model.Current.SExpression : EquationSExpression);
        }

        public void Paste()
        {
            if (Clipboard.ContainsText())
            {
                // Pasted text goes through InsertText, so it is typed as keys and may get a '*'
                // typed before it.
                InsertText(Clipboard.GetText());
            }
        }

        public void Backspace() => _model.Backspace();

        public void Delete() => _model.Delete();

        public void ContractScope() => Navigate(_model.ContractScope);

        public void ExpandScope() => Navigate(_model.ExpandScope);

        /// <summary>
        /// Both scope directions run the same model call as ExpandScope.
        /// </summary>
        public void ExpandScopeLeft() => Navigate(_model.ExpandScope);

        public void ExpandScopeRight() => Navigate(_model.ExpandScope);

        /// <summary>
        /// Types ')' through the model; the caret is drawn again only when the key was taken.
        /// </summary>
        public void ExitGroupOnRight() => Navigate(() => _model.Keypress(')'));

        public void FullyExpandScope()
        {
            // The root at position 0 selects the whole math.
            _model.MoveTo(_model.Root, 0);
            ShowCaret();
        }

        public void FullyContractScope() => Navigate(_model.ContractScope);

        /// <summary>
        /// Changes the letter before the caret into its Greek counterpart.
        /// </summary>
        public void TransformCharacter()
        {
            // The two strings are paired by position: the letter found at index i of the first is
            // replaced by the character at index i of the second, so 'a' at index 0 becomes 'α'.
            const string latin = "abgdezhqiklmnxoprstufcywABGDEZHQIKLMNXOPRSTUFCYW";
            const string greek = "αβγδεζηθικλμνξοπρστυφχψωΑΒΓΔΕΖΗΘΙΚΛΜΝΞΟΠΡΣΤΥΦΧΨΩ";
            var current = _model.Current;
            // Works only inside an identifier and with a letter before the caret.
            if (current.DescriptorName != DefaultDescriptorTable.Id || _model.CaretPosition == 0)
            {
                return;
            }
            int index = latin.IndexOf(current.Text[_model.CaretPosition - 1]);
            // A character not in the first string leaves the name unchanged.
            if (index >= 0)
            {
                // The node's text is changed directly, so HandleMathChanged is called here to
                // record history, clear the result and redraw.
                current.Text = current.Text.Remove(_model.CaretPosition - 1, 1).Insert(_model.CaretPosition - 1, greek[index].ToString());
                HandleMathChanged();
            }
        }

        public void NavigateLeftByTerm() => Navigate(() =>
        {
            bool moved = false;
            // Steps left one move at a time until a step leaves the caret at position 0 or no move
            // is possible; it reports a move if at least one step happened.
            while (_model.NavigateLeft())
            {
                moved = true;
                if (_model.CaretPosition == 0)
                {
                    break;
                }
            }
            return moved;
        });

        public void NavigateRightByTerm() => Navigate(() =>
        {
            bool moved = false;
            while (_model.NavigateRight())
            {
                moved = true;
                // Stops once the caret reaches the end of the current node's text, a null text
                // counting as empty.
                if (_model.CaretPosition == (_model.Current.Text ?? string.Empty).Length)
                {
                    break;
                }
            }
            return moved;
        });

        public void NavigateRegionEnd()
        {
            // The caret goes to the end of the whole math and is drawn there.
            _model.NavigateToEnd();
            ShowCaret();
        }

        public void NavigateRegionStart()
        {
            _model.NavigateToStart();
            ShowCaret();
        }

        public void Pi() => InsertText("π");

        public void ScopeHome()
        {
            // The start of the current node, not of the whole math.
            _model.MoveTo(_model.Current, 0);
            ShowCaret();
        }

        public void ScopeEnd()
        {
            // int.MaxValue marks the end of the current node, as in EditNode.
            _model.MoveTo(_model.Current, int.MaxValue);
            ShowCaret();
        }

        public Rect GetLabeledScreenInkBounds(string nodeLabel)
        {
            var visual = _region.VisualOf(FindByLabel(nodeLabel));
            // Rect.Empty when no display comes back for the label.
            return visual?.ScreenInkBounds ?? Rect.Empty;
        }

        public event RoutedEventHandler Changed;

        public event Delegate1<IEquationControl> ChangeToTextBox;

        public event Action<string> SExpressionChanging;

        public event Action<IEquationControl> ExpressionValueChanged;

        public ScaleTransform GetTransformBasedOnNumericNodeHeight(double desiredHeight)
        {
            // Takes the first numeric leaf's display; with none, the whole region's height is used
            // instead.
            var numeric = _model.Leaves.Select(leaf => _region.VisualOf(leaf)).OfType<VisualNumericNode>().FirstOrDefault();
            double height = numeric?.ActualHeight ?? _region.ActualHeight;
            // Scales both axes so that height becomes the desired one: height 20 and desired 30
            // give 1.5. A height of 0, before layout, gives 1.
            double scale = height > 0 ? desiredHeight / height : 1;
            return new ScaleTransform(scale, scale);
        }

        public bool AllowExpressionsOnly { get; set; }

        public bool ProhibitComboBox { get; set; }

        public bool ProhibitInputControl { get; set; }

        public bool IsMathFormatHandledLocally { get; set; }

        /// <summary>
        /// True only when MaxWidth is a number and the region's desired width goes past it.
        /// </summary>
        public bool IsExceedsWidthConstrain => !double.IsNaN(MaxWidth) && _region.DesiredSize.Width > MaxWidth;

        public bool IsShrunk => false;

        /// <summary>
        /// Only an input control region can be resized, and HandleSizeChanged passes the resize on
        /// to it.
        /// </summary>
        public bool IsResizable => IsScriptableControl;

        public bool IsResizableInputControl => IsScriptableControl;

        public double SymbolicResultsWidth => 0;

        public bool OverrideIdLabelByResolvedForDefinitionLhs { get; set; }

        public void SetRegionXmlNode(XmlNode value)
        {
            // Takes a <math> element, reading its first child as the math, or the math node
            // itself; null leaves the math unchanged.
            var math = value is XmlElement element && element.LocalName == "math" ? element.FirstChild : value;
            if (math != null)
            {
                // Parsed with the worksheet namespaces; HandleMathChanged then records history,
                // clears the result and redraws.
                _model.SetRoot(XmlNodeToMathNodeTransform.Default.Transform(math, new WorksheetXmlTransformArgs(XmlWorksheetData.McdxNameSpaceManager, null)));
                HandleMathChanged();
            }
        }

        /// <summary>
        /// The region's &lt;math&gt; element, holding its math; SetRegionXmlNode takes it or the math alone.
        /// </summary>
        public XmlNode GetRegionXmlNode()
        {
            // A new document each call, so the returned element belongs to no other document.
            var document = new XmlDocument();
            var region = document.CreateElement("math", RegionSerialization.WorksheetNamespace);
            region.AppendChild(MathNodeToXmlTransform.Default.Transform(_model.Root, document));
            // Returns the <math> element; GetRegionPersistentData takes its first child, which is
            // the math alone.
            return document.AppendChild(region);
        }

        public void ExecuteOnRootLoaded(Action action)
        {
            // Runs the action at once when the region is loaded; otherwise once, on the next
            // Loaded.
            if (_region.IsLoaded)
            {
                action();
                return;
            }
            RoutedEventHandler handler = null;
            handler = (s, e) =>
            {
                // The handler removes itself before running, so the action runs only once.
                _region.Loaded -= handler;
                action();
            };
            _region.Loaded += handler;
        }

        public event Action RootNodeChanged;

        public string GetCurrentNodeIdentifier() => CurrentNodeIsIdentifier ? _model.Current.Text : null;

        public void InputControlOnEquationActivated(object param)
        {
            // Activates the region so it takes focus and draws its caret.
            Activate(true);
        }

        public void DetachFromModel()
        {
            // After this, edits to the model no longer redraw the region, clear its result or
            // raise its change events.
            _model.Changed -= HandleMathChanged;
        }

        public void HandleSizeChanged(Vector offset, bool changeWidth, bool changeHeight, bool resizeInProgress)
        {
            // Only a root whose display is a resizable scriptable control takes the resize.
            var node = _region.VisualOf(_model.Root) as IVisualResizableScriptableControlNode;
            node?.UpdateOnBorderResize(offset, changeWidth, changeHeight);
        }

        public bool AddToDataObject(IDataObject dataObject)
        {
            // Puts the whole math's S-expression on the data object as Unicode text; always
            // reports success.
            dataObject.SetData(DataFormats.UnicodeText, EquationSExpression);
            return true;
        }

        #endregion

        #region Matrices

        internal void StartResizingMatrix(VisualMatrixNode matrix)
        {
            // Holds the matrix display being resized until StopResizingMatrix clears it.
            _resizingMatrix = matrix;
        }

        internal void StopResizingMatrix()
        {
            _resizingMatrix = null;
        }

        /// <summary>
        /// The format of a matrix of the math: its size, to be changed by the resize adornments.
        /// </summary>
        internal MatrixFormat GetFormatForVisualMatrix(VisualMatrixNode matrix)
        {
            // A new format on each call, starting at the matrix's original size.
            var format = new MatrixFormat { Size = matrix.OriginalSize };
            format.PropertyChanged += (s, e) =>
            {
                // The math node is looked up when the size changes, so a display with no node
                // leaves the math alone; other property changes are ignored.
                var node = matrix.NodeInfo?.MathNode;
                if (e.PropertyName == "Size" && node != null)
                {
                    ResizeMatrix(node, format.Size);
                }
            };
            return format;
        }

        private void ResizeMatrix(MathNode matrix, TableSize size)
        {
            // Cells are laid out row by row: a cell at (row, column) sits at row * Columns +
            // column.
            var cells = new MathNode[size.Rows * size.Columns];
            for (int row = 0; row < size.Rows; row++)
            {
                for (int column = 0; column < size.Columns; column++)
                {
                    // Cells inside both sizes keep their place; new ones are placeholders, and
                    // cells outside the new size are dropped. 2 by 2 [a b; c d] to 3 by 1 gives a,
                    // c, placeholder.
                    cells[row * size.Columns + column] = row < matrix.Rows && column < matrix.Columns
                        ? matrix.Children[row * matrix.Columns + column]
                        : MathNode.CreatePlaceholder();
                }
            }
            // The old children are replaced only after the new array is built, because the copy
            // above indexes them with the old Columns.
            matrix.Children.Clear();
            foreach (var cell in cells)
            {
                matrix.Children.Add(cell);
            }
            matrix.Rows = size.Rows;
            matrix.Columns = size.Columns;
            // Recorded, cleared and redrawn like any other edit of the math.
            HandleMathChanged();
        }

        /// <summary>
        /// The region's own result matrix format: a copy of the one it inherits, set on it.
        /// </summary>
        private MatrixFormat OwnResultMatrixFormat() => AttachedProperties.GetOwnFormat<MatrixFormat>(this, ResultMatrixFormatProperty, format => format.Clone());

        /// <summary>
        /// The part of the matrix result that shows: the format's offset and size, kept within
        /// the result (none when the result is no matrix).
        /// </summary>
        private MatrixFormat ShownResultMatrixFormat() => MatrixFormat.GetFormatAdjustedForActualMatrixSize(
            (_calculation.Result as IMatrixResultNode)?.Size ?? new TableSize(0, 0), ResultMatrixFormat);

        /// <summary>
        /// The indices shown beside the rows and above the columns of the matrix result, counted
        /// from the format's origin.
        /// </summary>
        public void GetResultMatrixHeadingIndices(out string[] rowIndices, out string[] columnIndices)
        {
            // With no matrix result the size passed is 0 by 0.
            var shown = ShownResultMatrixFormat();
            int origin = ResultMatrixFormat.Origin;
            // The shown offset plus the format's origin: origin 1, row offset 2 and 3 rows shown
            // give "3", "4", "5".
            rowIndices = Enumerable.Range(shown.Offset.Row + origin, shown.Size.Rows).Select(i => i.ToString(CultureInfo.InvariantCulture)).ToArray();
            columnIndices = Enumerable.Range(shown.Offset.Column + origin, shown.Size.Columns).Select(i => i.ToString(CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// Indices show only when the format asks for them and the result is a matrix.
        /// </summary>
        public bool IsResultMatrixFormatIndexVisible() => ResultMatrixFormat.ShowIndices && _calculation.Result is IMatrixResultNode;

        /// <summary>
        /// Set on the region's own copy, so the worksheet's format stays as it is.
        /// </summary>
        public void SetResultMatrixSize(int rows, int columns) => OwnResultMatrixFormat().Size = new TableSize(rows, columns);

        public void SetResultMatrixOffset(int row, int column) => OwnResultMatrixFormat().Offset = new TableCoordinate(row, column);

        /// <summary>
        /// The child indexes from the root of the math down to the matrix.
        /// </summary>
        internal IList<int> GetMatrixPathFromRoot(VisualMatrixNode matrix)
        {
            var path = new List<int>();
            // Walks up from the matrix's node, inserting each child index at the front, so the
            // list reads from the root down: a matrix that is child 1 of the root's child 0 gives
            // [0, 1]. A root matrix, or a display with no node, gives an empty list.
            for (var node = matrix.NodeInfo?.MathNode; node?.Parent != null; node = node.Parent)
            {
                path.Insert(0, node.Parent.Children.IndexOf(node));
            }
            return path;
        }

        #endregion

        #region ICalculatable

        public event Action<ICalculatable> RequestEvaluation;

        public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;

        public event Action<ICalculatable> TreatAsUpToDate;

        /// <summary>
        /// Nil while calculation is disabled or the region is hidden from the calculation context,
        /// so the engine skips it; otherwise the model's RL.
        /// </summary>
        public string Rl => CalcIsDisabled || _hideFromCalculationContext ? MathNodeToRlTransformer.NilRl : _calculation.Rl;

        /// <summary>
        /// The calculatable's RequestEvaluation, raised again by this control, carries the commit
        /// to the controller.
        /// </summary>
        public void Commit() => _calculation.Commit();

        public void SetStatusSynchronized() => _calculation.SetStatusSynchronized();

        public void SetSynchronizationStatus(SynchronizationStatus syncStatus)
        {
            // The calculatable is set first, since SynchronizationStatus and IsCommitted read it;
            // then the dependency property and the CLR property's change are updated.
            _calculation.SetSynchronizationStatus(syncStatus);
            SetValue(SynchronizationStatusProperty, syncStatus);
            OnPropertyChanged(nameof(SynchronizationStatus));
        }

        public void SetCalculatingStatus(CalculatingStatus computingStatus)
        {
            _calculation.SetCalculatingStatus(computingStatus);
            SetValue(CalculatingStatusProperty, computingStatus);
            OnPropertyChanged(nameof(CalculatingStatus));
        }

        public void SetResult(IResultNode result)
        {
            // The result is stored before ShowMath, which reads it to draw after "=".
            _calculation.SetResult(result);
            // Combined with the previous EngineResult, which RestoreResult and serialization read.
            _engineResult = new EngineResult(_engineResult, result);
            ShowMath();
            ResultChanged?.Invoke(result);
            ExpressionValueChanged?.Invoke(this);
        }

        public void SetError(EngineError error)
        {
            _calculation.SetError(error);
            _engineResult = new EngineResult(_engineResult, error);
            // The tooltip shows the message, or is cleared when the error is null; the math is not
            // redrawn.
            ToolTip = error?.Message;
            OnPropertyChanged(nameof(Error));
        }

        public void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap) => _calculation.SetIdentifierLabels(idLabelMap);

        public void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap) => _calculation.SetAutoSelectAlgorithm(autoAlgorithmMap);

        public void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
        {
            _calculation.SetRedefinitionWarnings(warnings);
            // The marker is placed again for the new warnings.
            ShowWarning();
        }

        /// <summary>
        /// The redefinition warnings of the last calculation, each with the identifier it is about
        /// (the first of that name in the math, the defined one) and its display; null until the
        /// engine gave warnings.
        /// </summary>
        public List<(RedefinitionWarning, MathNode, IVisualMathNode)> Warnings =>
            _calculation.EngineWarnings?.Select(info =>
            {
                // Each warning is matched to the first identifier of its name in tree order; with
                // no match the node is null.
                var node = NodesInOrder.FirstOrDefault(n => n.DescriptorName == DefaultDescriptorTable.Id && n.Text == info.Name);
                var visual = _region.VisualOf(node);
                // The label comes from the display's node info only when that is identifier node
                // info.
                var label = (visual?.NodeInfo as IdentifierNodeInfo)?.IdLabelForDisplay;
                return (new RedefinitionWarning(info, label), node, (IVisualMathNode)visual);
            }).ToList();

        /// <summary>
        /// 0 until the engine gives warnings.
        /// </summary>
        public int WarningsCount => _calculation.EngineWarnings?.Count ?? 0;

        /// <summary>
        /// The marker of the first warning, drawn on the identifier it is about.
        /// </summary>
        internal NodeMessageAdorner VisibleWarningMessage { get; private set; }

        private void ShowWarning()
        {
            // The old marker is removed first, so at most one marker shows.
            VisibleWarningMessage?.Remove();
            VisibleWarningMessage = null;
            var warning = Warnings?.FirstOrDefault();
            // Only the first warning gets a marker, and only when its display is a UIElement.
            if (warning?.Item3 is UIElement element)
            {
                VisibleWarningMessage = new NodeMessageAdorner(element, warning.Value.Item1.MessageText, NodeMessageAdornerType.Warning);
            }
        }

        public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;

        public event Action<ICalculatable> CalculatableRemoved;

        public event Action<ICalculatable> CalculatableMoved;

        /// <summary>
        /// An equation holds no calculatables of its own.
        /// </summary>
        public IEnumerable<ICalculatable> CalculatableChildren => Enumerable.Empty<ICalculatable>();

        /// <summary>
        /// True when the root or any node below it is a symbolic evaluation.
        /// </summary>
        public bool ContainsSymbolicEvaluation => _model.Root.DescriptorName == "SYMBOLIC_EVALUATION"
            || _model.Root.Descendants().Any(n => n.DescriptorName == "SYMBOLIC_EVALUATION");

        public SynchronizationStatus SynchronizationStatus => _calculation.SynchronizationStatus;

        public CalculatingStatus CalculatingStatus => _calculation.CalculatingStatus;

        /// <summary>
        /// Committed means the calculatable reports Synchronized.
        /// </summary>
        public bool IsCommitted => _calculation.SynchronizationStatus == SynchronizationStatus.Synchronized;

        public EngineError Error => _calculation.Error;

        /// <summary>
        /// The region holds at most one error.
        /// </summary>
        public int ErrorCount => Error == null ? 0 : 1;

        public string ErrorCode => Error?.ErrorCode ?? string.Empty;

        public string ErrorText => Error?.Message;

        /// <summary>
        /// Reports the whole math's S-expression while there is an error.
        /// </summary>
        public string ErrorSExpression => Error == null ? null : EquationSExpression;

        public bool HideFromCalculationContext
        {
            get => _hideFromCalculationContext;
            set
            {
                // Takes effect through Rl, which reports nil while this is set.
                _hideFromCalculationContext = value;
                OnPropertyChanged(nameof(HideFromCalculationContext));
            }
        }

        public bool CanHideFromCalculationContext => true;

        /// <summary>
        /// True only for the error the region holds now, compared with ==.
        /// </summary>
        public bool ContainsError(EngineError error) => Error != null && Error == error;

        public void ShowError(EngineError error)
        {
            // Activates the region and shows the error's message as its tooltip.
            Activate(true);
            ToolTip = error?.Message;
        }

        public EngineError CurrentError => Error;

        public EngineResult EngineResultForSerialization => _engineResult;

        public EngineResult EngineResult
        {
            get => _engineResult;
            set => _engineResult = value;
        }

        public bool InterceptAndUpdateResult => false;

        public bool UseICalculatableToRestoreResult => false;

        public void RestoreResult()
        {
            // Shows the stored result again through SetResult, which redraws and raises the result
            // events; with no stored result node nothing happens.
            if (_engineResult.ResultNode != null)
            {
                SetResult(_engineResult.ResultNode);
            }
        }

        public IDataExchangeModel DataExchangeModel => null;

        public int? ComponentHandle { get; set; }

        public int ComponentCookieMultiThreaded { get; private set; }

        public int IncrementComponentCookieMultiThreaded(bool isAutoCalc = false)
        {
            // The cookie grows only when a component handle is set; the current value comes back
            // either way, so with a handle 0 becomes 1.
            if (ComponentHandle.HasValue)
            {
                ComponentCookieMultiThreaded++;
            }
            return ComponentCookieMultiThreaded;
        }

        private void OnCalcIsDisabledChanged()
        {
            // Listeners hear of the status first, then Commit hands the new Rl to the engine.
            IORegionChanged?.Invoke(this, IORegionChangeType.CalcIsDisabledStatus);
            Commit();
        }

        #endregion

        #region Results (IOutputRegion)

        public event Action<IResultNode> ResultChanged;

        /// <summary>
        /// NaN for any result that is not a plain real number, such as a complex number, a matrix
        /// or a value with units.
        /// </summary>
        public double GetRealResult() => (_calculation.Result as IRealResultNode)?.Value ?? double.NaN;

        public double GetRealUnitedResult(string unitsOfResult) => GetRealResult();

        public void ActivateAndScopeResultPrivate()
        {
            Activate(true);
            // Activates and selects the whole math.
            FullyExpandScope();
        }

        public string GetEvaluationSExp(bool getDefineForDefineEval)
        {
            // For an evaluation, the math left of "=".
            if (_model.Root.DescriptorName == "EVALUATION")
            {
                return _model.Root.Children[0].SExpression;
            }
            // The whole equation only when asked and the region defines and evaluates; null
            // otherwise.
            return getDefineForDefineEval && EquationType == EquationTypes.DefinitionToEvaluatedResult ? EquationSExpression : null;
        }

        /// <summary>
        /// Only a region whose type is Evaluation can be tagged as an output.
        /// </summary>
        public bool IsSuitableForOutputTaggingPrivate() => EquationType == EquationTypes.Evaluation;

        #endregion

        #region Inputs (IInputRegion)

        public event Action<DependencyObject, IORegionChangeType> IORegionChanged;

        public IList<string> GetDefinedIdentifierSExpressions()
        {
            // Only a DEFINITION root defines an identifier here; any other root gives an empty
            // list.
            if (_model.Root.DescriptorName != "DEFINITION")
            {
                return new List<string>();
            }
            return new List<string> { _model.Root.Children[0].SExpression };
        }

        /// <summary>
        /// Gives the defined identifier a new value (and its scaling unit) and commits.
        /// </summary>
        public bool SubstituteAndCommitInputValue(string sExpr, string valueSExpr, string scalingSExpr)
        {
            // Refused when the root is not a definition, its left side differs from sExpr, or
            // there is no value.
            if (_model.Root.DescriptorName != "DEFINITION" || _model.Root.Children[0].SExpression != sExpr || valueSExpr == null)
            {
                return false;
            }
            var value = SExpressionToMathNodeTransform.Default.Transform(valueSExpr);
            if (!string.IsNullOrEmpty(scalingSExpr))
            {
                // A scaling unit multiplies the value.
                value = new MathNode("MULTIPLICATION", value, SExpressionToMathNodeTransform.Default.Transform(scalingSExpr));
            }
            // The right side of the definition is replaced directly, so HandleMathChanged is
            // called to record, clear and redraw, and Commit then sends the new value to the
            // engine.
            _model.Root.Children[1] = value;
            HandleMathChanged();
            Commit();
            return true;
        }

        public UndoableCommand CreateToggleInputCommand(Action<IInputRegion, bool> toggleInputTag, bool setTag)
        {
            // Doing applies setTag and undoing applies its opposite, both through the same
            // callback.
            return new UndoableCommand("ToggleInput", () =>
            {
                toggleInputTag(this, setTag);
                return true;
            }, () => toggleInputTag(this, !setTag));
        }

        /// <summary>
        /// Only a DEFINITION root can be tagged as an input.
        /// </summary>
        public bool IsSuitableForInputTaggingPrivate() => _model.Root.DescriptorName == "DEFINITION";

        public void ActivateAndScopeIdentifierPrivate(string idSExpr)
        {
            Activate(true);
            // Selects the left side of the definition.
            ScopeLhs();
        }

        public string GetDefinitionSExpression(string idSExpr) =>
            _model.Root.DescriptorName == "DEFINITION" && _model.Root.Children[0].SExpression == idSExpr ? EquationSExpression : null;

        #endregion

        #region Whiteboard item

        public event Action<IWhiteboardItem> OnGotFocusEvent;

        public event Action<IWhiteboardItem, Direction> RequestRemove;

        /// <summary>
        /// The region's text baseline, so regions line up on it.
        /// </summary>
        public double VerticalAlignmentOffset => _region.TextBaselineY;

        /// <summary>
        /// Starts or ends the editing of the region: its caret shows while it is active; an
        /// equation left empty asks to be removed.
        /// </summary>
        public void Activate(bool isActive)
        {
            // The same state again does nothing, so focus and commit events are not raised twice.
            if (_isActive == isActive)
            {
                return;
            }
            _isActive = isActive;
            if (isActive)
            {
                Focus();
                // Full opacity for the math's elements while active.
                SetValue(ActiveElementOpacityProperty, 1.0);
                ShowCaret();
                OnGotFocusEvent?.Invoke(this);
            }
            else
            {
                // The region stops showing its caret and editing state.
                _region.Deactivate();
                // An empty region asks to be removed instead of being committed, so a placeholder
                // never reaches the engine from here.
                if (IsEmpty)
                {
                    RequestRemove?.Invoke(this, Direction.None);
                }
                else
                {
                    // Leaving a region with math commits it, so the edited math is calculated.
                    Commit();
                }
            }
        }

        public Vector? NavigateIntoItem(Direction direction)
        {
            Activate(true);
            // Entering while moving left puts the caret at the end of the math, otherwise at its
            // start; the result is always null.
            if (direction == Direction.Left)
            {
                NavigateRegionEnd();
            }
            else
            {
                NavigateRegionStart();
            }
            return null;
        }

        /// <summary>
        /// Empty means the whole math is a single placeholder.
        /// </summary>
        public bool IsEmpty => _model.Root.IsPlaceholder;

        public void SimulateMouseClick(Point location, int numberOfClicks)
        {
            Activate(true);
            // Same caret placement as a real click: only nodes of this region's own math, the side
            // hit choosing position 0 or the end.
            if (_region.GetNodeAtPoint(location) is VisualMathNodeHitTestResult hit && hit.NodeHit?.NodeInfo?.MathNode?.Root == _model.Root)
            {
                _model.MoveTo(hit.NodeHit.NodeInfo.MathNode, hit.CaretSideHit == Direction.Left ? 0 : int.MaxValue);
                ShowCaret();
            }
        }

        public virtual string GetHelpContext()
        {
            // An empty region gives the placeholder's help context.
            return IsEmpty ? EquationControlConstants.GetPlaceholderHelpContext("EquationControl") : "EquationControl";
        }

        public bool IsEmbedded { private get; set; }

        /// <summary>
        /// Left is possible unless the caret is at position 0 of the first leaf; right unless it is
        /// at the end of the last leaf's text; any other direction is false.
        /// </summary>
        public bool CanNavigate(Direction direction) =>
            direction == Direction.Left ? _model.Leaves.First() != _model.Current || _model.CaretPosition > 0
            : direction == Direction.Right ? _model.Leaves.Last() != _model.Current || _model.CaretPosition < (_model.Current.Text ?? string.Empty).Length
            : false;

        /// <summary>
        /// The caret stands at the very start of the math: nothing lies to its left.
        /// </summary>
        public bool AtLeftEdge => !CanNavigate(Direction.Left);

        public bool CanTraverse(FocusNavigationDirection direction) => false;

        public bool CanReturn() => !IsEmpty;

        public IBookmarksManager BookmarksManager { get; set; }

        public object Clone()
        {
            // The copy gets the math's S-expression and the disabled flag.
            return new EquationControl(EquationSExpression) { CalcIsDisabled = CalcIsDisabled };
        }

        #endregion

        #region Search

        /// <summary>
        /// Only leaves with text can match a search.
        /// </summary>
        private IEnumerable<MathNode> TextLeaves => _model.Leaves.Where(leaf => !string.IsNullOrEmpty(leaf.Text));

        /// <summary>
        /// True when any leaf contains the text, ignoring case in the current culture; the caret
        /// does not move.
        /// </summary>
        public bool HighlightAll(string text, FindOptions options) =>
            TextLeaves.Any(leaf => leaf.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);

        public bool FindOncePrivate(string text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions)
        {
            // Backward search walks the leaves in reverse order.
            var leaves = TextLeaves.ToList();
            if (direction == LogicalDirection.Backward)
            {
                leaves.Reverse();
            }
            if (startFromCaret)
            {
                // From the caret, the search starts after the current leaf; when the caret is not
                // in a text leaf IndexOf gives -1 and every leaf is searched.
                int start = leaves.IndexOf(_model.Current);
                leaves = leaves.Skip(start + 1).ToList();
            }
            var found = leaves.FirstOrDefault(leaf => leaf.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);
            if (found == null)
            {
                return false;
            }
            // The caret goes just after the match: searching "ph" in "alpha" puts it at 2 + 2 = 4.
            // A match must lie within one leaf.
            _model.MoveTo(found, found.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) + text.Length);
            ShowCaret();
            return true;
        }

        #endregion

        #region Formats, persistence, copy

        public void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e)
        {
            // A change of the math's font or colours redraws the region.
            ShowMath();
        }

        public bool InCustomInitialization { get; set; }

        public IMathFormat DeserializeMathFormat
        {
            // The saved properties are copied onto the region's own math format.
            set => _region.MathFormat.SetPropertiesFrom(value);
        }

        public IDictionary<IdLabels, ExtendedFont> DeserializeLabeledIdFormat
        {
            set => SetValue(AttachedProperties.LabeledIdFormatProperty, value);
        }

        public void Accept(ISpecialCopyVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Reads the region's math (its math50 XML) from the worksheet file, and the number format
        /// and math formatting of its own, when it was saved with them.
        /// </summary>
        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider deS11NProvider, object data)
        {
            if (data is mathType math)
            {
                // Set before the math, since its change callback can commit.
                CalcIsDisabled = math.disablecalc;
                // Set before the math is read in, so ShowMath from HandleMathChanged already hides
                // or shows the left side.
                _lhsOfDefinitionVisibility = math.visibilityLhsOfDefinition;
                // The math as XML is preferred; the first saved S-expression is used only when
                // there is none.
                var element = math.InnerXml?.OfType<XmlElement>().FirstOrDefault();
                if (element != null)
                {
                    SetRegionXmlNode(element);
                }
                else if (math.EquationSExpression != null && math.EquationSExpression.Length > 0)
                {
                    EquationSExpression = math.EquationSExpression[0];
                }
                // A saved number format is read into the region's own copy; without one the region
                // keeps the worksheet's.
                if (math.resultFormat?.Item != null)
                    new NumberFormatSerializer(OwnDisplayNumberFormat(), RegionSerialization.WorksheetNamespace).SetDataObject(math.resultFormat, null);
                // Whatever formatting was saved, possibly none, is handed to the math format.
                MathFormat.SetDataObject(math.formattingOverride);
            }
            return null;
        }

        /// <summary>
        /// Writes the region's math, and the number format and math formatting only when the
        /// region holds its own (otherwise it goes on taking the worksheet's).
        /// </summary>
        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            // Only a locally set number format is written, so a region that inherits the
            // worksheet's goes on inheriting it when read back; the math formatting is written
            // only when any of it is set.
            return new mathType
            {
                InnerXml = new[] { GetRegionXmlNode().FirstChild },
                disablecalc = CalcIsDisabled,
                visibilityLhsOfDefinition = _lhsOfDefinitionVisibility,
                resultFormat = ReadLocalValue(DisplayNumberFormatProperty) is NumberFormat own
                    ? new NumberFormatSerializer(own, RegionSerialization.WorksheetNamespace).GetDataObject(null)
                    : null,
                formattingOverride = MathFormat.AreAnyPropertiesSet ? MathFormat.GetDataObject(false) : null
            };
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Raised for the CLR properties bindings read, such as CurrentNodeSExpression and the
            // statuses.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
