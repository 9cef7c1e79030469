using System.Windows.Media;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    internal static class VisualExtensions
    {
        /// <summary>
        /// The transform into a node of the display, which is a visual.
        /// </summary>
        public static GeneralTransform TransformToDescendant(this Visual visual, IVisualMathNode descendant)
        {
            return visual.TransformToDescendant((Visual)descendant);
        }
    }
}
