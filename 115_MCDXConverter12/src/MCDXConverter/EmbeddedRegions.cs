/*
 * Holds, for one owner region, a map from embedded region IDs to the temporary image files that
 * represent them. Each added image path is also registered with TemporaryFileCollector.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter
{
    [
        ComVisible(false),
        Guid("A2824831-C487-4a09-9D3B-7F22F702E8F5")
    ]
    public class EmbeddedRegions : IEmbeddedRegions
    {
        /// <summary>
        /// Set once in the constructor and exposed as OwnerRegionID.
        /// </summary>
        private readonly uint _ownerRegionId;

        /// <summary>
        /// Key is a regionId,
        /// Value is path to a temporary image file.
        /// </summary>
        private readonly IDictionary<uint, string> _embeddedRegionsMap;

        public EmbeddedRegions(uint ownerRegionID)
        {
            _ownerRegionId = ownerRegionID;
            _embeddedRegionsMap = new Dictionary<uint, string>();
        }

        public uint OwnerRegionID
        {
            get { return _ownerRegionId; }
        }

        public IDictionary<uint, string> EmbeddedRegionsMap
        {
            get { return _embeddedRegionsMap; }
        }

        public void AddEmbeddedRegion(
            uint regionID,
            [MarshalAs(UnmanagedType.BStr)] string imagePath
            )
        {
            // The path is registered before it is added to the map, so it stays registered even if
            // the Add below throws.
            TemporaryFileCollector.AddTemporaryFilePath(imagePath);
            // Dictionary.Add throws ArgumentException if regionID is already in the map, so each
            // embedded region can be added only once.
            EmbeddedRegionsMap.Add(regionID, imagePath);
        }
    }
}
