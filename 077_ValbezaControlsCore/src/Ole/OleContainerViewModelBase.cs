using System;
using System.Windows.Input;

namespace Valbeza.Controls.Core.Ole
{
    /// <summary>
    /// What the view models of all OLE containers share: the command that activates the object
    /// out of place or deactivates it (a double click).
    /// </summary>
    public abstract class OleContainerViewModelBase : ViewModelBase
    {
        private static readonly Type _typeOfThis = typeof(OleContainerViewModelBase);

        public static readonly RoutedCommand ToggleActiveState = new RoutedCommand(nameof(ToggleActiveState), _typeOfThis, new InputGestureCollection
        {
            new MouseGesture(MouseAction.LeftDoubleClick)
        });
    }
}
