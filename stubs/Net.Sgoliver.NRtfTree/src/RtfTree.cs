// Stand-in for the RTF tree library Net.Sgoliver.NRtfTree (no package registry serves it): it
// parses RTF text into a tree of groups, keywords, control symbols and text, lets the tree be
// edited and writes it back as RTF. Only the members the program calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Net.Sgoliver.NRtfTree.Util;

namespace Net.Sgoliver.NRtfTree.Core
{
    public enum RtfNodeType
    {
        None,
        Root,
        Keyword,
        Control,
        Text,
        Group
    }

    /// <summary>
    /// The parsed RTF document: a root node whose first child is the document's main group.
    /// </summary>
    public class RtfTree
    {
        /// <summary>
        /// The code page of \ansi documents (Windows-1252), for \'hh characters and files.
        /// </summary>
        internal static readonly Encoding AnsiEncoding = GetAnsiEncoding();

        public RtfTree()
        {
            RootNode = new RtfTreeNode(RtfNodeType.Root) { TreeOwner = this };
        }

        public RtfTreeNode RootNode { get; private set; }

        public RtfTreeNode MainGroup => RootNode.FirstChild;

        /// <summary>
        /// The tree written as RTF text.
        /// </summary>
        public string Rtf => RootNode.Rtf;

        /// <summary>
        /// Parses the text into the tree; 0 on success, -1 when its groups are not balanced.
        /// </summary>
        public int LoadRtfText(string text)
        {
            return Parse(text ?? string.Empty);
        }

        public int LoadRtfStream(TextReader reader)
        {
            return Parse(reader.ReadToEnd());
        }

        public int LoadRtfFile(string path)
        {
            return Parse(File.ReadAllText(path, AnsiEncoding));
        }

        public void SaveRtf(string path)
        {
            File.WriteAllText(path, Rtf, AnsiEncoding);
        }

