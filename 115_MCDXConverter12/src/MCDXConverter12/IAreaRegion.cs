using System;
using MCDXConverter12;

using System.Windows;
using Valbeza.Controls.Core.Serialization;

using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace MCDXConverter12
{
    /// <summary>
    /// Management of area region specific properties.
    /// </summary>
    [Guid("B1FCB469-6A1E-4044-BC72-113F64E1DC1A"), ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAreaRegion
    {

        /// <summary>
        /// Add a region id to the Include property
        /// </summary>
        /// <param name="regionID">Region ID</param>
        void AddIncludedRegionID(UInt32 regionID);
        /// <summary>
        /// Sends the data of the area.
        /// </summary>
        /// <param name="data">data</param>
        void SendData([MarshalAs(UnmanagedType.BStr)]String data);
        /// <summary>
        /// SetShowTimeStamp
        /// </summary>
        /// <param name="value"></param>
        void SetShowTimeStamp([MarshalAs(UnmanagedType.VariantBool)]Boolean value);
        /// <summary>
        /// SetAllowExpandCollapse
        /// </summary>
        /// <param name="value"></param>
        void SetAllowExpandCollapse([MarshalAs(UnmanagedType.VariantBool)]Boolean value);

        /// <summary>
        /// SetLockTimeStamp
        /// </summary>
        /// <param name="value"></param>
        void SetLockTimeStamp([MarshalAs(UnmanagedType.BStr)]String value);


    }
}
