/*
 * Splits RL text of the form (define ...) into a left and right expression and classifies it with
 * two regexes supplied by the caller. The define regex captures the text after "(define ", with an
 * optional ":0x" tag of eight hex digits, up to a closing bracket.
 * SeparateExpressionBySpaceOrBrackets then cuts that text at the first top-level boundary, and
 * ParseOleComponentEquationRl tests each side.
 */
using System.Text.RegularExpressions;

namespace Valbeza.Controls.ExcelComponent.Model
{
    internal class OleComponentRlParser
    {
        private const string DefineGroupName = @"def";

        /// <summary>
        /// The def group is greedy, so it stops before the last ')' on the first line, and any text
        /// after that bracket is dropped.
        /// </summary>
        private static readonly Regex _defineExpression =
            new Regex(@"^\(define(:0x[0-9a-fA-F]{8})? (" + GroupNamePattern(DefineGroupName) + @".*)\)");

        protected static string MatchPattern(string groupName)
        {
            // Builds a ${name} substitution for Match.Result.
            return $"${{{groupName}}}";
        }

        protected static string GroupNamePattern(string groupName)
        {
            return $"?<{groupName}>";
        }

        private static void SeparateExpressionBySpaceOrBrackets(string expression, out string lhsExp, out string rhsExp)
        {
            // A leading bracket ends the left part at its matching ')', and otherwise the first
            // space ends it. Example: "(f x) y" gives "(f x)" and "y", "a b c" gives "a" and "b
            // c", and "a" gives "a" and an empty right side.
            var indexOfSeperator = expression.StartsWith("(")
                ? FindPairCloseBracket(expression)
                : expression.IndexOf(" ");
            if (indexOfSeperator < 0)
            {
                indexOfSeperator = expression.Length;
            }
            lhsExp = indexOfSeperator < expression.Length ? expression.Remove(indexOfSeperator) : expression;
            // Skips the single separator character after the left part.
            rhsExp = indexOfSeperator + 1 < expression.Length
                ? expression.Remove(0, indexOfSeperator + 1)
                : string.Empty;
        }

        private static int FindPairCloseBracket(string def)
        {
            // Starts at the opening bracket at index 0 and returns the index just past its match,
            // so "(a) b" gives 3. Brackets that never balance give 0.
            var brackCount = 1;
            var index = 0;
            var charArray = new[] {'(', ')'};
            while (brackCount != 0)
            {
                index = def.IndexOfAny(charArray, index + 1);
                if (index == -1)
                {
                    break;
                }

                if (def[index].Equals('('))
                    brackCount++;
                else if (def[index].Equals(')'))
                {
                    brackCount--;
                }
            }

            return index + 1;
        }

        protected static bool ParseOleComponentEquationRl(string rl, Regex leftRegex, Regex rightRegex, out bool isInput,
            out string lhsExpression, out string rhsExpression)
        {
            bool result = false;
            isInput = false;
            lhsExpression = string.Empty;
            rhsExpression = string.Empty;

            var match = _defineExpression.Match(rl);
            if (match.Success)
            {
                SeparateExpressionBySpaceOrBrackets(match.Result(MatchPattern(DefineGroupName)), out lhsExpression,
                    out rhsExpression);

                var leftResult = leftRegex != null && leftRegex.Match(lhsExpression).Success;
                var rightResult = rightRegex != null && rightRegex.Match(rhsExpression).Success;

                // Succeeds only when exactly one side matches, and isInput is true when that side
                // is the left. A null regex counts as no match. lhs and rhs are filled whenever
                // the define form matched, even when the result is false.
                result = leftResult ^ rightResult;
                if (result)
                {
                    isInput = leftResult;
                }
            }

            return result;
        }
    }
}
