using System.Windows;
using System.Windows.Input;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.FunctionalitiesLimitation
{
    /// <summary>
    /// What the freemium about box is shown for: the limited functionality and the item it is
    /// placed next to.
    /// </summary>
    public class DisplayFreemiumAboutBoxCommandParameter
    {
        public DisplayFreemiumAboutBoxCommandParameter(object lockedItem, EnumFunctionalityKey functionalityKey)
        {
            LockedItem = lockedItem;
            FunctionalityKey = functionalityKey;
        }

        public object LockedItem { get; }

        public EnumFunctionalityKey FunctionalityKey { get; }
    }

    public static class FunctionalitiesLimitationCommands
    {
        /// <summary>
        /// Shows the box that tells what a limited functionality needs; the parameter is a
        /// <see cref="DisplayFreemiumAboutBoxCommandParameter"/>.
        /// </summary>
        public static readonly RoutedUICommand DisplayFreemiumAboutBox =
            new RoutedUICommand("Display Freemium About Box", "DisplayFreemiumAboutBox", typeof(FunctionalitiesLimitationCommands));
    }

    /// <summary>
    /// Wraps a command for an input binding so that it runs only while its limited functionality
    /// is enabled; otherwise executing it asks for the freemium about box instead.
    /// </summary>
    public class InputBindingFunctionalityCommandWrapper : ICommand
    {
        private readonly RoutedCommand _command;

        public InputBindingFunctionalityCommandWrapper(RoutedCommand command)
        {
            _command = command;
        }

        public event System.EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }

        public bool CanExecute(object parameter)
        {
            return IsFunctionalityEnabled(parameter) && _command.CanExecute(parameter, Keyboard.FocusedElement);
        }

        public bool CanExecute(object parameter, IInputElement target)
        {
            return IsFunctionalityEnabled(parameter) && _command.CanExecute(parameter, target);
        }

        public void Execute(object parameter)
        {
            Execute(parameter, Keyboard.FocusedElement);
        }

        public void Execute(object parameter, IInputElement target)
        {
            if (!IsFunctionalityEnabled(parameter))
            {
                FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox.Execute(
                    new DisplayFreemiumAboutBoxCommandParameter(target, GetFunctionalityKey(parameter)), target);
                return;
            }
            _command.Execute(parameter, target);
        }

        private bool IsFunctionalityEnabled(object parameter)
        {
            // A command without a key, or a parameter that its tables don't name, is not limited.
            if (_command is RoutedUICommandWithFunctionalityKey
                || _command is RoutedUICommandWithFunctionalityParameterKey parameterKeyed
                && parameterKeyed.TryGetFunctionalityKey(parameter, out _))
            {
                return FunctionalityService.Instance.IsFunctionalityEnabled(GetFunctionalityKey(parameter));
            }
            return true;
        }

        private EnumFunctionalityKey GetFunctionalityKey(object parameter)
        {
            if (_command is RoutedUICommandWithFunctionalityKey keyed)
            {
                return keyed.FunctionalityKey;
            }
            if (_command is RoutedUICommandWithFunctionalityParameterKey parameterKeyed
                && parameterKeyed.TryGetFunctionalityKey(parameter, out var key))
            {
                return key;
            }
            return EnumFunctionalityKey.Undefined;
        }
    }
}
