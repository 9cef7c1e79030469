using System.Collections.Generic;
using Valbeza.Controls.Core;

namespace Valbeza.Controls
{
    /// <summary>
    /// What InsertFunction inserts: a function by name, with the number of its argument
    /// placeholders or the texts of its arguments, and the label its name takes.
    /// </summary>
    public class InsertFunctionCommandParameter
    {
        public InsertFunctionCommandParameter(string functionName, int argumentCount, IdLabels? label = IdLabels.Function)
        {
            FunctionName = functionName;
            ArgumentCount = argumentCount;
            Label = label;
        }

        public InsertFunctionCommandParameter(string functionName, string[] arguments, IdLabels? label = IdLabels.Function)
            : this(functionName, arguments?.Length ?? 0, label)
        {
            Arguments = arguments;
        }

        public string FunctionName { get; }

        public int ArgumentCount { get; }

        /// <summary>
        /// The arguments' texts, typed into the placeholders; null for empty placeholders.
        /// </summary>
        public string[] Arguments { get; }

        public IdLabels? Label { get; }

        public override string ToString() => FunctionName;
    }

    /// <summary>
    /// What InsertId inserts: an identifier and its label.
    /// </summary>
    public class InsertIdCommandParameter
    {
        public InsertIdCommandParameter(string name, IdLabels? label)
        {
            Name = name;
            Label = label;
        }

        public string Name { get; }

        public IdLabels? Label { get; }

        public override string ToString() => Name;
    }

    /// <summary>
    /// Compares the parameters of InsertFunction with the keys of the functionality table by the
    /// function's name, whichever side is a parameter or a name.
    /// </summary>
    public class InsertFunctionCommandParameterComparer : IEqualityComparer<object>
    {
        private static string NameOf(object value) => value is InsertFunctionCommandParameter parameter ? parameter.FunctionName : value as string;

        public new bool Equals(object x, object y) => NameOf(x) != null && NameOf(x) == NameOf(y);

        public int GetHashCode(object obj) => NameOf(obj)?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// Compares the parameters of InsertId with the keys of the functionality table by the
    /// identifier's name.
    /// </summary>
    public class InsertIdCommandParameterComparer : IEqualityComparer<object>
    {
        private static string NameOf(object value) => value is InsertIdCommandParameter parameter ? parameter.Name : value as string;

        public new bool Equals(object x, object y) => NameOf(x) != null && NameOf(x) == NameOf(y);

        public int GetHashCode(object obj) => NameOf(obj)?.GetHashCode() ?? 0;
    }
}
