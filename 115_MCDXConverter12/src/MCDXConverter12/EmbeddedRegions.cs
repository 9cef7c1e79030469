namespace MCDXConverter12

{

    using System.Collections.Generic;

    using System.Runtime.InteropServices;

    using static MCDXConverter12.McdxConverterHelper;

    using Valbeza;



    /// <summary>

    /// EmbeddedRegions class

    /// </summary>

    [Guid("B1145704-877A-4520-9BAA-9112E63B86E4")]

    [ComVisible(false)]

    public class EmbeddedRegions : IEmbeddedRegions

    {

        private readonly uint _ownerRegionId;

        private readonly IDictionary<uint, string> _embeddedRegionsMap;



        /// <summary>

        /// Initializes a new instance of the EmbeddedRegions class.

        /// </summary>

        /// <param name="ownerRegionID">RegionID</param>

        public EmbeddedRegions(uint ownerRegionID)

        {

            _ownerRegionId = ownerRegionID;

            _embeddedRegionsMap = new Dictionary<uint, string>();

        }



        /// <summary>

        /// Gets owner region id property.

        /// </summary>

        /// <value>A property for the element 'OwnerRegionID'.</value>

        public uint OwnerRegionID

        {

            get

            {

                try

                {

                    // Even this read goes through the COM helper so it runs on the component's STA
                    // thread; failures propagate.
                    return MCDXConverterComHelper.Invoke<uint>(TryGetOwnerRegionID);

                }

                catch

                {

                    throw;

                }

            }

        }



        /// <summary>

        /// Gets embedded RegionsMap property.

        /// </summary>

        /// <value>A property for the element 'EmbeddedRegionsMap'.</value>

        public IDictionary<uint, string> EmbeddedRegionsMap

        {

            get

            {

                return _embeddedRegionsMap;

            }

        }



        /// <summary>

        /// Adds an embedded region and its image path.

        /// </summary>

        /// <param name="regionID">Embedded region identification number.</param>

        /// <param name="imagePath">Embedded region image path.</param>

        public void AddEmbeddedRegion(uint regionID, [MarshalAs(UnmanagedType.BStr)] string imagePath)

        {

            try

            {

                // Failures here, including a duplicate region id, are swallowed and the map keeps
                // its first entry.
                MCDXConverterComHelper.Invoke<uint, string>(TryAddEmbeddedRegion, regionID, imagePath);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets owner region id. This method should be invoke on STA thread component.

        /// </summary>

        /// <returns>Owner region id.</returns>

        private uint TryGetOwnerRegionID()

        {

            try

            {

                return _ownerRegionId;

            }

            catch

            {

                throw;

            }

        }



        /// <summary>

        /// Add temporary file path and embadded regions map.

        /// </summary>

        /// <param name="regionID">The region id.</param>

        /// <param name="imagePath">The image path.</param>

        private void TryAddEmbeddedRegion(uint regionID, string imagePath)

        {

            try

            {

                // The image path is registered as a temporary file before the map entry is added,
                // so it is collected even if Add then throws on a duplicate id.
                TemporaryFileCollector.AddTemporaryFilePath(imagePath);

                // Dictionary.Add throws on an existing id, so the first image path for a region id
                // is the one kept.
                EmbeddedRegionsMap.Add(regionID, imagePath);

            }

            catch

            {

                // dismiss the failed operation

            }

        }

    }

}
