using System;
using System.Windows;
using System.Windows.Input;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;

namespace Spirit
{
    /// <summary>
    /// The command of a ribbon button that runs only while the licence enables its functionality;
    /// otherwise clicking it shows the freemium about box beside the button. A copy of the button
    /// (on the quick access toolbar) gets its own wrapper, tied to the copy.
    /// </summary>
    public class UIFunctionalityCommandWrapper : ICommand
    {
        public UIFunctionalityCommandWrapper(RoutedCommand command, EnumFunctionalityKey functionalityKey, UIElement owner)
        {
            Command = command;
            FunctionalityKey = functionalityKey;
            Owner = owner;
        }

        public UIFunctionalityCommandWrapper(UIFunctionalityCommandWrapper wrapper, UIElement owner)
            : this(wrapper.Command, wrapper.FunctionalityKey, owner)
        {
        }

        public RoutedCommand Command { get; }

        public EnumFunctionalityKey FunctionalityKey { get; }

        public UIElement Owner { get; }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// A locked button stays clickable, so that the click can tell what it needs.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return !FunctionalityService.Instance.IsFunctionalityEnabled(FunctionalityKey)
                   || Command.CanExecute(parameter, Keyboard.FocusedElement);
        }

        public void Execute(object parameter)
        {
            if (!FunctionalityService.Instance.IsFunctionalityEnabled(FunctionalityKey))
            {
                FunctionalitiesLimitationCommands.DisplayFreemiumAboutBox.Execute(
                    new DisplayFreemiumAboutBoxCommandParameter(Owner, FunctionalityKey), Owner);
                return;
            }
            Command.Execute(parameter, Keyboard.FocusedElement);
        }
    }
}
