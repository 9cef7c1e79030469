/*
 * Extension helpers that gather deserialization problems across a list of region persistent data.
 */
using Valbeza.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Valbeza.Controls.Core.Serialization
{
    public static class ListOfRegionPersistentDataExtensions
    {
        /// <summary>
        /// This is a deferred iterator. A null list yields nothing, and null items or null
        /// exception sequences are skipped, so the result is the items' exceptions in list order.
        /// </summary>
        public static IEnumerable<System.Exception> AllDeserializationExceptions(this IList<IRegionPersistentData> elements)
        {
            if (elements == null)
                yield break;
            foreach (IRegionPersistentData persistentData in elements)
            {
                if (persistentData == null)
                    continue;
                IEnumerable<System.Exception> exceptions = persistentData.AllDeserializationExceptions;
                if (exceptions == null)
                    continue;
                foreach (System.Exception ex in exceptions)
                    yield return ex;
            }
        }

        public static bool HasDeserializationErrors(this IList<IRegionPersistentData> elements)
        {
            // Any stops at the first item that reports errors.
            return elements.Any(regionsPersistentData => regionsPersistentData.HasDeserializationErrors);
        }
    }
}
