using System.Collections.Generic;
using System.Linq;

namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// Writes math as the user reads and types it: "x^2+1", "f(x,y)", "-3", "(a+b)·c". Operators
    /// that have no typed form are written as their s-expression.
    /// </summary>
    public static class MathNodeToStringTransformer
    {
        // Binding strength of the infix operators; a child that binds less gets parentheses.
        private static readonly Dictionary<string, (string Text, int Precedence)> Infix = new Dictionary<string, (string, int)>
        {
            { "DEFINITION", (":=", 0) }, { "GLOBAL_DEFINITION", ("\u2261", 0) },
            { "EQUAL", ("=", 1) }, { "NOT_EQUAL", ("\u2260", 1) }, { "LESS_THAN", ("<", 1) }, { "GREATER_THAN", (">", 1) },
            { "LESS_OR_EQUAL", ("\u2264", 1) }, { "GREATER_OR_EQUAL", ("\u2265", 1) },
            { "ADDITION", ("+", 2) }, { "SUBTRACTION", ("-", 2) },
            { "MULTIPLICATION", ("\u00B7", 3) }, { "DIVISION", ("/", 3) },
            { "EXPONENT", ("^", 5) }
        };

        /// <summary>
        /// The text of a unit (the units of a combo box column).
        /// </summary>
        public static string TransformToUnitViewString(MathNode unit)
        {
            return unit == null || unit.IsPlaceholder ? string.Empty : Transform(unit);
        }

        /// <summary>
        /// The text of a value; a string value is its characters, without quotes.
        /// </summary>
        public static string TransformToValueViewString(MathNode value)
        {
            if (value == null || value.IsPlaceholder)
            {
                return string.Empty;
            }
            return value.DescriptorName == DefaultDescriptorTable.String ? value.Text : Transform(value);
        }

        public static string Transform(MathNode node)
        {
            return Write(node, -1);
        }

        private static string Write(MathNode node, int outerPrecedence)
        {
            switch (node.DescriptorName)
            {
                case DefaultDescriptorTable.Id:
                case DefaultDescriptorTable.Numeric:
                    return node.Text;
                case DefaultDescriptorTable.String:
                    return "\"" + node.Text + "\"";
                case DefaultDescriptorTable.Placeholder:
                    return string.Empty;
                case "PARENS":
                    return "(" + Write(node.Children[0], -1) + ")";
                case "NEGATION":
                    return Wrap("-" + Write(node.Children[0], 4), 4, outerPrecedence);
                case "FACTORIAL":
                    return Write(node.Children[0], 6) + "!";
                case "PERCENT":
                    return Write(node.Children[0], 6) + "%";
                case "EVALUATION":
                    return Write(node.Children[0], 0) + "=";
                case DefaultDescriptorTable.Apply:
                    return Write(node.Children[0], 6) + "(" + string.Join(",", node.Children.Skip(1).Select(c => Write(c, -1))) + ")";
            }
            if (Infix.TryGetValue(node.DescriptorName, out var op) && node.Children.Count == 2)
            {
                // Left-associative: the right operand needs parentheses at equal strength, except
                // for the right-associative power.
                bool rightAssociative = node.DescriptorName == "EXPONENT";
                var left = Write(node.Children[0], rightAssociative ? op.Precedence + 1 : op.Precedence);
                var right = Write(node.Children[1], rightAssociative ? op.Precedence : op.Precedence + 1);
                return Wrap(left + op.Text + right, op.Precedence, outerPrecedence);
            }
            return node.SExpression;
        }

        private static string Wrap(string text, int precedence, int outerPrecedence)
        {
            return precedence < outerPrecedence ? "(" + text + ")" : text;
        }
    }
}
