/*
 * Reads document settings from an XML string plus optional header and footer files, and keeps the
 * resulting presentation and calculation settings and four header/footer region lists. It also
 * owns the DataObjectHelper that Document hands to DocumentRegions. All six results stay null
 * until AddSettings runs, and each call replaces them all.
 */
using System.Collections.Generic;
using System.IO;
using static MCDXConverter12.McdxConverterHelper;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter12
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

        public calculation CalculationSettings { get; private set; }

        public presentation PresentationSetting { get; private set; }

        public List<headerFooterRegionType> HeaderRegions { get; set; }

        public List<headerFooterRegionType> FooterRegions { get; set; }

        public List<headerFooterRegionType> FirstPageHeaderRegions { get; set; }

        public List<headerFooterRegionType> FirstPageFooterRegions { get; set; }

        public void AddSettings(string settings, string[] paths)
        {
            presentation presentationSettings;
            calculation calculationSettings;
            List<headerFooterRegionType> headerRegions;
            List<headerFooterRegionType> footerRegions;
            List<headerFooterRegionType> firstPageHeaderRegions;
            List<headerFooterRegionType> firstPageFooterRegions;
            IDictionary<Mathcad14HeaderFooterType, string> headersAndFootersData = null;
            // A path's array index becomes its header-footer type, so paths[2] naming an existing
            // non-empty file is stored under the type with value 2; null, empty, missing or
            // zero-length entries are skipped, and a null array passes a null dictionary on.
            if (paths != null)
            {
                headersAndFootersData = new Dictionary<Mathcad14HeaderFooterType, string>();
                for (int i = 0; i < paths.Length; i++)
                {
                    if (!string.IsNullOrEmpty(paths[i]))
                    {
                        var file = new FileInfo(paths[i]);
                        if (file.Exists && file.Length > 0)
                        {
                            // Each index is visited once, so Add never meets a duplicate key.
                            headersAndFootersData.Add((Mathcad14HeaderFooterType)i, paths[i]);
                        }
                    }
                }
            }
            // The settings string is loaded as XML first; the reader fills all six out values,
            // which are copied to the properties only after it returns, so a throw leaves earlier
            // values in place.
            DocumentSettingsDataObjectCreator.ReadDocumentSettings(McdxConverterUtilities.LoadStringToXml(settings), 
                                                                                DataObjectHelper, headersAndFootersData, 
                                                                                out presentationSettings, out calculationSettings, 
                                                                                out headerRegions, out footerRegions,
                                                                                out firstPageHeaderRegions, out firstPageFooterRegions);
            PresentationSetting = presentationSettings;
            CalculationSettings = calculationSettings;
            HeaderRegions = headerRegions;
            FooterRegions = footerRegions;
            FirstPageHeaderRegions = firstPageHeaderRegions;
            FirstPageFooterRegions = firstPageFooterRegions;
        }
    }
}
