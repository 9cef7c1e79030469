using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Node representing symbols with no real mathematical meaning
    /// </summary>
    internal class VisualLeafOperatorNode : VisualSymbolNode, IVisualLeafOperatorNode
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public VisualLeafOperatorNode(string symbol) : base(symbol, SymbolMargin.None)
        {
            // Initialize its math format
            VisualMathNode.SetOperatorFontProperties(this.MathFormat);
        }


        /// <summary>
        /// A leaf has no inner parts, so navigation sees only the node itself.
        /// </summary>
        public override IVisualMathNode[] NavigatableParts
        {
            get { return new IVisualMathNode[] { this }; }
        }

        /// <summary>
        /// This overridable method is called whenever the logical parent of this object changes.
        /// </summary>
        /// <param name="oldParent">
        /// Parent before switch.
        /// </param>
        /// <remarks>
        /// The new parent can be probed using LogicalParent property from
        /// the Visual base class.
        /// </remarks>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            // Do nothing for now
        }

        /// <summary>
        /// Return VisualMathNodeHitTestResult initalized depending on where inside visual
        /// hitpoint lies.
        /// </summary>
        /// <param name="hitPoint">
        /// Relative hit point
        /// </param>
        /// <remarks>
        /// This is the standard hit test for EditorPlaceholders and EditorSymbols
        /// since they only have operator at given position (Inherits from VisualLeafOperatorNode)
        /// </remarks>
        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            // Hits at or left of the left edge report Left, hits at or past the measured width
            // report Right, and anything in between reports no side. Only X is checked; Y is never
            // tested.
            if (hitPoint.X <= 0)
            {
                return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.None, hitPoint);
            }
            else if (hitPoint.X >= this.DesiredSize.Width)
            {
                return new VisualMathNodeHitTestResult(this, Direction.Right, Direction.None, hitPoint);
            }
            else
            {
                return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
            }
        }

        #region IVisualLeafOperatorNode Members

        /// <summary>
        /// These explicit members pass the interface's Loaded event straight through to the
        /// element's own event, so a handler added through IVisualNode is attached to the WPF
        /// element.
        /// </summary>
        event RoutedEventHandler IVisualNode.Loaded
        {
            add { base.Loaded += value; }
            remove { base.Loaded -= value; }
        }

        bool IVisualNode.IsLoaded
        {
            get { return base.IsLoaded; }
        }


        #endregion
    }
}
