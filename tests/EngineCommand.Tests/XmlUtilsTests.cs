/*
 * Tests the helpers used to read test script lines and compare XML.
 * LispUtils.partitionExpressionLine splits one line into words, parenthesized expressions and
 * whole XML elements, and advances a cursor passed by ref. Successive calls therefore read on from
 * where the last one stopped. XmlUtils cleans or compares XML held in strings.
 */
using System;
using Engine.Misc;
using Xunit;

namespace EngineCommand.Tests
{
    public class XmlUtilsTests
    {
        [Fact]
        public void LinePartitionReadsXmlElementsBesideLispExpressions()
        {
            // The attribute value contains a '>' and the comment contains a closing tag. Neither
            // one ends the element, so the XML segment runs to the real closing tag. The newline
            // ends the line, so "next" is not a segment.
            string line = "assert 1 xml= <ml:apply a=\"1>2\"><!-- </ml:apply> --><ml:id/></ml:apply> (b c)\nnext";
            int cursor = 0;
            LispUtils.LinePartition partition = LispUtils.partitionExpressionLine(line, ref cursor, true);

            Assert.Equal(new[] { "assert", "1", "xml=",
                "<ml:apply a=\"1>2\"><!-- </ml:apply> --><ml:id/></ml:apply>", "(b c)" },
                partition.Segments().ToArray());
        }

        [Fact]
        public void LinePartitionIsNullOnceTheInputIsRead()
        {
            int cursor = 0;
            Assert.NotNull(LispUtils.partitionExpressionLine("a (b c)", ref cursor, true));
            // The first call moved the cursor past the whole line. The second call sees no input
            // left and returns null.
            Assert.Null(LispUtils.partitionExpressionLine("a (b c)", ref cursor, true));
        }

        [Fact]
        public void UnclosedXmlElementIsIllFormed()
        {
            int cursor = 0;
            // The element <a> is still open when the newline ends the line, so the partition
            // throws a plain Exception.
            Assert.Throws<Exception>(() => LispUtils.partitionExpressionLine("x <a><b/>\n", ref cursor, true));
        }

        [Fact]
        public void StripXmlnsAttrsKeepsPrefixedNames()
        {
            // Both xmlns attributes are removed, whatever their quote style. The ordinary
            // attribute u stays, and so does the ml: prefix on the element names.
            Assert.Equal("<ml:real u=\"1\">2</ml:real>",
                XmlUtils.StripXmlnsAttrs("<ml:real xmlns:ml=\"http://schemas.selnozo.com/math40\" u=\"1\" xmlns='x'>2</ml:real>"));
        }

        [Fact]
        public void EquivalentXmlIgnoresLayoutAndAttributeOrderButNotPreservedSpaceOrChildOrder()
        {
            Assert.True(XmlUtils.EquivalentXml("<ml:apply b='2' a='1'>\n  <ml:id> x </ml:id>\n</ml:apply>",
                                               "<ml:apply a=\"1\" b=\"2\"><ml:id>x</ml:id></ml:apply>"));
            // Under xml:space='preserve', the spaces around x count. Child order also counts. Text
            // that is not XML is never equivalent, not even to itself.
            Assert.False(XmlUtils.EquivalentXml("<s xml:space='preserve'> x </s>", "<s xml:space='preserve'>x</s>"));
            Assert.False(XmlUtils.EquivalentXml("<m><a/><b/></m>", "<m><b/><a/></m>"));
            Assert.False(XmlUtils.EquivalentXml("not <xml", "not <xml"));
        }

        [Fact]
        public void UnorderedEqualComparesChildrenAsSets()
        {
            Assert.True(XmlUtils.UnorderedEqual("<u:unitMonomial><u:unitReference unit='m' power='2'/><u:unitReference unit='s' power='-1'/></u:unitMonomial>",
                                                "<u:unitMonomial><u:unitReference unit='s' power='-1'/><u:unitReference unit='m' power='2'/></u:unitMonomial>"));
            Assert.False(XmlUtils.UnorderedEqual("<u:unitMonomial><u:unitReference unit='m' power='2'/></u:unitMonomial>",
                                                 "<u:unitMonomial><u:unitReference unit='m' power='3'/></u:unitMonomial>"));
        }
    }
}
