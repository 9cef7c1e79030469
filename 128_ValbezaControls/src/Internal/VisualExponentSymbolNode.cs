/*
 * Caret operator symbol whose arrange reports its desired size minus all four margins, so the
 * arranged size excludes the margin.
 */
using System.Windows;

namespace Valbeza.Controls.Internal {
    internal class VisualExponentSymbolNode : VisualSymbolNode {
        public VisualExponentSymbolNode() : base('^') { }

        protected override Size ArrangeStaticLayout(Size finalSize) {
            return new Size(DesiredSize.Width - Margin.Left - Margin.Right,
                DesiredSize.Height - Margin.Top - Margin.Bottom);
        }
    }
}
