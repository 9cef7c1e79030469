/*
 * Converts Mathcad 14 worksheet data into persisted region objects. It turns colors into WPF color
 * strings, reads sizes and attribute values from region XML, classifies regions by their Item type
 * and rescales geometry. PreSerializationProcessRegions runs before saving and works in a fixed
 * order. It first scales every region's size and position, recursing into areas, then converts
 * solve blocks, then inserts the worksheet-settings region at the top of the list, and last pushes
 * page breaks onto page boundaries. The grid sizes come from a DataObjectHelper, whose page size
 * selects a built-in layout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.PersistentData;
using System.Windows.Documents;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Valbeza.PersistentDataObjects
{
    public static class ConverterUtils
    {
        public const double Mc14Dips = 72d;
        /// <summary>
        /// Location divisor for Mathcad 14 coordinates: PreSerializationProcessRegions divides the
        /// fine grid width by it to get the location scale factor.
        /// </summary>
        public const double Mc14GridSize = 6;
        /// <summary>
        /// Factor of about 4/3 applied to MC14 widths and heights, so a width of 150 becomes 200.
        /// GetTextRegionHeight divides by it instead of multiplying.
        /// </summary>
        private const double DipsPerPixel = 1.3333333730697632;

        #region Color functions
        /// <summary>
        /// Formats an opaque color as '#FFRRGGBB' in invariant culture, since FromRgb sets alpha to
        /// 255.
        /// </summary>
        public static string Mc14ColorToString(this Mathcad14RgbColor mc14Color)
        {
            return System.Windows.Media.Color.FromRgb(mc14Color.Red, mc14Color.Green, mc14Color.Blue).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Keeps the source alpha, producing '#AARRGGBB'.
        /// </summary>
        public static string Mc14ColorToString(Mathcad14RgbaColor mc14ColorWithAlpha)
        {
            return System.Windows.Media.Color.FromArgb(mc14ColorWithAlpha.Alpha, mc14ColorWithAlpha.Red, mc14ColorWithAlpha.Green, mc14ColorWithAlpha.Blue).ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        public static double GetTextRegionHeight(FlowDocument flowDocument)
        {
            // Height of one line in the document's font: the family's line spacing times the font
            // size, divided by DipsPerPixel. For example, spacing 1.2 and size 10 give 12, which
            // becomes 9.
            return flowDocument.FontFamily.LineSpacing * flowDocument.FontSize / DipsPerPixel;
        }

        public static double GetMC14RegionXmlHeight(XmlNode xml)
        {
            // Reads the region element's own 'height' attribute as an invariant-culture number.
            // There is no default: a missing or non-numeric attribute makes the call throw.
            return double.Parse(xml.Attributes["height"].Value, CultureInfo.InvariantCulture);
        }

        public static double GetMC14RegionXmlWidth(XmlNode xml)
        {
            // Same as the height reader, for the 'width' attribute.
            return double.Parse(xml.Attributes["width"].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns false when the attribute is absent or does not parse. bool.TryParse accepts
        /// 'true' and 'false' in any letter case, and an unparseable value also raises a
        /// development assertion.
        /// </summary>
        public static bool GetMC14RegionAttributeValueAsBoolean(XmlElement xmlRegion, string attributeNodeName)
        {
            var returnValue = false;
            var attributeValue = GetMC14RegionAttributeValue(xmlRegion, attributeNodeName);
            if (attributeValue != null)
            {
                if (!bool.TryParse(attributeValue, out returnValue))
                {
                    DebugTools.DevAssert(false, "Attribute value is not boolean type.");
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Looks the attribute up on the region's first child node, not on the region element
        /// itself. Returns null when the name is empty, when the region or its first child has no
        /// attributes, or when the attribute is absent. Only the first two cases raise a
        /// development assertion.
        /// </summary>
        public static string GetMC14RegionAttributeValue(XmlElement xmlRegion, string attributeNodeName)
        {
            string returnValue = null;
            if (!String.IsNullOrEmpty(attributeNodeName))
            {
                if (xmlRegion != null && xmlRegion.FirstChild != null && xmlRegion.FirstChild.Attributes != null)
                {
                    var node = xmlRegion.FirstChild.Attributes[attributeNodeName];
                    if (node != null)
                    {
                        return node.Value;
                    }
                }
                else
                {
                    DebugTools.DevAssert(false, "XmlRegion or its required fields are null and cant be accessed.");
                }
            }
            else
            {
                DebugTools.DevAssert(false, "Attribute name cannot be null or empty.");
            }
            return returnValue;
        }
        /// <summary>
        /// Looks the page size up in WorksheetPageLayout.BuiltInPageSizes and returns the cell
        /// width, asserting that the cell is square.
        /// </summary>
        public static double GetPrimeGridSize(PageSize pageSize)
        {
            Size gridSize = WorksheetPageLayout.BuiltInPageSizes[pageSize].GridCellSize;
            DebugTools.DevAssert(gridSize.Width == gridSize.Height);
            return gridSize.Width;
        }

        /// <summary>
        /// Same lookup for the fine grid. The fine cell width drives both location scaling and
        /// snapping in PreSerializationProcessRegions.
        /// </summary>
        public static double GetPrimeFineGridSize(PageSize pageSize)
        {
            Size gridSize = WorksheetPageLayout.BuiltInPageSizes[pageSize].FineGridCellSize;
            DebugTools.DevAssert(gridSize.Width == gridSize.Height);
            return gridSize.Width;
        }
        /// <summary>
        /// This method applies any changes on data objects, before they are saved.
        /// This method is intended as a convenient place to apply any changes on data objects
        /// that are required for saving, inspite of the fact that the conversion did not require it.
        /// </summary>
        /// <param name="regions"> all regions to visit, as top level and for arrays, extended into arrays.</param>
        /// <param name="dataObjectHelper"> MC15 Grid Size and other parameters. </param>
        /// <param name="unsupportedRegionsImages"> The image paths that will overwrite components that cannot be serialized. </param>
        public static void PreSerializationProcessRegions(IList<worksheetRegionType> regions, DataObjectHelper dataObjectHelper,
            IDictionary<uint, string> unsupportedRegionsImages)
        {
            // Location scale is the fine grid width divided by 6. With a fine cell of 3 the factor
            // is 0.5, so an MC14 x of 120 becomes 60 before it is snapped to the fine grid.
            double locationConversionFactor = dataObjectHelper.PrimeFineGridCellWidth / ConverterUtils.Mc14GridSize;
            // Passed by ref through the recursive conversion. It turns true only when text width
            // matching runs out of memory, and it then stops all remaining regions from being
            // converted.
            bool breakOnError = false;

            ConvertRegionsSizeAndLocation(regions, dataObjectHelper.PrimeFineGridCellWidth,
                locationConversionFactor, ref breakOnError);
            // Solve blocks receive regions whose sizes and locations are already scaled.
            SolveBlockTypeDataObjectsCreator.ConvertSolveBlocks(regions, dataObjectHelper.PrimeGridCellWidth, unsupportedRegionsImages);
            // The settings region is inserted after scaling, so its (0,0) position is not
            // rescaled. It is inserted before page breaks are pushed, so any downward shift it
            // causes is taken into account.
            ConvertWorksheetSettings(regions, dataObjectHelper);

            PushPageBreaks(regions, dataObjectHelper);
        }

        private static void ConvertWorksheetSettings(IList<worksheetRegionType> regions, DataObjectHelper dataObjectHelper)
        {
            // Collects the settings spec table and the legacy input table, laid out one below the
            // other starting from y = 0.
            var settingsRegions = new List<worksheetRegionType>();
            double gridSize = dataObjectHelper.PrimeGridCellWidth;
            double locationY = 0;
            if (dataObjectHelper.WorksheetSettings.Count > 0)
            {
                // WorksheetSettingsDefinitionRegion includes 3 elements verticaly stacked:
                // - equation definition (containing blank har)
                // - name
                // - body region
                double elementsHeight = SpecTableTypeDataObjectsCreator.GetMaxEquationHeightInWorksheetSettings(dataObjectHelper.WorksheetSettings) * 1.45 + dataObjectHelper.PrimeFineGridCellWidth;
                // Worked example: max equation height 20 and fine cell 5 give elementsHeight 34.
                // With grid 10 the header is 78 and the whole settings region is 122, so the spec
                // table sits at y = 78 and locationY moves to 122.
                double headerHeight = elementsHeight * 2 + gridSize;
                double settingsRegionHeight = headerHeight + elementsHeight + gridSize;

                worksheetRegionType specTableDataObject = SpecTableTypeDataObjectsCreator.CreateSpecTableFromWorksheetSettings(
                    dataObjectHelper.WorksheetSettings, new Point(0, locationY + headerHeight));
                settingsRegions.Add(specTableDataObject);
                locationY += settingsRegionHeight;
            }
            if (dataObjectHelper.ShouldCreateLegacyInputTable)
            {
                // Placed one grid cell below the settings region, or at one grid cell when there
                // are no worksheet settings. A null result only raises a development assertion and
                // is left out.
                worksheetRegionType legacyInputTableRegion = MathTypeCreator.CreateLegacyInputTableDefinition(dataObjectHelper, new Point(0, locationY + gridSize));
                if (DebugTools.DevAssert(legacyInputTableRegion != null).Passed)
                {
                    settingsRegions.Add(legacyInputTableRegion);
                }
            }

            if (settingsRegions.IsNotEmpty())
            {
                var area = AreaTypeCreator.CreateAreaFromRegionsList("", settingsRegions, string.Empty);

                //The area has only the settings inside
                if (settingsRegions.Count == 1)
                {
                    // Only when there is exactly one settings region is it moved to the origin and
                    // inserted at index 0.
                    worksheetRegionType areaRegion = settingsRegions.First();
                    if (areaRegion != null)
                    {
                        areaRegion.Location = new Point(0, 0);
                        // Required gap above the first existing region: the settings top plus one
                        // grid cell. With a gap of 10 and a first region at top 4, all existing
                        // regions are pulled down by 6 before the insert.
                        double spaceBetween = areaRegion.top + gridSize;
                        if (regions.Count > 0 && spaceBetween.IsGreaterThan(regions[0].top))
                        {
                            PullRegionsDownByOffset(regions, spaceBetween - regions[0].top);
                        }
                        regions.Insert(0, areaRegion);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the offset to the Y of every region in the given list without visiting area
        /// contents. A zero or negative offset changes nothing.
        /// </summary>
        private static void PullRegionsDownByOffset(IList<worksheetRegionType> regions, double offset)
        {
            if (offset.IsLessThanOrEqual(0d))
            {
                return;
            }

            for (int i = 0, count = regions.Count; i < count; i++)
            {
                regions[i].Location = new Point(regions[i].Location.X, regions[i].Location.Y + offset);
            }
        }

        private static void PushPageBreaks(IList<worksheetRegionType> regions, DataObjectHelper dataObjectHelper)
        {
            // Running total of the shifts given to earlier page breaks. Every later region is
            // moved down by it, so content keeps its place relative to the breaks.
            float verticalOffsetFromPageBreaks = 0;
            Size contentAreaSize = dataObjectHelper.WorksheetPageLayout.ContentAreaSize();
            foreach (var region in regions)
            {
                region.top += verticalOffsetFromPageBreaks;
                // A page break that is not already on a page boundary moves to the next multiple
                // of the content height. With height 1000 and top 1250, floor 1 plus 1 gives 2000,
                // an offset of 750, and every following region also drops 750. A top of exactly
                // 2000 stays put.
                if (IsPageBreak(region) && region.top % contentAreaSize.Height != 0)
                {
                    var offset = (float)((Math.Floor(region.top / contentAreaSize.Height) + 1) * contentAreaSize.Height - region.top);
                    region.top += offset;
                    verticalOffsetFromPageBreaks += offset;
                }
            }
        }

        /// <summary>
        /// Visits regions depth-first, converting an area's inner regions before the area itself.
        /// Null regions are skipped, and once breakOnError is set no further region is touched at
        /// any level.
        /// </summary>
        private static void ConvertRegionsSizeAndLocation(IList<worksheetRegionType> regions, double gridCellSize,
            double locationConversionFactor, ref bool breakOnError)
        {
            foreach (worksheetRegionType region in regions)
            {
                if (region != null && !breakOnError)
                {
                    AreaType areaDataObject;
                    if (IsArea(region, out areaDataObject))
                    {
                        ConvertRegionsSizeAndLocation(areaDataObject.Regions.Cast<worksheetRegionType>().ToList(), gridCellSize,
                            locationConversionFactor, ref breakOnError);
                    }
                    if (breakOnError)
                    {
                        return;
                    }
                    ConvertSizeAndLocationInRegion(region, gridCellSize, locationConversionFactor, ref breakOnError);
                }
            }
        }

        // Ref: 2699903 - Must Convert width and height
        private static void ConvertSizeAndLocationInRegion(worksheetRegionType region, double gridCellSize, double locationConversionFactor, ref bool breakOnError)
        {
            // Width is scaled by DipsPerPixel, and text regions with a positive width then take
            // the width returned by MatchWidthToNumberOfLines. Running out of memory there sets
            // breakOnError, while other exceptions are logged and leave the scaled width.
            if (region.widthSpecified)
            {
                region.width *= DipsPerPixel;
                textType textObject = region.Item as textType;
                if (textObject != null)
                {
                    if (region.width > 0)
                    {
                        try
                        {
                            region.width = TextTypeDataObjectsCreator.MatchWidthToNumberOfLines(region.Item as textType, region.width);
                        }
                        catch (OutOfMemoryException)
                        {
                            breakOnError = true;
                        }
                        catch (Exception ex2)
                        {
                            DebugTools.LogAssert(false, ex2.Message);
                        }
                    }
                }
            }

            if (region.heightSpecified)
            {
                excelComponentType xmlContainer = null;
                // Excel components take the height built while stacking their inner regions rather
                // than a scaled MC14 height.
                if (IsExcel(region, out xmlContainer))
                {
                    region.height = xmlContainer.HeightAfterConversion;
                }
                else
                {
                    region.height *= DipsPerPixel;
                }
            }

            // The top offset is scaled but not snapped, while X and Y are scaled and then rounded
            // to the fine grid. For example, x 100 with factor 0.5 and grid 12 gives 50, which
            // rounds to 48.
            region.MC15TopOffset *= locationConversionFactor;
            var y = region.Location.Y * locationConversionFactor;
            var x = region.Location.X * locationConversionFactor;
            region.Location = new Point(RoundToMultiplierAndEnsureNonNegative(x, gridCellSize),
                RoundToMultiplierAndEnsureNonNegative(y, gridCellSize));
        }

        /// <summary>
        /// Rounds to the nearest multiple and clamps at zero, so -7 with multiplier 12 rounds to
        /// -12 and becomes 0. Results failing IsValid also become 0, and only those raise the
        /// development assertion; negative results are clamped silently.
        /// </summary>
        internal static double RoundToMultiplierAndEnsureNonNegative(double num, double multitplier)
        {
            double roundedNum = RoundToMultiplier(num, multitplier);
            bool isValid = roundedNum.IsValid();
            if (!isValid || roundedNum < 0)
            {
                roundedNum = 0;
                DebugTools.DevAssert(isValid, "num: {0}, multiplier: {1}, roundedNum: {2}", num, multitplier, roundedNum);
            }
            return roundedNum;
        }

        internal static double RoundToMultiplier(double num, double multiplier)
        {
            // Math.Round uses banker's rounding, so exact halves go to the even multiple. 18 with
            // 12 gives 24, and 30 with 12 also gives 24.
            return Math.Round(num / multiplier) * multiplier;
        }

        #region Region type determination
        public static bool IsPageBreak(worksheetRegionType region)
        {
            // Page breaks are recognised only by the runtime type of Item.
            return (region.Item is worksheetRegionTypePageBreak);
        }
        public static bool IsArea(worksheetRegionType region)
        {
            AreaType areaDataObject;
            return IsArea(region, out areaDataObject);
        }

        public static bool IsArea(worksheetRegionType region, out AreaType areaDataObject)
        {
            // The out value is Item cast to AreaType, or null when the region holds something
            // else.
            areaDataObject = region.Item as AreaType;
            return areaDataObject != null;
        }

        public static bool IsExcel(worksheetRegionType region)
        {
            excelComponentType excelComponentDataObject;
            return IsExcel(region, out excelComponentDataObject);
        }

        public static bool IsExcel(worksheetRegionType region, out excelComponentType excelComponentDataObject)
        {
            excelComponentDataObject = region.Item as excelComponentType;
            return excelComponentDataObject != null;
        }

        public static bool IsDefinition(worksheetRegionType region)
        {
            // The math kinds are told apart by the local name of the first entry in the math's
            // InnerXml: 'define' here, and 'eval', 'symEval' and 'globalDefine' below. Regions
            // that do not hold math give false.
            mathType math = region.Item as mathType;
            if (math == null)
            {
                return false;
            }
            return math.InnerXml[0].LocalName == "define";
        }

        public static bool IsEvaluation(worksheetRegionType region)
        {
            mathType math = region.Item as mathType;
            if (math == null)
            {
                return false;
            }
            return math.InnerXml[0].LocalName == "eval";
        }

        public static bool IsSymbolicEvaluation(worksheetRegionType region)
        {
            mathType math = region.Item as mathType;
            if (math == null)
            {
                return false;
            }
            return math.InnerXml[0].LocalName == "symEval";
        }

        public static bool IsGlobalDefinition(worksheetRegionType region)
        {
            mathType math = region.Item as mathType;
            if (math == null)
            {
                return false;
            }
            return math.InnerXml[0].LocalName == "globalDefine";
        }

        #endregion


        /// <summary>
        /// Reads a highlight color only when 'show-highlight' equals XmlConvert's text for true,
        /// the lowercase 'true'. The value 'inherit', or a missing background-color after an
        /// assertion, maps to the helper's default highlight color. Returns whether a color was
        /// set, so it returns false when that default is null.
        /// </summary>
        public static bool TryGetBackgroundColorFromXmlElement(XmlElement xmlElement, IDataObjectHelper helper, out string backgroundColor)
        {
            backgroundColor = null;
            if (xmlElement.HasAttribute("show-highlight") &&
                (xmlElement.GetAttribute("show-highlight") == (XmlConvert.ToString(true))))
            {
                if (xmlElement.HasAttribute("background-color"))
                {
                    var rawValue = xmlElement.GetAttribute("background-color");
                    backgroundColor = rawValue == "inherit" ? helper.MC14DefaultHighlightColor : rawValue;
                }
                else
                {
                    DebugTools.FailAssertion("Pay attention: background-color attribute was not found even though show-highlight is set true.");
                    backgroundColor = helper.MC14DefaultHighlightColor;
                }
            }
            return (backgroundColor != null);
        }
    }
}
