/*
 * Stacks a symbolic-evaluation keyword node's child math nodes in one right-aligned column of a
 * matrix panel. The node is collapsed when its region neither shows the keywords nor has focus.
 * BuildChildren sizes the child array before children are assigned through the indexer, which
 * stores each one and adds it to the panel. Measure, arrange and hit testing all defer to the
 * panel.
 */
namespace Valbeza.Controls.Internal;

using global::System.Collections;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Windows;
using global::System.Windows.Media;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;

internal class VisualSymKeywordsStackNode : VisualMathNode
{
    private VisualMathNode[] _nodeChildren;
    private VisualMatrixContents _operandsPanel;

    public VisualSymKeywordsStackNode(VisualMathRegionNode mathRegion)
    {
        _operandsPanel = new();

        _operandsPanel.Columns = 1;
        _operandsPanel.ColumnAlignment = ColumnAlignments.RightAlign;
        this.Children.Add(_operandsPanel);

        // The node is collapsed only when both conditions fail, and this is checked once, at
        // construction.
        if(!mathRegion.SymbolicEvalKeywordsVisibilityState && !mathRegion.IsFocused )
        {
            this.Visibility = Visibility.Collapsed;
        }
    }

    public override double EffectiveBaselineY
    {
        get
        {
            // The baseline sits at the bottom of the measured height, so the whole stack lies
            // above it.
            return this.DesiredSize.Height;
        }
    }

    public override double EffectiveScriptBaselineY
    {
        get
        {
            return 0;
        }
    }

    public override double TextBaselineY
    {
        get
        {
            // This reads the first child, so at least one child must already be assigned.
            return _nodeChildren[0].TextBaselineY;
        }
    }

    internal override HitTestResult GetNodeAtPoint(Point hitPoint)
    {
        var pointInMatrix = this.TransformToDescendant(_operandsPanel).Transform(hitPoint);
        // The point is mapped into the panel's coordinates to find the cell, then mapped again
        // into that cell's own space.
        var mathNodeInMatrix = _operandsPanel.CellFromPoint(pointInMatrix);
        var transformation = this.TransformToDescendant(mathNodeInMatrix);
        return mathNodeInMatrix.GetNodeAtPoint(transformation.Transform(hitPoint));
    }

    public override void BuildChildren(IVisualMathNode[] children)
    {
        // The indexer setter writes into this array, so it must be allocated before any child is
        // assigned.
        _nodeChildren = new VisualMathNode[children.Length];
        base.BuildChildren(children);
    }

    public override IVisualMathNode this[int index]
    {
        get
        {
            return _nodeChildren[index];
        }
        set
        {
            var mathNode = (VisualMathNode)value;
            // Count() is the array length fixed in BuildChildren, so this checks for a single
            // slot, not for how many slots are filled.
            if ((mathNode is VisualPlaceholderNode) && (_nodeChildren.Count() == 1))
            {
                mathNode.ShowOperatorOnlyWhenActive = true;
            }
            _nodeChildren[index] = mathNode;
            // Panel order follows the order of assignment, not the index.
            _operandsPanel.Children.Add(mathNode);
        }
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        _operandsPanel.Measure(availableSize);
        Size finalSize = new(_operandsPanel.DesiredSize.Width, _operandsPanel.DesiredSize.Height);
        this.FireMeasureOverideCompleted();
        return finalSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        // The panel is placed at the origin at its own desired size, and finalSize is not used.
        _operandsPanel.Arrange(new(new System.Windows.Point(0.0, 0.0), _operandsPanel.DesiredSize));
        return this.DesiredSize;
    }
}
