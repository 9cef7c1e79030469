using Engine.Command;
using Xunit;

namespace EngineCommand.Tests
{
    // ReformatCommand's default stylesheet, transform\xmcdtorl.xslt, is found beside its assembly
    // through MergeFilenames; a rooted name is used as given.
    public class CommandUtilsTests
    {
        [Fact]
        public void MergeFilenamesKeepsARootedNameAndPrefixesARelativeOne()
        {
            Assert.Equal(@"/opt/app/transform\xmcdtorl.xslt", CommandUtils.MergeFilenames(@"transform\xmcdtorl.xslt", "/opt/app/"));
            Assert.Equal("/data/x.xslt", CommandUtils.MergeFilenames("/data/x.xslt", "/opt/app/"));
        }
    }
}
