// Stand-in for the legacy application (see Application.cs): saving a worksheet in the new format.
using MCDXConverter12;

namespace LegacyApplication
{
    public partial class Worksheet
    {
        // Hands the settings and then the regions one by one to the package converter, which writes
        // the package; a region the converter makes nothing of is left out.
        partial void SaveAsPackage(string fileName)
        {
            IMcdxConverter converter = new CMcdxConverter();
            if (_settings != null)
            {
                converter.AddSettings(_settings.OuterXml, null);
            }
            foreach (Region region in _regions)
            {
                var converted = converter.CreateRegion(ConverterType(region), region.Element.OuterXml);
                if (converted != null)
                {
                    converter.AddRegion(converted);
                }
            }
            converter.CreateMcdxFile(fileName, _fileName);
        }

        // The kind the package converter is told when a region is handed to it.
        private static RegionType ConverterType(Region region) =>
            region.Link != null ? RegionType.Include
            : region.Content == "text" ? RegionType.Text
            : region.Content == "picture" ? RegionType.Picture
            : region.Content == "math" ? RegionType.Math
            : RegionType.Unknown;
    }
}
