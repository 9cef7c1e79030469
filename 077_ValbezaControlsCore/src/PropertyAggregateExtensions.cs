using System.Collections.Generic;
using System.Linq;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Helpers over lists of number or matrix formats.
    /// </summary>
    public static class PropertyAggregateExtensions
    {
        /// <summary>
        /// The value of the named property shared by the initial format (when given) and the
        /// formats; null when they differ or there are none.
        /// </summary>
        public static object GetCommonPropertyValueForList<T>(this IEnumerable<T> formats, T initial, string propertyName)
            where T : class, IPropertyAggregate
        {
            var values = formats.Select(format => format.GetValueByName(propertyName));
            if (initial != null)
            {
                values = initial.GetValueByName(propertyName).Yield().Concat(values);
            }
            return values.HasCommonValue(out var value) ? value : null;
        }
    }
}
