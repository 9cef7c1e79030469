/*
 * Turns legacy math XML into persisted value objects. Every path ends in FillMathXml, which runs
 * the node through a MathTransformer using the helper's operator presentation and stores the
 * transformer's output as the object's only inner XML.
 */
using Valbeza.PersistentData;
using Valbeza.Xml;
using System.Xml;
using Valbeza.Calculation.Core;

namespace Valbeza.PersistentDataObjects
{
    public static class ValueTypeCreator
    {
        private const string mathName = "math";

        public static valueType CreateFromMathXml(XmlNode mathXml, IDataObjectHelper helper)
        {
            valueType result = new valueType();
            result.FillMathXml(mathXml, helper);
            return result;
        }

        public static axisBaseTypeMarker CreateMarkerType(IMathcad14Plot2DAxis axis, int markerNum, DataObjectHelper helper)
        {
            // A markerNum of 0 reads Marker1, and any other value reads Marker2. The marker must
            // be a math element, and its first child is converted.
            DebugTools.DevAssert(markerNum == 0 || markerNum == 1);
            axisBaseTypeMarker result = new axisBaseTypeMarker
            {
                color = axis.MarkerColor.Mc14ColorToString(),
                linestyle = traceLineStyle.linestyle3,
                display = axis.ShowMarkers
            };

            XmlNode markerMath = markerNum == 0 ? axis.Marker1 : axis.Marker2;
            DebugTools.DevAssert(markerMath is { LocalName: mathName });
            result.FillMathXml(markerMath.FirstChild, helper);
            return result;
        }

        private static void FillMathXml(this valueType dataObject, XmlNode mathXml, IDataObjectHelper helper)
        {
            dataObject.InnerXml = new[] { new MathTransformer(mathXml, XmlWorksheetData.Mathcad14NameSpaceManager, null, helper.Mc14MathOperatorsPresentation).Math50Xml };
        }

        public static valueType CreateValueTypeByMathXmlElement(XmlElement mathXml, DataObjectHelper helper)
        {
            // A null element is replaced by a placeholder element created in a new document, which
            // is converted itself. A non-null element has its first child converted.
            return mathXml == null 
                ? CreateFromMathXml(XmlWorksheetData.CreateMLElement(new XmlDocument(), "placeholder", "http://schemas.selnozo.com/math30"), helper) 
                : CreateFromMathXml(mathXml.FirstChild, helper);
        }
    }
}
