/*
 * Recognizes Excel-component subscript equations in RL by giving the shared OLE parser two regular
 * expressions built from one pattern; the left-hand one is anchored to the start of the string.
 */
using System.Text.RegularExpressions;
using Valbeza.Calculation;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.ExcelComponent.Model
{
    internal class ExcelComponentRlParser : OleComponentRlParser
    {
        #region Helper methods
        internal static bool ParseExcelComponentEquationRl(string rl, out bool isInput, out string lhsExpression, out string rhsExpression)
        {
            return ParseOleComponentEquationRl(rl, _leftHandSubscriptExcelExpression, _rightHandsubscriptExcelExpression, out isInput, out lhsExpression, out rhsExpression);
        }
        #endregion

        /// <summary>
        /// Matches a subscript of mc_excel labeled {*} or {VARIABLE}, each part optionally tagged
        /// with an eight-hex-digit handle, and greedily captures everything up to the last closing
        /// parenthesis as the subscript group.
        /// </summary>
        private const string _subscriptExcelExpressionString = @"\(subscript(:0x[0-9a-fA-F]{8})? mc_excel(\{\*\}|\{VARIABLE\})(:0x[0-9a-fA-F]{8})? (?<subscript>.*)\)";
        private static readonly Regex _rightHandsubscriptExcelExpression = new Regex(_subscriptExcelExpressionString);
        private static readonly Regex _leftHandSubscriptExcelExpression = new Regex("^" + _subscriptExcelExpressionString);
        public const string ExcelVariableWithLabel = "mc_excel{VARIABLE}";
    }
}
