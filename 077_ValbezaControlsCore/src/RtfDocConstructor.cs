using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Net.Sgoliver.NRtfTree.Core;
using Net.Sgoliver.NRtfTree.Util;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Builds one RTF document from the rich-text items of worksheet regions (pictures and rich
    /// text), for copying regions to other programs and for saving a worksheet as RTF.
    /// </summary>
    public static class RtfDocConstructor
    {
        private const string EmptyDocument = @"{\rtf1\ansi\deff0{\fonttbl{\f0\fswiss Arial;}}}";

        /// <summary>
        /// Whether copied regions are also put on the clipboard as RTF.
        /// </summary>
        public static bool IsRtfCopyEnabled { get; set; } = true;

        /// <summary>
        /// The items in page order, top to bottom. A whole document keeps each item at its place
        /// on its page (one page after another); a copy places the items relative to the caret,
        /// from the top left of the items together.
        /// </summary>
        public static RtfTree PrepareRtf(IEnumerable<IRtfItemBase> items, Size pageSize, Size pageBodySize, bool isSavingWholeDocument)
        {
            var tree = new RtfTree();
            tree.LoadRtfText(EmptyDocument);
            var main = tree.MainGroup;
            var list = (items ?? Enumerable.Empty<IRtfItemBase>())
                .OrderBy(item => item.PageIndex).ThenBy(item => item.TopLeft.Y).ThenBy(item => item.TopLeft.X).ToList();
            var contentWidth = list.Count == 0 ? 0 : list.Max(item => item.TopLeft.X + item.FullSize.Width);
            main.SetPageSize(contentWidth, pageSize, isSavingWholeDocument);

            var merger = new RtfMerger(tree);
            var origin = list.Count == 0 ? new Point()
                : new Point(list.Min(item => item.NoLeftOffset ? 0 : item.TopLeft.X), list.Min(item => item.TopLeft.Y));
            int? page = null;
            foreach (var item in list)
            {
                if (isSavingWholeDocument && page.HasValue && item.PageIndex != page.Value)
                {
                    main.AddPageBreak();
                }
                page = item.PageIndex;
                var offset = isSavingWholeDocument ? new Point(0, item.PageIndex * pageBodySize.Height) : origin;
                item.AddItemToDocument(main, offset, !isSavingWholeDocument, merger);
            }
            return merger.Merge();
        }
    }
}
