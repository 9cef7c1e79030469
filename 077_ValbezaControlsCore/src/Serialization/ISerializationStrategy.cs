using System.Collections.Generic;
using System.Xml;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// Interfacte used to serialize documents into Valbeza.PersistentDataObjects.
    /// For actual logic please see implementations.
    /// </summary>
    public interface ISerializationStrategy
    {
        /// <summary>
        /// Performs any procedures that are required to serialize the regions.
        /// </summary>
        /// <param name="xmlDocument">The XML document to add child regions to.</param>
        void SerializeRegionsEpilog(XmlDocument xmlDocument);

        /// <summary>
        /// Returns the data stored in regions as collection of persistence data
        /// </summary>
        /// <returns>Data weakly associated with regions</returns>
        IList<IRegionType> GetRegions(IS11NProvider s11NProvider);
    }
}
