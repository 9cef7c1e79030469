// Stand-in for one region of a worksheet in the legacy application (see Application.cs): its kind
// comes from the region element's content.
using System.Linq;
using System.Xml;
using mcautomation;

namespace LegacyApplication
{
    public class Region : mcautomation.Region, IMathcadRegion3
    {
        internal Region(XmlElement element)
        {
            Element = element;
        }

        internal XmlElement Element { get; }

        internal XmlElement Link => Element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "link");

        // Local name of the region's first element: math, text, picture...
        internal string Content => Element.ChildNodes.OfType<XmlElement>().Select(e => e.LocalName).FirstOrDefault();

        public MCRegionType Type =>
            Link != null ? MCRegionType.mcIncludeRegion
            : Content == "text" ? MCRegionType.mcTextRegion
            : Content == "picture" ? MCRegionType.mcBitmapRegion
            : MCRegionType.mcMathRegion;

        // The region's text; an include region shows the included file as "((" and its path.
        public override string ToString()
        {
            return Link != null ? "((" + Link.GetAttribute("href") : Element.InnerText;
        }

        // The interface's slot fillers: the compiler does not count them as members to implement,
        // but Mono's type loader does and finds them by name.
        public virtual void _VtblGap1_2() => throw new System.NotSupportedException();
        public virtual void _VtblGap2_5() => throw new System.NotSupportedException();
    }
}
