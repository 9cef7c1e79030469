using System.Windows;

namespace Valbeza.Controls
{
    /// <summary>
    /// A table of visual descriptors (symbols, units) keyed by name, declared in markup; enumerating
    /// it gives its entries.
    /// </summary>
    public class VisualDescriptorTableBase : ResourceDictionary
    {
    }
}
