using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.EquationEditor.View
{
    /// <summary>
    /// An element of an equation's display: where it is on the screen and where its text sits.
    /// </summary>
    public interface IVisualNode
    {
        Rect ScreenBounds { get; }

        /// <summary>
        /// The screen bounds of the node's ink, which can reach past <see cref="ScreenBounds"/>.
        /// </summary>
        Rect ScreenInkBounds { get; }

        Point ScreenCenterPoint { get; }

        Point AlignmentPoint { get; }

        double InkedHeight { get; }

        double TextBaselineY { get; }

        IVisualMathNode ParentNode { get; }

        event RoutedEventHandler Loaded;

        bool IsLoaded { get; }
    }

    /// <summary>
    /// The display of a node of the math tree. Its children are the displays of the node's
    /// children, by slot.
    /// </summary>
    public interface IVisualMathNode : IVisualNode
    {
        IVisualMathNode this[int index] { get; set; }

        /// <summary>
        /// What the node shows (its text, its label), from the math tree.
        /// </summary>
        INodeInfo NodeInfo { get; set; }

        IMathFormatDobjController MathFormat { get; }

        void ModifyChildMathFormat(int childIndex, MathFormatValues childMathFormat);

        bool IsMonoLine { get; set; }

        bool HideSubTreeFromClicks { get; set; }

        bool HideFromClicks { get; set; }

        /// <summary>
        /// Puts the children's displays in their slots.
        /// </summary>
        void BuildChildren(IVisualMathNode[] children);

        /// <summary>
        /// The parts of the operator itself that the caret visits.
        /// </summary>
        IVisualMathNode[] NavigatableParts { get; }

        /// <summary>
        /// The elements that make the operator, for the insert and overtype marks.
        /// </summary>
        IEnumerable<UIElement> CoreElements { get; }

        IEnumerable<UIElement> CoreElementsTopLine { get; }

        double EffectiveBaselineY { get; }

        double EffectiveScriptBaselineY { get; }
    }

    public interface IVisualBinaryOperatorNode : IVisualMathNode
    {
    }

    public interface IVisualUnaryOperatorNode : IVisualMathNode
    {
        IVisualMathNode Child { get; set; }
    }

    public interface IVisualOutfixNode : IVisualMathNode
    {
    }

    public interface IVisualPairNaryNode : IVisualMathNode
    {
    }

    public interface IVisualTextNode : IVisualMathNode
    {
    }

    public interface IVisualIdNode : IVisualMathNode
    {
    }

    public interface IVisualSymbolNode : IVisualMathNode
    {
    }

    public interface IVisualLeafOperatorNode : IVisualMathNode
    {
    }

    public interface IVisualLimitSideNode : IVisualMathNode
    {
    }

    public interface IVisualPlaceholderNode : IVisualMathNode
    {
    }

    public interface IVisualMatrixNode : IVisualMathNode
    {
    }

    public interface IVisualApply : IVisualMathNode
    {
    }

    public interface IVisualAtomicTextLeafNode : IVisualMathNode
    {
    }

    public interface IVisualEmptyResultNode : IVisualMathNode
    {
    }

    public interface IVisualEvalNode : IVisualBinaryOperatorNode
    {
    }

    public interface IVisualInputControlNode : IVisualMathNode
    {
    }

    public interface IVisualComboBoxControlNode : IVisualInputControlNode
    {
        /// <summary>
        /// A copy of the data of the control's table.
        /// </summary>
        ComboBoxInputControlData ComboBoxData { get; }

        IEditableComboBoxVisualTable EditableComboBoxTable { get; }

        bool IsDropDownOpen { get; set; }

        /// <summary>
        /// Whether the frame of the table editor shows.
        /// </summary>
        bool IsEditorFrameVisible { get; }

        bool IsEditModeActive { get; }

        /// <summary>
        /// The text the control shows for its selected row.
        /// </summary>
        string GetSelectedDisplayedText { get; }

        void SetSelectedIndex(int index);
    }

    /// <summary>
    /// A binary operator shown on one line or, when it does not fit, on two.
    /// </summary>
    public interface IVisualVariantLineBinaryOperatorNode : IVisualBinaryOperatorNode, IVisualVariantLineBinaryOperatorValues
    {
    }

    /// <summary>
    /// The measures of a binary operator that may take two lines.
    /// </summary>
    public interface IVisualVariantLineBinaryOperatorValues
    {
        bool IsMultiline { get; }

        double TopLineWidth { get; }

        double TopLineHeight { get; }

        double TopLineBaseLine { get; }

        double BottomLineWidth { get; }

        double BottomLineHeight { get; }

        double BottomLineBaseLine { get; }

        double InHOffset { get; set; }

        double InTopLineVOffset { get; set; }

        double InBottomLineVOffset { get; set; }

        double TotalHeight { get; }

        double TotalLinesHeightAboveBottom { get; }

        bool UseZeroCache { get; set; }

        /// <summary>
        /// How many times the measure that started at the outermost operator reached this one.
        /// </summary>
        int MeasureCallFromRoot { get; }

        void SetMeasureCallFromRoot(int callNumber);
    }
}
