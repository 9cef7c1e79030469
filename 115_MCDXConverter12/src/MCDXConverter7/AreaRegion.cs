/*
 * Holds a worksheet area region that groups other regions. The constructor reads the name and the
 * locked, collapsed and border flags from the first "area" element of the region XML. Callers then
 * record member region ids, the password bytes and the display flags through the setters. When
 * GetAdaptedRegion yields null for an area, DocumentRegions.AddRegion calls
 * InsertAdaptedAreaRegion with the list of regions adapted so far. Members are therefore found
 * only if they were added to that list before the area itself.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

using Valbeza.PersistentDataObjects;
using Ptc.Serialization;

namespace MCDXConverter7
{
    /// <inheritdoc/> 
    [Guid("A0713CBE-D4A0-4C35-B22A-F9A46BCF20C2")]
    [ComVisible(false)]
    public class AreaRegion : BaseRegion, IAreaRegion
    {
        /// <summary>
        /// Ids of member regions, kept in the order they were added; duplicates are kept and each
        /// one is searched for separately.
        /// </summary>
        private readonly ICollection<uint> _includedRegionsID;
        private byte[] _password;
        private string _lockTimeStamp;

        private string _name = string.Empty;
        private bool _isLocked = true;
        private bool _isCollapsed = true;
        private bool _isBorderVisible = true;

        private bool _isShowTimeStamp = true;
        private bool _isAllowExpandCollapse = true;

        /// <inheritdoc/> 
        public AreaRegion(string regionData)
            : base(regionData)
        {
            _includedRegionsID = new List<uint>();
            ReadAreaRegionAttributes();
            // Until SendData is called, the area is created with an empty password.
            _password = new byte[0];
        }

        /// <inheritdoc/> 
        public void AddIncludedRegionID(uint regionID)
        {
            _includedRegionsID.Add(regionID);
        }

        /// <inheritdoc/> 
        public void SendData(string data)
        {
            // Invalid Base64 text makes Convert.FromBase64String throw a FormatException, and the
            // previous password is then kept.
            _password = System.Convert.FromBase64String(data);
        }

        /// <inheritdoc/> 
        public void SetShowTimeStamp(bool value)
        {
            _isShowTimeStamp = value;
        }

        /// <inheritdoc/> 
        public void SetAllowExpandCollapse(bool value)
        {
            _isAllowExpandCollapse = value;
        }

        /// <inheritdoc/> 
        public void SetLockTimeStamp(string value)
        {
            _lockTimeStamp = value;
        }

        /// <inheritdoc/> 
        public void InsertAdaptedAreaRegion(List<worksheetRegionType> regions, DataObjectHelper dataObjectHelper)
        {
            // Example: a prime grid cell width of 10 gives a minimum height of 20, so a region 12
            // high is passed on as 20, while one 35 high keeps 35.
            double minimumHeight = 2 * dataObjectHelper.PrimeGridCellWidth;

            var includedRegionsCount = _includedRegionsID.Count;
            var includedRegions = new List<worksheetRegionType>(includedRegionsCount);
            if (includedRegionsCount > 0)
            {
                foreach (var regionId in _includedRegionsID)
                {
                    // The scan runs from the end of the list, so when several regions share an id
                    // the last one is taken. Setting i to 0 after a match lets the loop's
                    // decrement end it, so only one region is moved per id. Ids with no match are
                    // skipped silently.
                    for (int i = regions.Count - 1; i >= 0; i--)
                    {
                        // The stored uint is compared with regionid through its decimal text, so
                        // id 7 matches a regionid of "7".
                        if (Equals(regions[i].regionid, regionId.ToString()))
                        {
                            includedRegions.Add(regions[i]);
                            regions.Remove(regions[i]);
                            i = 0;
                        }
                    }
                }
            }

            AreaTypeCreator.CreateAreaFromRegionsList(_name,
                                                      includedRegions,
                                                      NewRegion.Tag,
                                                      NewRegion.Location.Y,
                                                      NewRegion.height < minimumHeight ? minimumHeight : NewRegion.height,
                                                      _isLocked,
                                                      _isCollapsed,
                                                      _isBorderVisible,
                                                      _password,
                                                      _isAllowExpandCollapse,
                                                      _isShowTimeStamp);

            // The member regions removed above are appended back at the end of the list after the
            // area is built.
            regions.AddRange(includedRegions);
            regions.TrimExcess();
        }

        private void ReadAreaRegionAttributes()
        {
            foreach (XmlElement regionPart in XmlRegionData.ChildNodes)
            {
                if (regionPart.Name == "area")
                {
                    _name = regionPart.GetAttribute("name");
                    // A missing attribute gives an empty string, which Convert.ToBoolean rejects
                    // with a FormatException; only "true" and "false", in any letter case, are
                    // accepted.
                    _isLocked = System.Convert.ToBoolean(regionPart.GetAttribute("is-locked"));
                    _isCollapsed = System.Convert.ToBoolean(regionPart.GetAttribute("is-collapsed"));
                    _isBorderVisible = System.Convert.ToBoolean(regionPart.GetAttribute("show-border"));
                    // Only the first area element is read. If there is none, the field defaults
                    // stay in effect: an empty name, locked, collapsed and border shown.
                    break;
                }
            }
        }
    }
}
