using System.Runtime.InteropServices;
using System.Xml;
using McdxConverterHelper;
using Valbeza.PersistentDataObjects;
using Ptc.Xml;

namespace MCDXConverter7
{
    /// <summary>
    /// Provides access for adding math regions into <see cref="SerializableWorksheet"/> using COM-interop. 
    /// </summary>
    [ComVisible(false)]
    [Guid("A56FDABF-FB21-49B9-A9BD-2337961B2889")]
    public class MathRegion : BaseRegion, IMathRegion
    {
        private const string _globalDefineElement = "globalDefine";

        /// <summary>
        /// Initializes a new instance of the <see cref="MathRegion"/> class.
        /// </summary>
        /// <param name="regionData">The region data.</param>
        public MathRegion(string regionData) : base(regionData)
        {

            // A global definition gets an image flag set at construction, from the XML alone.
            IsRegionImageNeededStatus = IsGlobalDefine();
        }

        private bool IsGlobalDefine()
        {
            XmlElement maElement = XmlHelper.GetXmlElementIfLocalNameIsSuitable(XmlRegionData.FirstChild, "math");
            if (maElement != null)
            {
                // When the first child of math is provenance, its last child is checked as the
                // expression; otherwise the first child of math is.
                maElement = XmlHelper.GetXmlElementIfLocalNameIsSuitable(maElement.FirstChild, "provenance") != null ? maElement.FirstChild.LastChild as XmlElement: maElement.FirstChild as XmlElement;
                if (maElement != null)
                {
                    return maElement.LocalName == _globalDefineElement;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the adapted math region.
        /// </summary>
        /// <param name="settings">The data object helper used to adapt <c>MathRegion</c> to <c>Mathcad12</c> <c>DataObjects</c>.</param>
        /// <returns><see cref="regionBase"/>adapted region</returns>
        public override object GetAdaptedRegion(object settings)
        {
            // The cast throws InvalidCastException if settings is not a DataObjectHelper, unlike
            // the "as" casts in other regions.
            NewRegion.Item = MathTypeCreator.CreateFromMathXml(XmlRegionData.FirstChild, NewRegion, (DataObjectHelper)settings, XmlRegionData);

            return NewRegion;
        }
    }
}
