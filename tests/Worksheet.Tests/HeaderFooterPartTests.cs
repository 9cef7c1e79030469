using System.Xml;
using Valbeza.Serialization;
using Valbeza.Xml;
using Xunit;

namespace Worksheet.Tests
{
    /// <summary>
    /// The parts holding a worksheet's headers and footers with those of its first page. The
    /// worksheet (099's EngineeringDocument, WPF) writes and reads them with the region types,
    /// which need WPF; here runs what the package reader does with a part before the regions: it
    /// checks it against the worksheet schema and finds its root.
    /// </summary>
    public class HeaderFooterPartTests
    {
        [Fact]
        public void HeadersAndFootersContainerPartsPassTheWorksheetSchema()
        {
            foreach (var (root, header, firstPage) in new[] { ("headers", "header", "firstPageHeader"), ("footers", "footer", "firstPageFooter") })
            {
                var document = new XmlDocument();
                document.InitializeDocument(SchemasManager.Worksheet50);
                document.LoadXml($"<{root} xmlns='{XmlWorksheetData.WorksheetNamespaceUri}'><container><{header}><regions/></{header}>" +
                                 $"<{firstPage}><regions><region region-id='2'/></regions></{firstPage}></container></{root}>");

                document.Validate(null);

                Assert.NotNull(SpiritResolver.WorksheetRootNode(document, XmlWorksheetData.McdxNameSpaceManager, root));
            }
        }
    }
}
