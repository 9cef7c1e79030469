// Compiled by the project of 077_ValbezaControlsCore (with 106), not by Valbeza.Serialization:
// see IDeS11NProvider.cs.
using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Serialization
{
    /// <summary>
    /// One region's saved data together with the control it is read into, and the errors met
    /// while reading it and its nested regions.
    /// </summary>
    public interface IRegionPersistentData
    {
        IRegionType RegionData { get; }

        UIElement Control { get; }

        Point Location { get; set; }

        IDeS11NProvider DeS11NProvider { set; }

        Exception DeserializationException { set; }

        IEnumerable<Exception> AllDeserializationExceptions { get; }

        bool HasDeserializationErrors { get; }

        void Deserialize(IRegionType regionData);

        /// <summary>
        /// Runs after the region has been placed.
        /// </summary>
        void DeserializeEpilog();

        object Accept(IVisitor visitor);
    }
}
