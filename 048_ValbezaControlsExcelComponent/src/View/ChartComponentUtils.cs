/*
 * Prepares the chart components of a whiteboard for output by collecting every
 * IChartComponentControl in a tree of whiteboard items and waiting until their chart images are
 * ready. PrintHelper does this work in its constructor: it sets a printing zoom on each chart,
 * waits for the images, then resets the zoom. Disposing the helper cleans each chart's storage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent.Model;

namespace Valbeza.Controls.ExcelComponent.View
{
    public static class ChartComponentUtils
    {
        public static void WaitForChartImagesReady(IEnumerable<IWhiteboardItem> items)
        {
            WaitForChartImagesReady(EnumerateChartComponents(items), null);
        }

        public static IDisposable CreateDisposablePrintHelper(
            IEnumerable<IWhiteboardItem> items, bool resetZoom)
        {
            return new PrintHelper(items, resetZoom);
        }

        private static void WaitForChartImagesReady(
            IEnumerable<IChartComponentControl> charts, Stopwatch sw)
        {
            ChartContainerModelUtils.WaitForChartImagesReady(
                charts.Select(chart => chart.ChartContainer.Model).ToList(), sw);
        }

        /// <summary>
        /// Walks the tree lazily and depth first. An item that is both a chart and a container
        /// yields itself first and then the charts nested inside it.
        /// </summary>
        private static IEnumerable<IChartComponentControl> EnumerateChartComponents(
            IEnumerable<IWhiteboardItem> items)
        {
            foreach (IWhiteboardItem item in items)
            {
                if (item is IChartComponentControl chart)
                {
                    yield return chart;
                }
                if (item is IWhiteboardItemContainer container)
                {
                    foreach (var innerChart in EnumerateChartComponents(container.WhiteboardItems))
                    {
                        yield return innerChart;
                    }
                }
            }
        }

        private class PrintHelper : IDisposable
        {
            private readonly IList<IChartComponentControl> _chartsList;

            public PrintHelper(
                IEnumerable<IWhiteboardItem> items, bool changeZoom)
            {
                // Copied into a list, so the same charts are zoomed, waited on and later cleaned,
                // even if the item tree changes.
                _chartsList = EnumerateChartComponents(items).ToList();
                // Expects every chart to start with no printing zoom and empty storage.
                DebugTools.DevAssert(
                    _chartsList.All(chart => !chart.IsPrintingZoomSet
                        && chart.ChartContainer.IsStorageEmpty));
                try
                {
                    Stopwatch sw = null;
                    // With changeZoom true each chart gets a zoom of 1.0; with false it gets null.
                    _chartsList.Each(chart => chart.SetPrintingZoom(true, changeZoom ? 1.0 : null));
                    WaitForChartImagesReady(_chartsList, sw);
                    _chartsList.Each(chart => chart.SetPrintingZoom(false, null));
                }
                catch (Exception)
                {
                    // Cleans storage before rethrowing, because a caller never gets this instance
                    // to dispose when the constructor throws.
                    Dispose();
                    throw;
                }
            }

            public void Dispose()
            {
                _chartsList.Each(chart => chart.ChartContainer.CleanStorage(true));
            }
        }
    }
}
