/*
 * Holds the document-level data read from the settings XML: calculation and presentation settings
 * plus header and footer region lists, all filled by one AddSettings call. The DataObjectHelper
 * created here is also handed to DocumentRegions, so settings and regions are built with the same
 * helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ptc.IO;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using McdxConverterHelper;
using MCDXSerializer;
using System.Collections;

namespace MCDXConverter7
{
    class DocumentSettings
    {
        public DocumentSettings()
        {
           _dataObjectHelper = new DataObjectHelper();
       }

      public DataObjectHelper DataObjectHelper { get { return _dataObjectHelper; } }

      /// <summary>
      /// CalculationSettings, PresentationSetting, HeaderRegions and FooterRegions remain null
      /// until AddSettings runs, and a second call replaces all four.
      /// </summary>
      public calculation CalculationSettings { get; private set; }

      public presentation PresentationSetting { get; private set; }

      public List<headerFooterRegionType> HeaderRegions { get; set; }

      public List<headerFooterRegionType> FooterRegions { get; set; }

      private readonly DataObjectHelper _dataObjectHelper;

        public void AddSettings(string settings,string[] paths)
        {
            IDictionary<Mathcad14HeaderFooterType, string> headerFooterFilePaths = null;
            // A null paths array leaves the dictionary null, and it is passed on as-is; an empty
            // array gives an empty dictionary.
            if (paths != null)
            {
                headerFooterFilePaths = new Dictionary<Mathcad14HeaderFooterType, string>();
                for (int temporaryFileIndex = 0; temporaryFileIndex < paths.Length; ++temporaryFileIndex)
                {
                    if (!String.IsNullOrEmpty(paths[temporaryFileIndex]))
                    {
                        FileInfo fi = new FileInfo(paths[temporaryFileIndex]);
                        if ((fi.Exists) && (fi.Length > 0))
                        {
                            // The array index is cast to Mathcad14HeaderFooterType, so each
                            // position in paths stands for one header/footer slot; for example, a
                            // valid file at index 2 is stored under enum value 2. Null entries,
                            // missing files and zero-length files are skipped, and since each
                            // index is visited once, the keys stay unique.
                            headerFooterFilePaths.Add((Mathcad14HeaderFooterType)temporaryFileIndex, paths[temporaryFileIndex]);
                        }
                    }
                }
            }

            List<headerFooterRegionType> headerRegions;
            List<headerFooterRegionType> footerRegions;
            presentation presentationSettings;
            calculation calculation;

            // The settings string is parsed to XML and read in a single call that returns all four
            // results through out parameters.
            DocumentSettingsDataObjectCreator.ReadDocumentSettings(
                McdxConverterUtilities.LoadStringToXml(settings),
                DataObjectHelper, headerFooterFilePaths,
                out presentationSettings,
                out calculation,
                out headerRegions, out footerRegions);

            CalculationSettings = calculation;
            PresentationSetting = presentationSettings;

            HeaderRegions = headerRegions;
            FooterRegions = footerRegions;
        }
   }
}
