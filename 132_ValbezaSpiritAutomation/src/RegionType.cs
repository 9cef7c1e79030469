using Valbeza.Controls;
using Valbeza.Controls.CollapsibleArea;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Include;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Text;
using Type = System.Type;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Dotnet Types for controls in the whiteboard.
    /// </summary>
    public static class RegionType
    {
        /// <summary>
        /// Scaled equation control<br/>
        /// <inheritdoc cref="ScaledEquationControl"/>
        /// </summary>
        public static Type ScaledEquationControl = typeof(ScaledEquationControl);

        /// <summary>
        /// Full-size/scaled equation control<br/>
        /// <inheritdoc cref="EquationControl"/>
        /// </summary>
        public static Type EquationControl = typeof(EquationControl);

        /// <summary>
        /// Excel component<br/>
        /// <inheritdoc cref="ExcelComponentControl"/>
        /// </summary>
        public static Type ExcelComponentControl = typeof(ExcelComponentControl);

        /// <summary>
        /// Excel embedded component<br/>
        /// <inheritdoc cref="ExcelContainer"/>
        /// </summary>
        public static Type ExcelContainer = typeof(ExcelContainer);

        /// <summary>
        /// Excel Chart Component<br/>
        /// Note that the label returned by <see cref="ChartComponentControl"/>.GetLabel() will be the chart's name.<br/>
        /// You can also check IChartComponentControl.ChartName or Chart.Name to test for the name.  The chart title is unused.<br/>
        /// You can set the name to a custom name (instead of the default chart name) via <see cref="ChartComponentControl"/>.SetLabel().  Note that custom names are not auto-updated upon generating new instances of the component.<br/>
        /// You can also set the chart name to a newly generated, non-custom name by using the function <see cref="ComponentControlUtils.GenerateLabel"/>.
        /// </summary>
        public static Type ChartComponentControl = typeof(ChartComponentControl);

        /// <summary>
        /// Excel embedded chart component<br/>
        /// <inheritdoc cref="ChartContainer"/>
        /// </summary>
        public static Type ChartContainer = typeof(ChartContainer);

        /// <summary>
        /// An OleObjectControl instance.<br/>
        /// <inheritdoc cref="OleObjectControl"/>
        /// </summary>
        public static Type OleObjectControl = typeof(OleObjectControl);

        /// <summary>
        /// Image Control<br/>
        /// Label for <see cref="ImageControl"/> will return the image's description.
        /// </summary>
        public static Type ImageControl = typeof(Controls.Core.ImageControl);

        /// <summary>
        /// Include Content<br/>
        /// <inheritdoc cref="IncludeWorksheetControl"/>
        /// </summary>
        public static Type IncludeControl = typeof(IncludeWorksheetControl);

        /// <summary>
        /// Content Coverage Run<br/>
        /// <inheritdoc cref="Paragraph"/>
        /// </summary>
        public static Type ParagraphControl = typeof(Paragraph);

        /// <summary>
        /// Plot<br/>
        /// <inheritdoc cref="PlotControl"/>
        /// </summary>
        public static Type PlotControl = typeof(PlotControl);

        /// <summary>
        /// Solve Block (Given/Find/Minimize/Maximize)<br/>
        /// <inheritdoc cref="SolveBlockControl"/>
        /// </summary>
        public static Type SolveBlockControl = typeof(SolveBlockControl);

        /// <summary>
        /// Specification Table<br/>
        /// <inheritdoc cref="SpecTableControl"/>
        /// </summary>
        public static Type SpecTableControl = typeof(SpecTableControl);

        /// <summary>
        /// Text Box<br/>
        /// <inheritdoc cref="TextRegion"/>
        /// </summary>
        public static Type TextControl = typeof(TextRegion);

        /// <summary>
        /// Area<br/>
        /// <inheritdoc cref="CollapsibleAreaControl"/>
        /// </summary>
        public static Type AreaControl = typeof(CollapsibleAreaControl);

        /// <summary>
        /// Text Box
        /// </summary>
        public static Type TextRegion = typeof(TextRegion);

        /// <summary>
        /// Paragraph
        /// </summary>
        public static Type Paragraph = typeof(Paragraph);

        /// <summary>
        /// Area
        /// </summary>
        public static Type CollapsibleAreaControl = typeof(CollapsibleAreaControl);
    }
}
