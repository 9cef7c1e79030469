/*
 * Lets an object expose a WPF Geometry that describes its shape.
 */
using System.Windows.Media;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    internal interface IGeometryProvider
    {
        Geometry Geometry { get; }
    }
}
