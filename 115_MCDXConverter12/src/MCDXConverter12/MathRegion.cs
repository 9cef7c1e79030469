/*
 * Wraps one math region's XML. At construction it checks whether the math content is a global
 * definition and stores the result in IsRegionImageNeededStatus, and GetAdaptedRegion converts the
 * XML into NewRegion.Item through MathTypeCreator.
 */
using Valbeza.PersistentDataObjects;
using Valbeza.Xml;
using System.Runtime.InteropServices;
using System.Xml;

namespace MCDXConverter12
{
    #region IMathRegion Interface

    [Guid("BB3EA3C1-9AB1-4205-A064-4B15891DCCA8"), ComVisible(false)]
    public class MathRegion : BaseRegion, IMathRegion
    {
        public MathRegion(string regionData)
            : base(regionData)
        {
            IsRegionImageNeededStatus = IsGlobalDefine();
        }

        /// <summary>
        /// This looks at the first child of XmlRegionData as a "math" element. When that element's
        /// first child is "provenance", it tests the provenance element's last child; otherwise it
        /// tests the first child itself. The result is true only when the tested element is named
        /// "globalDefine".
        /// </summary>
        private bool IsGlobalDefine()
        {
            XmlElement mathXmlElement = XmlHelper.GetXmlElementIfLocalNameIsSuitable(XmlRegionData.FirstChild, 
                                                        "math");

            if (mathXmlElement != null)
            {
                XmlElement provenanceOrGlobalDefineXmlElement = XmlHelper.GetXmlElementIfLocalNameIsSuitable(mathXmlElement.FirstChild, 
                                                                                        "provenance") != null ? mathXmlElement.FirstChild.LastChild as XmlElement 
                                                                                        : mathXmlElement.FirstChild as XmlElement;

                if (provenanceOrGlobalDefineXmlElement != null)
                {
                    return provenanceOrGlobalDefineXmlElement.LocalName == "globalDefine";
                }
            }
            return false;
        }

        public override object GetAdaptedRegion(object settings)
        {         
            // The cast is explicit, so a settings object of any other type throws
            // InvalidCastException, while null gets through the cast. NewRegion is returned even
            // if Item ends up null.
            NewRegion.Item = MathTypeCreator.CreateFromMathXml(XmlRegionData.FirstChild, NewRegion, (DataObjectHelper)settings,
                                                               XmlRegionData);
            return NewRegion;
 
        }
    }

    #endregion
}
