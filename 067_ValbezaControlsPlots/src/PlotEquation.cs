/*
 * Builds a plot-axis equation from two equation editors placed side by side: the expression and a
 * scale, which stays collapsed until it is shown or holds content. Keyboard focus decides which
 * editor is active, and DelegateFocus sends focus back to that editor. An evaluation request from
 * either editor commits the equation if it is not yet committed. Delete or Backspace on an empty
 * expression asks the owner to remove it. The error frame follows PlotCalculatableError, and
 * serialization writes the expression first and the scale second only when the scale is non-empty;
 * the readers depend on that order when they read positions 0 and 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Internal;
using Valbeza.PersistentDataObjects;
using Valbeza.Wpf;
using static Valbeza.DebugTools;
using Unit = Valbeza.Calculation.Core.Unit;

namespace Valbeza.Controls.Plots
{
    /// <summary>
    /// A plot equation: the expression plotted along an axis and, beside it, the scale (units) its
    /// values are divided by, which shows only while the equation list has focus.
    /// </summary>
    public class PlotEquation : PlotEquationBase, IPlotEquation, IPlotEquationScaled
    {
        private readonly EquationControl _exp = new EquationControl();
        private readonly EquationControl _scaling = new EquationControl { AllowExpressionsOnly = true };
        private EngineError _plotCalculatableError;
        private RubberBandHighlighter _errorFrame;

        public event Action<IPlotEquation, Direction> RequestRemove;
        public event Action RequestEvaluation;
        public event Action<IPlotEquationScaled> ScalingChanged;

        public PlotEquation()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_exp);
            panel.Children.Add(_scaling);
            Content = panel;
            // The scale starts hidden; only ShowOrHideScaling makes it visible.
            _scaling.Visibility = Visibility.Collapsed;

            var format = new MathFormatDobjController(this);
            new MathFormatDobjController(_exp).SetPropertiesFrom(format, true);
            new MathFormatDobjController(_scaling).SetPropertiesFrom(format, true);

            _exp.RequestEvaluation += OnRequestEvaluation;
            _scaling.RequestEvaluation += OnRequestEvaluation;
            // Every edit of the scale raises ScalingChanged with this equation, whether or not it
            // has been evaluated.
            _scaling.SExpressionChanging += s => ScalingChanged?.Invoke(this);
            _exp.PreviewGotKeyboardFocus += OnPreviewGotKeyboardFocus;
            _scaling.PreviewGotKeyboardFocus += OnPreviewGotKeyboardFocus;
            // The expression is active until an editor receives focus, so an early DelegateFocus
            // goes to the expression.
            ActiveEquation = _exp;
            AttachSExpressionValueChanged();

            // When the expression is not empty, these handlers leave the commands unhandled, so
            // the editors process Delete and Backspace as usual.
            this.AddPreemptiveCommandBinding(EquationCommands.Delete, (s, e) => RemoveIfEmpty(e, Direction.Forward), null, false);
            this.AddPreemptiveCommandBinding(EquationCommands.Backspace, (s, e) => RemoveIfEmpty(e, Direction.Reverse), null, false);
        }

        private void RemoveIfEmpty(ExecutedRoutedEventArgs e, Direction direction)
        {
            // Only the expression is checked, so the equation can be removed even when the scale
            // holds content.
            if (!IsPlotEquationEmpty)
                return;
            RequestRemove?.Invoke(this, direction);
            // Marking the command handled stops the editor from also acting on the keystroke.
            e.Handled = true;
        }

        private void OnPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is EquationControl equation)
                ActiveEquation = equation;
        }

        private void OnRequestEvaluation(ICalculatable calculatable)
        {
            // After the first commit, later evaluation requests from either editor do nothing
            // here.
            if (!IsCommitted)
                Commit();
        }

        public override IEquationControl Expression => _exp;

        public override IEquationControl ScalingEquation => _scaling;

        public override IEnumerable<IEquationControl> ContainedEquationControls
        {
            get
            {
                yield return _exp;
                yield return _scaling;
            }
        }

        public IWhiteboardItem ExpressionItem => _exp;

        public IWhiteboardItem ScalingItem => _scaling;

        public EquationControl ActiveEquation { get; private set; }

        /// <summary>
        /// Only the exact placeholder node counts as empty; a null or empty string does not, unlike
        /// IsScalingEmpty.
        /// </summary>
        public bool IsPlotEquationEmpty => _exp.EquationSExpression == SExpressionUtils.PlaceholderNode;

        private bool IsScalingEmpty => string.IsNullOrEmpty(_scaling.EquationSExpression) || _scaling.EquationSExpression == SExpressionUtils.PlaceholderNode;

        public bool AtLeftEdge => _exp.AtLeftEdge;

        public SynchronizationStatus SynchronizationStatus => _exp.SynchronizationStatus;

        public CalculatingStatus CalculatingStatus => _exp.CalculatingStatus;

        public int RegionErrorCount => _exp.ErrorCount;

        public string RegionErrorCode => _exp.ErrorCode ?? string.Empty;

        public string RegionErrorSExp => _exp.ErrorSExpression ?? string.Empty;

        /// <summary>
        /// The values of the expression are divided by the scale; an empty scale is 1.
        /// </summary>
        public string ScalingRl => IsScalingEmpty || string.IsNullOrEmpty(_scaling.Rl) ? "(number 1)" : _scaling.Rl;

        /// <summary>
        /// The units of the values of the axis, which the scale may take.
        /// </summary>
        public IList<Unit> Units { set; get; }

        public void ShowOrHideScaling(bool show)
        {
            // A scale with content stays visible even when show is false; only an empty scale
            // collapses.
            _scaling.Visibility = show || !IsScalingEmpty ? Visibility.Visible : Visibility.Collapsed;
        }

        public void Commit()
        {
            RequestEvaluation?.Invoke();
            // The handler is detached while the expression commits, so an evaluation request
            // raised by that commit cannot re-enter Commit before IsCommitted is set. The scale
            // editor is not committed here.
            _exp.RequestEvaluation -= OnRequestEvaluation;
            _exp.Commit();
            _exp.RequestEvaluation += OnRequestEvaluation;
            IsCommitted = true;
            ViewModel?.Commit();
        }

        public override void ResetBeforeAdding()
        {
            base.ResetBeforeAdding();
            // Clearing the error also removes any error frame left over from earlier use.
            PlotCalculatableError = null;
        }

        public EngineError PlotCalculatableError
        {
            get => _plotCalculatableError;
            set
            {
                // If the error is replaced by a different one, the existing frame is kept. A new
                // frame is created only when there was none.
                if (_plotCalculatableError == value)
                    return;
                _plotCalculatableError = value;
                if (value == null)
                {
                    _errorFrame?.Remove();
                    _errorFrame = null;
                }
                else if (_errorFrame == null)
                {
                    _errorFrame = PlotControl.CreateErrorFrame(this);
                }
            }
        }

        public void DelegateFocus()
        {
            // If focus fails, one layout pass is forced and focus is requested again; the result
            // of the second attempt is ignored.
            if (!ActiveEquation.Focus())
            {
                ActiveEquation.UpdateLayout();
                ActiveEquation.Focus();
            }
        }

        double IPlotEquation.ActualWidth => ActualWidth;

        double IPlotEquation.ActualHeight => ActualHeight;

        #region Serialization

        public void SetRegionXmlNode(XmlNode value)
        {
            if (value.ChildNodes.Count > 0)
                _exp.SetRegionXmlNode(value.ChildNodes[0]);
            // The scale is loaded only from a second child named "math". Otherwise the scale keeps
            // its current content.
            if (value.ChildNodes.Count > 1 && value.ChildNodes[1].Name == "math")
                _scaling.SetRegionXmlNode(value.ChildNodes[1]);
        }

        public XmlNode GetRegionXmlNode()
        {
            var doc = new XmlDocument();
            // The element uses the namespace that the worksheet namespace manager maps to the
            // empty prefix.
            var nameSpace = Xml.XmlWorksheetData.McdxNameSpaceManager.LookupNamespace(string.Empty);
            var root = doc.CreateElement("plotEquation", nameSpace);
            root.AppendChild(doc.ImportNode(_exp.GetRegionXmlNode(), true));
            // An empty scale is left out, so the XML then holds a single child, and reading it
            // back leaves the scale untouched.
            if (!IsScalingEmpty)
                root.AppendChild(doc.ImportNode(_scaling.GetRegionXmlNode(), true));
            return root;
        }

        public plotEquation GetDataObject()
        {
            var maths = new List<mathType> { MathOf(_exp) };
            if (!IsScalingEmpty)
                maths.Add(MathOf(_scaling));
            return new plotEquation
            {
                math = maths.ToArray(),
                formattingOverride = MathFormat.AreAnyPropertiesSet ? MathFormat.GetDataObject(false) : null
            };
        }

        private static mathType MathOf(EquationControl equation)
        {
            var region = equation.GetRegionXmlNode();
            return new mathType
            {
                InnerXml = region?.FirstChild == null ? null : new[] { region.FirstChild },
                EquationSExpression = new[] { equation.EquationSExpression }
            };
        }

        public void SetDataObject(plotEquation equationData)
        {
            // When math is null or empty, nothing is loaded, including the formatting override.
            if (DevAssert(equationData.math != null && equationData.math.Length != 0) == AssertionE.Failed)
                return;
            equationData.math[0].SetXmlNodeOrSExpression(_exp.SetRegionXmlNode, s => _exp.EquationSExpression = s);
            // With a single math entry the scale keeps whatever it held before, matching how
            // GetDataObject omits an empty scale.
            if (equationData.math.Length > 1)
                equationData.math[1].SetXmlNodeOrSExpression(_scaling.SetRegionXmlNode, s => _scaling.EquationSExpression = s);
            if (equationData.formattingOverride != null)
                MathFormat.SetDataObject(equationData.formattingOverride);
        }

        #endregion
    }
}
