/*
 * Saves a set of items as an RTF file: the base visitor collects the pieces, the helper merges
 * them as a whole document, and the text is written to the given file.
 */
using System.Collections.Generic;
using Valbeza.Controls.Core;
using Valbeza.IO;
using Valbeza.Services;
using System.IO;
using Whiteboard = Valbeza.Controls.Core.Whiteboard;

namespace Valbeza.Controls.Worksheet
{
    public class SaveAsRtfWorksheetItemsVisitor : MultiWorksheetItemRtfCopyVisitorBase
    {
        private readonly string _fileName;

        public SaveAsRtfWorksheetItemsVisitor(string fileName, RtfItemWrapperHelper helper)
            : base(helper)
        {
            _fileName = fileName;
        }

        public override void VisitAll(IEnumerable<IWhiteboardItem> items)
        {
            // The export functionality is asserted here, not branched on.
            DebugTools.DevAssert(FunctionalityService.Instance.IsFunctionalityEnabled(FunctionalitiesLimitation.EnumFunctionalityKey.EXPORT_WHITEBOARD_AS_RTF));
            base.VisitAll(items);

            try
            {
                // WriteAllText creates or overwrites the file.
                File.WriteAllText(_fileName, Helper.PrepareRtf(RtfItems, isSavingWholeDocument: true).Rtf);
            }
            catch (System.IO.IOException e)
            {
                // Any IOException, not only a sharing conflict, is rethrown as
                // FileIsUsedByAnotherProcessException built from the original.
                throw new FileIsUsedByAnotherProcessException(e);
            }
        }
    }
}
