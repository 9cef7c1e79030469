/*
 * Represents a page break region: GetAdaptedRegion ignores its settings, sets NewRegion's Item
 * from PageBreakTypeDataObjectsCreator.Create and returns NewRegion.
 */
using Valbeza.PersistentDataObjects;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B58707B4-960C-4449-A1F2-22FBE6632B56")]
    [ComVisible(false)]
    public class PageBreakRegion : BaseRegion, IPageBreakRegion
    {
        #region [constructor]
        public PageBreakRegion(string regionData) : base(regionData) { }
        #endregion

        #region [override public object GetAdaptedRegion(object settings)]
        public override object GetAdaptedRegion(object settings)
        {
            NewRegion.Item = PageBreakTypeDataObjectsCreator.Create();
            return NewRegion;
        }
        #endregion
    }
}
