/*
 * Turns a page break region into an output page break item; nothing is read from the region XML.
 */
using System.Runtime.InteropServices;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter
{
    [
        Guid("AA8CF64A-2F1E-415a-9F25-4F8E6E93061C"),
        ComVisible(false)
    ]
    public class PageBreakRegion : BaseRegion, IPageBreakRegion
    {
        public PageBreakRegion(string regionData)
            : base(regionData)
        { }

        public override object GetAdaptedRegion(object settings)
        {
            NewRegion.Item = PageBreakTypeDataObjectsCreator.Create();
            return NewRegion;
        }
    }
}
