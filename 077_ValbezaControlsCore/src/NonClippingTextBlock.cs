/*
 * Drops the layout clip unless ClipToBounds is true, so text that overflows its layout slot is
 * drawn in full instead of being cut off.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    public class NonClippingTextBlock : TextBlock
    {
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            var layoutClip = base.GetLayoutClip(layoutSlotSize);
            return ClipToBounds ? layoutClip : null;
        }
    }
}
