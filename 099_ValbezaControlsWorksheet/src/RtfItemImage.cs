/*
 * RTF piece for an item rendered as a bitmap; its full size is taken from the image independently
 * of architecture, and writing adds the bitmap as a region clipped to the given rect.
 */
using Net.Sgoliver.NRtfTree.Core;
using Net.Sgoliver.NRtfTree.Util;
using Valbeza.Wpf;
using System.Windows;
using System.Windows.Media.Imaging;
using Rtf = Valbeza.Controls.Core.RtfHelper;

namespace Valbeza.Controls.Worksheet
{
    public class RtfItemImage : RtfItemBase
    {
        public BitmapSource Image { get; private set; }

        public RtfItemImage(BitmapSource image, bool noLeftOffset = false)
        {
            Image = image;
            FullSize = ImageUtils.GetArchitectureIndependentSize(Image);
            NoLeftOffset = noLeftOffset;
        }

        protected override void AddItemToDocumentInternal(RtfTreeNode node, Rect clippingRect, bool relativeToCaret, RtfMerger merger)
        {
            // Flags follow relativeToCaret and AutoWidth from the base class.
            Rtf.AddRegion(node, Image, clippingRect, GetLocationFlags(relativeToCaret));
        }
    }
}
