/*
 * Recognizes chart component equation RL and splits its LHS into identifier, handle, label and
 * optional index. One identifier regex serves twice: the base OLE parser uses it to accept the
 * LHS, and the methods here use it afterwards to extract groups. ParseChartComponentEquationRl
 * also rejects lambda right-hand sides and rewrites the LHS label to the Chart label.
 * SeparateIdentifierVsIndex returns an error key, or null on success, which the chart wrapper
 * records as a custom error.
 */
using Valbeza.Controls.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.ExcelComponent.Model
{
    #region Class ChartComponentRlParser

    /// <summary>
    /// Parses a string to determine if it's a valid chart component RL, and provides other methods for parsing these strings.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class ChartComponentRlParser : OleComponentRlParser
    {
        #region Constants

        /// <summary>
        /// Largest accepted index, inclusive; 51 yields chart_invalid_index.
        /// </summary>
        public const uint MaxIndex = 50;

        #endregion

        #region Regular Expressions

        private const string IdentifierWithHandleGroupName = "identifierWithHandle";
        private const string IdentifierGroupName = "identifier";
        private const string IndexValueGroupName = "indexValue";
        private const string SubscriptDefinitionGroupName = "subscriptDefinition";
        private const string SubscriptGroupName = "subscript";
        private const string LabelGroupName = "label";

        /// <summary>
        /// Optional handle suffix: ":0x" followed by hex digits, for example :0x1f.
        /// </summary>
        private const string OptionalHandleRegex = "(:0x[0-9a-fA-F]+)?";

        /// <summary>
        /// Anchored at the start: an optional "(subscript" opener with its handle and a space,
        /// captured so its presence can be checked against the index tail.
        /// </summary>
        private static readonly string _optionalSubscriptDefinition =
            $@"^({GroupNamePattern(SubscriptDefinitionGroupName)}\(subscript{OptionalHandleRegex} )?";

        /// <summary>
        /// Optional " (number N))" tail; N has its own group, and the two closing parentheses end
        /// both the number and the subscript.
        /// </summary>
        private static readonly string _optionalSubscriptIndex =
            $@"({GroupNamePattern(SubscriptGroupName)} \(number ({GroupNamePattern(IndexValueGroupName)}[0-9]+){OptionalHandleRegex}\)\))?";

        /// <summary>
        /// Matches an RHS that begins with a lambda form, allowing whitespace and a handle.
        /// </summary>
        private static readonly Regex _rhsNotAllowed = new Regex(@"^[\s]*\([\s]*lambda" + OptionalHandleRegex + @"[\s]*\(");

        /// <summary>
        /// Full LHS pattern: optional subscript opener, then mc_ and the identifier (no braces,
        /// colons or spaces), an optional {label}, an optional handle and the optional index tail.
        /// There is no end anchor, so trailing text is not checked. Example: (subscript mc_Foo
        /// (number 7)) gives identifier Foo and index 7.
        /// </summary>
        private static readonly Regex _identifierIndexExpression = new Regex(
            _optionalSubscriptDefinition +
            $@"({GroupNamePattern(IdentifierWithHandleGroupName)}mc_({GroupNamePattern(IdentifierGroupName)}[^\{{: ]+)(\{{({GroupNamePattern(LabelGroupName)}[^\}}]+)\}})?{OptionalHandleRegex})" +
            _optionalSubscriptIndex);

        #endregion

        internal static string SeparateIdentifierVsIndex(string definition, out string identifierWithHandle, out string identifier, out uint? index)
        {
            identifier = identifierWithHandle = null;
            index = null;
            // Stays the generic formatting key when the regex does not match, or when an index
            // tail appears without a subscript opener.
            string errorMessage = "WronglyFormattedInput.Error.Key";

            Match identifierMatch = _identifierIndexExpression.Match(definition);
            if (identifierMatch.Success)
            {
                identifier = identifierMatch.Result(MatchPattern(IdentifierGroupName));
                identifierWithHandle = identifierMatch.Result(MatchPattern(IdentifierWithHandleGroupName));
                var subscriptExpression = identifierMatch.Result(MatchPattern(SubscriptDefinitionGroupName));
                var hasSubscriptExpression = subscriptExpression.IsNotEmpty();
                var indexExpression = identifierMatch.Result(MatchPattern(SubscriptGroupName));
                var hasIndexExpression = indexExpression.IsNotEmpty();
                // The opener and the index tail must appear together; when both are absent the
                // identifier is unindexed, and the method returns null with index null.
                if (hasSubscriptExpression == hasIndexExpression)
                {
                    var indexValue = identifierMatch.Result(MatchPattern(IndexValueGroupName));
                    if (indexValue.IsNotEmpty())
                    {
                        uint foundIndex;
                        // index receives the parsed number even when it is out of range, and 0
                        // when parsing fails, alongside the error.
                        errorMessage = uint.TryParse(indexValue, out foundIndex) && foundIndex <= MaxIndex
                            ? null
                            : "chart_invalid_index";
                        index = foundIndex;
                    }
                    else
                    {
                        errorMessage = subscriptExpression.IsNullOrEmpty()
                            ? null
                            : "chart_invalid_index";
                    }
                }
                else if (hasSubscriptExpression)
                {
                    // A subscript opener without its index tail.
                    errorMessage = "chart_invalid_index";
                }
            }

            return errorMessage;
        }

        internal static bool ParseChartComponentEquationRl(string rl, out bool isInput, out string lhsExpression, out string rhsExpression)
        {
            // The base parser splits the RL and decides input versus output, using the identifier
            // regex for the LHS.
            bool retVal = ParseOleComponentEquationRl(rl, _identifierIndexExpression, null, out isInput, out lhsExpression, out rhsExpression);

            if (retVal)
            {
                // A lambda RHS makes the whole RL unacceptable as a chart equation.
                if (_rhsNotAllowed.Match(rhsExpression).Success)
                {
                    retVal = false;
                }
                else
                {
                    // We need to add a label RL to the identifier, so errors can be pointed to the initial identifier. We can't add the
                    // label during the serialization process because we still don't know the RHS expression to determine the type.
                    Match identifierMatch = _identifierIndexExpression.Match(lhsExpression);
                    if (identifierMatch.Success)
                    {
                        var labelRl = identifierMatch.Result(MatchPattern(LabelGroupName));
                        if (DebugTools.DevAssert(labelRl.IsNotEmpty()).Passed)
                        {
                            IdLabels? label = IdLabelToStringConverter.ConvertBack(labelRl, false);
                            // A label that is not Chart, or that does not convert, is replaced in
                            // place at the group's position by the Chart label RL. A label that is
                            // already Chart leaves the LHS unchanged.
                            if (DebugTools.AssertNotNull(label).Failed || label != IdLabels.Chart)
                            {
                                Group match = identifierMatch.Groups[LabelGroupName];
                                lhsExpression = lhsExpression.Remove(match.Index, match.Length).Insert(match.Index, IdLabelToStringConverter.Convert(IdLabels.Chart, true));
                            }
                        }
                    }
                    else
                    {
                        // An LHS that the base parse accepted but the identifier regex does not
                        // match is rejected.
                        retVal = false;
                    }
                }
            }

            return retVal;
        }
    }

    #endregion
}
