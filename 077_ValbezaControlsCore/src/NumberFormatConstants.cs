namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Represents number format constants.
    /// </summary>
    public static class NumberFormatConstants
    {
        /// <summary>
        /// Values that ask the number format to add or remove one decimal place.
        /// </summary>
        public const string Increase = "increase";
        public const string Decrease = "decrease";
    }
}
