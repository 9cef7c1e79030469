namespace Valbeza.Controls.ExcelComponent.ViewModel
{
    using Valbeza.Controls.Core.Ole;

    /// <summary>
    /// Interface for the ViewModel of the container of an ExcelComponent
    /// </summary>
    public interface IExcelContainerViewModel : IOleContainerItemViewModel
    {
        #region Properites

        /// <summary>
        /// Gets or sets showAsIcon property.
        /// When true, the hyperlink image is shown instead than the worksheet.
        /// </summary>
        bool? IsAsIcon { get; set; }

        #endregion
        /// <summary>
        /// The isInput flag picks the input or output section whose selection is returned.
        /// </summary>
        string GetExcelSelectionOrDefault(bool isInput);
    }
}
