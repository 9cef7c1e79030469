/*
 * Pairs a pixel-snapping item with the transform from that item's coordinates into this zombie's
 * coordinates.
 */
using System.Windows.Media;
using Valbeza.Core;

namespace Valbeza.Controls.Core
{
    public interface IZombie : IMaybeHasPointThatSnapsToPixel
    {
        GeneralTransform ItemToZombieTransform { get; }
        IMaybeHasPointThatSnapsToPixel SnapsToPixelItem { get; }
    }
}
