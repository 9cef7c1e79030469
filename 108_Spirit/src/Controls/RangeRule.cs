/*
 * Accepts whole numbers from 0 to MaxValue and otherwise fails with Message, with "{0}" replaced
 * by MaxValue.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Spirit.Controls
{
    public class RangeRule : ValidationRule
    {
        public int MaxValue { get; set; }

        public string Message { get; set; }


        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult validationResult = ValidationResult.ValidResult;
            // uint parsing rejects null, empty, negative and fractional text. With MaxValue 255,
            // "-1" and "" fail here and "256" fails below.
            if (!uint.TryParse(value != null ? value.ToString() : null, out var intValue))
            {
                return new ValidationResult(false, Message.Replace("{0}", MaxValue.ToString()));
            }
            if (intValue > MaxValue)
            {
                return new ValidationResult(false, Message.Replace("{0}", MaxValue.ToString()));
            }
            return validationResult;
        }
    }
}
