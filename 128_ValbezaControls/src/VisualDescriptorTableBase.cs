using System.Windows;

namespace Valbeza.Controls
{
    /// <summary>
    /// A table of visual descriptors (symbols, units) keyed by name; enumerating it gives its
    /// entries. The palettes list them and the worksheet matches key gestures against them.
    /// </summary>
    public class VisualDescriptorTableBase : ResourceDictionary
    {
    }
}
