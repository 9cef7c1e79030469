/*
 * Accepts a font family entry only when its text equals, by ToString, one of
 * LocalizedFontNameConverter.Instance.FontNames.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace Spirit
{
	public class StyleFontFamilyValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
	        // Null, empty and unmatched entries fail with a null message; matching is exact and
	        // case-sensitive.
	        if (value == null || value.ToString() == string.Empty || LocalizedFontNameConverter.Instance.FontNames.FirstOrDefault(x => x.ToString() == value.ToString()) == null)
	        {
		        // font not found
		        return new ValidationResult(false, null);
	        }

	        return ValidationResult.ValidResult;
        }
    }
}
