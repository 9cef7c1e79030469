/*
 * Converts an include region into an include-worksheet item that points to an .mcdx file. The path
 * comes from the href of the region XML's first "link" child, with its extension changed to
 * ".mcdx".
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using Valbeza.PersistentDataObjects;

namespace MCDXConverter
{
    [
        ComVisible(false),
        Guid("A5FA8913-A4D4-4bf5-AFA6-701AA3437A66")
    ]
    public class IncludeRegion : BaseRegion, IIncludeRegion
    {
        public IncludeRegion(string regionData)
            : base(regionData)
        {
        }

        public override object GetAdaptedRegion(object settings)
        {
            string path = GetIncludeWorkseetPath();
            // No link element, or an empty href, gives an empty path; the method then returns null
            // and no output region is produced.
            if (!String.IsNullOrEmpty(path))
            {
                NewRegion.Item = IncludeWorksheetTypeDataObjectsCreator.CreateMC14IncludeWorksheetDataObject(path);
                return NewRegion;
            }
            return null;
        }

        private string GetIncludeWorkseetPath()
        {
            string output = string.Empty;
            var resultCollection = XmlRegionData.ChildNodes;
            foreach (System.Xml.XmlElement child in resultCollection)
            {
                // The first child whose name is "link" in any letter case is used, and the loop
                // stops there.
                if (child.Name.Equals("link", StringComparison.OrdinalIgnoreCase))
                {
                    // Path.ChangeExtension replaces or adds the extension, so "dir/sheet.xmcd"
                    // becomes "dir/sheet.mcdx", and an empty href stays empty.
                    output = Path.ChangeExtension(child.GetAttribute("href"), ".mcdx");
                    break;
                }
            }

            return output;
        }
    }
}
