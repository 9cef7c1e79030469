/*
 * Collects scalar, matrix, string and S-expression values keyed by alias, then applies them all in
 * one SetValues call, whose results come back per value.
 */
using System.Collections.Generic;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Core.IORegions
{
    public interface IValuesSetter
    {
        void AddScalarValue(string alias, double value, string units);
        void AddMatrixValue(string alias, object[,] value, string units);
        void AddStringValue(string aliasArg, string valueArg);
        void AddSExprValue(string aliasArg, string sexpressionArg);
        ISetValueResults SetValues(int seconds);
        IEnumerable<string> Aliases { get; }
    }
}
