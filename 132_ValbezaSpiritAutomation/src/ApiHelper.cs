/*
 * Turns worksheet regions into automation wrapper objects and resolves file names for automation
 * scripts. GetApiWrapper tests a region against a fixed list of control types and returns the
 * wrapper for the first match. Only the equation and region wrappers are given the parent
 * container. GetFileNameAndPath turns a relative name into a full path against one of two base
 * folders.
 */
using System;
using System.IO;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.Controls.CollapsibleArea;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Include;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.Contour.View;
using Valbeza.Controls.Plots.Plot3D.View;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Text;
using Valbeza.Controls.Worksheet;
using Valbeza.FunctionalitiesLimitation;
using Spirit.Properties;
using System.Windows;

namespace Valbeza.SpiritAutomation
{
    public class ApiHelper
    {

        /// <summary>
        /// The checks run from top to bottom and the first matching type wins, so a region that is
        /// an instance of more than one listed type gets the wrapper of the earliest check; moving
        /// a line changes which wrapper such a region gets. The return type is object because an
        /// unmatched region comes back unchanged. A null region also comes back as null, since no
        /// type test matches it.
        /// </summary>
        public static object GetApiWrapper(UIElement region, IWhiteboardItemContainer parentContainer = null)
        {

            if (region is EquationControl eq) { return new EquationControlApi(eq, parentContainer); }
            if (region is PlotControl plot) { return new PlotControlApi(plot); }
            if (region is TextRegion text) { return new TextRegionApi(text); }
            if (region is Paragraph paragraph) { return new ParagraphApi(paragraph); }
            if (region is ImageControl image) { return new ImageControlApi(image); }
            if (region is SpecTableControl specTable) { return new SpecTableControlApi(specTable); }
            if (region is SolveBlockControl solveBlock) { return new SolveBlockApi(solveBlock); }
            if (region is CollapsibleAreaControl collapsibleArea) { return new CollapsibleAreaApi(collapsibleArea); }
            if (region is IncludeWorksheetControl includeWS) { return new IncludeWorksheetControlApi(includeWS); }
            if (region is TemplatedTextBox templatedTextBox) { return new TemplatedTextBoxApi(templatedTextBox); }
            if (region is ContourPlotControl contourPlot) { return new ContourPlotControlApi(contourPlot); }
            if (region is PlotControl3D plot3d) { return new PlotControl3DApi(plot3d); }
            if (region is ExcelComponentControl excelComponent) { return new ExcelComponentApi(excelComponent); }
            if (region is OleObjectControl oleObjectControl) { return new OleObjectControlApi(oleObjectControl); }
            if (region is ChartComponentControl chartComponent) { return new ChartComponentApi(chartComponent); }
            // Excel and chart containers share the generic region wrapper, which also keeps the
            // parent container.
            if (region is ExcelContainer excelContainer) { return new RegionApi(excelContainer, parentContainer); }
            if (region is ChartContainer chartContainer) { return new RegionApi(chartContainer, parentContainer); }

            // Return original region as fallback
            return region;

        }

        /// <summary>
        /// A rooted name is returned unchanged. A relative name is joined to the process's current
        /// directory when testFolderAsDefault is true, and to the CWD setting otherwise; for
        /// example, "data.csv" with current directory C:\run becomes C:\run\data.csv.
        /// </summary>
        public static string GetFileNameAndPath(string fileName, bool testFolderAsDefault)
        {
            string fileNameAndPath = fileName;
            if (!Path.IsPathRooted(fileName))
            {
                fileNameAndPath = testFolderAsDefault ? Path.Combine(Environment.CurrentDirectory, fileName) 
                    : Path.Combine(Settings.Default.CWD, fileName);
            }

            return fileNameAndPath;
        }

    }
}
