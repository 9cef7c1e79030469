using System;
using System.Globalization;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Writes a real or complex number as math input text (the text a math region or table cell
    /// parses), in the style of a <see cref="NumberFormat"/>: number style, decimal places,
    /// trailing zeros, the exponential threshold and the imaginary unit.
    /// </summary>
    public class SExpressionFormatter
    {
        private readonly NumberFormat _numberFormat;

        public SExpressionFormatter(NumberFormat numberFormat)
        {
            _numberFormat = numberFormat ?? new NumberFormat();
        }

        public string FormatReal(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }

            int decimalPlaces = Math.Max(0, Math.Min(15, _numberFormat.DecimalPlaces ?? 3));
            switch (_numberFormat.NumberStyle ?? NumberFormat.NumberStyles.General)
            {
                case NumberFormat.NumberStyles.Scientific:
                case NumberFormat.NumberStyles.Engineering:
                    return FormatExponential(value, decimalPlaces);
                case NumberFormat.NumberStyles.Percent:
                    return FormatFixed(value * 100, decimalPlaces) + "%";
                case NumberFormat.NumberStyles.Decimal:
                case NumberFormat.NumberStyles.Floating:
                    return FormatFixed(value, decimalPlaces);
                default:
                    // General: exponential from 10^threshold up, and below 10^-threshold.
                    int threshold = _numberFormat.ExponentialThreshold ?? 3;
                    double magnitude = Math.Abs(value);
                    bool exponential = magnitude != 0 &&
                                       (magnitude >= Math.Pow(10, threshold) || magnitude < Math.Pow(10, -threshold));
                    return exponential ? FormatExponential(value, decimalPlaces) : FormatFixed(value, decimalPlaces);
            }
        }

        /// <summary>
        /// A complex number as a+bi, each part written as <see cref="FormatReal"/> writes it, with
        /// the imaginary unit of the complex style (j for CartesianJ, else i); a zero real part is
        /// left out.
        /// </summary>
        public string FormatComplex(double real, double imaginary)
        {
            string imaginaryText = FormatReal(Math.Abs(imaginary)) +
                                   (_numberFormat.ComplexStyle == NumberFormat.ComplexStyles.CartesianJ ? "j" : "i");
            string sign = imaginary < 0 ? "-" : real == 0 ? string.Empty : "+";
            return (real == 0 ? string.Empty : FormatReal(real)) + sign + imaginaryText;
        }

        private string FormatFixed(double value, int decimalPlaces)
        {
            string text = Math.Round(value, decimalPlaces).ToString("F" + decimalPlaces, CultureInfo.InvariantCulture);
            return TrimZeros(text);
        }

        private string FormatExponential(double value, int decimalPlaces)
        {
            int exponent = value == 0 ? 0 : (int)Math.Floor(Math.Log10(Math.Abs(value)));
            double mantissa = value / Math.Pow(10, exponent);
            if (Math.Abs(Math.Round(mantissa, decimalPlaces)) >= 10)
            {
                mantissa /= 10;
                exponent++;
            }
            string mantissaText = FormatFixed(mantissa, decimalPlaces);
            string exponentText = exponent.ToString(CultureInfo.InvariantCulture);
            return _numberFormat.ExponentStyle == NumberFormat.ExponentStyles.ENotation
                ? mantissaText + "E" + exponentText
                : mantissaText + "*10^" + exponentText;
        }

        private string TrimZeros(string text)
        {
            if (_numberFormat.ShowTrailingDecimalZeros || text.IndexOf('.') < 0)
            {
                return text;
            }
            return text.TrimEnd('0').TrimEnd('.');
        }
    }
}
