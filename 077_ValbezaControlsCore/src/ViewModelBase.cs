using System;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Base for view models. It raises PropertyChanged, owns a CommandBindingCollection built
    /// through the helpers below, and clears that collection on Dispose.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public virtual string DisplayName { get; protected set; }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void ModelPropertyChanged(string propertyName)
        {

        }

        /// <summary>
        /// Handler for a model's PropertyChanged. The subclass hook runs first; the notification is
        /// re-raised only when this view model has a property of the same name.
        /// </summary>
        protected void ModelPropertyChangedInner(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            string propertyName = propertyChangedEventArgs.PropertyName;
            ModelPropertyChanged(propertyName);

            // Forward property change notifications that the model propagated up to the view model, if 
            // this view model has the exact same property name. This is neccessary since the view model
            // has to fullfill the binding requirement Source - Model - ViewModel - View the model
            // cannot be bound to directly since the view should not have direct access to the model.
            if (TypeDescriptor.GetProperties(this)[propertyName] != null)
            {
                OnPropertyChanged(propertyName);
            }
        }

        private readonly CommandBindingCollection _commandBindings = new CommandBindingCollection();

        public void Dispose()
        {
            // Clearing first releases the lambdas that capture the execute and canExecute
            // delegates before subclass cleanup runs.
            CommandBindings.Clear();
            OnDispose();
        }

        protected virtual void OnDispose()
        {
        }
        
        public CommandBindingCollection CommandBindings
        {
            get { return _commandBindings; }
        }

        protected void CreateCommandBinding(ICommand command, Action<object> execute)
        {
            CreateCommandBinding(command, execute, null);
        }
        protected void CreateCommandBinding(ICommand command, Action<object> execute, Predicate<object> canExecute)
        {
            var binding = new CommandBinding(command);
            // Only the command parameter reaches the delegate; the sender is ignored.
            binding.Executed += (param1, param2) => execute(param2.Parameter);
            // Without canExecute no CanExecute handler is attached, and WPF then treats a binding
            // with an Executed handler as always executable.
            if (canExecute != null)
            {
                binding.CanExecute += (param1, param2) => param2.CanExecute = canExecute(param2.Parameter);
            }
            CommandBindings.Add(binding);
        }

        protected void CreateCommandBinding(ICommand command, Action<RoutedCommand, object> execute, Predicate<object> canExecute)
        {
            var binding = new CommandBinding(command);
            // Passes the command as well, so one delegate can serve several commands.
            binding.Executed += (param1, param2) => execute((RoutedCommand)param2.Command, param2.Parameter);
            if (canExecute != null)
            {
                binding.CanExecute += (param1, param2) => param2.CanExecute = canExecute(param2.Parameter);
            }
            CommandBindings.Add(binding);
        }

        /// <summary>
        /// Handles the tunnelling preview phase, so the delegate runs ahead of Executed handlers on
        /// the target and its ancestors.
        /// </summary>
        protected void CreatePreviewCommandBinding(ICommand command, Action<object> previewExecute, Predicate<object> previewCanExecute)
        {
            var binding = new CommandBinding(command);
            binding.PreviewExecuted += (System.Object sender, ExecutedRoutedEventArgs eventArgs) => previewExecute(eventArgs.Parameter);
            if (previewCanExecute != null)
            {
                binding.PreviewCanExecute += (System.Object sender, CanExecuteRoutedEventArgs eventArgs) => eventArgs.CanExecute = previewCanExecute(eventArgs.Parameter);
                // The same predicate also answers the bubbling phase, so the result does not
                // depend on which phase reaches this binding.
                binding.CanExecute += (System.Object sender, CanExecuteRoutedEventArgs eventArgs) => eventArgs.CanExecute = previewCanExecute(eventArgs.Parameter);
            }
            CommandBindings.Add(binding);
        }

        // Figures out the new value for a command that toggles a bool that is the bool property
        // if the property changes when isActive is set to true
        protected bool GetNewValue(bool isActive, bool currentValue, object parameter)
        {
            if (isActive)
            {
                return !currentValue;
            }
            else
            {
                // A bool parameter of true yields false whatever currentValue is. A null or
                // non-bool parameter falls back to toggling currentValue.
                if (parameter is bool)
                {
                    return !(bool)parameter;
                }
                return !currentValue;
            }
        }
    }
}
