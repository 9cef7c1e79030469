namespace Spirit
{
	/// <summary>
	/// Extend the valiadation rule for the character style dialog
	/// </summary>
    public class StyleFontSizeValidationRule : FontSizeValidationRule
    {
		/// <summary>
		/// Caps style font sizes at 999 in the style dialog.
		/// </summary>
		public const int DefaultMaxFontSize = 999;

		protected override double MaxFontSize
		{ get
            {
				return DefaultMaxFontSize;
			}
		}
	}
}
