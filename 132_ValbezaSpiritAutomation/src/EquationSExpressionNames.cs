/*
 * Holds the string names of operators and special nodes used in equation S-expressions. Operators
 * written as symbols keep that symbol. Grouping, negation, placeholders, unevaluated results and
 * empty identifiers use names that begin with @.
 */
namespace Valbeza.SpiritAutomation
{
    public static class EquationSExpressionNames
    {
        public const string PlusOperator = "+";
        public const string MinusOperator = "-";
        public const string DivOperator = "/";
        public const string MultOperator = "*";
        public const string EvaluationOperator = "=";
        /// <summary>
        /// Definition uses the two-character := so it stays distinct from the evaluation operator
        /// =.
        /// </summary>
        public const string DefinitionOperator = ":=";
        public const string GroupingOperator = "@PARENS";
        public const string NegationOperator = "@NEG";
        public const string ExponentOperator = "^";
        public const string Factorial = "!";
        public const string PercentOperator = "%";
        public const string Placeholder = "@PLACEHOLDER";
        public const string UnevaluatedResult = "@RESULT";
        public const string EmptyIdentifier = "@EMPTY";
    }
}
