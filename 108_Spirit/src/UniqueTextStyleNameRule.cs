using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Valbeza;

namespace Spirit
{
	/// <summary>
	/// Checking the unique constraint of the user input class.
	/// Unique in this class means that the input should be different from other styles,
	/// ignoring spaces at the both ends.
	/// Spaces in the middle are permitted.
	/// </summary>
	public class UniqueTextStyleNameRule : ValidationRule
    {
		private UniqueTextStyleNameHelper _helper;

		public string StyleNames { get; set; }

		public UniqueTextStyleNameHelper DependencyPropertyHelper
		{
			get { return _helper; }
			// Setting the helper also links it back to this rule.
			set
			{
				_helper = value;
				_helper?.SetValidator(this);
			}
		}

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			var stylename = (string)value;
			var containsValidCharacters = stylename?.IndexOfAny("\"~<>.".ToCharArray()) == -1;
			// Names are matched as ",name," so a name matching only part of another never counts;
			// this relies on TextStyleNames having a comma at both ends, e.g. ",Heading,Body,".
			// Only the trimmed input is checked.
			var notContainTextStyleName = !_helper.TextStyleNames.Contains("," + stylename?.Trim() + ",");
			// Valid only when the name is non-empty, contains none of " ~ < > . and is not already
			// taken.
			return new ValidationResult(stylename.IsNotEmpty() && containsValidCharacters && notContainTextStyleName, null);

    }
	}
}
