namespace Valbeza.Controls.ExcelComponent;

/// <summary>
/// Constants for Excel component.
/// </summary>
public static class ExcelComponentConstants
{
    #region Public Constants

    /// <summary>
    /// Help context for Excel component control.
    /// </summary>
    public const string ExcelComponentHelpContext = "ExcelComponentControl";

    #endregion
}
