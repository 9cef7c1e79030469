/*
 * Fills the public instance fields of an object from command-line arguments by reflection.
 * GetBindings pairs each attributed field with a Binding that collects converted values.
 * ParseArguments sends each switch to its binding, and any other text to the default binding,
 * through AddValue. It then checks required bindings and lets Store write the collected values, or
 * the defaults, into the fields. ArgumentsUsage builds help text from the same bindings, and
 * ParseArgumentsWithUsage prints that text for a help switch or after any error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Valbeza.ThirdParty
{
    /// <summary>
    /// How often a command-line switch may be given.
    /// </summary>
    [Flags]
    public enum ArgumentType
    {
        /// <summary>Given at most once.</summary>
        AtMostOnce = 0,
        /// <summary>Need not be given (at most once).</summary>
        Optional = AtMostOnce,
        /// <summary>Must be given.</summary>
        Required = 0x01,
        /// <summary>The values given must differ.</summary>
        Unique = 0x02,
        /// <summary>May be given several times; the field is an array of the values.</summary>
        Multiple = 0x04,
        /// <summary>
        /// Both flags together, 0x06: repeatable, with each value distinct.
        /// </summary>
        MultipleUnique = Multiple | Unique
    }

    public delegate void ErrorReporter(string message);

    /// <summary>
    /// Binds a public field to the switch <c>/LongName:value</c> (or <c>/ShortName:value</c>;
    /// <c>-</c> may stand for <c>/</c>, <c>=</c> for <c>:</c>). A bool switch is set by its bare
    /// name, or by name+ / name-.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ArgumentAttribute : Attribute
    {
        public ArgumentAttribute(ArgumentType type)
        {
            Type = type;
        }

        public ArgumentType Type { get; }

        /// <summary>The long name; the field's name when not given.</summary>
        public string LongName { get; set; }

        public string ShortName { get; set; }

        /// <summary>The value the field gets when the switch is not given.</summary>
        public object DefaultValue { get; set; }

        public string HelpText { get; set; }
    }

    /// <summary>
    /// Binds a public field to the arguments given without a switch (file names, for example).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DefaultArgumentAttribute : ArgumentAttribute
    {
        public DefaultArgumentAttribute(ArgumentType type) : base(type)
        {
        }
    }

    /// <summary>
    /// Fills an object's fields from command-line arguments, after their
    /// <see cref="ArgumentAttribute"/>s.
    /// </summary>
    public static class Parser
    {
        /// <summary>
        /// One per attributed field; it holds every value parsed for that field across the whole
        /// argument list until Store runs.
        /// </summary>
        private sealed class Binding
        {
            public FieldInfo Field;
            public ArgumentAttribute Attribute;
            public readonly List<object> Values = new List<object>();

            /// <summary>
            /// An array field converts each value to its element type, so a string[] field takes
            /// string values.
            /// </summary>
            public Type ElementType => Field.FieldType.IsArray ? Field.FieldType.GetElementType() : Field.FieldType;

            /// <summary>
            /// Without this flag a second value is rejected, even for an array field, which then
            /// ends up holding one element.
            /// </summary>
            public bool IsMultiple => (Attribute.Type & ArgumentType.Multiple) != 0;

            public string LongName => Attribute.LongName ?? Field.Name;
        }

        /// <summary>
        /// Parses the arguments into <paramref name="destination"/>; on an error (or /? and
        /// /help) writes the errors and the usage to the console and returns false.
        /// </summary>
        public static bool ParseArgumentsWithUsage(string[] arguments, object destination)
        {
            return ParseArgumentsWithUsage(arguments, destination, Console.WriteLine);
        }

        public static bool ParseArgumentsWithUsage(string[] arguments, object destination, ErrorReporter reporter)
        {
            // Help is checked before any parsing, so it prints the usage and returns false even
            // when other arguments are invalid.
            if (arguments.Any(a => a == "/?" || a == "-?" || string.Equals(a, "/help", StringComparison.OrdinalIgnoreCase)
                                   || string.Equals(a, "-help", StringComparison.OrdinalIgnoreCase)))
            {
                reporter(ArgumentsUsage(destination.GetType()));
                return false;
            }
            if (ParseArguments(arguments, destination, reporter))
            {
                return true;
            }
            // Runs after ParseArguments has reported each error, so the usage follows the
            // messages.
            reporter(ArgumentsUsage(destination.GetType()));
            return false;
        }

        public static bool ParseArguments(string[] arguments, object destination, ErrorReporter reporter)
        {
            var bindings = GetBindings(destination.GetType(), out var defaultBinding);
            var ok = true;
            foreach (var argument in arguments)
            {
                // Anything starting with / or - and longer than one character is a switch, so a
                // value such as -5 is looked up as a switch named 5; a lone / or - goes to the
                // default binding.
                if (argument.Length > 1 && (argument[0] == '/' || argument[0] == '-'))
                {
                    var body = argument.Substring(1);
                    // The first ':' or '=' splits name from value, so "/out:C:\x" gives name "out"
                    // and value "C:\x".
                    var separator = body.IndexOfAny(new[] { ':', '=' });
                    var name = separator < 0 ? body : body.Substring(0, separator);
                    string value = separator < 0 ? null : body.Substring(separator + 1);
                    // "/verbose+" becomes name "verbose" with value "true", and "/verbose-" gives
                    // "false"; this applies only when there is no separator.
                    if (separator < 0 && (name.EndsWith("+") || name.EndsWith("-")))
                    {
                        value = name.EndsWith("+") ? "true" : "false";
                        name = name.Substring(0, name.Length - 1);
                    }
                    // Long and short names match case-insensitively; if more than one binding
                    // matches, the first in field order wins.
                    var binding = bindings.FirstOrDefault(b =>
                        string.Equals(b.LongName, name, StringComparison.OrdinalIgnoreCase)
                        || b.Attribute.ShortName != null && string.Equals(b.Attribute.ShortName, name, StringComparison.OrdinalIgnoreCase));
                    if (binding == null)
                    {
                        reporter($"Unrecognized command line argument '{argument}'");
                        ok = false;
                        continue;
                    }
                    // A bare switch is accepted only for bool fields, where it means true.
                    if (value == null)
                    {
                        if (binding.ElementType != typeof(bool))
                        {
                            reporter($"Missing value for command line argument '{binding.LongName}'");
                            ok = false;
                            continue;
                        }
                        value = "true";
                    }
                    // Using &= keeps parsing after a failure, so every bad argument is reported in
                    // one run.
                    ok &= AddValue(binding, value, reporter);
                }
                else if (defaultBinding != null)
                {
                    ok &= AddValue(defaultBinding, argument, reporter);
                }
                else
                {
                    reporter($"Unrecognized command line argument '{argument}'");
                    ok = false;
                }
            }
            // The default binding is checked for Required as well. Store runs per binding only
            // while ok holds, so any earlier parse error stores nothing, and a missing required
            // argument stops storing from that binding on.
            foreach (var binding in defaultBinding == null ? bindings : bindings.Concat(new[] { defaultBinding }))
            {
                if (binding.Values.Count == 0 && (binding.Attribute.Type & ArgumentType.Required) != 0)
                {
                    reporter($"Missing required argument '{binding.LongName}'");
                    ok = false;
                }
                if (ok)
                {
                    Store(binding, destination);
                }
            }
            return ok;
        }

        /// <summary>
        /// One line for each switch: its names and its help text.
        /// </summary>
        public static string ArgumentsUsage(Type argumentType)
        {
            var bindings = GetBindings(argumentType, out var defaultBinding);
            var usage = new StringBuilder();
            foreach (var binding in bindings)
            {
                // For example, a string field "out" with short name "o" gives "/out:<string>
                // (short form /o)  help text".
                usage.Append("/").Append(binding.LongName);
                if (binding.ElementType != typeof(bool))
                {
                    usage.Append(":<").Append(binding.ElementType.Name.ToLowerInvariant()).Append(">");
                }
                if (binding.Attribute.ShortName != null)
                {
                    usage.Append(" (short form /").Append(binding.Attribute.ShortName).Append(")");
                }
                if (binding.Attribute.HelpText != null)
                {
                    usage.Append("  ").Append(binding.Attribute.HelpText);
                }
                usage.AppendLine();
            }
            if (defaultBinding != null)
            {
                usage.Append("<").Append(defaultBinding.Field.Name).Append(">");
                if (defaultBinding.Attribute.HelpText != null)
                {
                    usage.Append("  ").Append(defaultBinding.Attribute.HelpText);
                }
                usage.AppendLine();
            }
            return usage.ToString();
        }

        private static List<Binding> GetBindings(Type type, out Binding defaultBinding)
        {
            var bindings = new List<Binding>();
            defaultBinding = null;
            // Only public instance fields are bound; properties are ignored. If several fields
            // carry DefaultArgumentAttribute, the last one GetFields returns wins.
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var attribute = field.GetCustomAttribute<ArgumentAttribute>();
                if (attribute == null)
                {
                    continue;
                }
                var binding = new Binding { Field = field, Attribute = attribute };
                // DefaultArgumentAttribute derives from ArgumentAttribute, which is why
                // GetCustomAttribute above finds it as well.
                if (attribute is DefaultArgumentAttribute)
                {
                    defaultBinding = binding;
                }
                else
                {
                    bindings.Add(binding);
                }
            }
            return bindings;
        }

        private static bool AddValue(Binding binding, string text, ErrorReporter reporter)
        {
            // A non-Multiple binding accepts a single value; a second one is reported as a
            // duplicate.
            if (!binding.IsMultiple && binding.Values.Count > 0)
            {
                reporter($"Duplicate '{binding.LongName}' argument");
                return false;
            }
            object value;
            try
            {
                var type = binding.ElementType;
                // Enum values parse by name, ignoring case. Other types go through
                // Convert.ChangeType with the invariant culture, so "1.5" reads as a double
                // whatever the user's locale.
                value = type.IsEnum
                    ? Enum.Parse(type, text, true)
                    : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException || ex is OverflowException)
            {
                reporter($"'{text}' is not a valid value for the '{binding.LongName}' command line option");
                return false;
            }
            // Contains compares the boxed values with Equals, so for a string binding "a" and "A"
            // count as different values.
            if ((binding.Attribute.Type & ArgumentType.Unique) != 0 && binding.Values.Contains(value))
            {
                reporter($"Duplicate '{binding.LongName}' argument '{text}'");
                return false;
            }
            binding.Values.Add(value);
            return true;
        }

        private static void Store(Binding binding, object destination)
        {
            if (binding.Field.FieldType.IsArray)
            {
                // An array field is always replaced, with an empty array when nothing was given;
                // its DefaultValue is not used.
                var array = Array.CreateInstance(binding.ElementType, binding.Values.Count);
                ((IList)binding.Values).CopyTo(array, 0);
                binding.Field.SetValue(destination, array);
            }
            else if (binding.Values.Count > 0)
            {
                // The last value is stored; since AddValue rejects a second value for a
                // non-Multiple binding, it is normally the only one.
                binding.Field.SetValue(destination, binding.Values[binding.Values.Count - 1]);
            }
            else if (binding.Attribute.DefaultValue != null)
            {
                // Reflection throws ArgumentException if DefaultValue cannot be assigned to the
                // field's type; without a default, the field keeps its initial value.
                binding.Field.SetValue(destination, binding.Attribute.DefaultValue);
            }
        }
    }
}
