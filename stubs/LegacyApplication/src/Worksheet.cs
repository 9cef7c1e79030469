// Stand-in for one worksheet open in the legacy application (see Application.cs). The file is the
// worksheet's XML: a root element whose "regions" element holds one "region" element per region,
// each with the attributes and content the package converter reads, and an optional "settings"
// element.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using mcautomation;

namespace LegacyApplication
{
    public partial class Worksheet : IMathcadWorksheet
    {
        private readonly Worksheets _owner;
        private readonly string _fileName;
        private readonly XmlElement _settings;
        private readonly Regions _regions;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal Worksheet(Worksheets owner, string fileName)
        {
            _owner = owner;
            _fileName = Path.GetFullPath(fileName);
            var document = new XmlDocument();
            document.Load(_fileName);
            var root = document.DocumentElement;
            _settings = Child(root, "settings");
            var regions = Child(root, "regions");
            _regions = new Regions(regions == null
                ? new List<Region>()
                : regions.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "region").Select(e => new Region(e)).ToList());
        }

        public mcautomation.Regions Regions => _regions;

        // Worksheets are only read here, so closing saves nothing whatever the option.
        public void Close(MCSaveOption SaveOption)
        {
            _owner.Closed(this);
        }

        public void SaveAs(string filespec, MCFileFormat Format)
        {
            switch (Format)
            {
                case MCFileFormat.mcMCDX:
                    SaveAsPackage(filespec);
                    break;
                case MCFileFormat.mcHtml:
                    SaveAsHtml(filespec);
                    break;
                default:
                    throw new NotSupportedException($"Saving as {Format} is not supported.");
            }
        }

        public void SetValue(string bstrName, object vValue)
        {
            _values[bstrName] = vValue;
        }

        // In Worksheet.Package.cs, which hands the worksheet to the package converter.
        partial void SaveAsPackage(string fileName);

        private void SaveAsHtml(string fileName)
        {
            var html = new StringBuilder("<html><body>");
            foreach (Region region in _regions)
            {
                html.Append("<div>").Append(WebUtility.HtmlEncode(region.Element.InnerText)).Append("</div>");
            }
            File.WriteAllText(fileName, html.Append("</body></html>").ToString());
        }

        private static XmlElement Child(XmlElement parent, string localName)
        {
            return parent.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == localName);
        }

        // The interface's slot fillers: the compiler does not count them as members to implement,
        // but Mono's type loader does and finds them by name.
        public virtual void _VtblGap1_6() => throw new System.NotSupportedException();
        public virtual void _VtblGap2_1() => throw new System.NotSupportedException();
        public virtual void _VtblGap3_5() => throw new System.NotSupportedException();
        public virtual void _VtblGap4_1() => throw new System.NotSupportedException();
    }
}
