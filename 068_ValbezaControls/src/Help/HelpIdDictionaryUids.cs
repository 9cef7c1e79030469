namespace Valbeza.Controls.Help {
    /// <summary>
    /// Avoids "magic strings" by making the strings constant within a static class.
    /// These constants are bound with UIDs defined in Strings resources
    /// </summary>
    public static class HelpIdDictionaryUids {
		/// <summary>
		/// Each value must match a Uid in the Strings resources, or its tooltip lookup breaks.
		/// </summary>
		public const string ToggleInputRegion = "Ribbon.Tab.Document.MCAD.ToggleInputRegion.Tooltip";
        public const string ToggleOutputRegion = "Ribbon.Tab.Document.MCAD.ToggleOutputRegion.Tooltip";
        public const string GettingStarted = "Ribbon.Tab.GettingStarted.Help.Help";
    }
}
