using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core.IORegions;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// Reads and writes the aliases of input/output items in their region's alias map (the attached
    /// maps of <see cref="IOItemsAliasManager"/>, keyed by the item's id s-expression).
    /// </summary>
    public static partial class IOManager
    {
        /// <summary>
        /// The item's alias, or null when its region has no alias for it.
        /// </summary>
        public static string GetIOAlias(IOItem item)
        {
            var map = IOItemsAliasManager.GetIOAliasMap(item.Region, item.IsInput);
            return map != null && map.TryGetValue(item.IdSexp, out var alias) ? alias : null;
        }

        /// <summary>
        /// Refuses an empty alias and one that another item of the same region and direction has.
        /// The map is replaced, not changed in place, so that the region's map-changed event fires.
        /// </summary>
        public static bool SetIOAlias(IOItem item, string alias)
        {
            if (string.IsNullOrEmpty(alias))
                return false;
            var map = IOItemsAliasManager.GetIOAliasMap(item.Region, item.IsInput);
            if (map != null && map.Any(pair => pair.Key != item.IdSexp && pair.Value == alias))
                return false;
            var newMap = map == null ? new Dictionary<string, string>() : new Dictionary<string, string>(map);
            newMap[item.IdSexp] = alias;
            IOItemsAliasManager.SetIOAliasMap(item.Region, newMap, item.IsInput);
            return true;
        }
    }
}
