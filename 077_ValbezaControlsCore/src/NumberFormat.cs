using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// How numbers of a result are shown: the style (general, decimal, scientific...), the decimal
    /// places (-1 for as many as a round trip needs), the thresholds, exponent, complex and radix
    /// styles and whether trailing zeros are shown. A format common to several regions holds null
    /// where they differ.
    /// </summary>
    public class NumberFormat : PropertyAggregate, IPropertyAggregate
    {
        public enum NumberStyles
        {
            General,
            Decimal,
            Scientific,
            Engineering,
            Percent,
            Binary,
            Octal,
            Hexadecimal,
            Floating
        }

        public enum ExponentStyles
        {
            Exponent,
            ENotation
        }

        public enum ComplexStyles
        {
            CartesianI,
            CartesianJ,
            PolarRadians,
            PolarPiRadians,
            PolarDegrees
        }

        /// <summary>
        /// The order is that of radixType of the file format, which the serializer casts to.
        /// </summary>
        public enum RadixStyles
        {
            Decimal,
            Binary,
            Octal,
            Hexadecimal
        }

        private static readonly Type _typeOfThis = typeof(NumberFormat);

        /// <summary>
        /// Sets one property of a number format (a SetPropertyValueCommandParameter) as an undoable
        /// command.
        /// </summary>
        public static readonly RoutedCommand SetNumberFormatFieldCommand = new RoutedCommand("SetNumberFormatField", _typeOfThis);

        public static readonly DependencyProperty NumberStyleProperty = Register(NumberFormatPropertyNames.NumberStyle, typeof(NumberStyles?), NumberStyles.General);
        public static readonly DependencyProperty DecimalPlacesProperty = Register(NumberFormatPropertyNames.DecimalPlaces, typeof(int?), 3);
        public static readonly DependencyProperty ZeroThresholdProperty = Register(NumberFormatPropertyNames.ZeroThreshold, typeof(int?), 15);
        public static readonly DependencyProperty ExponentialThresholdProperty = Register(NumberFormatPropertyNames.ExponentialThreshold, typeof(int?), 3);
        public static readonly DependencyProperty ComplexThresholdProperty = Register(NumberFormatPropertyNames.ComplexThreshold, typeof(int?), 10);
        public static readonly DependencyProperty ShowTrailingDecimalZerosProperty = Register(NumberFormatPropertyNames.ShowTrailingDecimalZeros, typeof(bool), false);
        public static readonly DependencyProperty ExponentStyleProperty = Register(NumberFormatPropertyNames.ExponentStyle, typeof(ExponentStyles?), ExponentStyles.Exponent);
        public static readonly DependencyProperty ComplexStyleProperty = Register(NumberFormatPropertyNames.ComplexStyle, typeof(ComplexStyles?), ComplexStyles.CartesianI);
        public static readonly DependencyProperty RadixStyleProperty = Register(NumberFormatPropertyNames.RadixStyle, typeof(RadixStyles?), RadixStyles.Decimal);

        private static readonly DependencyProperty[] _formatProperties =
        {
            NumberStyleProperty, DecimalPlacesProperty, ZeroThresholdProperty, ExponentialThresholdProperty, ComplexThresholdProperty,
            ShowTrailingDecimalZerosProperty, ExponentStyleProperty, ComplexStyleProperty, RadixStyleProperty
        };

        private static DependencyProperty Register(string name, Type type, object defaultValue)
        {
            return DependencyProperty.Register(name, type, _typeOfThis, new PropertyMetadata(defaultValue));
        }

        public NumberStyles? NumberStyle
        {
            get { return (NumberStyles?)GetValue(NumberStyleProperty); }
            set { SetValue(NumberStyleProperty, value); }
        }

        public int? DecimalPlaces
        {
            get { return (int?)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        public int? ZeroThreshold
        {
            get { return (int?)GetValue(ZeroThresholdProperty); }
            set { SetValue(ZeroThresholdProperty, value); }
        }

        public int? ExponentialThreshold
        {
            get { return (int?)GetValue(ExponentialThresholdProperty); }
            set { SetValue(ExponentialThresholdProperty, value); }
        }

        public int? ComplexThreshold
        {
            get { return (int?)GetValue(ComplexThresholdProperty); }
            set { SetValue(ComplexThresholdProperty, value); }
        }

        public bool ShowTrailingDecimalZeros
        {
            get { return (bool)GetValue(ShowTrailingDecimalZerosProperty); }
            set { SetValue(ShowTrailingDecimalZerosProperty, value); }
        }

        public ExponentStyles? ExponentStyle
        {
            get { return (ExponentStyles?)GetValue(ExponentStyleProperty); }
            set { SetValue(ExponentStyleProperty, value); }
        }

        public ComplexStyles? ComplexStyle
        {
            get { return (ComplexStyles?)GetValue(ComplexStyleProperty); }
            set { SetValue(ComplexStyleProperty, value); }
        }

        public RadixStyles? RadixStyle
        {
            get { return (RadixStyles?)GetValue(RadixStyleProperty); }
            set { SetValue(RadixStyleProperty, value); }
        }

        public NumberFormat Clone()
        {
            var clone = new NumberFormat();
            foreach (var property in _formatProperties)
            {
                clone.SetValue(property, GetValue(property));
            }
            return clone;
        }

        public object GetValueByName(string propertyName)
        {
            return GetValue(GetProperty(propertyName));
        }

        public void SetValueByName(string propertyName, object value)
        {
            SetValue(GetProperty(propertyName), value);
        }

        private static DependencyProperty GetProperty(string propertyName)
        {
            return DependencyPropertyDescriptor.FromName(propertyName, _typeOfThis, _typeOfThis).DependencyProperty;
        }

        /// <summary>
        /// The value of the property shared by the initial format (when given) and the formats;
        /// null when they differ, and the initial value (or the default) when there are no formats.
        /// </summary>
        private static object GetCommonPropertyValueForList(IEnumerable<NumberFormat> formats, NumberFormat initial, DependencyProperty property)
        {
            var values = formats.Select(format => format.GetValue(property));
            if (initial != null)
            {
                values = new[] { initial.GetValue(property) }.Concat(values);
            }
            var list = values.ToList();
            if (list.Count == 0)
            {
                return property.GetMetadata(_typeOfThis).DefaultValue;
            }
            return list.All(value => Equals(value, list[0])) ? list[0] : null;
        }

        /// <summary>
        /// A format holding, for each property, the value common to the initial format (when
        /// given) and the formats; a property on which they differ is null where it can be, and
        /// keeps its default otherwise. The initial format is filled and returned when given.
        /// </summary>
        public static NumberFormat GetCommonNumberFormat(IEnumerable<NumberFormat> formats, NumberFormat initial)
        {
            var list = formats.ToList();
            var result = initial ?? new NumberFormat();
            var initialValues = initial?.Clone();
            foreach (var property in _formatProperties)
            {
                var value = GetCommonPropertyValueForList(list, initialValues, property);
                if (property.IsValidValue(value))
                {
                    result.SetValue(property, value);
                }
            }
            return result;
        }
    }
}
