/*
 * An optional print viewport rectangle, which is null when none is set.
 */
using System.Windows;

namespace Valbeza.Controls.Core
{
    public interface ISupportPrintViewport
    {
        Rect? PrintViewport { get; set; }
    }
}
