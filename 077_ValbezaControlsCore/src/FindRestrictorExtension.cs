/*
 * Lets any find restrictor run a single search, delegating to its searchable region when searching
 * is allowed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace Valbeza.Controls.Core
{
    public static class FindRestrictorExtension
    {
        public static Boolean FindOnce(
            this IFindRestrictor findRestrictor,
            String text,
            Boolean startFromCaret,
            LogicalDirection direction,
            FindOptions options,
            List<Pair<Int32, Int32>> subscriptPositions)
        {
            // Returns false, with no search attempted, when the restrictor is null or reports that
            // it cannot search.
            if (DebugTools.AssertNotNull(findRestrictor).Failed || !findRestrictor.CanSearch)
            {
                return false;
            }

            return findRestrictor.SearchableRegion.FindOncePrivate(text, startFromCaret, direction, options, subscriptPositions);
        }
     }
}
