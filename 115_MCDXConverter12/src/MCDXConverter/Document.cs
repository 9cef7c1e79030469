/*
 * Gathers the settings and regions of one worksheet and writes them out. DocumentSettings creates
 * the DataObjectHelper, and DocumentRegions receives that same instance so both work with one
 * helper. CreateMcdxFile pre-processes the regions, marks every region, header and footer as
 * converted from applicationVersionType.Mathcad14, and wraps them with the calculation and
 * presentation settings in a ConvertedDocument. It saves the package through EngineeringDocument
 * and then logs the annotations.
 */
using System.Collections.Generic;
using Valbeza.Controls;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter
{
    class Document
    {
        private readonly DocumentSettings _documentSettings;
        private readonly DocumentRegions _documentRegions;

        public Document()
        {
            _documentSettings = new DocumentSettings();
            _documentRegions = new DocumentRegions(_documentSettings.DataObjectHelper);
        }

        public void AddSettings(string settings, string[] paths)
        {
            _documentSettings.AddSettings(settings, paths);
        }

        public bool AddRegion(IRegion region)
        {
            return _documentRegions.AddRegion(region);
        }

        public bool AddRegionAsImage(IRegion region, string imagePath)
        {
            return _documentRegions.AddRegionAsImage(region, imagePath);
        }

        public void CreateMcdxFile(string newFileName, string oldFileName)
        {
            var engineeringDocument = new EngineeringDocument(GetConvertedDocument());
            engineeringDocument.SavePackage(newFileName, oldFileName);
            // Annotations are logged only after SavePackage returns, so a save that throws logs
            // none.
            _documentRegions.LogAnnotations(newFileName, oldFileName);
        }

        private MCDXSerializer.ConvertedDocument GetConvertedDocument()
        {
            // Pre-processing comes before the attribute marking and before AdaptedRegions is read
            // into the converted document.
            _documentRegions.PreSerializationProcessRegions();
            SetConvertedFromMathcad14Attribute();
            return
                new MCDXSerializer.ConvertedDocument
						{
							Regions = _documentRegions.AdaptedRegions,
							HeaderRegions = _documentSettings.HeaderRegions,
							FooterRegions = _documentSettings.FooterRegions,
							
							CalculationSettings = _documentSettings.CalculationSettings,
							PresentationSettings = _documentSettings.PresentationSetting
						};
        }

        private void SetConvertedFromMathcad14Attribute()
        {
            SetConvertedFromMathcad14Attribute(_documentRegions.AdaptedRegions);
            SetConvertedFromMathcad14Attribute(_documentSettings.HeaderRegions);
            SetConvertedFromMathcad14Attribute(_documentSettings.FooterRegions);
        }

        /// <summary>
        /// A null list throws in foreach, so HeaderRegions and FooterRegions must have been set by
        /// AddSettings before a file is created.
        /// </summary>
        private static void SetConvertedFromMathcad14Attribute(IEnumerable<regionBase> regions)
        {
            foreach (var region in regions)
            {
                region.convertedfrom = applicationVersionType.Mathcad14;
                region.convertedfromSpecified = true;
            }
        }
    }
}
