/*
 * Runs OleSite through three cases. A link to a temporary file is saved to storage and loaded into
 * a second site, whose link update fails once the file is deleted. An object made from the nested
 * Sheet class's ProgId is activated and released while each event is counted. Creation fails for
 * an unknown ProgId or a missing file.
 */
using System.IO;
using System.Runtime.InteropServices;
using Valbeza.OLE;
using Xunit;
using ZaltaVan;

namespace Controls.Tests
{
    // The OLE site of the spreadsheet/OLE regions (131) over the POle stand-in: a linked object
    // from a file is kept in a storage file and read back; its events reach the site's handlers.
    public class OleSiteTests
    {
        [Fact]
        public void LinkedSiteSavesLoadsAndReportsABrokenLink()
        {
            // A random subdirectory keeps the source file and the storage file apart from other
            // runs.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string source = Path.Combine(dir, "sheet.xlsx");
            string storage = Path.Combine(dir, "site.bin");
            File.WriteAllText(source, "data");

            using (var site = new OleSite())
            {
                int saved = 0;
                site.Saved += () => saved++;
                Assert.True(site.CreateSiteFromFile(source, true, dir));
                // A second create on a site that already holds an object returns false.
                Assert.False(site.CreateSiteFromFile(source, true, dir));
                Assert.True(site.Save(storage));
                Assert.Equal(1, saved);
            }

            using (var loaded = new OleSite())
            {
                Assert.True(loaded.Load(storage));
                // While the source file exists the loaded link updates; after deletion the same
                // call reports InvalidFormat.
                Assert.Equal(OleResult.Successful, loaded.UpdateLink());
                File.Delete(source);
                Assert.Equal(OleResult.InvalidFormat, loaded.UpdateLink());
            }
        }

        /// <summary>
        /// The ProgId attribute lets CreateSiteFromProgID find this class by the name used below.
        /// </summary>
        [ProgId("Controls.Tests.Sheet")]
        public class Sheet
        {
        }

        [Fact]
        public void ServerActivationRaisesEditingOnceAndReleaseCloses()
        {
            var site = new OleSite();
            int started = 0, ended = 0, shown = 0, closed = 0;
            site.EditingStarted += () => started++;
            site.EditingEnded += () => ended++;
            site.Shown += () => shown++;
            site.Closed += () => closed++;
            Assert.True(site.CreateSiteFromProgID("Controls.Tests.Sheet", null));
            // Before activation no object is returned when false is passed.
            Assert.Null(site.GetOleObject(false));

            site.ActivateOutOfPlace(true);
            // Activating again raises Shown a second time, but EditingStarted only once.
            site.ActivateOutOfPlace(true);
            Assert.Equal(2, shown);
            Assert.Equal(1, started);
            Assert.True(site.IsEditing);
            Assert.IsType<Sheet>(site.OleObject);

            site.Deactivate();
            Assert.Equal(1, ended);
            // Disposing after Deactivate raises Closed but no second EditingEnded, and leaves no
            // site created.
            site.Dispose();
            Assert.Equal(1, closed);
            Assert.Equal(1, ended);
            Assert.False(site.SiteCreated);
        }

        [Fact]
        public void NoSiteForAProgIdWithoutServerOrAMissingFile()
        {
            using (var site = new OleSite())
            {
                Assert.False(site.CreateSiteFromProgID("No.Such.Server", null));
                Assert.False(site.SiteCreated);
                Assert.False(site.CreateSiteFromFile(Path.Combine(Path.GetTempPath(), "missing-" + Path.GetRandomFileName()), false, null));
                // With no site created, UpdateLink reports ObjectError.
                Assert.Equal(OleResult.ObjectError, site.UpdateLink());
            }
        }
    }
}
