/*
 * Checks font-size text typed into a combo box. The static parser accepts only non-empty text that
 * parses as an unsigned decimal number. Validate adds an inclusive range check and a limit on
 * digits after the point, taking both from virtual properties so subclasses can change them.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Valbeza;

namespace Spirit
{
    /// <summary>
    /// Validation for FontSizeComboBox widget.
    /// </summary>
    public class FontSizeValidationRule : ValidationRule
    {
        private const double MinFontSizeForText = 1;
        private const double MaxFontSizeForText = 1638;

        private const int PrecisionForText = 1;

        /// <summary>
        /// Subclasses override this, MaxFontSize and Precision to apply other limits.
        /// </summary>
        protected virtual double MinFontSize
        {
            get { return MinFontSizeForText; }
        }

        protected virtual double MaxFontSize
        {
            get { return MaxFontSizeForText; }
        }

        protected virtual int Precision
        {
            get { return PrecisionForText; }
        }

        public static bool ValidateFontSizeStringInput(string input, CultureInfo cultureInfo, out double fontSize)
        {
            bool result = false;
            fontSize = 0;

            if (!String.IsNullOrEmpty(input))
            {
                // Only AllowDecimalPoint is set, so "-2", " 12" or "1,000" fail to parse, while
                // "10.5" gives 10.5.
                result = double.TryParse(input, System.Globalization.NumberStyles.AllowDecimalPoint, cultureInfo,
                    out fontSize );
            }

            return result;
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string valueStr = value as string;
            double fontSize;
            if (!ValidateFontSizeStringInput(valueStr, cultureInfo, out fontSize))
            {
                return new ValidationResult(false, null);
            }

            Valbeza.DebugTools.DevAssert(!String.IsNullOrEmpty(valueStr));
            // The bounds are inclusive: 1 and 1638 pass, 0.5 and 1638.5 fail.
            if (fontSize < MinFontSize || fontSize > MaxFontSize)
            {
                return new ValidationResult(false, null);
            }

            int indexOfFloatingPoint = valueStr.IndexOf('.');
            // With Precision 1, "10.5" passes and "10.25" fails, since two digits follow the
            // point.
            if (indexOfFloatingPoint >= 0 && valueStr.Substring(indexOfFloatingPoint + 1).Length > Precision)
            {
                return new ValidationResult(false, null);
            }

            return ValidationResult.ValidResult;
        }
    }
}
