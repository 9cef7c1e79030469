/*
 * Adapts an include region into an include-worksheet item that points at the linked worksheet,
 * with the file extension changed to .mcdx.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
    /// <inheritdoc/>
    [ComVisible(false)]
    [Guid("AEA7B9C1-E5AB-4F37-90DC-952EA58343B6")]
    public class IncludeRegion : BaseRegion, IIncludeRegion
    {
        /// <inheritdoc/>
        public IncludeRegion(string regionData) : base(regionData)
        {
        }

        /// <inheritdoc/>
        public override object GetAdaptedRegion(object settings)
        {
            string childPath = GetIncludeWorkseetPath();
            if (!string.IsNullOrEmpty(childPath))
            {
                NewRegion.Item = IncludeWorksheetTypeDataObjectsCreator.CreateMC14IncludeWorksheetDataObject(childPath);
                return NewRegion;
            }
            // A null result makes DocumentRegions.AddRegion report the region as not added.
            return null;
        }

        private string GetIncludeWorkseetPath()
        {
            string path = string.Empty;

            foreach (System.Xml.XmlElement region in XmlRegionData.ChildNodes)
            {
                if (region.Name.Equals("link", StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first link element, matched ignoring case, is used, so "part.xmcd"
                    // becomes "part.mcdx". A missing href stays empty, and GetAdaptedRegion then
                    // returns null.
                    path = Path.ChangeExtension(region.GetAttribute("href"), ".mcdx");
                    break;
                }
            }
            return path;
        }
    }
}
