/*
 * Parses s-expression text in two stages: the nested Reader turns characters into a tree of Atom
 * items and List<object> lists, and ToNode maps that tree onto MathNode values using
 * DefaultDescriptorTable lookups by s-expression name. A list is classified by its head: @LABEL
 * builds a labelled identifier, a known head builds that node kind (matrix and range get special
 * handling), and an unknown plain name or a non-atom head becomes an application. Atoms become
 * strings, childless descriptor nodes, numbers or identifiers. Nodes built through Create are
 * checked against their descriptor's accepted child count, so a malformed shape surfaces as
 * InvalidSExpression.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Valbeza.EquationEditor.Tree.Transform
{
    /// <summary>
    /// Reads the editor's s-expression (as <see cref="MathNodeToSExpressionTransform"/> writes it)
    /// into a math tree. Text that is no such s-expression throws <see cref="InvalidSExpression"/>.
    /// </summary>
    public class SExpressionToMathNodeTransform
    {
        /// <summary>
        /// An atom is a number when it is a decimal with an optional fraction and exponent and an
        /// optional trailing i or j, such as "2.5e-3i", or when it starts with a digit, continues
        /// with hex digits and ends in b, o or h, such as "1Fh".
        /// </summary>
        private static readonly Regex NumberPattern =
            new Regex(@"^(\d+(\.\d*)?|\.\d+)([eE][-+]?\d+)?[ij]?$|^[0-9][0-9A-Fa-f]*[bohBOH]$", RegexOptions.CultureInvariant);

        public static SExpressionToMathNodeTransform Default { get; } = new SExpressionToMathNodeTransform();

        public MathNode Transform(string sexpression)
        {
            // Empty or all-whitespace input is rejected here, so Reader.Read never starts on an
            // empty text.
            if (string.IsNullOrWhiteSpace(sexpression))
            {
                throw new InvalidSExpression("The s-expression is empty.");
            }
            var reader = new Reader(sexpression);
            var item = reader.Read();
            // AtEnd skips trailing whitespace, so "(+ a b)  " passes, but "a b" fails because only
            // the first item was read.
            if (!reader.AtEnd)
            {
                throw new InvalidSExpression("Text after the end of the s-expression: " + sexpression);
            }
            return ToNode(item);
        }

        /// <summary>
        /// Takes one item from Reader, either an Atom or a List&lt;object&gt;, and recurses through
        /// ToNode for list members.
        /// </summary>
        private static MathNode ToNode(object item)
        {
            if (item is Atom atom)
            {
                return AtomToNode(atom);
            }

            // Reader yields only Atom or List<object>, so anything that is not an Atom is a list.
            var list = (List<object>)item;
            if (list.Count == 0)
            {
                throw new InvalidSExpression("An empty list is no math node.");
            }

            // A quoted string in head position is handled like a list head: the whole list, head
            // included, becomes the children of an application.
            if (!(list[0] is Atom head) || head.IsString)
            {
                // A list headed by another list applies that expression.
                return Create(DefaultDescriptorTable.Default[DefaultDescriptorTable.Apply], list.Select(ToNode));
            }

            if (head.Text == MathNodeToSExpressionTransform.LabelHead)
            {
                // Exactly three items; the label may be quoted or bare, but the name must be bare,
                // so "(@LABEL VARIABLE x)" gives identifier x with label VARIABLE.
                if (list.Count != 3 || !(list[1] is Atom label) || !(list[2] is Atom name) || name.IsString)
                {
                    throw new InvalidSExpression("A label takes a label and a name.");
                }
                return MathNode.CreateIdentifier(name.Text, label.Text);
            }

            if (!DefaultDescriptorTable.Default.TryGetBySExpName(head.Text, out var descriptor))
            {
                // Heads starting with @ are kept for node kinds, so an unknown one is an error
                // rather than a function name.
                if (head.Text.StartsWith("@"))
                {
                    throw new InvalidSExpression("Unknown math node: " + head.Text);
                }
                // A plain name heads the application of that name.
                return Create(DefaultDescriptorTable.Default[DefaultDescriptorTable.Apply], list.Select(ToNode));
            }

            if (descriptor.Name == DefaultDescriptorTable.Matrix)
            {
                // Both counts must be plain digits (NumberStyles.None rejects signs and spaces),
                // and the rest must match exactly: "(@MATRIX 2 3 a b c d e f)" has 9 items, and 9
                // - 3 = 6 = 2 * 3.
                if (list.Count < 3 || !TryParseCount(list[1], out int rows) || !TryParseCount(list[2], out int columns)
                    || list.Count - 3 != rows * columns)
                {
                    throw new InvalidSExpression("A matrix takes its rows, its columns and rows times columns elements.");
                }
                // Elements stay in list order, which is row by row; Create checks the child count
                // before Rows and Columns are set.
                var matrix = Create(descriptor, list.Skip(3).Select(ToNode));
                matrix.Rows = rows;
                matrix.Columns = columns;
                return matrix;
            }

            // The two range kinds share their head's element; the number of children tells them apart.
            if (descriptor.Name == "RANGE" && list.Count == 4)
            {
                // list.Count includes the head, so 4 means three operands.
                descriptor = DefaultDescriptorTable.Default["STEP_RANGE"];
            }
            // Skip(1) drops the head; each other item becomes a child in order.
            return Create(descriptor, list.Skip(1).Select(ToNode));
        }

        /// <summary>
        /// Every child is converted before the count is checked, so an error inside a child is
        /// thrown before an arity error here.
        /// </summary>
        private static MathNode Create(MathNodeDescriptor descriptor, IEnumerable<MathNode> children)
        {
            var node = new MathNode(descriptor, children.ToArray());
            if (!descriptor.AcceptsChildCount(node.Children.Count))
            {
                throw new InvalidSExpression(string.Format(CultureInfo.InvariantCulture,
                    "{0} does not take {1} children.", descriptor.Name, node.Children.Count));
            }
            return node;
        }

        /// <summary>
        /// The order matters: a table name wins over a number or identifier, so a bare childless
        /// operator name reads back as that node, while a descriptor that needs children cannot
        /// stand alone.
        /// </summary>
        private static MathNode AtomToNode(Atom atom)
        {
            if (atom.IsString)
            {
                return MathNode.CreateLeaf(DefaultDescriptorTable.String, atom.Text);
            }
            if (DefaultDescriptorTable.Default.TryGetBySExpName(atom.Text, out var descriptor))
            {
                if (descriptor.IsLeaf || descriptor.ChildCount == 0)
                {
                    return new MathNode(descriptor);
                }
                throw new InvalidSExpression(descriptor.Name + " needs its children.");
            }
            if (atom.Text.StartsWith("@"))
            {
                throw new InvalidSExpression("Unknown math node: " + atom.Text);
            }
            // For example, "3.14" becomes a number and "x1" an identifier.
            return NumberPattern.IsMatch(atom.Text)
                ? MathNode.CreateNumber(atom.Text)
                : MathNode.CreateIdentifier(atom.Text);
        }

        private static bool TryParseCount(object item, out int count)
        {
            // count is set first so it is assigned when item is a list or a string; only unsigned
            // digits parse, so "-1" fails.
            count = 0;
            return item is Atom atom && !atom.IsString
                && int.TryParse(atom.Text, NumberStyles.None, CultureInfo.InvariantCulture, out count);
        }

        /// <summary>
        /// IsString keeps quoted text apart from bare tokens: a quoted x stays a string node, while
        /// a bare x becomes an identifier.
        /// </summary>
        private sealed class Atom
        {
            public string Text;
            public bool IsString;
        }

        /// <summary>
        /// Lists in parentheses, strings in double quotes (with backslash escapes) and atoms up to
        /// the next space or parenthesis.
        /// </summary>
        private sealed class Reader
        {
            private readonly string _text;
            /// <summary>
            /// Index of the next unread character, shared by Read, ReadString and SkipSpace; it
            /// only moves forward.
            /// </summary>
            private int _position;

            public Reader(string text)
            {
                _text = text;
            }

            public bool AtEnd
            {
                get
                {
                    // Reading AtEnd consumes whitespace, which does no harm because Read skips it
                    // anyway.
                    SkipSpace();
                    return _position >= _text.Length;
                }
            }

            /// <summary>
            /// Reads one item starting at _position and leaves _position just past it; a list calls
            /// Read for each member.
            /// </summary>
            public object Read()
            {
                SkipSpace();
                if (_position >= _text.Length)
                {
                    throw new InvalidSExpression("The s-expression ends too early: " + _text);
                }
                char c = _text[_position];
                // A ')' where an item should start means more closers than openers.
                if (c == ')')
                {
                    throw new InvalidSExpression("Unbalanced ')' in " + _text);
                }
                if (c == '(')
                {
                    _position++;
                    var list = new List<object>();
                    while (true)
                    {
                        SkipSpace();
                        if (_position >= _text.Length)
                        {
                            // Running out of text inside a list means an opener was never closed.
                            throw new InvalidSExpression("Missing ')' in " + _text);
                        }
                        if (_text[_position] == ')')
                        {
                            _position++;
                            return list;
                        }
                        list.Add(Read());
                    }
                }
                if (c == '"')
                {
                    return ReadString();
                }
                int start = _position;
                // A bare atom ends at whitespace, a parenthesis or a quote, so "f(" yields the
                // atom "f" and leaves "(" for the next Read; it is never empty because those
                // characters were ruled out above.
                while (_position < _text.Length && !char.IsWhiteSpace(_text[_position])
                       && _text[_position] != '(' && _text[_position] != ')' && _text[_position] != '"')
                {
                    _position++;
                }
                return new Atom { Text = _text.Substring(start, _position - start) };
            }

            /// <summary>
            /// Entered at the opening quote. A backslash is dropped and the character after it
            /// kept, so the escaped quote and backslash that the writer's Quote produces come back
            /// as one character each.
            /// </summary>
            private Atom ReadString()
            {
                var value = new StringBuilder();
                _position++;
                while (_position < _text.Length && _text[_position] != '"')
                {
                    if (_text[_position] == '\\' && _position + 1 < _text.Length)
                    {
                        _position++;
                    }
                    value.Append(_text[_position++]);
                }
                // The loop stops at the end of the text or at a closing quote, and only the quote
                // is valid.
                if (_position >= _text.Length)
                {
                    throw new InvalidSExpression("Missing '\"' in " + _text);
                }
                _position++;
                return new Atom { Text = value.ToString(), IsString = true };
            }

            private void SkipSpace()
            {
                while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
                {
                    _position++;
                }
            }
        }
    }
}
