/*
 * Collects the settings and regions for one output file and turns them into a ConvertedDocument at
 * save time. DocumentRegions is built with the DataObjectHelper from DocumentSettings, so both
 * share one helper. CreateMcdxFile first pre-processes the regions and stamps every body, header
 * and footer region with applicationVersionType.Mathcad14. It then saves the package and finally
 * logs annotations for the new file.
 */
using Valbeza.Controls;
using Valbeza.PersistentDataObjects;
using MCDXSerializer;

namespace MCDXConverter7
{
    /// <summary>
    /// Contains all the regions and properties of the generated mcdx file.
    /// </summary>
    internal class Document
    {
        public Document()
        {
            _documentSettings = new DocumentSettings();
            // Settings are built first because the regions container needs their DataObjectHelper
            // as its constructor argument.
            _documentRegions = new DocumentRegions(_documentSettings.DataObjectHelper);
        }

        public bool IsDocumentWithScriptableControls { get; set; }

        public void AddSettings(string settings, string[] paths)
        {
            _documentSettings.AddSettings(settings, paths);
        }

        public bool AddRegion(IRegion region)
        {
            if (region is MathControlRegion)
            {
                // Once any MathControlRegion is offered, the flag stays true, even if the add
                // below returns false.
                IsDocumentWithScriptableControls = true;
            }
            return _documentRegions.AddRegion(region);
        }

        public bool AddRegionAsImage(IRegion region, string imagePath)
        {
            return _documentRegions.AddRegionAsImage(region, imagePath);
        }

        /// <summary>
        /// Saves the converted document to the new file
        /// </summary>
        public void CreateMcdxFile(string newFileName, string oldFileName)
        {
            var engineeringDocument = new EngineeringDocument(GetConvertedDocument());
            engineeringDocument.SavePackage(newFileName, oldFileName);

            // Annotations are logged only after SavePackage returns; an exception from saving
            // skips this step.
            _documentRegions.LogAnnotations(newFileName, oldFileName);
        }

        ConvertedDocument GetConvertedDocument()
        {
            // Pre-processing runs before AdaptedRegions is read, both for stamping and for the
            // returned ConvertedDocument.
            _documentRegions.PreSerializationProcessRegions();
            SetConvertedFromMathcad14Attribute();
            
            return new ConvertedDocument()
            {
                Regions  = _documentRegions.AdaptedRegions,
                HeaderRegions = _documentSettings.HeaderRegions,
                FooterRegions = _documentSettings.FooterRegions,
                CalculationSettings = _documentSettings.CalculationSettings,
                PresentationSettings = _documentSettings.PresentationSetting,
                IsDocumentWithScriptableControls = IsDocumentWithScriptableControls 
            };
        }

        void SetConvertedFromMathcad14Attribute()
        {
            SetConvertedFromMathcad14Attribute(_documentRegions.AdaptedRegions);
            SetConvertedFromMathcad14Attribute(_documentSettings.HeaderRegions);
            SetConvertedFromMathcad14Attribute(_documentSettings.FooterRegions);
        }

        /// <summary>
        /// Overwrites convertedfrom on each region and sets the Specified flag so the serializer
        /// emits the value. HeaderRegions and FooterRegions stay null until AddSettings runs, and
        /// foreach over null throws, so saving requires settings to be added first.
        /// </summary>
        static void SetConvertedFromMathcad14Attribute(System.Collections.Generic.IEnumerable<regionBase> regions)
        {
            foreach (regionBase region in regions)
            {
                region.convertedfrom = applicationVersionType.Mathcad14;
                region.convertedfromSpecified = true;
            }
        }

        private readonly DocumentSettings _documentSettings;
        private readonly DocumentRegions _documentRegions;
    }
}
