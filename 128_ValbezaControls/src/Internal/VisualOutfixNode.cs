/*
 * Abstract base for a node whose content sits between two fences laid out horizontally or
 * vertically. Subclasses supply the fences, the content nodes and the size without fences, and
 * both fences are navigation stops. The IVisualNode Loaded event and IsLoaded are forwarded to the
 * element's own WPF members.
 */
using System.Windows;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    internal abstract class VisualOutfixNode : VisualMathNode, IVisualOutfixNode
    {
        public abstract IVisualMathNode LeftFence { get; }

        public abstract IVisualMathNode RightFence { get; }

        public abstract VisualMathNode[] NodeChildren { get; }

        public abstract Size DesiredSizeWithoutFences { get; }

        public abstract void SetParensVisibility(Visibility visibility);

        public abstract bool Horizontal { get; }

        public override IVisualMathNode[] NavigatableParts => new[] { LeftFence, RightFence };

        protected VisualOutfixNode()
        {
        }

        /// <summary>
        /// Explicit implementation, so code that holds only an IVisualNode subscribes to the
        /// element's own Loaded event.
        /// </summary>
        event RoutedEventHandler IVisualNode.Loaded
        {
            add => Loaded += value;
            remove => Loaded -= value;
        }

        bool IVisualNode.IsLoaded => IsLoaded;
    }
}
