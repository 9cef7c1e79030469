/*
 * Describes one property assignment as a command parameter: a target, the property name, the value
 * and an optional UserData. Because it is a Freezable with dependency properties, it can be
 * declared in XAML and its parts can be bound. DependencyProp turns the name into the matching
 * dependency property of the target when that target is a DependencyObject.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Valbeza.Controls.Core
{
    public class SetPropertyValueCommandParameter : Freezable
    {
        public static DependencyProperty TargetObjectProperty =
            DependencyProperty.Register(
                "TargetObject",
                typeof(IPropertyAggregate),
                typeof(SetPropertyValueCommandParameter));

        public static DependencyProperty PropertyNameProperty =
            DependencyProperty.Register(
                "PropertyName",
                typeof(string),
                typeof(SetPropertyValueCommandParameter),
                new PropertyMetadata(string.Empty, null, CoercePropertyName));

        public static DependencyProperty DependencyPropValProperty =
            DependencyProperty.Register(
                "DependencyPropVal",
                typeof(object),
                typeof(SetPropertyValueCommandParameter));

        /// <summary>
        /// The values go through the dependency properties, so PropertyName passes
        /// CoercePropertyName here as well. UserData is a plain property and cannot take a binding.
        /// </summary>
        public SetPropertyValueCommandParameter(IPropertyAggregate obj, string propertyName, object val, string? userData = null)
        {
            TargetObject = obj;
            PropertyName = propertyName;
            DependencyPropVal = val;
            UserData = userData;
        }

        public SetPropertyValueCommandParameter()
        {
        }

        /// <summary>
        /// The dependency property of the target object that PropertyName names; null when there
        /// is none.
        /// </summary>
        public DependencyProperty DependencyProp => TargetObject is DependencyObject target
            ? System.ComponentModel.DependencyPropertyDescriptor.FromName(PropertyName, target.GetType(), target.GetType())?.DependencyProperty
            : null;

        public IPropertyAggregate TargetObject
        {
            get => (IPropertyAggregate)GetValue(TargetObjectProperty);
            set => SetValue(TargetObjectProperty, value);
        }

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
        }

        public object DependencyPropVal
        {
            get => GetValue(DependencyPropValProperty);
            set => SetValue(DependencyPropValProperty, value);
        }

        public string? UserData { get; set; }

        [SuppressMessage("Major Code Smell", "S101:Types should be named in PascalCase", Justification = "Suppressed to avoid unnecessary refactoring.")]
        protected override Freezable CreateInstanceCore()
        {
            // Freezable needs this method to create the blank instance that Clone and frozen
            // copies then fill in.
            return new SetPropertyValueCommandParameter();
        }

        /// <summary>
        /// Checks with DebugTools.DevAssert that the value is not null and then returns it
        /// unchanged. Through the as cast, a value that is not a string becomes null.
        /// </summary>
        private static object CoercePropertyName(DependencyObject d, object value)
        {
            string propertyName = value as string;
            DebugTools.DevAssert(propertyName != null, "Property name, provided as parameter in CoercePropertyName has to be non empty string.");
            return propertyName!;
        }
    }
}
