/*
 * Builds area regions from a flat list of worksheet regions, and flattens an area back into a flat
 * list. CreateAreaFromRegionsList uses GetAreaRegions to move the regions that are not page breaks
 * into a new AreaType, and rewrites their tops relative to the area. ProduceRegionsListFromArea
 * goes the other way. It moves each child to an absolute top below a start marker paragraph and
 * closes the list with an end marker paragraph. It also reports the height the two markers add, so
 * the caller can move later regions down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.Controls.Core.Protection;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Conversion task: ML4 region (area start, area end) > ML5 AFM
    /// Creates area math types from XML.
    /// </summary>
    public static class AreaTypeCreator
    {
        private const string AreaFontFamilyName = "Mathcad UniMath";
        /// <summary>
        /// Marker formats: {0} takes a title, and with the empty title used below the text is just
        /// the dashes and the arrow.
        /// </summary>
        private const string AreaBeginString = "---↓ {0} ---";
        private const string AreaEndString = "---↑ {0} ---";

        /// <summary>
        /// Builds a text-block region holding one plain paragraph in the given font; the height is
        /// measured from the filled FlowDocument, so the text has to be set before SetHeight runs.
        /// </summary>
        private static worksheetRegionType CreateParagraph(string text, string fontFamily, MC14ConversionAnnotationType? annotation)
        {
            var fd = new FlowDocument { FontFamily = new FontFamily(fontFamily) };
            new TextRange(fd.ContentStart, fd.ContentEnd) { Text = text };
            var textType = new textType { istextblock = true, Document = fd };
            var regionType = new worksheetRegionType { Item = textType };
            regionType.SetWidth(624);
            regionType.SetHeight(ConverterUtils.GetTextRegionHeight(fd));
            if (annotation.HasValue)
                textType.AddAnnotation(annotation.Value);
            return regionType;
        }


        /// <summary>
        /// Puts the regions into a new area region at the given top: afterwards the list holds the
        /// area, then the page breaks that were among the regions (those stay outside the area and
        /// keep their place). The area's regions get their tops relative to the area. The name of
        /// the legacy area is not kept: areas have no name. A locked area is protected from
        /// editing, and from expanding and collapsing unless that is allowed; its password stays
        /// as the legacy worksheet encrypted it.
        /// </summary>
        public static worksheetRegionType CreateAreaFromRegionsList(string name, IList<worksheetRegionType> regions, string tag,
            double top = 0, double height = 0, bool isLocked = false, bool isCollapsed = false, bool isBorderVisible = false,
            byte[] password = null, bool isAllowExpandCollapse = true, bool isShowTimeStamp = false)
        {
            var area = new AreaType { AreaHeight = height, IsCollapsed = isCollapsed, IsBorderVisible = isBorderVisible };
            if (isLocked)
            {
                // With isAllowExpandCollapse false the level is ActivationBlocked |
                // GrowShrinkBlocked; with true, ProtectionLevel.None is what gets combined with
                // ActivationBlocked.
                var level = ProtectionLevel.ActivationBlocked | (isAllowExpandCollapse ? ProtectionLevel.None : ProtectionLevel.GrowShrinkBlocked);
                area.ProtectionDataWrapper = new ProtectionData(password, DateTime.Now, isShowTimeStamp, level);
            }
            var areaRegion = new worksheetRegionType { Tag = tag, Item = area, Location = new Point(0, top) };
            areaRegion.SetHeight(height);
            // GetAreaRegions fills its list eagerly and ToList copies it before the Clear below,
            // so emptying the caller's list loses nothing; for example, with top 100 a child at Y
            // 130 ends up at Y 30 inside the area.
            area.Regions = GetAreaRegions(regions, out var pageBreakRegionsInArea, areaRegion, top).ToList();
            // The caller's list is rewritten in place: afterwards it holds the area region, then
            // the page breaks in their original order.
            regions.Clear();
            regions.Add(areaRegion);
            pageBreakRegionsInArea.ForEach(regions.Add);
            return areaRegion;
        }

        /// <summary>
        /// Child Location values are reassigned on the child objects themselves, so the area's own
        /// regions also end up with absolute tops.
        /// </summary>
        public static IList<worksheetRegionType> ProduceRegionsListFromArea(worksheetRegionType areaRegion, out double offsetYToAdd)
        {
            var areaEndTitle = string.Empty;
            bool isAreaCollapsed = ((AreaType)areaRegion.Item).IsCollapsed;
            // The start marker's annotation records whether the area was collapsed or expanded;
            // the end marker gets none.
            var annotationStart = isAreaCollapsed
                ? MC14ConversionAnnotationType.MC14_ANNOTATION_COLLAPSED_AREAS_ARE_AVAILABLE_ONLY_IN_THE_DESKTOP
                : MC14ConversionAnnotationType.MC14_ANNOTATION_EXPANDED_AREAS_ARE_AVAILABLE_ONLY_IN_THE_DESKTOP;
            var areaStartDummyRegion = CreateParagraph(string.Format(AreaBeginString, areaEndTitle), AreaFontFamilyName, annotationStart);
            areaStartDummyRegion.convertedfrom = applicationVersionType.v4_0;
            areaStartDummyRegion.convertedfromSpecified = true;
            areaStartDummyRegion.Location = new Point(0, areaRegion.top);

            // Top of the first child slot, just under the start marker: area top 100 and a marker
            // height of 20 give 120, so a child at Y 30 moves to 150.
            var areaStartRegionBoundToWebMcx = areaStartDummyRegion.height + areaRegion.top;

            var areaEndDummyRegion = CreateParagraph(string.Format(AreaEndString, areaEndTitle), AreaFontFamilyName, null);
            areaEndDummyRegion.convertedfrom = applicationVersionType.v4_0;
            areaEndDummyRegion.convertedfromSpecified = true;
            // An expanded area keeps its own height before the end marker (120 + 200 = 320 for an
            // area 200 high); for a collapsed area the end marker sits at 120.
            areaEndDummyRegion.Location = new Point(0, areaStartRegionBoundToWebMcx + (isAreaCollapsed ? 0 : areaRegion.height));

            var regions = new List<worksheetRegionType>();
            foreach (var areaRegionInArea in ((AreaType)areaRegion.Item).regions)
            {
                areaRegionInArea.Location = new Point(areaRegionInArea.Location.X, areaRegionInArea.Location.Y + areaStartRegionBoundToWebMcx);
                regions.Add(areaRegionInArea);
            }
            regions.Insert(0, areaStartDummyRegion);
            regions.Insert(regions.Count, areaEndDummyRegion);


            regions.Each(areaChild => areaChild.S11NProvider = areaRegion);
            offsetYToAdd = areaStartDummyRegion.height + areaEndDummyRegion.height;
            return regions;
        }

        /// <summary>
        /// Page breaks keep their absolute Y and go to the out list; every other region gets addedY
        /// subtracted and points S11NProvider at the new area region.
        /// </summary>
        private static IEnumerable<worksheetRegionType> GetAreaRegions(IEnumerable<worksheetRegionType> regions, out List<worksheetRegionType> pageBreakRegionsInArea, worksheetRegionType converterArea, double addedY)
        {
            pageBreakRegionsInArea = new List<worksheetRegionType>();
            var regionsInArea = new List<worksheetRegionType>();
            foreach (var regionType in regions)
            {
                if (ConverterUtils.IsPageBreak(regionType))
                {
                    pageBreakRegionsInArea.Add(regionType);
                    continue;
                }
                regionType.Location = new Point(regionType.Location.X, regionType.Location.Y - addedY);
                regionType.S11NProvider = converterArea;
                regionsInArea.Add(regionType);
            }
            return regionsInArea;
        }
    }
}
