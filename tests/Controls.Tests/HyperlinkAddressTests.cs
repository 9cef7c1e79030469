/*
 * Checks UrlUtils with fixed inputs: which typed strings become URIs of a known kind, how an
 * address splits at its tag, and how a relative URI resolves against a base directory.
 */
using System;
using Valbeza.IO;
using Xunit;

namespace Controls.Tests
{
    // The address rules of text-region hyperlinks (RichTextWithEmbeddedItem): typed text that
    // becomes a link, links to a bookmark of another worksheet, relative addresses.
    public class HyperlinkAddressTests
    {
        [Fact]
        public void TypedAddressesBecomeLinksOnlyForKnownKinds()
        {
            // A bare www host gets the http scheme and a trailing slash, as AbsoluteUri shows.
            Assert.True(UrlUtils.TryCreateKnownUri("www.example.org", out var web));
            Assert.Equal("http://www.example.org/", web.AbsoluteUri);
            Assert.True(UrlUtils.TryCreateKnownUri("ftp://host/file", out _));
            Assert.False(UrlUtils.TryCreateKnownUri("example", out _));
            Assert.False(UrlUtils.TryCreateKnownUri("c:/temp/file.txt", out _));
        }

        [Fact]
        public void BookmarkTagsAndRelativeAddresses()
        {
            Assert.True(UrlUtils.HasTag("sheets/part.mcdx#results", out var address, out var tag));
            Assert.Equal("sheets/part.mcdx", address);
            Assert.Equal("results", tag);
            // Without a tag the whole string comes back as the address and the tag is null.
            Assert.False(UrlUtils.HasTag("sheets/part.mcdx", out address, out tag));
            Assert.Equal("sheets/part.mcdx", address);
            Assert.Null(tag);

            Assert.True(UrlUtils.TryCreateAbsoluteUri("/tmp/work", new Uri("sub/a.txt", UriKind.Relative), out var absolute));
            // LocalPath is checked, so the base directory and the relative path join into one file
            // path.
            Assert.Equal("/tmp/work/sub/a.txt", absolute.LocalPath);
        }
    }
}
