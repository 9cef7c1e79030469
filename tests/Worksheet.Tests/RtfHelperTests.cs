/*
 * Checks the RTF that the helper extensions emit when they size a page and place a region frame on
 * it, comparing the exact control words produced.
 */
using System.Windows;
using Net.Sgoliver.NRtfTree.Core;
using Valbeza.Controls.Core;
using Xunit;

namespace Worksheet.Tests
{
    public class RtfHelperTests
    {
        private static RtfTreeNode Group()
        {
            return new RtfTreeNode(RtfNodeType.Group);
        }

        [Fact]
        public void RegionFrameIsPlacedOnAPageInTwips()
        {
            var fragment = Group();

            fragment.SetPageSize(1000, new Size(816, 1056), false);
            fragment.InsertLocation(new Rect(10, 20, 100, 50), RtfHelper.LocationFlags.RelativeToCaret, fragment.ChildNodes.Count);
            fragment.AddPageBreak();

            // Positions are 15 times the input values, so 10, 20, 100 and 50 become 150, 300, 1500
            // and 750; paperh 15840 is 1056 × 15. The height is written as -750.
            Assert.Equal(@"{\paperw17880\paperh15840\pard\phmrg\pvpara\posx150\posy300\absw1500\absh-750\pard\page\par}", fragment.Rtf);
        }

        [Fact]
        public void FrameAndPageStayWithinWhatWordShows()
        {
            var frame = Group();
            var page = Group();

            frame.InsertLocation(new Rect(2000, 0, 10, 10), RtfHelper.LocationFlags.AutoWidth, 0, hasBorder: true);
            page.SetPageSize(3000, new Size(816, 1056), false);

            // Compared with the first test, AutoWidth leaves out absw and absh and uses pvmrg
            // instead of pvpara. posx 27360 is below the 30000 that 2000 × 15 would give, so large
            // values are capped.
            Assert.Equal(@"{\pard\phmrg\pvmrg\posx27360\posy0}", frame.Rtf);
            // A page width of 3000 would give 45000 twips at 15 per unit, but the expected paperw
            // is 31680.
            Assert.Equal(@"{\paperw31680\paperh15840}", page.Rtf);
        }
    }
}
