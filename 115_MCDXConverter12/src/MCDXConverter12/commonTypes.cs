/*
 * Defines the enums shared by the COM interfaces above. Each member carries an explicit value, so
 * reordering members does not change what is sent across COM, but changing a value does.
 */
namespace MCDXConverter12
{
        /// <summary>
        /// Values 2 and 4 are unused, so these codes are not a dense index.
        /// </summary>
        public enum MathControlType
        {
            MathButton = 0,
            MathTextBox = 1,
            MathListBox = 3,
            MathSlider = 5,
        }
        public enum NumberFormatNotation
        {
            Normal = 0x00,
            Hide = 0x01,
            Complex = 0x04,
            Verbatim = 0x05,
        }

        public enum DrawAspect
        {
            /// <summary>
            /// These values coincide with the OLE DVASPECT_CONTENT and DVASPECT_THUMBNAIL
            /// constants.
            /// </summary>
            DrawAspectContent = 0x00000001,
            DrawAspectThumbnail = 0x00000002,
        }
        public enum ImageType
        {
            Bitmap = 0x00,
            SvgFonts = 0x01,
            SvgPaths = 0x02,
        }

        /// <summary>
        /// IPlot2DRegion.CreatePlot2DAxis takes one of these values to choose which axis object to
        /// create.
        /// </summary>
        public enum AxisType
        {
            XAxis = 0x00,
            YAxis = 0x01,
            XLowerAxis = 0x02,
            XUpperAxis = 0x03,
            YLowerAxis = 0x04,
            YUpperAxis = 0x05,
        }

        /// <summary>
        /// Nine legend options run from none (0) to right-over-top (8) with no gaps.
        /// </summary>
        public enum ShowLegend
        {
            ShowLegendNone = 0x00,
            ShowLegendWithTrace = 0x01,
            ShowLegendBottomRight = 0x02,
            ShowLegendBottomLeft = 0x03,
            ShowLegendTopLeft = 0x04,
            ShowLegendTopRight = 0x05,
            ShowLegendRightOver = 0x06,
            ShowLegendRightOverBottom = 0x07,
            ShowLegendRightOverTop = 0x08,
        }

        public enum ShowTitle
        {
            ShowTitleNone = 0x00,
            ShowTitlePlot = 0x01,
            ShowTitleCustom = 0x02,
        }
}
