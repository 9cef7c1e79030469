using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Engine.Misc
{
    /// <summary>
    /// Position-based scanning and comparison of XML text, the XML counterpart of LispUtils. Engine
    /// XML keeps its prefixes (ml:, u:) after StripXmlnsAttrs, so comparisons read names as plain
    /// text and never resolve namespaces.
    /// </summary>
    public class XmlUtils
    {
        static Regex s_XmlnsAttr = new Regex("\\s+xmlns(:[\\w.-]+)?\\s*=\\s*(\"[^\"]*\"|'[^']*')");

        /// <summary>
        /// Removes every xmlns and xmlns:prefix attribute, leaving the prefixed names as they are.
        /// </summary>
        public static string StripXmlnsAttrs(string s)
        {
            return s_XmlnsAttr.Replace(s, "");
        }

        /// <summary>
        /// startPos must be on the '&lt;' of an element. On success endPos is just past the end of
        /// that element, counting nested elements, comments, CDATA, processing instructions and
        /// quoted attribute values. An element left open at the end of input returns false, with
        /// endPos equal to startPos.
        /// </summary>
        public static bool ScanElement(string str, ref int startPos, out int endPos)
        {
            endPos = startPos;
            if (startPos >= str.Length || str[startPos] != '<')
                return false;

            int level = 0;
            int pos = startPos;
            while (pos < str.Length)
            {
                if (str[pos] != '<')
                {
                    ++pos;
                    continue;
                }
                if (Skip(str, ref pos, "<!--", "-->") || Skip(str, ref pos, "<![CDATA[", "]]>")
                    || Skip(str, ref pos, "<?", "?>"))
                {
                    if (pos < 0)
                        return false;
                    continue;
                }

                bool closing = pos + 1 < str.Length && str[pos + 1] == '/';
                int close = SkipTag(str, pos);
                if (close < 0)
                    return false;
                if (closing)
                    --level;
                else if (str[close - 1] != '/')
                    ++level;
                pos = close + 1;
                if (level == 0)
                {
                    endPos = pos;
                    return true;
                }
            }
            return false;
        }

        // Moves pos past the end marker when the text at pos starts with the start marker; pos is
        // -1 when the end marker is missing.
        static bool Skip(string str, ref int pos, string start, string end)
        {
            if (string.CompareOrdinal(str, pos, start, 0, start.Length) != 0)
                return false;
            int e = str.IndexOf(end, pos + start.Length, StringComparison.Ordinal);
            pos = e < 0 ? -1 : e + end.Length;
            return true;
        }

        // Returns the position of the '>' that ends the tag at pos, skipping quoted attribute
        // values, or -1 when there is none.
        static int SkipTag(string str, int pos)
        {
            char quote = '\0';
            for (++pos; pos < str.Length; ++pos)
            {
                char ch = str[pos];
                if (quote != '\0')
                {
                    if (ch == quote)
                        quote = '\0';
                }
                else if (ch == '"' || ch == '\'')
                    quote = ch;
                else if (ch == '>')
                    return pos;
            }
            return -1;
        }

        /// <summary>
        /// True when both texts hold the same elements, attributes and text in the same order.
        /// Attribute order, whitespace-only text and the whitespace around text do not count,
        /// except inside an element marked xml:space="preserve". Text that is not XML is not equal.
        /// </summary>
        public static bool EquivalentXml(string actual, string expected)
        {
            string canonical = Canonical(actual, false);
            return canonical != null && canonical == Canonical(expected, false);
        }

        /// <summary>
        /// Like EquivalentXml, but the children of every element may come in any order, so
        /// (m^2 s^-1) and (s^-1 m^2) unit monomials are equal.
        /// </summary>
        public static bool UnorderedEqual(string actual, string expected)
        {
            string canonical = Canonical(actual, true);
            return canonical != null && canonical == Canonical(expected, true);
        }

        // One line of text per node, children indented below their element; null for text that
        // does not parse.
        static string Canonical(string xml, bool unordered)
        {
            XmlTextReader reader = new XmlTextReader(new StringReader("<_>" + xml + "</_>"));
            reader.Namespaces = false;
            reader.WhitespaceHandling = WhitespaceHandling.Significant;
            try
            {
                reader.Read();
                return Canonical(reader, unordered, false);
            }
            catch (XmlException)
            {
                return null;
            }
        }

        // The reader is on an element; reads up to and including its end.
        static string Canonical(XmlTextReader reader, bool unordered, bool preserve)
        {
            StringBuilder sb = new StringBuilder("<" + reader.Name);
            SortedDictionary<string, string> attrs = new SortedDictionary<string, string>(StringComparer.Ordinal);
            for (bool more = reader.MoveToFirstAttribute(); more; more = reader.MoveToNextAttribute())
                attrs[reader.Name] = reader.Value;
            reader.MoveToElement();
            string space;
            if (attrs.TryGetValue("xml:space", out space))
                preserve = space == "preserve";
            foreach (KeyValuePair<string, string> attr in attrs)
                sb.AppendFormat(" {0}={1}", attr.Key, StringUtils.StringQuote(attr.Value));
            sb.Append(">");

            List<string> children = new List<string>();
            if (!reader.IsEmptyElement)
            {
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType == XmlNodeType.Element)
                        children.Add(Canonical(reader, unordered, preserve));
                    else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA
                             || reader.NodeType == XmlNodeType.SignificantWhitespace)
                    {
                        string text = preserve ? reader.Value : reader.Value.Trim();
                        if (text.Length > 0)
                            children.Add(StringUtils.StringQuote(text));
                    }
                }
            }
            if (unordered)
                children.Sort(StringComparer.Ordinal);
            foreach (string child in children)
                sb.Append("\n").Append(StringUtils.PrefixLines(child, " "));
            return sb.ToString();
        }

        /// <summary>
        /// Generates output for debugging and human consumption, like LispUtils.SelfTest: each
        /// argument is scanned into its elements, and each element is shown with its xmlns
        /// attributes stripped.
        /// </summary>
        /// <param name="args">Command line arguments</param>
        /// <returns>Error messages</returns>
        public static string SelfTest(String[] args)
        {
            foreach (string arg in args)
            {
                if (arg.Equals("--selftest") || arg.StartsWith("-"))
                    continue; // phony arg, or a LispUtils flag
                Console.WriteLine("xml arg=" + arg);
                int p = arg.IndexOf('<');
                int q;
                while (p >= 0 && ScanElement(arg, ref p, out q))
                {
                    string element = arg.Substring(p, q - p);
                    Console.WriteLine(" element=" + element);
                    Console.WriteLine(" stripped=" + StripXmlnsAttrs(element));
                    p = arg.IndexOf('<', q);
                }
                if (p >= 0)
                    Console.WriteLine("Error: ill-formed xml at pos=" + p);
            }
            return "";
        }
    }
}
