/*
 * Keeps one property of an element in step with another property of the same element, and the
 * source side wins. Attach binds PathToSource one way into SourceValueConnector and PathToTarget
 * two way to TargetValueConnector. Each new source value is copied into the target connector and
 * through the two-way binding into the element. If the target is changed away from a value that
 * matched the source, OnValueChanged puts the source value back. PropertyBindersCollection
 * attaches or detaches each binder it holds to one element.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Valbeza.Undo;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public class PropertiesBinder : DependencyObject, IAttachedBehavior, IOneTimePropertyOwner
    {
        private static readonly Type _typeOfThis = typeof(PropertiesBinder);

        /// <summary>
        /// The new source value is written into the target connector, and the two-way target
        /// binding carries it to the element.
        /// </summary>
        public static readonly DependencyProperty SourceValueConnectorProperty = DependencyProperty.Register("SourceValueConnector", typeof(object), _typeOfThis,
    new PropertyMetadata(null, (DependencyObject sender, DependencyPropertyChangedEventArgs args) => { sender.SetValue(TargetValueConnectorProperty, args.NewValue); }));
        public static readonly DependencyProperty TargetValueConnectorProperty = DependencyProperty.Register("TargetValueConnector", typeof(object), _typeOfThis, new PropertyMetadata(null, OnValueChanged));

        private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Example: source and target are both 5, and the element's target property is set to
            // 7. The old value 5 matches the source and the new value 7 does not, so the target is
            // reset to 5. When the source itself moves to 6, the callback copies 6 into the
            // target; the old target 5 no longer matches, so the copy stands.
            var sourceValue = sender.GetValue(SourceValueConnectorProperty);

            // Make sure only the target can be changed, not the source.
            if (Equals(sourceValue, args.OldValue) && !Equals(sourceValue, args.NewValue))
            {
                // This gets pushed back to the source as well.
                sender.SetValue(TargetValueConnectorProperty, sourceValue);

                // When a binding exists, UpdateSource is also queued at DataBind priority, so the
                // restored value is written to the element again after the current binding work.
                // The expression is fetched anew because it may be gone by then.
                if (BindingOperations.GetBindingExpression(sender, TargetValueConnectorProperty) != null)
                {
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        var bindingExpr = BindingOperations.GetBindingExpression(sender, TargetValueConnectorProperty);

                        if (bindingExpr != null)
                        {
                            bindingExpr.UpdateSource();
                        }
                        else
                        {
                            DebugTools.DevAssert(false, "BindingExpression is null for " + TargetValueConnectorProperty.Name);
                        }
                    }), System.Windows.Threading.DispatcherPriority.DataBind);
                }
            }
        }

        public object SourceValueConnector
        {
            get { return GetValue(SourceValueConnectorProperty); }
            set { SetValue(SourceValueConnectorProperty, value); }
        }

        public object TargetValueConnector
        {
            get { return GetValue(TargetValueConnectorProperty); }
            set { SetValue(TargetValueConnectorProperty, value); }
        }

        private string _pathToSource;
        /// <summary>
        /// A second non-empty value throws InvalidOperationException, so each path is fixed once it
        /// is set.
        /// </summary>
        public string PathToSource
        {
            get { return _pathToSource; }
            set
            {
                this.OneTimeSetExt(ref _pathToSource, value, "PathToSource");
            }
        }

        private string _pathToTarget;
        public string PathToTarget
        {
            get { return _pathToTarget; }
            set
            {
                this.OneTimeSetExt(ref _pathToTarget, value, "PathToTarget");
            }
        }
        /// <summary>
        /// Blocking is on by default. XAML sets properties after construction, and Attach reads the
        /// flag, so it can still be turned off there.
        /// </summary>
        public PropertiesBinder()
        {
            BlockUndoWhenBindingToTarget = true;
        }

        /// <summary>
        /// This exists for the rare situations when you need to bind from the model to the view, while preserving the model's state.
        /// </summary>
        public bool BlockUndoWhenBindingToTarget { get; set; }

        #region IAttachedBehavior Members

        public void Attach(FrameworkElement sourceElem)
        {
            // The source binding is made first, so both connectors already hold the source value
            // when the target binding is created.
            if (!string.IsNullOrEmpty(PathToSource))
            {
                BindingOperations.SetBinding(this, SourceValueConnectorProperty, new Binding(PathToSource) { Source = sourceElem, Mode = BindingMode.OneWay });
            }

            if (!string.IsNullOrEmpty(PathToTarget))
            {
                if (BlockUndoWhenBindingToTarget)
                {
                    //The property must be empty before the undo command is created to make sure no previous undo text is preserved.
                    using (new CommandScope(new CompoundCommand()))
                    {
                        CreateTargetBinding(sourceElem);
                    }
                }
                else
                {
                    CreateTargetBinding(sourceElem);
                }
            }
        }

        private void CreateTargetBinding(FrameworkElement sourceElem)
        {
            // Captured before binding. The new two-way binding pulls in the element's current
            // target value; if that differs, OnValueChanged restores the source value and writes
            // it to the element, which the assertion then checks.
            var valuesMatch = Equals(TargetValueConnector, SourceValueConnector);

            BindingOperations.SetBinding(this, TargetValueConnectorProperty, new Binding(PathToTarget) { Source = sourceElem, Mode = BindingMode.TwoWay });

            //The target may overwrite the source binding via sender.SetValue(TargetValueConnectorProperty, args.NewValue); but if it does the target should be nonnull
            if (valuesMatch)
            {
                DebugTools.DevAssert(Equals(TargetValueConnector, SourceValueConnector), "Current value was overwritten for " + TargetValueConnectorProperty.Name);
            }
        }

        public void Detach(FrameworkElement element)
        {
            BindingOperations.ClearBinding(this, SourceValueConnectorProperty);
            BindingOperations.ClearBinding(this, TargetValueConnectorProperty);
        }

        #endregion
    }

    /// <summary>
    /// Attaches and detaches its binders in list order, each to the same element.
    /// </summary>
    public class PropertyBindersCollection : List<PropertiesBinder>, IAttachedBehavior
    {
        public void Attach(FrameworkElement element)
        {
            foreach (PropertiesBinder i in this)
            {
                i.Attach(element);
            }
        }

        public void Detach(FrameworkElement element)
        {
            foreach (PropertiesBinder i in this)
            {
                i.Detach(element);
            }
        }
    }
}
