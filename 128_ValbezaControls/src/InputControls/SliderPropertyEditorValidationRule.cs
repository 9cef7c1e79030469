/*
 * Two WPF validation rules that parse text as a double using the invariant culture with Float
 * style. This style accepts a sign, a dot decimal and an exponent, but no thousands separator:
 * "1e3" passes and "1,5" fails.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Valbeza.Controls.InputControls
{
    public class DoubleRule : ValidationRule
    {
        /// <summary>
        /// A null value passes. The cultureInfo argument is ignored, and a failure carries an empty
        /// message.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = ValidationResult.ValidResult;
            double d;
            if ((value != null) && (!double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out d)))
            {
                return new ValidationResult(false, "");
            }
            return result;
        }
    }

    public class UDoubleRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = ValidationResult.ValidResult;
            double d;
            // A null value fails because TryParse gets null. Negative values such as "-2" fail,
            // while "-0" parses to negative zero, which is not less than 0, so it passes.
            if ((!double.TryParse(value?.ToString(), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out d)) || (d < 0))
            {
                return new ValidationResult(false, "");
            }
            return result;
        }
    }
}
