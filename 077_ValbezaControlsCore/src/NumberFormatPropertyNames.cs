/*
 * The element names for number format properties; changing any value changes the name used for
 * that property in serialization.
 */
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Represents property names for <see cref="NumberFormat"/> XML serialization.
    /// </summary>
    public static class NumberFormatPropertyNames
    {
        public const string DecimalPlaces = "DecimalPlaces";
        /// <summary>
        /// The zero, exponential and complex display thresholds each have their own name.
        /// </summary>
        public const string ZeroThreshold = "ZeroThreshold";
        public const string ExponentialThreshold = "ExponentialThreshold";
        public const string ComplexThreshold = "ComplexThreshold";
        public const string ShowTrailingDecimalZeros = "ShowTrailingDecimalZeros";
        /// <summary>
        /// The style names for number, exponent, complex and radix display follow as a group.
        /// </summary>
        public const string NumberStyle = "NumberStyle";
        public const string ExponentStyle = "ExponentStyle";
        public const string ComplexStyle = "ComplexStyle";
        public const string RadixStyle = "RadixStyle";
    }
}
