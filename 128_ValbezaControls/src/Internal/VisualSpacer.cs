using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.Internal {

    /// <summary>
    /// Represents a keyboard entered space in the equation preview control to add blank
    /// space to an Iteration Variable Interval.
    /// </summary>
    internal class VisualSpacer : VisualSymbolNode {
        /// <summary>
        /// The blank is a space glyph; only its horizontal margin is set here.
        /// </summary>
        public VisualSpacer() : base(' ') {
            HorizontalMargin = SymbolMargin.HALF;
        }
    }

}
