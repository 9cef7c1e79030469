using System;
using System.Globalization;
using System.Windows.Controls;

namespace Spirit
{
	/// <summary>
	/// Validate for the indent value
	/// </summary>
	public class IndentRule : ValidationRule
    {
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
	    {
			// if there's no value, so user doesn't intend to change it, there is no need to do any check
			if (value.ToString() == string.Empty)
			{
				return ValidationResult.ValidResult;
			}
			// Only non-negative whole numbers are accepted; negative, fractional or overflowing
			// input fails.
			if (UInt32.TryParse(value?.ToString(), out var number))
			{
				return ValidationResult.ValidResult;
			}
			return new ValidationResult(false, "");
		}
    }
}
