namespace Valbeza.Controls.Core
{
    public enum PropertiesForUpdate
    {
        /// <summary>
        /// Explicit numbers identify which property changed; they must stay stable and distinct.
        /// </summary>
        None = 0,
        CurrentNumberFormat = 1,
        /// <summary>
        /// Means the current number format is to be cleared rather than set.
        /// </summary>
        CurrentNumberFormatClear = 2,
        CurrentMatrixFormat = 3,
        CurrentTextFormat = 4,
        TextFormat = 5,
        CalcIsDisabled = 6,
        PlotBackgroundType = 7,
        ShowAxisExpressions = 8,
        PlotCameraType = 9,
        ProofingLanguage = 10,
        ShowTicks = 11,
        ShowNumbers = 12,
        OleObjectAutoResize = 13,
        IsRegionBorderVisible = 14
    }
}
