/*
 * An item that can place itself into an RTF tree at an offset, given its page, its position, and
 * its full and clipped sizes.
 */
using System.Windows;
using Net.Sgoliver.NRtfTree.Core;
using Net.Sgoliver.NRtfTree.Util;

namespace Valbeza.Controls.Core
{
    public interface IRtfItemBase
    {
        int PageIndex { get; }
        Size TopRectClippingSize { get; }
        Size FullSize { get; }
        Point TopLeft { get;  }
        bool NoLeftOffset { get; }

        void AddItemToDocument(RtfTreeNode node, Point offset, bool onePageContent, RtfMerger merger);
    }
}
