using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.ExcelComponent.ViewModel
{
    /// <summary>
    /// Holds a snapshot of the container taken before a resize, so contents can be repositioned
    /// against the old geometry after the new size is applied. All properties are set once in the
    /// constructor and have private setters.
    /// </summary>
    internal class ExcelContainerResizeData : IResizeData
    {
        /// <summary>
        /// Container's last input height.
        /// </summary>
        public double InputSectionHeight { get; private set; }

        /// <summary>
        /// Container's last output height.
        /// </summary>
        public double OutputSectionHeight { get; private set; }

        /// <summary>
        /// The container's pre-resize size.
        /// </summary>
        public Size OldSize { get; private set; }

        /// <summary>
        /// The container's pre-resize minimum size.
        /// </summary>
        public Size OldMinSize { get; private set; }

        /// <summary>
        /// The top of the Excel container. 
        /// This will be used to calculate how the children show be repositioned
        /// </summary>
        public double ExcelContainerTop { get; private set; }

        /// <summary>
        /// Gets the Excel container's size as it was before being resized.
        /// </summary>
        public Size ExcelContainerSize { get; private set; }

        /// <summary>
        /// Gets the collection of items to to position based on the old container size.
        /// </summary>
        public Dictionary<IWhiteboardItem, Point> LocationMap { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelContainerResizeData"/> class.
        /// </summary>
        /// <param name="oldSize">Container's pre-resize size.</param>
        /// <param name="oldMinSize">Container's pre-resize miniumum size.</param>
        /// <param name="excelContainerTop">The Y coordinate of the top of the Excel container.</param>
        /// <param name="excelContainerWidth">The Container's width.</param>
        /// <param name="excelContainerHeight">The Container's height.</param>
        /// <param name="inputHeight">The Container's input section height.</param>
        /// <param name="outputHeight">The Container's output section height.</param>
        /// <param name="locationMap">Gets a dictionary that points to contained items' positions on the container.</param>
        public ExcelContainerResizeData(
            Size oldSize,
            Size oldMinSize,
            double excelContainerTop,
            double excelContainerWidth,
            double excelContainerHeight,
            double inputHeight,
            double outputHeight,
            Dictionary<IWhiteboardItem, Point> locationMap)
        {
            this.OldSize = oldSize;
            this.OldMinSize = oldMinSize;
            this.ExcelContainerTop = excelContainerTop;
            // Width and height arrive as separate values and are combined here, so this size can
            // differ from the old size and its minimum, which are passed in ready-made.
            this.ExcelContainerSize = new Size(excelContainerWidth, excelContainerHeight);
            // The dictionary is stored by reference, not copied, so changes the caller makes to it
            // afterwards show up in this snapshot too.
            this.LocationMap = locationMap;
            // The input and output section heights are kept separately so each section can be laid
            // out again on its own.
            this.InputSectionHeight = inputHeight;
            this.OutputSectionHeight = outputHeight;
        }
    }
}
