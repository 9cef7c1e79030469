/*
 * A visual binary operator node that also supplies its own WPF visibility for the operator.
 */
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    public interface IVisualBinaryOperatorNodeWithCustomVisibility : IVisualBinaryOperatorNode
    {
        Visibility CustomOperatorVisibility { get; }
    }
}
