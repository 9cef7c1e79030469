/*
 * Holds document-level settings parsed from an XML string. AddSettings builds a map of usable
 * header and footer files and passes it, with the parsed XML and the shared DataObjectHelper, to
 * DocumentSettingsDataObjectCreator.ReadDocumentSettings. It then stores the returned
 * presentation, calculation, header and footer values. The settings properties stay null until
 * AddSettings has run.
 */
using System.Collections.Generic;
using System.IO;
using MCDXConverter.ConverterShared.TemporaryFilesCollector;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using ICalculationSettingsData = Valbeza.PersistentDataObjects.calculation;

namespace MCDXConverter
{
    class DocumentSettings
    {
        private readonly DataObjectHelper _dataObjectHelper;

        public DocumentSettings()
        {
            _dataObjectHelper = new DataObjectHelper();
        }

        public DataObjectHelper DataObjectHelper
        {
            get { return _dataObjectHelper; }
        }
        
		public calculation CalculationSettings
		{
			get;
			private set;
		}

        public presentation PresentationSetting { get; private set; }
        public List<headerFooterRegionType> HeaderRegions { get; set; }
        public List<headerFooterRegionType> FooterRegions { get; set; }
	
        public void AddSettings(string settings, string[] paths)
        {
            // Stays null when no paths array is given, so ReadDocumentSettings then receives null
            // rather than an empty map.
            IDictionary<Mathcad14HeaderFooterType, string> headerFooterFilesPaths = null;
            if (paths != null)
            {
                headerFooterFilesPaths = new Dictionary<Mathcad14HeaderFooterType, string>();
                // The array index becomes the Mathcad14HeaderFooterType key, so paths[2] is stored
                // under the enum value 2. Entries that are empty, point to a missing file or to a
                // zero-length file are skipped, leaving their keys absent.
                for (int i = 0; i < paths.Length; i++)
                {
                    if (!string.IsNullOrEmpty(paths[i]))
                    {
                        var fileInfo = new FileInfo(paths[i]);
                        if (fileInfo.Exists && fileInfo.Length > 0)
                        {
                            headerFooterFilesPaths.Add((Mathcad14HeaderFooterType)i, paths[i]);
                        }
                    }
                }
            }

            var settingsData = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(settings);
            presentation presentationSetting;
            calculation calculationSetting;
            List<headerFooterRegionType> headerRegions;
            List<headerFooterRegionType> footerRegions;
            DocumentSettingsDataObjectCreator.ReadDocumentSettings(settingsData,
                                               DataObjectHelper,
                                               headerFooterFilesPaths,
                                               out presentationSetting,
                                               out calculationSetting,
                                               out headerRegions,
                                               out footerRegions);

            // Each call replaces all four results, so a later call overwrites an earlier one
            // completely.
            PresentationSetting = presentationSetting;
            CalculationSettings = calculationSetting;
            HeaderRegions = headerRegions;
            FooterRegions = footerRegions;
        }
    }
}
