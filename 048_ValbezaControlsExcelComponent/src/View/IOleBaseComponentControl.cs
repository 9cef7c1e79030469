namespace Valbeza.Controls.ExcelComponent.View
{
    using System.Windows;
    using Valbeza.Core;
    using Valbeza.Controls.Core;
    
    /// <summary>
    /// Interface implemented by the public implementation of COM ole base components.
    /// </summary>
    public interface IOleBaseComponentControl : IOleBaseObjectControl
    {
        /// <summary>
        /// There is different font size configured for printing and viewing an OLE whiteboard.
        /// This method sets up the zoom factor to set the font size for the current operation.
        /// </summary>
        /// <param name="set">Flag defining if we are going to print or go back to view mode.</param>
        /// <param name="newPrintingZoom">New value for printing zoom factor.</param>
        void SetPrintingZoom(bool set, double? newPrintingZoom);

        /// <summary>
        /// Printing zoom is enabled or not.
        /// </summary>
        bool IsPrintingZoomSet { get; }

        /// <summary>
        /// Defines if the input section is collapsed or not.
        /// </summary>
        bool IsInputSectionVisible { get; }

        /// <summary>
        /// Defines if the output section is collapsed or not
        /// </summary>
        bool IsOutputSectionVisible { get; }

        /// <summary>
        /// The container item that hosts this control, giving access to its component and view
        /// model.
        /// </summary>
        IOleContainerItem OleContainerItem { get; }
    }
}
