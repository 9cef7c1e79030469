/*
 * Adapts a page break region by giving it a newly created page break item; nothing from the region
 * XML is read here, and the adapted region is always returned.
 */
using System.Runtime.InteropServices;

using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
    /// <inheritdoc/> 
    [Guid("AAEA9D49-1483-41FA-A479-ABACD6C97346")]
    [ComVisible(false)]
    public class PageBreakRegion : BaseRegion, IPageBreakRegion
    {
        /// <inheritdoc/> 
        public PageBreakRegion(string regionData) : base(regionData)
        {
        }

        /// <inheritdoc/> 
        public override object GetAdaptedRegion(object settings)
        {
            NewRegion.Item = PageBreakTypeDataObjectsCreator.Create();
            return NewRegion;
        }
    }
}
