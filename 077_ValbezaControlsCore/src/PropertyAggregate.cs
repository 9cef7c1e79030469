/*
 * Sets dependency property values through the undo command buffer, so each change made by
 * SetPropertyValueWithCommand can be undone and redone. One UndoableCommand wraps execute, undo
 * and redo closures over the property, its old value and its new value, and each raises
 * PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Valbeza.Undo;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// An aggregation of model properties whose values are set through undoable commands.
    /// </summary>
    public abstract class PropertyAggregate : DependencyObject, INotifyPropertyChanged
    {
        #region Properties & Methods

        public virtual void SetPropertyValueWithCommand(ICommand command, SetPropertyValueCommandParameter param)
        {
            // The ICommand argument is not used; only the parameter's property and value matter.
            SetPropertyValueWithCommand(param.DependencyProp, param.DependencyPropVal);
        }

        protected void SetPropertyValueWithCommand(DependencyProperty dependencyProperty, Object value)
        {
            // The old value is read at call time, and undo always restores it, even if the
            // property changed in between.
            var oldValue = GetValue(dependencyProperty);
            var nestedCommand = new CompoundCommand();
            var execute = new DelegateFunction0<bool>( () =>
            {
                // SetValue runs inside a CommandScope on nestedCommand; undo reverses
                // nestedCommand before restoring oldValue, and redo replays it before setting the
                // value again.
                using (new CommandScope(nestedCommand))
                {
                    SetValue(dependencyProperty, value);    
                }

                FirePropertyChanged(new PropertyChangedEventArgs(dependencyProperty.Name));
                return true;
            });
            var unexecute = new Delegate0( () =>
            {
                nestedCommand.Undo();
                SetValue(dependencyProperty, oldValue);
                FirePropertyChanged(new PropertyChangedEventArgs(dependencyProperty.Name));
            });
            var reexecute = new Delegate0( () =>
            {
                nestedCommand.Redo();
                SetValue(dependencyProperty, value);
                FirePropertyChanged(new PropertyChangedEventArgs(dependencyProperty.Name));
            });

            var propertyValueCommand = new UndoableCommand("Set Property Value", execute, unexecute, reexecute);

            CommandBuffer.Execute(propertyValueCommand, null);
        }

        #endregion

        #region Notifiers

        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event is not raised.
            if (PropertyChanged != null) PropertyChanged(this, e);
        }

        #endregion


    }
}
