namespace MCDXConverter12
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml;

    using Valbeza;
    using Valbeza.PersistentDataObjects;
    using Valbeza.Serialization;
    using Valbeza.Wpf;

    /// <summary>
    /// Represents an area region.
    /// </summary>
    [Guid("B8B00CEC-6B3E-4163-B26A-9189B7B0BE6A")]
    [ComVisible(false)]
    public class AreaRegion : BaseRegion, IAreaRegion
    {
        /// <summary>
        /// The Id collection for included regions.
        /// </summary>
        private readonly ICollection<uint> _includedRegionsID;

        /// <summary>
        /// The AreaRegion name
        /// </summary>
        private string _name = string.Empty;

        /// <summary>
        /// Data about password protection of the AreaRegion.
        /// </summary>
        private byte[] _password;

        /// <summary>
        /// TimeStamp at the time of locking the AreaRegion.
        /// </summary>
        private string _lockTimeStamp;

        /// <summary>
        /// Indicates whether this AreaRegion is locked.
        /// </summary>
        private bool _isLocked = true;

        /// <summary>
        /// Indicates whether this AreaRegion is collapsed.
        /// </summary>
        private bool _isCollapsed = true;

        /// <summary>
        /// Indicates whether the border of the AreaRegion is visible.
        /// </summary>
        private bool _isBorderVisible = true;

        /// <summary>
        /// Indicates if the TimeStamp should be shown.
        /// </summary>
        private bool _isShowTimeStamp = true;

        /// <summary>
        /// Indicates if the expand/collapse functionality should be allowed.
        /// </summary>
        private bool _isAllowExpandCollapse = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="AreaRegion"/> class.
        /// </summary>
        /// <param name="regionData">Xml data about the component area.</param>
        public AreaRegion(string regionData)
            : base(regionData)
        {
            // Filled before the XML is read so AddIncludedRegionID can be called on any
            // constructed instance; the list only grows and is consumed by
            // InsertAdaptedAreaRegion.
            _includedRegionsID = new List<uint>();

            // Runs after the base constructor has parsed XmlRegionData. When no "area" child
            // exists, the name stays empty and the lock, collapse and border flags keep their
            // default of true.
            ReadAreaRegionAttributes();
            // Starts as an empty array so InsertAdaptedAreaRegion always passes a non-null
            // password, even when SendData is never called or its Base64 decoding fails.
            _password = new byte[0];
        }

        /// <summary>
        /// Adds a uint value to the container with included regions.
        /// </summary>
        /// <param name="regionID">The id of the region which will be added to the collection from the managed code.</param>
        public void AddIncludedRegionID(uint regionID)
        {
            try
            {
                // Every COM entry point routes through MCDXConverterComHelper.Invoke and swallows
                // exceptions, so a failed setter leaves the previous value in place instead of
                // failing the COM caller.
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TryAddIncludedRegionID, regionID);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TryAddIncludedRegionID method.
        /// </summary>
        /// <param name="regionID">The id of the region which will be added to the collection from the managed code.</param>
        private void TryAddIncludedRegionID(uint regionID)
        {
            try
            {
                _includedRegionsID.Add(regionID);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets password data information.
        /// </summary>
        /// <param name="data">The password data.</param>
        public void SendData(string data)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySendData, data);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySendDataMethod.
        /// </summary>
        /// <param name="data">The password data.</param>
        private void TrySendData(string data)
        {
            try
            {
                // The data arrives Base64 encoded; malformed input throws FormatException, which
                // is caught, and the password keeps its previous value.
                _password = Convert.FromBase64String(data);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the value of the ShowTimeStamp attribute.
        /// </summary>
        /// <param name="value">Indicates whether the component area should show TimeStamp.</param>
        public void SetShowTimeStamp(bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetShowTimeStamp, value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Method that sets the ShowTimeStamp value.
        /// </summary>
        /// <param name="value">Indicates whether the component area should show TimeStamp.</param>
        private void TrySetShowTimeStamp(bool value)
        {
            try
            {
                _isShowTimeStamp = value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the value of the ExpandCollapse attribute.
        /// </summary>
        /// <param name="value">Indicates whether the expand/collapse functionality should be allowed.</param>
        public void SetAllowExpandCollapse(bool value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetAllowExpandCollapse, value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Method that sets the AllowExpandCollapse value.
        /// </summary>
        /// <param name="value">Indicates whether the expand/collapse functionality should be allowed.</param>
        private void TrySetAllowExpandCollapse(bool value)
        {
            try
            {
                _isAllowExpandCollapse = value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the TimeStamp at the time of locking the AreaRegion.
        /// </summary>
        /// <param name="value">The TimeStamp at the time of locking the AreaRegion.</param>
        public void SetLockTimeStamp(string value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetLockTimeStamp, value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Method that sets the TimeStamp at the time of locking the AreaRegion.
        /// </summary>
        /// <param name="value">The TimeStamp at the time of locking the AreaRegion.</param>
        private void TrySetLockTimeStamp(string value)
        {
            try
            {
                _lockTimeStamp = value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inserts the adapted AreaRegion.
        /// </summary>
        /// <param name="regions">A list with worksheet regions.</param>
        /// <param name="dataObjectHelper">The DataObjectHelper.</param>
        public void InsertAdaptedAreaRegion(List<worksheetRegionType> regions, DataObjectHelper dataObjectHelper)
        {
            // Lower bound for the area height is two grid cells. For example, a cell width of 12
            // gives a minimum of 24, so a 10-high region becomes 24 high.
            var minHeight = 2d * dataObjectHelper.PrimeGridCellWidth;

            var count = _includedRegionsID.Count;

            var includedRegions = new List<worksheetRegionType>(count);

            // With no included IDs the area is created from an empty list and the worksheet list
            // is left unchanged apart from the trim.
            if (count > 0)
            {
                foreach (var regionID in _includedRegionsID)
                {
                    // Scans backwards so that removing the match does not shift the entries still
                    // to be visited. Setting j to 0 ends the loop after the first match, so a
                    // duplicate regionid in the list moves only one region.
                    for (var j = regions.Count - 1; j >= 0; j--)
                    {
                        // Compares as strings because regionid is stored as text. An ID with no
                        // matching region is silently skipped.
                        if (Equals(regions[j].regionid, regionID.ToString()))
                        {
                            includedRegions.Add(regions[j]);
                            // Matched regions are taken out of the worksheet list before the area
                            // is built, so each included region belongs to the area rather than
                            // appearing as a separate top-level entry.
                            regions.Remove(regions[j]);
                            j = 0;
                        }
                    }
                }
            }

            // Clamps only from below; taller regions keep their own height.
            var areaHeight = NewRegion.height < minHeight ? minHeight : NewRegion.height;
            AreaTypeCreator.CreateAreaFromRegionsList(
                                                                        _name, 
                                                                        includedRegions, 
                                                                        NewRegion.Tag, 
                                                                        NewRegion.Location.Y, 
                                                                        areaHeight, 
                                                                        _isLocked,
                                                                        _isCollapsed, 
                                                                        _isBorderVisible, 
                                                                        _password,
                                                                        _isAllowExpandCollapse, 
                                                                        _isShowTimeStamp);

            // The included regions are appended back at the end of the list after the area is
            // created, so they are no longer in their original positions.
            regions.AddRange(includedRegions);
            regions.TrimExcess();
        }

        /// <summary>
        /// Sets the AreaRegion attributes.
        /// </summary>
        private void ReadAreaRegionAttributes()
        {
            // Casting every child to XmlElement assumes the region XML has only element children;
            // a text or comment node would raise InvalidCastException here.
            foreach (XmlElement element in XmlRegionData.ChildNodes)
            {
                if (element.Name == "area")
                {
                    _name = element.GetAttribute("name");
                    // Convert.ToBoolean accepts "True"/"False" in any letter case; a missing
                    // attribute yields an empty string and throws FormatException, which
                    // propagates out of the constructor.
                    _isLocked = Convert.ToBoolean(element.GetAttribute("is-locked"));
                    _isCollapsed = Convert.ToBoolean(element.GetAttribute("is-collapsed"));
                    _isBorderVisible = Convert.ToBoolean(element.GetAttribute("show-border"));
                    break;
                }
            }
        }
    }
}
