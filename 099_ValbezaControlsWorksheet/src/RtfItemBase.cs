/*
 * Holds one RTF piece and its placement. Init records the page, the top-left point and the size
 * clipped to the first page, while subclasses set the full size. AddItemToDocument picks the full
 * size for one-page content and the clipped size otherwise. It then shifts the rect by the given
 * offset and passes it, with location flags, to the subclass writer.
 */
using Net.Sgoliver.NRtfTree.Core;
using Net.Sgoliver.NRtfTree.Util;
using Valbeza.Wpf;
using System.Windows;

using Rtf = Valbeza.Controls.Core.RtfHelper;

namespace Valbeza.Controls.Worksheet
{
    public abstract class RtfItemBase : Valbeza.Controls.Core.IRtfItemBase
    {
        protected abstract void AddItemToDocumentInternal(RtfTreeNode node, Rect clippingRect, bool relativeToCaret, RtfMerger merger);

        public int PageIndex { get; private set; }

        public Size TopRectClippingSize { get; private set; }

        public Size FullSize { get; protected set; }

        public Point TopLeft { get; private set; }

        public bool NoLeftOffset { get; protected set; }

        public bool AutoWidth { get; protected set; }

        public void Init(int pageIndex, Rect clippingRect, bool autoWidth = false)
        {
            PageIndex = pageIndex;
            TopLeft = clippingRect.TopLeft;
            TopRectClippingSize = clippingRect.Size;
            AutoWidth = autoWidth;
        }

        public void AddItemToDocument(RtfTreeNode node, Point offset, bool onePageContent, 
            RtfMerger merger)
        {
            // Example: TopLeft (100,300), clipped size 200x50, full size 200x120, offset (0,250)
            // gives (100,50,200,120) for one-page content and (100,50,200,50) otherwise.
            var clippingRect = new Rect(TopLeft, onePageContent ? FullSize : TopRectClippingSize);
            clippingRect.Offset(-offset.X, -offset.Y);
            // onePageContent also serves as relativeToCaret, so one-page pieces are placed
            // relative to the cursor.
            AddItemToDocumentInternal(node, clippingRect, onePageContent, merger);
        }

        protected Rtf.LocationFlags GetLocationFlags(bool relativeToCaret)
        {
            // Flags combine; with neither condition set the result is zero.
            Rtf.LocationFlags locationFlags = 0;
            if (relativeToCaret)
            {
                locationFlags |= Rtf.LocationFlags.relativeToCursor;
            }

            if (AutoWidth)
            {
                locationFlags |= Rtf.LocationFlags.autoWidth;
            }
            return locationFlags;
        }
    }
}
