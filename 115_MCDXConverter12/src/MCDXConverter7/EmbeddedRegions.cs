/*
 * Collects, for one owner region, the image file paths of the regions embedded in it, keyed by
 * region id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter7
{
    /// <inheritdoc/> 
    [Guid("A4975EAA-400C-469A-9336-9D199C76353B")]
    [ComVisible(false)]
    public class EmbeddedRegions : IEmbeddedRegions
    {
        private readonly uint _ownerRegionId;
        private readonly IDictionary<uint, string> _embeddedRegionsMap;

        /// <inheritdoc/> 
        public EmbeddedRegions(uint ownerRegionID)
        {
            _ownerRegionId = ownerRegionID;
            _embeddedRegionsMap = new Dictionary<uint, string>();
        }

        /// <inheritdoc/> 
        public uint OwnerRegionID
        {
            get { return _ownerRegionId; }
        }

        /// <inheritdoc/> 
        public IDictionary<uint, string> EmbeddedRegionsMap
        {
            get { return _embeddedRegionsMap; }
        }

        /// <inheritdoc/> 
        public void AddEmbeddedRegion(uint regionID, [MarshalAs(UnmanagedType.BStr)]string imagePath)
        {
            TemporaryFileCollector.AddTemporaryFilePath(imagePath);
            // The path is registered as a temporary file before the insert. A duplicate region id
            // therefore still registers the path and then makes Dictionary.Add throw an
            // ArgumentException.
            EmbeddedRegionsMap.Add(regionID, imagePath);
        }
    }
}
