/*
 * Exposes the view model, with its inputs, behind a scriptable input control node, for automation
 * use.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.InputControls;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    public interface IVisualInputScriptableControlNodeAutomation
    {
        InputScriptableControlViewModelWithInputs ViewModel { get; }
    }

}
