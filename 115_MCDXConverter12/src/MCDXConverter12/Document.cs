/*
 * Gathers one converted document: settings and header/footer lists from DocumentSettings,
 * worksheet regions from DocumentRegions, and a flag for scriptable controls. CreateMcdxFile first
 * runs region pre-processing, marks every region list as converted, packs them into a
 * ConvertedDocument, saves it as a package, and only then writes the annotation log for the
 * adapted regions.
 */
using System.Collections.Generic;
using MCDXSerializer;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter12
{
    class Document
    {
        private readonly DocumentSettings _documentSettings;

        private readonly DocumentRegions _documentRegions;

        public Document()
        {
            _documentSettings = new DocumentSettings();
            // Both parts share one DataObjectHelper, owned by the settings object, so regions and
            // settings are adapted with the same helper.
            _documentRegions = new DocumentRegions(_documentSettings.DataObjectHelper);
        }

        public bool IsDocumentWithScriptableControls { get; set; }

        public void AddSettings(string settings, string[] paths)
        {
            _documentSettings.AddSettings(settings, paths);
        }

        public bool AddRegion(IRegion region)
        {
            // Set before the add is attempted, so it stays true even when the math control region
            // fails to adapt.
            if(region is MathControlRegion)
            {
                IsDocumentWithScriptableControls = true;
            }
            return _documentRegions.AddRegion(region);
        }

        public bool AddRegionAsImage(IRegion region, string imagePath)
        {
            return _documentRegions.AddRegionAsImage(region, imagePath);
        }

        public void CreateMcdxFile(string newFileName, string oldFileName)
        {
            var document = new Valbeza.Controls.EngineeringDocument(GetConvertedDocument());
            document.SavePackage(newFileName, oldFileName);

            // Runs after the save, so an exception from SavePackage leaves no annotation log.
            _documentRegions.LogAnnotations(newFileName, oldFileName);
        }

        private ConvertedDocument GetConvertedDocument()
        {
            // Pre-processing runs before the attribute pass so both it and ConvertedDocument see
            // the processed AdaptedRegions.
            _documentRegions.PreSerializationProcessRegions();
            SetConvertedFromMathcad14Attribute();
            return new ConvertedDocument
            {
                Regions = _documentRegions.AdaptedRegions,
                HeaderRegions = _documentSettings.HeaderRegions,
                FooterRegions = _documentSettings.FooterRegions,
                FirstPageHeaderRegions = _documentSettings.FirstPageHeaderRegions,
                FirstPageFooterRegions = _documentSettings.FirstPageFooterRegions,
                CalculationSettings = _documentSettings.CalculationSettings,
                PresentationSettings = _documentSettings.PresentationSetting,
                IsDocumentWithScriptableControls = IsDocumentWithScriptableControls
            };
        }

        private void SetConvertedFromMathcad14Attribute()
        {
            SetConvertedFromMathcad14Attribute(_documentRegions.AdaptedRegions);
            SetConvertedFromMathcad14Attribute(_documentSettings.HeaderRegions);
            SetConvertedFromMathcad14Attribute(_documentSettings.FooterRegions);
            SetConvertedFromMathcad14Attribute(_documentSettings.FirstPageHeaderRegions);
            SetConvertedFromMathcad14Attribute(_documentSettings.FirstPageFooterRegions);
        }

        private static void SetConvertedFromMathcad14Attribute(IEnumerable<regionBase> regions)
        {
            // Header and footer lists are null when AddSettings was never called with settings, so
            // null is skipped.
            if (regions == null)
            {
                return;
            }

            foreach (var region in regions)
            {
                // Each region gets the enum's default value and its Specified flag set, so the
                // serializer writes the attribute.
                region.convertedfrom = default(applicationVersionType);
                region.convertedfromSpecified = true;
            }
        }
    }
}
