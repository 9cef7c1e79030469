using System.Globalization;
using System.Linq;
using System.Text;

namespace Valbeza.EquationEditor.Tree.Transform
{
    /// <summary>
    /// Writes a math tree as the editor's s-expression: a node is "(head child ...)" with the head
    /// of its kind (":=", "+", "@NEG"), an application "(f x y)", an identifier its name ("x", or
    /// "(@LABEL VARIABLE x)" when labelled), a number its digits, a string its quoted text, a
    /// placeholder "@PLACEHOLDER", a matrix "(@MATRIX rows cols element ...)" row by row.
    /// <see cref="SExpressionToMathNodeTransform"/> reads it back.
    /// </summary>
    public class MathNodeToSExpressionTransform
    {
        public const string LabelHead = "@LABEL";

        /// <summary>
        /// A value scaled by units: {0} the value, {1} the units.
        /// </summary>
        public const string ScaleSexpFormat = "(@SCALE {0} {1})";

        public static MathNodeToSExpressionTransform Default { get; } = new MathNodeToSExpressionTransform();

        public string Transform(MathNode node)
        {
            var text = new StringBuilder();
            Write(node, text);
            return text.ToString();
        }

        private static void Write(MathNode node, StringBuilder text)
        {
            var descriptor = node.Descriptor;
            switch (descriptor.Name)
            {
                case DefaultDescriptorTable.Id:
                    if (node.Label != null)
                    {
                        text.Append('(').Append(LabelHead).Append(' ').Append(node.Label).Append(' ').Append(node.Text).Append(')');
                    }
                    else
                    {
                        text.Append(node.Text);
                    }
                    return;
                case DefaultDescriptorTable.Numeric:
                    text.Append(node.Text);
                    return;
                case DefaultDescriptorTable.String:
                    text.Append(Quote(node.Text ?? string.Empty));
                    return;
                case DefaultDescriptorTable.Matrix:
                    text.Append('(').Append(descriptor.OperatorSExpName).Append(' ')
                        .Append(node.Rows.ToString(CultureInfo.InvariantCulture)).Append(' ')
                        .Append(node.Columns.ToString(CultureInfo.InvariantCulture));
                    WriteChildren(node, text, 0);
                    text.Append(')');
                    return;
                case DefaultDescriptorTable.Apply:
                    // A plain name heads its own list; any other head is written after @APPLY.
                    var head = node.Children[0];
                    if (head.DescriptorName == DefaultDescriptorTable.Id && head.Label == null)
                    {
                        text.Append('(').Append(head.Text);
                        WriteChildren(node, text, 1);
                        text.Append(')');
                        return;
                    }
                    break;
            }

            if (descriptor.IsLeaf || (descriptor.ChildCount == 0 && node.Children.Count == 0))
            {
                text.Append(descriptor.OperatorSExpName);
                return;
            }

            text.Append('(').Append(descriptor.OperatorSExpName);
            WriteChildren(node, text, 0);
            text.Append(')');
        }

        private static void WriteChildren(MathNode node, StringBuilder text, int first)
        {
            foreach (var child in node.Children.Skip(first))
            {
                text.Append(' ');
                Write(child, text);
            }
        }

        internal static string Quote(string value)
        {
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
