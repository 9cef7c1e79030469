using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Valbeza.EquationEditor.Tree.Transform
{
    /// <summary>
    /// Writes a math tree as the RL the engine computes: "f(x):=x^2+1" becomes "(define
    /// (mc_f{VARIABLE} mc_x{VARIABLE}) (op_add (op_power mc_x{VARIABLE} (number 2)) (number 1)))",
    /// "a=" becomes "(eval mc_a{VARIABLE})". A node
    /// with a tag gives it to the engine after its head ("define:0x00000001"), so the errors the
    /// engine reports point back at the node. Math that still holds a placeholder is not complete
    /// and gives <see cref="NilRl"/>; a node the engine has no RL for throws
    /// <see cref="InvalidSExpression"/>.
    /// </summary>
    public class MathNodeToRlTransformer
    {
        /// <summary>
        /// The RL of math that gives the engine nothing to compute.
        /// </summary>
        public const string NilRl = "nil";

        public static MathNodeToRlTransformer Default { get; } = new MathNodeToRlTransformer();

        /// <summary>
        /// Whether rl is something to give the engine: not empty, not <see cref="NilRl"/>, and with
        /// balanced parentheses outside its strings.
        /// </summary>
        public static bool IsValidRl(string rl)
        {
            if (string.IsNullOrWhiteSpace(rl) || rl.Trim() == NilRl)
            {
                return false;
            }
            int depth = 0;
            bool inString = false;
            for (int i = 0; i < rl.Length; i++)
            {
                char c = rl[i];
                if (inString)
                {
                    if (c == '\\')
                    {
                        i++;
                    }
                    else if (c == '"')
                    {
                        inString = false;
                    }
                }
                else if (c == '"')
                {
                    inString = true;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && --depth < 0)
                {
                    return false;
                }
            }
            return depth == 0 && !inString;
        }

        public string Transform(MathNode node)
        {
            if (HasPlaceholder(node))
            {
                return NilRl;
            }
            var rl = new StringBuilder();
            Write(node, rl);
            return rl.ToString();
        }

        /// <summary>
        /// A placeholder anywhere but in the unit slot of an evaluation leaves the math incomplete.
        /// </summary>
        private static bool HasPlaceholder(MathNode node)
        {
            if (node.IsPlaceholder)
            {
                return true;
            }
            var children = node.DescriptorName == "EVALUATION" ? node.Children.Take(1) : node.Children;
            return children.Any(HasPlaceholder);
        }

        private static void Write(MathNode node, StringBuilder rl)
        {
            var descriptor = node.Descriptor;
            switch (descriptor.Name)
            {
                case DefaultDescriptorTable.Id:
                    // An identifier as the engine's readers take it, with its label: "mc_x{VARIABLE}",
                    // the unit m "mc_m{UNIT}"; one without a label is a variable.
                    rl.Append("mc_").Append(node.Text).Append('{').Append(node.Label ?? "VARIABLE").Append('}');
                    AppendTag(node, rl);
                    return;
                case DefaultDescriptorTable.Numeric:
                    rl.Append("(number").Append(' ').Append(node.Text).Append(')');
                    return;
                case DefaultDescriptorTable.String:
                    rl.Append("(string ").Append(MathNodeToSExpressionTransform.Quote(node.Text ?? string.Empty)).Append(')');
                    return;
                case "PARENS":
                    Write(node.Children[0], rl);
                    return;
                case DefaultDescriptorTable.Apply:
                    rl.Append('(');
                    if (IsSolver(node.Children[0]))
                    {
                        // A solve block's solver is applied as the keyword the block reads:
                        // "find(x)" becomes "(op_apply mc_find{KEYWORD} x)".
                        rl.Append("op_apply");
                        AppendTag(node, rl);
                        rl.Append(" mc_").Append(node.Children[0].Text).Append("{KEYWORD}");
                        AppendTag(node.Children[0], rl);
                    }
                    else
                    {
                        Write(node.Children[0], rl);
                    }
                    WriteChildren(node, rl, 1, node.Children.Count - 1);
                    rl.Append(')');
                    return;
                case "EVALUATION":
                    // The unit slot is given only when it holds units.
                    int count = node.Children.Count > 1 && !node.Children[1].IsPlaceholder ? 2 : 1;
                    Open(node, "eval", rl);
                    WriteChildren(node, rl, 0, count);
                    rl.Append(')');
                    return;
                case "INDEX":
                    // One index (a subscript, as a spreadsheet's cells and a chart's traces are
                    // written) or two (row and column).
                    Open(node, node.Children.Count == 2 ? "subscript" : "op_elem_2", rl);
                    WriteChildren(node, rl, 0, node.Children.Count);
                    rl.Append(')');
                    return;
                case DefaultDescriptorTable.Matrix:
                    // The engine takes the size and the elements column by column.
                    Open(node, descriptor.RlName, rl);
                    rl.Append(' ').Append(node.Rows.ToString(CultureInfo.InvariantCulture))
                      .Append(' ').Append(node.Columns.ToString(CultureInfo.InvariantCulture)).Append(" (list");
                    for (int column = 0; column < node.Columns; column++)
                    {
                        for (int row = 0; row < node.Rows; row++)
                        {
                            rl.Append(' ');
                            Write(node.Children[row * node.Columns + column], rl);
                        }
                    }
                    rl.Append("))");
                    return;
                case "INPUT_CONTROL":
                    // A control gives the engine the value its script computed (a column of values
                    // when it has several); before it has one, nothing.
                    var values = (((node.InputControlData as IInputControlDataCalculatedValue)?.SelectedCalculatedValue as IList) ?? new object[0]).Cast<object>().Select(ValueRl).ToList();
                    rl.Append(values.Count == 0 ? NilRl : values.Count == 1 ? values[0]
                        : "(op_matrix " + values.Count.ToString(CultureInfo.InvariantCulture) + " 1 (list " + string.Join(" ", values) + "))");
                    return;
            }

            if (descriptor.RlName == null || descriptor.IsLeaf)
            {
                throw new InvalidSExpression("The engine has no RL for " + descriptor.Name + ".");
            }
            Open(node, descriptor.RlName, rl);
            WriteChildren(node, rl, 0, node.Children.Count);
            rl.Append(')');
        }

        /// <summary>
        /// A value of a control: a string, an array (a script's column or table) as a matrix whose
        /// elements the engine takes column by column, else a number.
        /// </summary>
        private static string ValueRl(object value) => value is string text
            ? "(string " + MathNodeToSExpressionTransform.Quote(text) + ")"
            : value is Array array
            ? "(op_matrix " + array.GetLength(0).ToString(CultureInfo.InvariantCulture) + " " + (array.Rank == 1 ? 1 : array.GetLength(1)).ToString(CultureInfo.InvariantCulture) + " (list "
                + string.Join(" ", Enumerable.Range(0, array.Length).Select(i => ValueRl(array.Rank == 1 ? array.GetValue(i) : array.GetValue(i % array.GetLength(0), i / array.GetLength(0))))) + "))"
            : "(number " + Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture) + ")";

        private static bool IsSolver(MathNode function)
        {
            return function.DescriptorName == DefaultDescriptorTable.Id
                && Regex.IsMatch(function.Text ?? string.Empty, "^([fF]ind|[mM]inerr|[mM]inimize|[mM]aximize|[oO]desolve|[pP]desolve)$");
        }

        private static void Open(MathNode node, string head, StringBuilder rl)
        {
            rl.Append('(').Append(head);
            AppendTag(node, rl);
        }

        private static void AppendTag(MathNode node, StringBuilder rl)
        {
            if (node.Tag != 0)
            {
                rl.Append(":0x").Append(node.Tag.ToString("x8", CultureInfo.InvariantCulture));
            }
        }

        private static void WriteChildren(MathNode node, StringBuilder rl, int first, int count)
        {
            for (int i = first; i < first + count; i++)
            {
                rl.Append(' ');
                Write(node.Children[i], rl);
            }
        }
    }
}
