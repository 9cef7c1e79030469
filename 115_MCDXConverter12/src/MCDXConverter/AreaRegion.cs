/*
 * Converts an area region, read from the region's XML, into an area in the output worksheet. The
 * constructor reads the area's name and its locked and collapsed flags from the first "area" child
 * element, and stops conversion if the area is both collapsed and locked. AddIncludedRegionID
 * collects the IDs of the regions inside the area; these must all be added before
 * InsertAdaptedAreaRegion runs. InsertAdaptedAreaRegion then pulls those regions out of the shared
 * list and either builds an area from them or drops them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

using MCDXConverter.RegionObjects;

using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter
{
    [
        ComVisible(false),
        Guid("A54FD647-7F61-4cd5-B0B0-313192B0E5F6")
    ]
    public class AreaRegion : BaseRegion, IAreaRegion
    {
        /// <summary>
        /// IDs of the regions that belong to this area, kept in the order they were added;
        /// InsertAdaptedAreaRegion matches them against each region's string regionid.
        /// </summary>
        private readonly ICollection<UInt32> _includedRegionsID;
        private string _name = string.Empty;
        /// <summary>
        /// Both flags start as true, so if no "area" element is found the area counts as collapsed
        /// and locked, and the constructor reports that case.
        /// </summary>
        private bool _isLocked = true;
        private bool _isCollapsed = true;

        public AreaRegion(string regionData)
            : base(regionData)
        {
            _includedRegionsID = new List<UInt32>();

            // Must run before the check below, because the check reads the flags that this call
            // fills in.
            ReadAreaRegionAttributes();
            if (IsCollapsedAndLocked) 
            {
                AbortConversionHelper.ReportOnConversionTermination(MC14ConversionAnnotationType.UnSupportedLockedCollapsedArea);
            }
        }

        private bool IsCollapsedAndLocked
        {
            get 
            {
                return _isCollapsed && _isLocked;
            }
        }

        #region IAreaRegion implementation

        public void AddIncludedRegionID(UInt32 regionID)
        {
            _includedRegionsID.Add(regionID);
        }

        public void InsertAdaptedAreaRegion(List<worksheetRegionType> regions, DataObjectHelper dataObjectHelper)
        {
            // The area height is never less than two prime grid steps; for example, a grid size of
            // 10 gives a minimum of 20, so a region height of 15 becomes 20.
            double minHeigth = 2d * ConverterUtils.GetPrimeGridSize(dataObjectHelper.PageSize);
            if (!IsCollapsedAndLocked)
            {
                int includedRegionsCount = _includedRegionsID.Count;
                var includedWorksheetRegions = new List<worksheetRegionType>(includedRegionsCount);

                if (includedRegionsCount != 0)
                {
                    foreach (UInt32 regionID in _includedRegionsID)
                    {
                        // The scan runs from the end of the list, and setting i to 0 ends the loop
                        // after the decrement, so for each ID only the last matching region is
                        // taken.
                        for (int i = regions.Count - 1; i >= 0; --i)
                        {
                            if (object.Equals(regions[i].regionid, regionID.ToString()))
                            {
                                includedWorksheetRegions.Add(regions[i]);
                                // Removing the region here and adding it back at the end moves it
                                // there; for example, regions [1,2,3] with included IDs {1,3} end
                                // up as [2,1,3].
                                regions.Remove(regions[i]);
                                i = 0; // terminate 'for' loop if found an area with current 'regionID'
                            }
                        }
                    }
                }

                //pass the functionality to the data objects creator
                AreaTypeCreator.CreateAreaFromRegionsList(_name,
                                                            includedWorksheetRegions,
                                                            NewRegion.Location.Y,
                                                            (NewRegion.height < minHeigth) ? minHeigth : NewRegion.height,
                                                           _isLocked,
                                                           _isCollapsed);


                regions.AddRange(includedWorksheetRegions);
            }
            else // remove all included regions
            {
                // A collapsed and locked area is not built, so the regions it contains are removed
                // from the output and not kept.
                foreach (UInt32 regionID in _includedRegionsID)
                {
                    for (int i = regions.Count - 1; i >= 0; --i)
                    {
                        if (object.Equals(regions[i].regionid, regionID.ToString()))
                        {
                            regions.Remove(regions[i]);
                            i = 0; // terminate 'for' loop if found an area with current 'regionID'
                        }
                    }
                }
            }
            // Shrinks the list's capacity after the removals; the contents do not change.
            regions.TrimExcess();
        }
        #endregion

        private void ReadAreaRegionAttributes()
        {
            var resultCollection = XmlRegionData.ChildNodes;

            foreach (XmlElement child in resultCollection)
            {
                if (child.Name == "area")
                {
                    _name = child.GetAttribute("name");
                    // Convert.ToBoolean accepts only "true" or "false" in any case, with optional
                    // surrounding whitespace; a missing attribute gives an empty string, which it
                    // rejects with a FormatException.
                    _isLocked = Convert.ToBoolean(child.GetAttribute("is-locked"));
                    _isCollapsed = Convert.ToBoolean(child.GetAttribute("is-collapsed"));
                    break;
                }
            }
        }
    }
}
