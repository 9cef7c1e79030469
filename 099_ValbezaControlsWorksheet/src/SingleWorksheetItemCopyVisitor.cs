/*
 * Copies exactly one item to the clipboard. VisitAll takes the single item and, inside a chart
 * print helper, sends special types back to the matching Visit overload and everything else to
 * VisitGeneric. It then puts the data object on the clipboard. Equations add their own format plus
 * an image, text boxes add RTF and XAML but no image, and other items get an image only when
 * copyAsImage was set.
 */
using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent.View;
using System.Windows;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Class that provides functionality to copy a WorksheetItem (<see cref="IWhiteboardItem"/>) as an item, so that the Worksheet gets a 
    /// single regionof the source WorksheetItem in it.
    /// </summary>
    public class SingleWorksheetItemCopyVisitor : IWorksheetItemCopyVisitor
    {
        private readonly DataObject _dataObject;
        private readonly RtfItemWrapperHelper _helper;
        private readonly bool _copyAsImage;

        public SingleWorksheetItemCopyVisitor(DataObject dataObject, RtfItemWrapperHelper helper, bool copyAsImage)
        {
            _dataObject = dataObject;
            _helper = helper;
            _copyAsImage = copyAsImage;
        }

        public RegionImageSettings GenericImageSettings
        {
            // Uses image-copy settings, unlike the multi-item path's DefaultForRtfCopy.
            get { return RegionImageSettings.DefaultForImageCopy; }
        }

        public void Visit(IEquationControl equationControl)
        {
            // The equation's own format is added first, then the optional image.
            equationControl.AddToDataObject(_dataObject);
            VisitGeneric(equationControl);
        }

        public void Visit(IRichTextWithEmbeddedItem textBox)
        {
            WpfClipboard.CopyRtfStringToDataObject(_dataObject, _helper.CreateText(textBox).Rtf);
            // Text boxes get both RTF and XAML forms of their whole range, and no image.
            textBox.CopyWholeRangeXamlToDataObject(_dataObject);
        }

        public void Visit(ICollapsibleAreaControl collapsibleArea)
        {
            VisitGeneric(collapsibleArea);
        }

        private void VisitGeneric(IWhiteboardItem item)
        {
            // Without copyAsImage, generic items add nothing, though the data object still goes to
            // the clipboard.
            if (_copyAsImage)
            {
                DebugTools.DevAssert(_helper.CopyItemAsImageToDataObject(_dataObject, item, GenericImageSettings), "CopyItemAsImageToDataObject");
            }
        }

        public void VisitAll(IEnumerable<IWhiteboardItem> items)
        {
            // SingleOrDefault throws for more than one item; zero items gives null, which fails
            // the assert and returns without touching the clipboard.
            var item = items.SingleOrDefault();
            if (DebugTools.AssertNotNull(item).Failed)
            {
                return;
            }

            // The print helper gets a one-element sequence and is disposed before the clipboard is
            // set.
            using (ChartComponentUtils.CreateDisposablePrintHelper(item.Yield(), !GenericImageSettings.ApplyZoom))
            {
                var copyType = item as ISpecialCopyType;
                if (copyType != null)
                {
                    // copy the item with some special handling
                    copyType.Accept(this);
                }
                else
                {
                    VisitGeneric(item);
                }
            }
            // Runs for every non-null item, even if no format was added.
            WpfClipboard.SetDataObjectToClipboard(_dataObject, copying: false);
        }
    }
}
