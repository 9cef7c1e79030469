#region Using directives

using System;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// A service that provides conversions between the plugin projection of a region PersistentData and
    /// the PersistentDataObjects which serialization traverses.
    /// </summary>
    public interface IRegionFactory
    {
        /// <summary>
        /// Converts the region-specific serialization object to its presentation for the main engineering product.
        /// </summary>
        /// <remarks>
        /// Implementors: Handle IRegionTypeV12 here.
        /// </remarks>
        /// <param name="typeCreator">A function that can create an IRegionType from the DocType namespace and their own element creator. This is not the deserialized element,
        /// but rather the off-doc version of the element. This is intended for use in element replacements.</param>
        /// <param name="s11NProvider">A serialization provider which allows retargeting of namespaces.</param>
        /// <param name="element">The highest level element you are serializing (e.g. WhiteboardRegion for normal regions)</param>
        IRegionType ConvertToIRegionType(DelegateFunction0<IRegionType> typeCreator,
                                         IS11NProvider s11NProvider,
                                         System.Windows.UIElement element);

        /// <summary>
        /// Converts the IRegionType-API data structure to an instance-specific version.
        /// </summary>
        /// <remarks>
        /// Implementors: Handle IRegionTypeV12 here.
        /// </remarks>
        /// <returns>The regeneratedObject is added to the appropriate model and ISerialization.Id is read (on completion) off the regeneratedObject</returns>
        IRegionPersistentData ConvertFromIRegionType(IDeS11NProvider deS11NProvider,
                                                    Action<System.Windows.UIElement> deserializationProlog,
                                                    IRegionType regionData,
                                                    Func<IRegionType, bool> skip);

         /// <summary>
         /// Creates a failed region persistent data which allows for displaying raw XML in case the region fails to deserialize.
         /// </summary>
         /// <returns></returns>
        IRegionPersistentData CreateFailedRegionPersistentData();
    }
}
