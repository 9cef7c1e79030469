/*
 * Collects RTF pieces for a set of items through visitor dispatch. Items implementing
 * ISpecialCopyType call back into the matching Visit overload, and the rest are rendered as images
 * with the RTF copy image settings. Text boxes become RTF models. Areas add separator lines around
 * their recursively converted children. VisitAll brackets the conversion with the helper's pre-
 * and post-print layout calls and a chart print helper, and subclasses read RtfItems afterwards.
 */
using System.Collections.Generic;
using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent.View;
using System.Windows;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Helper class that prepares several WorksheetItems regions, to be converted to Rtf format
    /// </summary>
    public class MultiWorksheetItemRtfCopyVisitorBase : IWorksheetItemCopyVisitor
    {
        protected readonly RtfItemWrapperHelper Helper;
        /// <summary>
        /// Pieces are appended in the order items are visited.
        /// </summary>
        protected readonly List<RtfItemBase> RtfItems = new List<RtfItemBase>();

        protected MultiWorksheetItemRtfCopyVisitorBase(RtfItemWrapperHelper helper)
        {
            Helper = helper;
        }

        public RegionImageSettings GenericImageSettings
        {
            get { return RegionImageSettings.DefaultForRtfCopy; }
        }

        public virtual void Visit(IRichTextWithEmbeddedItem textBox)
        {
            RtfItems.Add(Helper.CreateRtfItemModel(textBox));
        }

        protected virtual void VisitGeneric(IWhiteboardItem item)
        {
            RtfItems.Add(Helper.CreateRtfItemImage(item, GenericImageSettings));
        }

        public virtual void Visit(IEquationControl equation)
        {
            VisitGeneric(equation);
        }

        public virtual void Visit(ICollapsibleAreaControl area)
        {
            // the invisible areas are not displayed on the screen, but they are converted to image and copied

            var isInvisible = !area.IsBorderVisible && area.AreaHasErrors;
            
            // An area whose border is hidden but which has errors still gets separator lines.
            var bordersVisible = area.IsBorderVisible || isInvisible;
            if (bordersVisible)
            {
                RtfItems.Add(Helper.CreateAreaSeparateLine(area, onTop: true));
            }

            // A collapsed area contributes only its top line, if any; its children and bottom line
            // are skipped.
            if (area.IsCollapsed)
            {
                return;
            }

            // Children are converted between the helper's pre- and post-area calls; a nested area
            // re-enters Visit through Accept.
            Helper.PreAreaInWorksheetProcessing(area);
            ConvertItemsToRtfFormat(area.WhiteboardItems);
            Helper.PostAreaInWorksheetProcessing();

            if (bordersVisible)
            {
                RtfItems.Add(Helper.CreateAreaSeparateLine(area, onTop: false));
            }
        }

        private void ConvertItemsToRtfFormat(IEnumerable<IWhiteboardItem> items)
        {
            items.Each(
                item =>
                {
                    // Special types dispatch back to the right Visit overload, and anything else
                    // becomes an image.
                    if (item is ISpecialCopyType)
                    {
                        (item as ISpecialCopyType).Accept(this);
                        return;
                    }
                    VisitGeneric(item);
                });
        }

        public virtual void VisitAll(IEnumerable<IWhiteboardItem> items)
        {
            // Null or empty input returns before any layout change.
            if (items.IsNullOrEmpty())
            {
                return;
            }

            Helper.PrePrintUpdateWorksheetLayout(items);
            try
            {
                using (ChartComponentUtils.CreateDisposablePrintHelper(items, !GenericImageSettings.ApplyZoom))
                {
                    ConvertItemsToRtfFormat(items);
                }
            }
            finally
            {
                // Runs in finally, so the layout is restored even if conversion throws.
                Helper.PostPrintUpdateWorksheetLayout();
            }
        }
    }
}
