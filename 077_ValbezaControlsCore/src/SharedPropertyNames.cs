namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Common names of properties of the tools to be shared between components.
    /// Reference components by property names is an alternative to the model inspection approach.
    /// </summary>
    public static class SharedPropertyNames
    {
        /// <summary>
        /// Property names used to exchange current formats between components without referencing
        /// their types; they must match exactly.
        /// </summary>
        public const string CurrentMatrixFormat = "CurrentMatrixFormat";
        public const string CurrentNumberFormat = "CurrentNumberFormat";
        public const string CurrentTextFormat = "CurrentTextFormat";
        public const string CurrentMathFormat = "CurrentMathFormat";
        /// <summary>
        /// Drive whether the hide-from-calculation button is enabled and whether it shows as
        /// checked.
        /// </summary>
        public const string HideFromCalculationButtonEnabled = "HideFromCalculationButtonEnabled";
        public const string HideFromCalculationButtonChecked = "HideFromCalculationButtonChecked";
    }
}
