/*
 * Reads the MC14 settings element in a fixed order. Text styles go into the helper first, then
 * presentation settings are built together with the header and footer regions. Calculation
 * settings follow and are also stored on the helper, and dimension settings come last.
 */
using System.Collections.Generic;
using System.Xml;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    public class DocumentSettingsDataObjectCreator
    {
        public static void ReadDocumentSettings(XmlElement settingDataAsXml, DataObjectHelper dataObjectHelper,
            IDictionary<Mathcad14HeaderFooterType, string> headerFooterImagePaths,
            out presentation presentation,
            out calculation calculation,
            out List<headerFooterRegionType> headerRegions,
            out List<headerFooterRegionType> footerRegions,
            out List<headerFooterRegionType> firstPageHeaderRegions,
            out List<headerFooterRegionType> firstPageFooterRegions)
        {
            // Styles are added to the helper's dictionary before the presentation and calculation
            // creators receive the helper.
            Mathcad14TextStyle.LoadTextStylesFromXml(settingDataAsXml, dataObjectHelper.MC14TextStyles);

            // Takes the first 'presentation' element in the MC14 namespace anywhere below the
            // settings element. If there is none, the indexer yields null and that null is passed
            // on.
            var presentNode = (XmlElement)settingDataAsXml.GetElementsByTagName("presentation", XmlWorksheetData.Mathcad14WorksheetNamespaceUri)[0];
            presentation = PresentationSettingsDataObjectCreator.CreatePresentationSettingsFromMC14Xml(presentNode, dataObjectHelper, headerFooterImagePaths,
                out headerRegions, out footerRegions, out firstPageHeaderRegions, out firstPageFooterRegions);
            var calcNode = (XmlElement)settingDataAsXml.GetElementsByTagName("calculation", XmlWorksheetData.Mathcad14WorksheetNamespaceUri)[0];
            calculation = CalculationSettingsDataObjectsCreator.CreateCalculationSettingsFromMC14Xml(calcNode, dataObjectHelper);
            // Kept on the helper for later steps that read CalculationSettings.
            dataObjectHelper.CalculationSettings = calculation;
            DimensionsSettingsDataObjectCreator.CreateDimensionsSettingsFromMC14Xml(settingDataAsXml);
        }
    }
}
