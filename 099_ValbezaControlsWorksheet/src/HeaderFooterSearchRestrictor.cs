using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// An IFindRestrictor implementation geared for header or footer sections of a worksheet
    /// </summary>
    public class HeaderFooterSearchRestrictor : IFindRestrictor
    {
        public static HeaderFooterSearchRestrictor CreateFindRestrictor(IHeaderFooter headerFooter)
        {
            return new HeaderFooterSearchRestrictor(headerFooter);
        }

        // The searchable region
        private ISearchableRegion _searchableRegion;

        private HeaderFooterSearchRestrictor(IHeaderFooter headerFooter)
        {
            // When headerFooter is null or is not an ISearchableRegion, the region stays null and
            // CanSearch is false.
            _searchableRegion = headerFooter as ISearchableRegion;
        }

        //
        // Summary:
        //     TRUE means search only a specific section, FALSE means search the entire Worksheet.
        //
        public bool CanSearch => _searchableRegion != null;

        //
        // Summary:
        //     This is the region that is to be searched
        //
        public ISearchableRegion SearchableRegion => _searchableRegion;
    }
}
