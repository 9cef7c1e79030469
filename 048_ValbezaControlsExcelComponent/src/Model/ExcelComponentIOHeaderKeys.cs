namespace Valbeza.Controls.ExcelComponent.Model
{
    /// <summary>
    /// Defines constants used to read or write to the configuration service for the input and output
    /// sections of the Excel component.
    /// </summary>
    public enum ExcelComponentIOHeaderKeys : uint
    {
        /// <summary>
        /// Indicates that the key corresponds with the input area.
        /// </summary>
        InputHeader = 0,

        /// <summary>
        /// Indicates that the key corresponds with the output area.
        /// </summary>
        OutputHeader
    };
}