        /// <summary>
        /// The colors of the document's \colortbl, the automatic color first.
        /// </summary>
        public RtfColorTable GetColorTable()
        {
            var table = new RtfColorTable();
            var group = MainGroup?.SelectSingleChildGroup("colortbl");
            if (group == null)
            {
                return table;
            }
            int red = 0, green = 0, blue = 0;
            foreach (RtfTreeNode node in group.ChildNodes)
            {
                if (node.NodeType == RtfNodeType.Keyword)
                {
                    switch (node.NodeKey)
                    {
                        case "red":
                            red = node.Parameter;
                            break;
                        case "green":
                            green = node.Parameter;
                            break;
                        case "blue":
                            blue = node.Parameter;
                            break;
                    }
                }
                else if (node.NodeType == RtfNodeType.Text)
                {
                    foreach (var _ in node.NodeKey.Where(c => c == ';'))
                    {
                        table.AddColor(System.Drawing.Color.FromArgb(red, green, blue));
                        red = green = blue = 0;
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// The index of the color in the color table; a color the table lacks is added to it
        /// (and to the document's \colortbl) first.
        /// </summary>
        public int GetColorID(RtfColorTable colorTable, System.Drawing.Color color)
        {
            var index = colorTable.IndexOf(color);
            if (index >= 0)
            {
                return index;
            }
            var group = MainGroup.SelectSingleChildGroup("colortbl");
            if (group == null)
            {
                group = new RtfTreeNode(RtfNodeType.Group);
                group.AppendChild(new RtfTreeNode(RtfNodeType.Keyword, "colortbl", false, 0));
                group.AppendChild(new RtfTreeNode(RtfNodeType.Text, ";", false, 0));
                var fontTable = MainGroup.SelectSingleChildGroup("fonttbl");
                MainGroup.InsertChild(fontTable != null ? fontTable.Index + 1 : Math.Min(MainGroup.ChildNodes.Count, 1), group);
                colorTable.AddColor(System.Drawing.Color.Empty);
            }
            group.AppendChild(new RtfTreeNode(RtfNodeType.Keyword, "red", true, color.R));
            group.AppendChild(new RtfTreeNode(RtfNodeType.Keyword, "green", true, color.G));
            group.AppendChild(new RtfTreeNode(RtfNodeType.Keyword, "blue", true, color.B));
            group.AppendChild(new RtfTreeNode(RtfNodeType.Text, ";", false, 0));
            colorTable.AddColor(color);
            return colorTable.Count - 1;
        }

        private int Parse(string text)
        {
            var root = new RtfTreeNode(RtfNodeType.Root) { TreeOwner = this };
            var current = root;
            var textRun = new StringBuilder();
            void FlushText()
            {
                if (textRun.Length > 0)
                {
                    current.AppendChild(new RtfTreeNode(RtfNodeType.Text, textRun.ToString(), false, 0));
                    textRun.Clear();
                }
            }

            var i = 0;
            while (i < text.Length)
            {
                var c = text[i];
                switch (c)
                {
                    case '{':
                        FlushText();
                        var group = new RtfTreeNode(RtfNodeType.Group);
                        current.AppendChild(group);
                        current = group;
                        i++;
                        break;
                    case '}':
                        FlushText();
                        if (current == root)
                        {
                            return -1;
                        }
                        current = current.ParentNode;
                        i++;
                        break;
                    case '\r':
                    case '\n':
                        i++;
                        break;
                    case '\\':
                        i++;
                        if (i >= text.Length)
                        {
                            return -1;
                        }
                        var next = text[i];
                        if (next == '\\' || next == '{' || next == '}')
                        {
                            textRun.Append(next);
                            i++;
                        }
                        else if (IsLetter(next))
                        {
                            FlushText();
                            var start = i;
                            while (i < text.Length && IsLetter(text[i]))
                            {
                                i++;
                            }
                            var key = text.Substring(start, i - start);
                            var paramStart = i;
                            if (i < text.Length && text[i] == '-')
                            {
                                i++;
                            }
                            while (i < text.Length && char.IsDigit(text[i]))
                            {
                                i++;
                            }
                            var hasParameter = i > paramStart && text[i - 1] != '-';
                            if (!hasParameter)
                            {
                                i = paramStart;
                            }
                            var parameter = hasParameter ? int.Parse(text.Substring(paramStart, i - paramStart), CultureInfo.InvariantCulture) : 0;
                            if (i < text.Length && text[i] == ' ')
                            {
                                i++;
                            }
                            current.AppendChild(new RtfTreeNode(RtfNodeType.Keyword, key, hasParameter, parameter));
                        }
                        else if (next == '\'')
                        {
                            FlushText();
                            if (i + 2 >= text.Length
                                || !int.TryParse(text.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code))
                            {
                                return -1;
                            }
                            current.AppendChild(new RtfTreeNode(RtfNodeType.Control, "'", true, code));
                            i += 3;
                        }
                        else
                        {
                            FlushText();
                            current.AppendChild(new RtfTreeNode(RtfNodeType.Control, next.ToString(), false, 0));
                            i++;
                        }
                        break;
                    default:
                        textRun.Append(c);
                        i++;
                        break;
                }
            }
            FlushText();
            if (current != root)
            {
                return -1;
            }
            RootNode = root;
            return 0;
        }

        private static Encoding GetAnsiEncoding()
        {
            try
            {
                // On .NET Core, code page 1252 exists only once CodePagesEncodingProvider is
                // registered. Without it, Latin-1 takes its place, and bytes 0x80 to 0x9F then
                // read as control characters rather than the Windows-1252 letters.
                return Encoding.GetEncoding(1252);
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
            {
                return Encoding.GetEncoding(28591);
            }
        }

        private static bool IsLetter(char c)
        {
            return c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z';
        }
    }

    /// <summary>
    /// A node of an <see cref="RtfTree"/>: a group, a keyword (\b, \fs24), a control symbol
    /// (\~, \'e9) or a run of text.
    /// </summary>
    public class RtfTreeNode
    {
        public RtfTreeNode(RtfNodeType nodeType) : this(nodeType, string.Empty, false, 0)
        {
        }

        public RtfTreeNode(RtfNodeType nodeType, string key, bool hasParameter, int parameter)
        {
            NodeType = nodeType;
            NodeKey = key;
            HasParameter = hasParameter;
            Parameter = parameter;
            ChildNodes = new RtfNodeCollection(this);
        }

        internal RtfTree TreeOwner { get; set; }

        public RtfNodeType NodeType { get; set; }

        /// <summary>
        /// The keyword or control symbol; for a text node, its text.
        /// </summary>
        public string NodeKey { get; set; }

        public bool HasParameter { get; set; }

        public int Parameter { get; set; }

        public RtfNodeCollection ChildNodes { get; }

        public RtfTreeNode ParentNode { get; internal set; }

        public RtfTree Tree => TreeOwner ?? ParentNode?.Tree;

        public int Index => ParentNode?.ChildNodes.IndexOf(this) ?? -1;

        public RtfTreeNode FirstChild => ChildNodes.Count > 0 ? ChildNodes[0] : null;

        public RtfTreeNode LastChild => ChildNodes.Count > 0 ? ChildNodes[ChildNodes.Count - 1] : null;

        public RtfTreeNode NextSibling => ParentNode?[Index + 1];

        /// <summary>
        /// The node after this one in document order: its first child, else the next sibling of
        /// it or of its nearest ancestor that has one.
        /// </summary>
        public RtfTreeNode NextNode
        {
            get
            {
                if (FirstChild != null)
                {
                    return FirstChild;
                }
                for (var node = this; node != null; node = node.ParentNode)
                {
                    var sibling = node.NextSibling;
                    if (sibling != null)
                    {
                        return sibling;
                    }
                }
                return null;
            }
        }

        public RtfTreeNode this[int index] => index >= 0 && index < ChildNodes.Count ? ChildNodes[index] : null;

        /// <summary>
        /// The text of a text node; the text of a group's text nodes, leaving out the groups
        /// whose contents are not document text (\*, font and color tables, pictures, fields'
        /// instructions).
        /// </summary>
        public string Text
        {
            get
            {
                var builder = new StringBuilder();
                AppendText(builder, false);
                return builder.ToString();
            }
        }

        /// <summary>
        /// All the text under the node, from every group.
        /// </summary>
        public string RawText
        {
            get
            {
                var builder = new StringBuilder();
                AppendText(builder, true);
                return builder.ToString();
            }
        }

        /// <summary>
        /// The node written as RTF.
        /// </summary>
        public string Rtf
        {
            get
            {
                var builder = new StringBuilder();
                WriteRtf(builder);
                return builder.ToString();
            }
        }

        public void AppendChild(RtfTreeNode node)
        {
            ChildNodes.Add(node);
        }

        public void InsertChild(int index, RtfTreeNode node)
        {
            ChildNodes.Insert(index, node);
        }

        public void RemoveChild(int index)
        {
            ChildNodes.RemoveAt(index);
        }

        public void RemoveChild(RtfTreeNode node)
        {
            ChildNodes.Remove(node);
        }

        /// <summary>
        /// The first child group that starts with the keyword (or, with
        /// <paramref name="ignoreSpecial"/>, with \* and then the keyword).
        /// </summary>
        public RtfTreeNode SelectSingleChildGroup(string keyword, bool ignoreSpecial = false)
        {
            return ChildNodes.FirstOrDefault(child => child.IsGroupOf(keyword, ignoreSpecial));
        }

        /// <summary>
        /// The first group among the descendants that starts with the keyword.
        /// </summary>
        public RtfTreeNode SelectSingleGroup(string keyword, bool ignoreSpecial = false)
        {
            return Descendants().FirstOrDefault(node => node.IsGroupOf(keyword, ignoreSpecial));
        }

        public RtfNodeCollection SelectGroups(string keyword, bool ignoreSpecial = false)
        {
            var result = new RtfNodeCollection(null);
            foreach (var node in Descendants().Where(node => node.IsGroupOf(keyword, ignoreSpecial)))
            {
                result.Add(node);
            }
            return result;
        }

        public RtfTreeNode SelectSingleChildNode(RtfNodeType nodeType)
        {
            return ChildNodes.FirstOrDefault(child => child.NodeType == nodeType);
        }

        public override string ToString()
        {
            return "[" + NodeType + ", " + NodeKey + (HasParameter ? ", " + Parameter : "") + "]";
        }

        private IEnumerable<RtfTreeNode> Descendants()
        {
            foreach (var child in ChildNodes)
            {
                yield return child;
                foreach (var descendant in child.Descendants())
                {
                    yield return descendant;
                }
            }
        }

        private bool IsGroupOf(string keyword, bool ignoreSpecial)
        {
            if (NodeType != RtfNodeType.Group || ChildNodes.Count == 0)
            {
                return false;
            }
            var first = ChildNodes[0];
            if (ignoreSpecial && first.NodeType == RtfNodeType.Control && first.NodeKey == "*" && ChildNodes.Count > 1)
            {
                first = ChildNodes[1];
            }
            return first.NodeType == RtfNodeType.Keyword && first.NodeKey == keyword;
        }

        private static readonly HashSet<string> _nonTextDestinations = new HashSet<string>
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "fldinst", "object", "header", "footer"
        };

        private void AppendText(StringBuilder builder, bool raw)
        {
            switch (NodeType)
            {
                case RtfNodeType.Text:
                    builder.Append(NodeKey);
                    return;
                case RtfNodeType.Control:
                    if (NodeKey == "'")
                    {
                        builder.Append(RtfTree.AnsiEncoding.GetString(new[] { (byte)Parameter }));
                    }
                    else if (NodeKey == "~")
                    {
                        builder.Append('\u00A0');
                    }
                    return;
                case RtfNodeType.Keyword:
                    if (NodeKey == "par" || NodeKey == "line")
                    {
                        builder.Append(Environment.NewLine);
                    }
                    else if (NodeKey == "tab")
                    {
                        builder.Append('\t');
                    }
                    return;
            }
            if (!raw && NodeType == RtfNodeType.Group && ChildNodes.Count > 0)
            {
                var first = ChildNodes[0];
                if (first.NodeType == RtfNodeType.Control && first.NodeKey == "*"
                    || first.NodeType == RtfNodeType.Keyword && _nonTextDestinations.Contains(first.NodeKey))
                {
                    return;
                }
            }
            foreach (var child in ChildNodes)
            {
                child.AppendText(builder, raw);
            }
        }

        private void WriteRtf(StringBuilder builder)
        {
            switch (NodeType)
            {
                case RtfNodeType.Root:
                    foreach (var child in ChildNodes)
                    {
                        child.WriteRtf(builder);
                    }
                    return;
                case RtfNodeType.Group:
                    builder.Append('{');
                    foreach (var child in ChildNodes)
                    {
                        child.WriteRtf(builder);
                    }
                    builder.Append('}');
                    return;
                case RtfNodeType.Keyword:
                    builder.Append('\\').Append(NodeKey);
                    if (HasParameter)
                    {
                        builder.Append(Parameter.ToString(CultureInfo.InvariantCulture));
                    }
                    // The space ends the keyword before a text that follows it.
                    var nextNode = ParentNode?[Index + 1];
                    if (nextNode != null && nextNode.NodeType == RtfNodeType.Text)
                    {
                        builder.Append(' ');
                    }
                    return;
                case RtfNodeType.Control:
                    builder.Append('\\').Append(NodeKey);
                    if (NodeKey == "'")
                    {
                        builder.Append(Parameter.ToString("x2", CultureInfo.InvariantCulture));
                    }
                    return;
                case RtfNodeType.Text:
                    foreach (var c in NodeKey)
                    {
                        if (c == '\\' || c == '{' || c == '}')
                        {
                            builder.Append('\\');
                        }
                        builder.Append(c);
                    }
                    return;
            }
        }
    }

    /// <summary>
    /// The children of a node (or a set of selected nodes).
    /// </summary>
    public class RtfNodeCollection : IEnumerable<RtfTreeNode>
    {
        private readonly List<RtfTreeNode> _nodes = new List<RtfTreeNode>();
        private readonly RtfTreeNode _owner;

        internal RtfNodeCollection(RtfTreeNode owner)
        {
            _owner = owner;
        }

        public int Count => _nodes.Count;

        public RtfTreeNode this[int index]
        {
            get => _nodes[index];
            set
            {
                Detach(_nodes[index]);
                Attach(value);
                _nodes[index] = value;
            }
        }

        public int IndexOf(RtfTreeNode node) => _nodes.IndexOf(node);

        public IEnumerable<RtfTreeNode> ToEnumerable() => _nodes.ToList();

        /// <summary>
        /// Appends the nodes (taking them from where they were).
        /// </summary>
        public void AddRange(IEnumerable<RtfTreeNode> nodes)
        {
            foreach (var node in nodes.ToList())
            {
                Add(node);
            }
        }

        public IEnumerator<RtfTreeNode> GetEnumerator() => _nodes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Add(RtfTreeNode node)
        {
            Attach(node);
            _nodes.Add(node);
        }

        internal void Insert(int index, RtfTreeNode node)
        {
            Attach(node);
            _nodes.Insert(index, node);
        }

        internal void RemoveAt(int index)
        {
            Detach(_nodes[index]);
            _nodes.RemoveAt(index);
        }

        internal void Remove(RtfTreeNode node)
        {
            if (_nodes.Remove(node))
            {
                Detach(node);
            }
        }

        private void Attach(RtfTreeNode node)
        {
            if (_owner != null)
            {
                node.ParentNode?.ChildNodes.Remove(node);
                node.ParentNode = _owner;
            }
        }

        private void Detach(RtfTreeNode node)
        {
            if (_owner != null && node.ParentNode == _owner)
            {
                node.ParentNode = null;
            }
        }
    }
}

namespace Net.Sgoliver.NRtfTree.Util
{
    /// <summary>
    /// The colors of a document's color table, by index.
    /// </summary>
    public class RtfColorTable
    {
        private readonly List<System.Drawing.Color> _colors = new List<System.Drawing.Color>();

        public int Count => _colors.Count;

        public System.Drawing.Color this[int index] => _colors[index];

        public void AddColor(System.Drawing.Color color)
        {
            _colors.Add(color);
        }

        /// <summary>
        /// The index of the color (compared by its red, green and blue), or -1.
        /// </summary>
        public int IndexOf(System.Drawing.Color color)
        {
            return _colors.FindIndex(c => c.R == color.R && c.G == color.G && c.B == color.B && c != System.Drawing.Color.Empty);
        }
    }
}
