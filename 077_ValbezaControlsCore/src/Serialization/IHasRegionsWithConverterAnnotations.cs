/*
 * Reports whether any regions carry converter annotations and lists those regions as UI elements.
 */
using System.Collections.Generic;
using System.Windows;

namespace Valbeza.Controls.Core.Serialization
{
    public interface IHasRegionsWithConverterAnnotations
    {
        bool HasRegionsWithConverterAnnotations { get; }
        IEnumerable<UIElement> RegionsWithConverterAnnotations { get; }
    }
}
