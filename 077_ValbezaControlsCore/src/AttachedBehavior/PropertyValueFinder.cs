/*
 * Copies a value kept by an ancestor into a dependency property of an element. The finder names
 * the property by PropertyName and PropertyOwnerType, each settable once. InitializeValue looks up
 * a PropertyValueKeeper under the key the finder is stored with and sets the property only when
 * the element has no local value. Any exception, such as a missing keeper or an unknown property,
 * is reported through an assertion and leaves the property untouched.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public class PropertyValueFinder : PropertyValueBase, IOneTimePropertyOwner
    {
        private string _propertyName;
        public string PropertyName
        {
            get { return _propertyName; }
            set
            {
                this.OneTimeSetExt(ref _propertyName, value, "PropertyName");
            }
        }

        private object _propertyProviderKey;
        public object PropertyProviderKey
        {
            get { return _propertyProviderKey; }
            private set
            {
                this.OneTimeSetExt(ref _propertyProviderKey, value, "PropertyProviderKey");
            }
        }

        private Type _propertyOwnerType;
        public Type PropertyOwnerType
        {
            get { return _propertyOwnerType; }
            set
            {
                this.OneTimeSetExt(ref _propertyOwnerType, value, "PropertyOwnerType");
            }
        }

        public void InitializeValue(FrameworkElement element, object propertyProviderKey)
        {
            try
            {
                // The reference comparison skips a repeated call with the same key, which the
                // one-time setter would reject; a different key throws and lands in the catch.
                if (PropertyProviderKey != propertyProviderKey)
                {
                    PropertyProviderKey = propertyProviderKey;
                }

                // Get the dependency property from the name.
                DependencyPropertyDescriptor desc = DependencyPropertyDescriptor.FromName(PropertyName, PropertyOwnerType, element.GetType());
                DependencyProperty prop = desc.DependencyProperty;

                // Set the property value to the value in the value keeper resources...
                // ...only if a local value has not been set.
                if (!element.HasLocalValue(prop))
                {
                    // TryFindResource searches up the element tree, where
                    // ParentPropertyValueKeepers merge their keepers. The copy is a local value,
                    // so a later Loaded event finds HasLocalValue true and leaves it alone.
                    PropertyValueKeeper keeper = element.TryFindResource(PropertyProviderKey) as PropertyValueKeeper;
                    desc.SetValue(element, keeper.PropertyValue);
                }
            }
            catch (Exception ex)
            {
                DebugTools.DevAssert(false, ex.Message);
            }
        }
    }
}
