/*
 * Accepts only text made of exactly six hexadecimal digits in either case, and rejects anything
 * else with Message.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Spirit.Controls
{
    public class ColorRule : ValidationRule
    {
        //Hex color length
        private const int ColorValueLength = 6;
        //Regex to verify alphanumeric input text
        private const string PatternAlphaNumeric = @"^[0-9a-fA-F]+$";

        public string Message { get; set; }
        
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult validationResult = ValidationResult.ValidResult;
            Regex regex = new Regex(PatternAlphaNumeric);
            // A null value fails first, so the regex never sees null; "1A2b3C" passes, "1A2B3"
            // fails on length and "GG0000" fails on the pattern.
            if (value == null || ((string)value).Length != ColorValueLength || !regex.IsMatch((string)value))
            {
                return new ValidationResult(false, Message);
            }
            return validationResult;
        }
    }
}
