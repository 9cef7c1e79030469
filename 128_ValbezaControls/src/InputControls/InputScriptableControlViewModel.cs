/*
 * Scriptable control view model whose behaviour comes from the resizable base, with Model re-cast
 * to the scriptable model interface.
 */
namespace Valbeza.Controls.InputControls;

public class InputScriptableControlViewModel : InputResizableControlViewModel, IInputScriptableControlViewModel
{
    public InputScriptableControlViewModel( IInputScriptableControlModel model ) : base( model )
    {
    }


    private IInputScriptableControlModel Model => (IInputScriptableControlModel) _model;
}
