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
        IsRegionBorderVisible = 14,
        /// <summary>
        /// The names the group-edit collection and its callers use; each names the same property
        /// as the value it equals.
        /// </summary>
        NumberFormat = CurrentNumberFormat,
        ClearNumberFormat = CurrentNumberFormatClear,
        MatrixFormat = CurrentMatrixFormat,
        CurrentProofingLanguage = ProofingLanguage,
        PlotShowAxisExpressions = ShowAxisExpressions,
        PlotShowTicks = ShowTicks,
        PlotShowNumbers = ShowNumbers,
        RegionBorderVisibility = IsRegionBorderVisible,
        /// <summary>
        /// Number and matrix format together.
        /// </summary>
        Both = 15,
        /// <summary>
        /// The text regions' region format (border, background).
        /// </summary>
        RegionFormat = 16,
        /// <summary>
        /// Every property.
        /// </summary>
        All = 17
    }
}
