using System;
using System.Collections.Generic;

namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// The kinds of math node the editor knows, by name, by s-expression head and by XML element.
    /// One table serves the whole program (<see cref="Default"/>); the worksheet switches the
    /// NUMERIC kind's bin/oct/hex mode on it.
    /// </summary>
    public class DefaultDescriptorTable
    {
        // Names of the leaf kinds, which the transforms test for.
        public const string Id = "ID";
        public const string Numeric = "NUMERIC";
        public const string String = "STRING";
        public const string Placeholder = "PLACEHOLDER";
        public const string Result = "RESULT";
        public const string Empty = "EMPTY";
        public const string Apply = "APPLY";
        public const string Matrix = "MATRIX";

        private static readonly SymbolMargin Infix = SymbolMargin.Operator;

        private readonly Dictionary<string, MathNodeDescriptor> _byName = new Dictionary<string, MathNodeDescriptor>();
        private readonly Dictionary<string, MathNodeDescriptor> _bySExpName = new Dictionary<string, MathNodeDescriptor>();
        private readonly Dictionary<string, MathNodeDescriptor> _byXmlName = new Dictionary<string, MathNodeDescriptor>();

        public static DefaultDescriptorTable Default { get; } = new DefaultDescriptorTable();

        private DefaultDescriptorTable()
        {
            // Leaves: their text is the node's (an identifier, a number, a string); the others are
            // marks with no text.
            Add(Id, "@ID", MathNodeXmlForm.Leaf, "id", null, 0, null, SymbolMargin.None);
            Add(Numeric, "@NUMERIC", MathNodeXmlForm.Leaf, "real", "number", 0, null, SymbolMargin.None);
            Add(String, "@STRING", MathNodeXmlForm.Leaf, "str", "string", 0, null, SymbolMargin.None);
            Add(Placeholder, "@PLACEHOLDER", MathNodeXmlForm.Leaf, "placeholder", null, 0, null, SymbolMargin.None);
            Add(Result, "@RESULT", MathNodeXmlForm.Leaf, "result", null, 0, null, SymbolMargin.None);
            Add(Empty, "@EMPTY", MathNodeXmlForm.Leaf, "empty", null, 0, null, SymbolMargin.None);

            // Regions: a definition, a global definition and an evaluation (with an optional unit
            // placeholder after the expression).
            Add("DEFINITION", ":=", MathNodeXmlForm.Element, "define", "define", 2, '\u2254', Infix);
            Add("GLOBAL_DEFINITION", "\u2261", MathNodeXmlForm.Element, "globalDefine", "global", 2, '\u2261', Infix);
            Add("EVALUATION", "=", MathNodeXmlForm.Element, "eval", "eval", MathNodeDescriptor.AnyChildCount, '=', Infix).MinChildCount = 1;
            Add("SYMBOLIC_EVALUATION", "\u2192", MathNodeXmlForm.Element, "symEval", null, 3, '\u2192', Infix);

            // Arithmetic.
            Add("ADDITION", "+", MathNodeXmlForm.Operator, "plus", "op_add", 2, '+', Infix);
            Add("SUBTRACTION", "-", MathNodeXmlForm.Operator, "minus", "op_sub", 2, '-', Infix);
            Add("MULTIPLICATION", "*", MathNodeXmlForm.Operator, "mult", "op_mult", 2, '\u00B7', SymbolMargin.HALF);
            Add("DIVISION", "/", MathNodeXmlForm.Operator, "div", "op_div", 2, '/', SymbolMargin.HALF);
            Add("EXPONENT", "^", MathNodeXmlForm.Operator, "pow", "op_power", 2, null, SymbolMargin.None);
            Add("NEGATION", "@NEG", MathNodeXmlForm.Operator, "neg", "op_negate", 1, '-', SymbolMargin.None);
            Add("FACTORIAL", "!", MathNodeXmlForm.Operator, "factorial", "op_factorial", 1, '!', SymbolMargin.None);
            Add("PERCENT", "%", MathNodeXmlForm.Operator, "percent", "op_percent", 1, '%', SymbolMargin.None);
            Add("ABSOLUTE_VALUE", "@ABS", MathNodeXmlForm.Operator, "absval", "op_abs", 1, '|', SymbolMargin.None);
            Add("SQUARE_ROOT", "@SQRT", MathNodeXmlForm.Operator, "sqrt", "op_sqrt", 1, '\u221A', SymbolMargin.None);
            // Children: the index, then the radicand.
            Add("NTHROOT", "@NTHROOT", MathNodeXmlForm.Operator, "nthRoot", "op_nthroot", 2, '\u221A', SymbolMargin.None).NavigablePartCount = 2;
            Add("SCALE", "@SCALE", MathNodeXmlForm.Operator, "scale", "op_scale", 2, null, SymbolMargin.HALF);
            Add("POLAR", "@POLAR", MathNodeXmlForm.Operator, "polar", "op_polar", 2, '\u2220', SymbolMargin.HALF);

            // Comparisons and logic.
            Add("EQUAL", "==", MathNodeXmlForm.Operator, "equal", "op_eq", 2, '=', Infix);
            Add("NOT_EQUAL", "\u2260", MathNodeXmlForm.Operator, "notEqual", "op_neq", 2, '\u2260', Infix);
            Add("LESS_THAN", "<", MathNodeXmlForm.Operator, "lessThan", "op_lt", 2, '<', Infix);
            Add("GREATER_THAN", ">", MathNodeXmlForm.Operator, "greaterThan", "op_gt", 2, '>', Infix);
            Add("LESS_OR_EQUAL", "\u2264", MathNodeXmlForm.Operator, "lessOrEqual", "op_leq", 2, '\u2264', Infix);
            Add("GREATER_OR_EQUAL", "\u2265", MathNodeXmlForm.Operator, "greaterOrEqual", "op_geq", 2, '\u2265', Infix);
            Add("AND", "\u2227", MathNodeXmlForm.Operator, "and", "op_and", 2, '\u2227', Infix);
            Add("OR", "\u2228", MathNodeXmlForm.Operator, "or", "op_or", 2, '\u2228', Infix);
            Add("XOR", "\u2295", MathNodeXmlForm.Operator, "xor", "op_xor", 2, '\u2295', Infix);
            Add("NOT", "\u00AC", MathNodeXmlForm.Operator, "not", "op_not", 1, '\u00AC', SymbolMargin.None);

            // Vectors and matrices. A matrix keeps its elements row by row; its size is the node's
            // Rows and Columns.
            Add(Matrix, "@MATRIX", MathNodeXmlForm.Element, "matrix", "op_matrix", MathNodeDescriptor.AnyChildCount, null, SymbolMargin.None).MinChildCount = 1;
            Add("INDEX", "@INDEX", MathNodeXmlForm.Operator, "indexer", "op_elem", MathNodeDescriptor.AnyChildCount, null, SymbolMargin.None).MinChildCount = 2;
            Add("TRANSPOSE", "@TRANSPOSE", MathNodeXmlForm.Operator, "transpose", "op_transpose", 1, 'T', SymbolMargin.None);
            Add("DETERMINANT", "@DET", MathNodeXmlForm.Operator, "determinant", "op_det", 1, '|', SymbolMargin.None);
            Add("CROSS_PRODUCT", "@CROSS", MathNodeXmlForm.Operator, "crossProduct", "op_cross", 2, '\u00D7', SymbolMargin.HALF);
            Add("CONJUGATE", "@CONJUGATE", MathNodeXmlForm.Operator, "conjugate", "op_conjugate", 1, '\u203E', SymbolMargin.None).NavigablePartCount = 1;
            Add("VECTORIZATION", "@VECTORIZE", MathNodeXmlForm.Operator, "vectorize", null, 1, '\u2192', SymbolMargin.None).NavigablePartCount = 1;
            // Children: the first value and the last, or the first, the second and the last.
            Add("RANGE", "@RANGE", MathNodeXmlForm.Element, "range", "op_range2", 2, '\u2025', SymbolMargin.None);
            Add("STEP_RANGE", "@STEP_RANGE", MathNodeXmlForm.Element, "range", "op_range3", 3, '\u2025', SymbolMargin.None);

            // Grouping and application: the head of an application is its first child.
            Add("PARENS", "@PARENS", MathNodeXmlForm.Element, "parens", null, 1, '(', SymbolMargin.None);
            Add(Apply, "@APPLY", MathNodeXmlForm.Element, "apply", null, MathNodeDescriptor.AnyChildCount, null, SymbolMargin.None).MinChildCount = 1;
            Add("SEQUENCE", "@SEQUENCE", MathNodeXmlForm.Element, "sequence", null, MathNodeDescriptor.AnyChildCount, ',', SymbolMargin.None).MinChildCount = 1;

            // Calculus. Children in the order the visual nodes keep them.
            // Sum and product: the range variable with its first value, the last value, the body.
            Add("SUMMATION", "@SUM", MathNodeXmlForm.Operator, "summation", "op_sigmasum", 3, '\u2211', SymbolMargin.None, 1, 0, 1);
            Add("PRODUCT", "@PRODUCT", MathNodeXmlForm.Operator, "product", "op_sigmaproduct", 3, '\u220F', SymbolMargin.None, 1, 0, 1);
            // Integral: lower limit, upper limit, integrand, variable of integration.
            Add("INTEGRAL", "@INTEGRAL", MathNodeXmlForm.Operator, "integral", "op_integral", 4, '\u222B', SymbolMargin.None, 2);
            // Derivatives: the variable, the order, the expression.
            Add("DERIVATIVE", "@DERIVATIVE", MathNodeXmlForm.Operator, "derivative", "op_deriv_n", 3, 'd', SymbolMargin.None, 1);
            Add("PARTIAL_DERIVATIVE", "@PARTIAL_DERIVATIVE", MathNodeXmlForm.Operator, "partialDerivative", "op_pderiv_n", 3, '\u2202', SymbolMargin.None, 1);
            // Limit: the variable, the value it approaches, the side, the expression.
            Add("LIMIT", "@LIMIT", MathNodeXmlForm.Operator, "limit", "op_limit", 4, null, SymbolMargin.None, 2);
            // Gradient: the list of variables, the function.
            Add("GRADIENT", "@GRADIENT", MathNodeXmlForm.Operator, "gradient", null, 2, '\u2207', SymbolMargin.None, 1);

            // Programs.
            Add("PROGRAM", "@PROGRAM", MathNodeXmlForm.Element, "program", null, MathNodeDescriptor.AnyChildCount, null, SymbolMargin.None).MinChildCount = 1;
            Add("LOCAL_DEFINITION", "\u2190", MathNodeXmlForm.Element, "localDefine", null, 2, '\u2190', Infix);
            Add("IF", "@IF", MathNodeXmlForm.Element, "if", null, MathNodeDescriptor.AnyChildCount, null, SymbolMargin.None).MinChildCount = 2;
            Add("FOR", "@FOR", MathNodeXmlForm.Element, "for", null, 3, null, SymbolMargin.None);
            Add("WHILE", "@WHILE", MathNodeXmlForm.Element, "while", null, 2, null, SymbolMargin.None);
            Add("RETURN", "@RETURN", MathNodeXmlForm.Element, "return", null, 1, null, SymbolMargin.None);
            Add("BREAK", "@BREAK", MathNodeXmlForm.Element, "break", null, 0, null, SymbolMargin.None);
            Add("CONTINUE", "@CONTINUE", MathNodeXmlForm.Element, "continue", null, 0, null, SymbolMargin.None);
            Add("TRY", "@TRY", MathNodeXmlForm.Element, "tryCatch", null, 2, null, SymbolMargin.None);

            // The scaling cell of a spec table: one expression.
            Add("SPEC_TABLE_SCALING_CELL", "@SPEC_TABLE_SCALING_CELL", MathNodeXmlForm.Element, "specTableScalingCell", null, 1, null, SymbolMargin.None);
            // A plot's trace expression.
            Add("TRACE_EXPR", "@TRACE_EXPR", MathNodeXmlForm.Element, "traceExpression", null, 1, null, SymbolMargin.None);
            // An input control in the math; its data are the node's InputControlData.
            Add("INPUT_CONTROL", "@ScriptableControl", MathNodeXmlForm.Element, "ScriptableControl", null, MathNodeDescriptor.AnyChildCount, null, SymbolMargin.None);
        }

        public MathNodeDescriptor this[string name]
        {
            get
            {
                if (!_byName.TryGetValue(name, out var descriptor))
                {
                    throw new KeyNotFoundException("Unknown math node descriptor: " + name);
                }
                return descriptor;
            }
        }

        public IEnumerable<MathNodeDescriptor> Values => _byName.Values;

        public bool TryGetByName(string name, out MathNodeDescriptor descriptor)
        {
            return _byName.TryGetValue(name, out descriptor);
        }

        /// <summary>
        /// The kind whose s-expression head is sexpName.
        /// </summary>
        public bool TryGetBySExpName(string sexpName, out MathNodeDescriptor descriptor)
        {
            return _bySExpName.TryGetValue(sexpName, out descriptor);
        }

        /// <summary>
        /// The kind whose XML element is xmlName. "range" gives RANGE; its three-child form is told
        /// apart by the reader.
        /// </summary>
        public bool TryGetByXmlName(string xmlName, out MathNodeDescriptor descriptor)
        {
            return _byXmlName.TryGetValue(xmlName, out descriptor);
        }

        private MathNodeDescriptor Add(string name, string sexpName, MathNodeXmlForm xmlForm, string xmlName, string rlName,
            int childCount, char? symbol, SymbolMargin margin, int navigablePartCount = 0, params int[] containerSlots)
        {
            var descriptor = new MathNodeDescriptor(name, sexpName, xmlForm, xmlName, rlName, childCount, symbol, margin)
            {
                NavigablePartCount = navigablePartCount,
                ContainerSlots = containerSlots
            };
            _byName.Add(name, descriptor);
            _bySExpName.Add(sexpName, descriptor);
            if (!_byXmlName.ContainsKey(xmlName))
            {
                _byXmlName.Add(xmlName, descriptor);
            }
            return descriptor;
        }
    }
}
