using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Internal implementation of a <see cref="VisualMathNode"/> that represents a symbolic evaluation 
    /// node in a math expression notation. Symbolic evaluation nodes are composed of an arrow 
    /// symbol around the keywords, and three (3) operand children: the expression, the keywords 
    /// and the result.
    /// </summary>
    internal class VisualSymbolicEvaluationNode : VisualMathNode
    {
        private const double KEYWORD_HORIZONTAL_PADDING = 4.0;
        private SymbolicEvaluationLayoutManager _layout;

        /// <summary>
        /// Child count comes from the shared descriptor table entry, which fixes the size of
        /// _nodeChildren.
        /// </summary>
        private static readonly MathNodeDescriptor _symEvalDescriptor = DefaultDescriptorTable.Default["SYMBOLIC_EVALUATION"];

        /// <summary>
        /// Fixed child order: expression, keywords, result; layout and hit testing index children
        /// this way.
        /// </summary>
        private const int _expressionOperandIndex = 0;
        private const int _keywordsOperandIndex = 1;
        private const int _resultOperandIndex = 2;

        private readonly VisualMathNode[] _nodeChildren = new VisualMathNode[_symEvalDescriptor.ChildCount];
        private readonly Fence _symEvalSymbol = HorizontalFence.CreateRightwardsArrow();


        /// <summary>
        /// Creates a new instance of a <see cref="VisualSymbolicEvaluationNode"/> class,
        /// </summary>
        public VisualSymbolicEvaluationNode()
        {
            // The arrow is added as a visual child before any operand, so it is always present.
            this.Children.Add( _symEvalSymbol );
        }

        /// <inheritdoc/>
        public override bool IsMonoLine
        {
            get { return VisualSymbolNode.GetIsMonoLine( this.SymEvalSymbol ); }
            set { VisualSymbolNode.SetIsMonoLine( this.SymEvalSymbol, value ); }
        }


        public override IVisualMathNode this[int index]
        {
            get
            {
                return _nodeChildren[index];
            }
            set
            {
                // An index equal to ChildCount passes this check and then fails on the array
                // write.
                if (index > _symEvalDescriptor.ChildCount)
                    throw new InvalidOperationException( string.Format("Index cannot be greater than {0} when adding child nodes to a symbolic evaluation.", _symEvalDescriptor.ChildCount - 1) );

                VisualMathNode elem = (VisualMathNode)value;

                // Keywords cannot be editable and should be disabled
                if (index == _keywordsOperandIndex)
                {
                    // A placeholder in the keyword slot shows its operator only when active; real
                    // keywords always show it.
                    if(elem is VisualPlaceholderNode)
                    {
                        elem.ShowOperatorOnlyWhenActive = true;
                    }
                    else
                    {
                        elem.ShowOperatorOnlyWhenActive = false;
                    }
                }

                // A previous child at this index is taken out of Children before the new one is
                // added.
                if (_nodeChildren[index] != null)
                    this.Children.Remove( _nodeChildren[index] );
                _nodeChildren[index] = elem;
                this.Children.Add( elem );
            }
        }


        private SymbolicEvaluationLayoutManager Layout
        {
            get 
            {
                // Reading the layout before any measure forces an unconstrained measure so callers
                // never get null.
                if (_layout == null)
                    Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );

                return _layout; 
            }
            set { _layout = value; }
        }

        /// <inheritdoc/>
        public override IEnumerable<UIElement> CoreElements
        {
            get
            {
                yield return this.SymEvalSymbol;
                yield return (UIElement)this[_keywordsOperandIndex];
            }
        }

        public VisualMathNode[] NodeChildren => _nodeChildren;

        public Fence SymEvalSymbol => _symEvalSymbol;

        public Point SymEvalSymbolTopLeft => this.Layout.SymEvalSymbolRect.TopLeft;

        /// <inheritdoc/>
        public override double TextBaselineY
            => this._layout == null ? default : this.Layout.TextBaselineOffset;


        /// <inheritdoc/>
        public override double EffectiveBaselineY => TextBaselineY;

        /// <inheritdoc/>
        public override double EffectiveScriptBaselineY => _nodeChildren[_resultOperandIndex].EffectiveScriptBaselineY;

        public void SetVisibilityOfOperatorSymbol(Visibility visibility) => this.SymEvalSymbol.Visibility = visibility;

        /// <inheritdoc/>
        internal override HitTestResult GetNodeAtPoint( Point hitPoint )
        {
            // Determine which child's the point is closest to.
            LayoutChildType closestChildType;
            int closestChildIndex;
            Direction fromDirection;
            Layout.FindClosestChild( hitPoint, out closestChildType, out closestChildIndex, out fromDirection );

            // If one of the operands is the closest, forward the task to it.
            if (closestChildType == LayoutChildType.Operand)
            {
                var child = _nodeChildren[closestChildIndex];
                var transform = this.TransformToDescendant( child );

                return child.GetNodeAtPoint( transform.Transform( hitPoint ) );
            }

            // Otherwise, the operator symbol is closest to the point, so return it.
            return new VisualMathNodeHitTestResult( this, Direction.Down, closestChildIndex, hitPoint );
        }

        /// <inheritdoc/>
        public override IVisualMathNode[] NavigatableParts
            => new IVisualMathNode[] { this.SymEvalSymbol };

        /// <inheritdoc/>
        protected override Size MeasureStaticLayout( Size availableSize )
        {
            // Measure the on-screen desired size of children and symbols ...

            _nodeChildren.Each( child =>
            {
                child.Measure( availableSize );
            } );
            var keywordSize = _nodeChildren[_keywordsOperandIndex].DesiredSize;
            // The arrow spans the keywords plus 4 units of padding, e.g. keywords 30 wide give an
            // arrow 34 wide.
            SymEvalSymbol.ContentSize = new Size( keywordSize.Width + KEYWORD_HORIZONTAL_PADDING, keywordSize.Height );
            // The arrow must be measured after ContentSize is set so its DesiredSize matches the
            // keywords.
            this.SymEvalSymbol.Measure( availableSize );


            // Adapt on-screen measurements into a layout ...

            var requestedChildPlacement= new []
            {
                new LayoutItem( this._nodeChildren[_expressionOperandIndex].DesiredSize, this._nodeChildren[_expressionOperandIndex].TextBaselineY ),
                new LayoutItem( this._nodeChildren[_keywordsOperandIndex].DesiredSize, this._nodeChildren[_keywordsOperandIndex].TextBaselineY ),
                new LayoutItem( this._nodeChildren[_resultOperandIndex].DesiredSize, this._nodeChildren[_resultOperandIndex].TextBaselineY),
            };

            // The symbol is passed separately so the layout manager can place it around the
            // keywords.
            var requestedSymbolPlacement = new[]
            {
                new LayoutItem( SymEvalSymbol.DesiredSize, this.SymEvalSymbol.TextBaselineY )
            };

            // A fresh layout is built on every measure; arrange uses the last one.
            this.Layout = new SymbolicEvaluationLayoutManager( requestedChildPlacement, requestedSymbolPlacement );
            this.Layout.Arrange();
            return this.Layout.DesiredSize;
        }

        /// <inheritdoc/>
        protected override Size ArrangeStaticLayout( Size finalSize )
        {
            // Child rects are taken by index, so ChildItems must keep the same order as
            // _nodeChildren.
            _nodeChildren.EachWithIndex( (i, child) =>
            {
                child.ArrangeMathNode( this.Layout.ChildItems[i].Rect );
            } );

            // Uses the field directly; arrange assumes measure has already set the layout.
            this.SymEvalSymbol.ArrangeMathNode( this._layout.SymEvalSymbolRect );
            return this.DesiredSize;
        }
    }
}
