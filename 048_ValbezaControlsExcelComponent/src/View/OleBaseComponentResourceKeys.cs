namespace Valbeza.Controls.ExcelComponent.View
{
    /// <summary>
    /// The keys of the headers for input and output sections.
    /// </summary>
    public static class OleBaseComponentResourceKeys
    {
        /// <summary>
        /// The key of the border header.
        /// </summary>
        public const string BorderHeaderKey = "Border.Header.Key";

        /// <summary>
        /// The key of the InputSectionCollapsed template.
        /// </summary>
        public const string InputSectionCollapsed = "OleComponentControlInputSectionCollapsed";

        /// <summary>
        /// The key of the InputSectionExpanded template.
        /// </summary>
        public const string InputSectionExpanded = "OleComponentControlInputSectionExpanded";

        /// <summary>
        /// The key of the OutputSectionCollapsed template.
        /// </summary>
        public const string OutputSectionCollapsed = "OleComponentControlOutputSectionCollapsed";

        /// <summary>
        /// The key of the OutputSectionExpanded template.
        /// </summary>
        public const string OutputSectionExpanded = "OleComponentControlOutputSectionExpanded";

        /// <summary>
        /// The key of the InputSectionToolTip template.
        /// </summary>
        public const string InputSectionToolTip = "OleComponentControlInputSectionToolTip";

        /// <summary>
        /// The key of the OutputSectionToolTip template.
        /// </summary>
        public const string OutputSectionToolTip = "OleComponentControlOutputSectionToolTip";
    }
}
