using System.Collections.Generic;
using System.Windows;
using System.Xml;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// Interfact used to deserialize documents, stored in Valbeza.PersistentDataObjects.
    /// For actual logic please see implementations.
    /// </summary>
    public interface IDeserializationStrategy
    {
        /// <summary>
        /// Performs any procedures that are required to deserialize 
        /// region prolog
        /// </summary>
        /// <param name="region"></param>
        void DeserializeRegionProlog(UIElement region);

        /// <summary>
        /// Performs any procedures that are required to deserialize during the epilog.
        /// </summary>
        /// <param name="xmlContentDocument">Xml content document.</param>
        void DeserializeRegionsEpilog(XmlDocument xmlContentDocument);

        /// <summary>
        /// Sets the regions using s-expressions contained in the persistence object.
        /// </summary>
        /// <param name="regions">The persistence object.</param>
        /// <param name="deS11NProvider">DeS11N provider to be used for deserialization</param>
        /// <returns>Results of regions marked for recalculation.
        /// MathCAD's opening mechanism will use this to recalculate regions 
        /// after file load.</returns>
        /// <remarks>
        /// Regions are collection of RegionType objects. Resulting collection is of RegionsPersistentData objects.
        /// </remarks>
        IList<IRegionPersistentData> SetRegions(IEnumerable<IRegionType> regions, IDeS11NProvider deS11NProvider);

        /// <summary>
        /// Regions created by deserialization.
        /// </summary>
        IList<UIElement> Regions { get; }

        /// <summary>
        /// Math format and labeled identifier fonts read from the file, set so regions can use them
        /// while loading.
        /// </summary>
        IMathFormat DeserializeMathFormat { get; set; }
        IDictionary<IdLabels, ExtendedFont> DeserializeLabeledIdFormat { get; set; }
    }
}
