using Valbeza.Controls.InputControls;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Implements common functionality for all scriptable input controls
    /// </summary>
    public class BaseScriptableInputControl : InputControl, IInputScriptableControlBase
    {
        /// <summary>
        /// View model to which control is attached
        /// </summary>
        public IInputScriptableControlViewModel ViewModel => (IInputScriptableControlViewModel)_viewModel;

        ///<inheritdoc/>
        public BaseScriptableInputControl()
        {
        }
    }
}
