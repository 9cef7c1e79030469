using System.Windows.Controls;
using System.Windows.Resources;
using Valbeza.Controls.Core;


namespace Spirit
{
	/// <summary>
	/// Validation rule used to validate that the user has entered a valid font size value.
	/// </summary>
	public class MathFontSizeValidationRule : FontSizeValidationRule
	{
        /// <summary>
        /// Only the lower bound is overridden here; every other check comes from the base rule.
        /// </summary>
        protected override double MinFontSize
        {
            get { return FontConstants.MinimumFontSizeInPoints; }
        }
	}
}
