/*
 * Builds a tree of display nodes from a math tree and keeps a map from each math node it builds to
 * that node's display, so later calls can find where to put the caret. Show takes down the old
 * display and map, then Build walks the math tree depth first. For each node, Create picks a
 * factory node by its descriptor, and SetChildren sizes and attaches the children that Build
 * produces. ShowCaret looks a node up in that map and attaches either a typed editor or a scope
 * caret; RemoveEditor and Deactivate take it down again. Measure, arrange, baselines and hit
 * testing all pass straight through to the single root display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.EditModel;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.Tree.Navigation;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// The display of an equation region: the display of its math tree (<see cref="RootNode"/>),
    /// built through the region's <see cref="VisualFactory"/>, the result of an evaluation, and
    /// the editor that shows the caret on the node being edited.
    /// </summary>
    internal class VisualMathRegionNode : VisualMathNode
    {
        /// <summary>
        /// Filled by Build and LimitSide and emptied by each Show, so it only answers for the math
        /// last shown. Non-leaf nodes shown as an s-expression get an entry, but their children
        /// never do.
        /// </summary>
        private readonly Dictionary<MathNode, VisualMathNode> _visuals = new Dictionary<MathNode, VisualMathNode>();
        /// <summary>
        /// The only child this node adds to Children; Show swaps it out as a whole.
        /// </summary>
        private VisualMathNode _rootNode;
        /// <summary>
        /// After a ShowCaret that gets past its early return, exactly one of _editor and
        /// _scopeCaret is set: an editor at a leaf, or the scope caret otherwise.
        /// </summary>
        private IVisualMathNodeEditor _editor;
        private CaretAdorner _scopeCaret;

        public VisualMathRegionNode()
        {
            // The factory gets this region, so the nodes and editors it creates can refer back to
            // it.
            Factory = new VisualFactory(this);
        }

        /// <summary>
        /// Raised when the region stops being edited; the editors remove themselves.
        /// </summary>
        public event Action Deactivated;

        public IVisualFactory Factory { get; }

        public IVisualMathNode RootNode => _rootNode;

        /// <summary>
        /// The editor showing the caret on the node being edited, if any.
        /// </summary>
        public IVisualMathNodeEditor Editor => _editor;

        /// <summary>
        /// Whether the keywords of symbolic evaluations show while the region is not edited.
        /// </summary>
        public bool SymbolicEvalKeywordsVisibilityState { get; set; }

        /// <summary>
        /// The display of a node of the math last shown.
        /// </summary>
        public VisualMathNode VisualOf(MathNode node)
        {
            // A null node or one from an earlier Show gives null rather than throwing, which
            // ShowCaret uses to bail out.
            return node != null && _visuals.TryGetValue(node, out var visual) ? visual : null;
        }

        /// <summary>
        /// Shows the math, with the result of its evaluation (its math) when it has one.
        /// </summary>
        public void Show(MathNode root, MathNode result)
        {
            // The editor is attached to visuals of the old tree, so it is taken down before those
            // visuals are dropped.
            RemoveEditor();
            // Cleared before Build, which refills the map as it creates each visual.
            _visuals.Clear();
            if (_rootNode != null)
            {
                Children.Remove(_rootNode);
            }
            _rootNode = Build(root, result);
            Children.Add(_rootNode);
            // The new tree can have a different size, so layout must run again.
            InvalidateMeasure();
        }

        /// <summary>
        /// Shows the caret on the node being edited: an editor at a leaf, the caret after a scoped
        /// operator.
        /// </summary>
        public void ShowCaret(MathNode node, int caretPosition, bool isReadWrite)
        {
            // Any previous caret goes first, so if this call returns early no caret is shown.
            RemoveEditor();
            var visual = VisualOf(node);
            // An unknown node or an unloaded region gets no caret at all.
            if (visual == null || !IsLoaded)
            {
                return;
            }
            switch (visual)
            {
                case VisualIdNode id:
                    var idEditor = Factory.CreateIdentifierEditor(id);
                    // Past the period the caret stands in the subscript, whose period shows no glyph.
                    int dot = (node.Text ?? string.Empty).IndexOf('.');
                    // A caret exactly at the dot, e.g. 1 in "x.1", is still in the main part; with
                    // no dot the index is -1 and the test fails.
                    bool inSubscript = dot >= 0 && caretPosition > dot;
                    idEditor.CaretPosition = inSubscript ? caretPosition - 1 : caretPosition;
                    if (idEditor is VisualIdentifierNodeEditor identifierEditor)
                        identifierEditor.CaretInsertionType = inSubscript ? CaretInsertionTypes.Subscript : CaretInsertionTypes.Normal;
                    _editor = idEditor;
                    break;
                case VisualPlaceholderNode placeholder:
                    _editor = Factory.CreatePlaceholderEditor(placeholder);
                    break;
                case VisualLimitSideNode side:
                    _editor = Factory.CreateLimitSideEditor(side);
                    break;
                case VisualTextNodeForEditor text:
                    var textEditor = Factory.CreateTextEditor(text);
                    textEditor.CaretPosition = caretPosition;
                    _editor = textEditor;
                    break;
                default:
                    // Any other visual, such as an operator with its own scope, gets a caret
                    // placed at its right edge instead of an editor.
                    _scopeCaret = new CaretAdorner(visual, Direction.Right);
                    // The caret's look depends on whether the region can be edited.
                    _scopeCaret.SetCaretType(isReadWrite);
                    break;
            }
        }

        public void RemoveEditor()
        {
            // Each half does nothing when it is not shown, so repeated calls do nothing further.
            _editor?.Remove();
            _editor = null;
            _scopeCaret?.Remove();
            _scopeCaret = null;
        }

        public void Deactivate()
        {
            RemoveEditor();
            // Raised after the editor is removed; with no handlers the null event is skipped.
            Deactivated?.Invoke();
        }

        #region Building the display

        private VisualMathNode Build(MathNode node, MathNode result)
        {
            // Registered before its children are built, so the map holds parents as well as
            // leaves.
            var visual = (VisualMathNode)Create(node);
            _visuals[node] = visual;
            switch (node.DescriptorName)
            {
                case DefaultDescriptorTable.Id:
                    visual.NodeInfo = new IdentifierNodeInfo(node);
                    break;
                case DefaultDescriptorTable.Numeric:
                case DefaultDescriptorTable.String:
                    visual.NodeInfo = new ValueNodeInfo(node, node.Text);
                    break;
                // The evaluated expression comes first, then the result, which is built separately
                // through Result.
                case "EVALUATION":
                    visual.NodeInfo = new ValueNodeInfo(node, result);
                    // The result is passed on to every Build call, but only the EVALUATION case
                    // reads it.
                    SetChildren(visual, Build(node.Children[0], result), Result(result));
                    break;
                case DefaultDescriptorTable.Apply:
                    visual.NodeInfo = new ValueNodeInfo(node, null);
                    // Child 0 is the function; the remaining children are its arguments, wrapped
                    // in parentheses.
                    SetChildren(visual, Build(node.Children[0], result), Arguments(node.Children.Skip(1), result));
                    break;
                case DefaultDescriptorTable.Matrix:
                    visual.NodeInfo = new ValueNodeInfo(node, null);
                    SetChildren(visual, node.Children.Select(child => (IVisualMathNode)Build(child, result)).ToArray());
                    break;
                case "LIMIT":
                    // The side is shown by its own node: a placeholder, '-' or '+'.
                    visual.NodeInfo = new ValueNodeInfo(node, null);
                    // The limit's children fill four slots in order; slot 2 is the side, which
                    // goes through LimitSide instead of Build.
                    SetChildren(visual, Build(node.Children[0], result), Build(node.Children[1], result),
                        LimitSide(node.Children[2]), Build(node.Children[3], result));
                    break;
                case "INDEX":
                    // The array, then its index or its row and column in one subscript.
                    visual.NodeInfo = new ValueNodeInfo(node, null);
                    // For a[2,3] the row and column join into one comma list, so the subscript
                    // node still has two slots.
                    SetChildren(visual, Build(node.Children[0], result), Separated(node.Children.Skip(1), result));
                    break;
                case "INPUT_CONTROL":
                    // A scriptable control takes its node's info itself; a combo box is given it.
                    if (visual is VisualComboBoxControlNode)
                        visual.NodeInfo = new InputControlNodeInfo(node);
                    break;
                default:
                    // Create already gave this text node its s-expression info, so breaking keeps
                    // that info and builds no children.
                    if (!node.IsLeaf && visual is IVisualTextNode)
                    {
                        // Shown as its s-expression.
                        break;
                    }
                    // Leaves that reach here, including placeholders and result text, get a value
                    // info with no value.
                    visual.NodeInfo = new ValueNodeInfo(node, null);
                    if (!node.IsLeaf)
                    {
                        SetChildren(visual, node.Children.Select(child => (IVisualMathNode)Build(child, result)).ToArray());
                    }
                    break;
            }
            return visual;
        }

        private IVisualMathNode Create(MathNode node)
        {
            // Names map to factory nodes first; only unmatched kinds fall through to the operator
            // and text cases.
            var descriptor = node.Descriptor;
            switch (descriptor.Name)
            {
                case DefaultDescriptorTable.Id:
                    return Factory.CreateIdNode();
                case DefaultDescriptorTable.Numeric:
                    return Factory.CreateNumericNode();
                case DefaultDescriptorTable.String:
                    return Factory.CreateStringNode();
                case DefaultDescriptorTable.Placeholder:
                case DefaultDescriptorTable.Empty:
                    return Factory.CreatePlaceholderNode();
                case DefaultDescriptorTable.Result:
                    return Factory.CreateTextNode();
                case "DEFINITION":
                    return Factory.CreateDefinitionNode();
                case "EVALUATION":
                    return Factory.CreateEvaluationNode();
                case "DIVISION":
                    return Factory.CreateDivNode();
                case "EXPONENT":
                    return Factory.CreateExponentNode();
                case "PARENS":
                    return Factory.CreateGroupingNode();
                case "ABSOLUTE_VALUE":
                    return Factory.CreateAbsoluteValueNode();
                case "DETERMINANT":
                    return Factory.CreateDeterminate();
                case DefaultDescriptorTable.Apply:
                    return Factory.CreateApply();
                case DefaultDescriptorTable.Matrix:
                    return Factory.CreateMatrixNode();
                case "TRANSPOSE":
                    return Factory.CreateTransposeNode();
                case "NTHROOT":
                    return Factory.CreateNthRootNode();
                case "INDEX":
                    return Factory.CreateSubscriptNode();
                case "SUMMATION":
                    return Factory.CreateSummationNode();
                case "PRODUCT":
                    return Factory.CreateProductNode();
                case "INTEGRAL":
                    return Factory.CreateIntegralNode();
                case "DERIVATIVE":
                    return Factory.CreateDerivativeNode();
                case "PARTIAL_DERIVATIVE":
                    return Factory.CreatePartialDerivativeNode();
                case "LIMIT":
                    return Factory.CreateLimitNode();
                case "GRADIENT":
                    return Factory.CreateGradientNode();
                case "INPUT_CONTROL":
                    // Combo boxes have their own node; every other input control is created from
                    // the math node.
                    return node.InputControlData is ComboBoxInputControlData ? Factory.CreateComboBoxControl() : Factory.CreateInputControl(node);
            }
            if (descriptor.OperatorSymbol.HasValue)
            {
                // Only kinds that declare an operator symbol reach here; a binary one is shown
                // with its symbol between the operands.
                if (descriptor.ChildCount == 2)
                {
                    // A line break puts the operator and the second operand on a new line.
                    return node.HasLineBreak ? Factory.CreateBiLinearBinaryNode(node)
                        : Factory.CreateInlineBinaryNode(descriptor.OperatorSymbol.Value, descriptor.OperatorSymbolMargin);
                }
                if (descriptor.ChildCount == 1)
                {
                    // Factorial and percent put the symbol after the operand, e.g. n! and 5%; all
                    // other unary operators put it before.
                    bool isPrefix = descriptor.Name != "FACTORIAL" && descriptor.Name != "PERCENT";
                    return Factory.CreateInlineUnaryNode(descriptor.OperatorSymbol.Value, descriptor.OperatorSymbolMargin, isPrefix);
                }
            }
            // A kind this editor shows no operator for is shown as its s-expression.
            var text = Factory.CreateTextNode();
            // Kinds with no symbol and no dedicated node show their s-expression as plain text.
            text.NodeInfo = new ValueNodeInfo(node, node.SExpression);
            return text;
        }

        /// <summary>
        /// The arguments of a function in their parentheses, separated by commas.
        /// </summary>
        private IVisualMathNode Arguments(IEnumerable<MathNode> arguments, MathNode result)
        {
            var parens = Factory.CreateGroupingNode();
            SetChildren(parens, Separated(arguments, result));
            return parens;
        }

        /// <summary>
        /// The nodes separated by commas.
        /// </summary>
        private IVisualMathNode Separated(IEnumerable<MathNode> nodes, MathNode result)
        {
            // With no arguments this stays null, so an empty argument list gives null to the
            // grouping node.
            IVisualMathNode list = null;
            foreach (var argument in nodes)
            {
                var visual = Build(argument, result);
                if (list == null)
                {
                    list = visual;
                    continue;
                }
                var separator = Factory.CreateArgSeparatorNode();
                // Folds to the left: for a, b, c this gives sep(sep(a, b), c), each separator
                // holding the list so far and the next item.
                SetChildren(separator, list, visual);
                list = separator;
            }
            return list;
        }

        /// <summary>
        /// The side a limit is taken from: '-' from the left, '+' from the right, else a placeholder.
        /// </summary>
        private IVisualMathNode LimitSide(MathNode side)
        {
            var visual = Factory.CreateLimitSideNode();
            // The side does not pass through Build, so it is added to the map here so that
            // ShowCaret can find it.
            _visuals[side] = (VisualMathNode)visual;
            var value = side.Text == "-" ? LimitSideNodeInfo.LimitSide.Left
                : side.Text == "+" ? LimitSideNodeInfo.LimitSide.Right
                : LimitSideNodeInfo.LimitSide.Placeholder;
            visual.NodeInfo = new LimitSideNodeInfo(side, value);
            return visual;
        }

        private IVisualMathNode Result(MathNode result)
        {
            // The result is built with a null result, since it has no evaluation of its own; with
            // no result an empty result node holds the slot.
            return result == null ? Factory.CreateEmptyEvalResult() : Build(result, null);
        }

        /// <summary>
        /// Puts the children in their slots, each in the format its slot asks for.
        /// </summary>
        private static void SetChildren(IVisualMathNode parent, params IVisualMathNode[] children)
        {
            for (int i = 0; i < children.Length; i++)
            {
                // A fresh format per slot, so a size asked for by one slot is not passed on to the
                // next.
                var format = new MathFormatValues();
                parent.ModifyChildMathFormat(i, format);
                // Only font size is copied across; a slot that sets no size leaves the child's own
                // size in place.
                if (format.FontSize.HasValue)
                {
                    children[i].MathFormat.FontSize = format.FontSize;
                }
            }
            // Formats are set before the children are attached, so the parent's first layout
            // already sees them.
            parent.BuildChildren(children);
        }

        #endregion

        #region Layout

        /// <summary>
        /// With nothing shown, all three baselines are 0.
        /// </summary>
        public override double TextBaselineY => _rootNode?.TextBaselineY ?? 0;

        public override double EffectiveBaselineY => _rootNode?.EffectiveBaselineY ?? 0;

        public override double EffectiveScriptBaselineY => _rootNode?.EffectiveScriptBaselineY ?? 0;

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            // Before the first Show, the region takes up no space.
            if (_rootNode == null)
            {
                return new Size();
            }
            // The root is measured unconstrained and the region takes its size, so the available
            // size is not used.
            _rootNode.MeasureMathNode(Valbeza.Wpf.WpfUtils.SizeInfinity);
            return _rootNode.DesiredSize;
        }

        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            // The root sits at the region's origin at its measured size; the region reports the
            // size it was given.
            _rootNode?.ArrangeMathNode(new Rect(_rootNode.DesiredSize));
            return finalSize;
        }

        internal override System.Windows.Media.HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            // The point is mapped into the root's coordinates and the search goes on there; with
            // no root the result is null.
            return _rootNode?.GetNodeAtPoint(TransformToDescendant(_rootNode).Transform(hitPoint));
        }

        #endregion
    }
}
