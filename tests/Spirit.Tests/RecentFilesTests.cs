using System.Collections.Generic;
using Spirit.MruFiles;
using Valbeza.FunctionalitiesLimitation;
using Xunit;

namespace Spirit.Tests
{
    /// <summary>
    /// The recent-file commands (routed commands, WPF) key their limited functionalities by
    /// extension and are raised with an entry's full path; the application menu shows the
    /// freemium box for a key the licence does not enable.
    /// </summary>
    public class RecentFilesTests
    {
        [Fact]
        public void RecentTemplateFindsItsKeyByExtensionAndIsLockedWithoutLicence()
        {
            // The recent-template command's table, as MruFileManager fills it.
            var keys = new Dictionary<object, EnumFunctionalityKey>(MruFileManager.ExtensionComparer)
            {
                [".mctx"] = EnumFunctionalityKey.OpenApcxTemplateAsNew_ButtonInRibbon_MRU,
                [".*"] = EnumFunctionalityKey.OpenAnyWorksheetFileFormat_ButtonInRibbon_MRU
            };

            Assert.True(keys.TryGetValue("/home/user/Templates/Report.MCTX", out var key));
            Assert.Equal(EnumFunctionalityKey.OpenApcxTemplateAsNew_ButtonInRibbon_MRU, key);
            // The licence source refuses, so only the freemium edition's keys are enabled.
            Assert.False(FunctionalitiesLimitationDictionary.IsInFreemium(key));
            Assert.False(keys.ContainsKey("/home/user/sheet.mcdx"));
        }
    }
}
