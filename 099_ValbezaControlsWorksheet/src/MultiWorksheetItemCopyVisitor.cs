/*
 * Copies several items to the clipboard. When RTF copying is enabled both globally and as a
 * functionality, the base visitor turns the items into RTF pieces, which are merged into one RTF
 * string and stored in the data object. The data object goes to the clipboard whether or not RTF
 * was added.
 */
using System.Collections.Generic;
using Valbeza.Controls.Core;
using Valbeza.Services;
using System.Windows;
using Whiteboard = Valbeza.Controls.Core.Whiteboard;
namespace Valbeza.Controls.Worksheet
{
    public class MultiWorksheetItemCopyVisitor : MultiWorksheetItemRtfCopyVisitorBase
    {
        private readonly DataObject _dataObject;

        public MultiWorksheetItemCopyVisitor(DataObject dataObject, RtfItemWrapperHelper helper, bool copyAsImage)
            : base(helper)
        {
            _dataObject = dataObject;
            // Only image copying is expected here; the flag is checked but not stored.
            DebugTools.DevAssert(copyAsImage);
        }

        public override void VisitAll(IEnumerable<IWhiteboardItem> items)
        {
            if (RtfDocConstructor.IsRtfCopyEnabled && FunctionalityService.Instance.IsFunctionalityEnabled(FunctionalitiesLimitation.EnumFunctionalityKey.COPY_WHITEBOARD_AS_RTF))
            {
                base.VisitAll(items);
                // Passes isSavingWholeDocument false, whereas saving to a file passes true.
                WpfClipboard.CopyRtfStringToDataObject(_dataObject, Helper.PrepareRtf(RtfItems, isSavingWholeDocument: false).Rtf);
            }

            WpfClipboard.SetDataObjectToClipboard(_dataObject, copying: false);
        }
    }
}
