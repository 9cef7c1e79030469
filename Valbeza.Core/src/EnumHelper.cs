using System;
using System.Collections.Concurrent;

namespace Valbeza
{
    /// <summary>
    /// Parses enum values from text or from a value of another enum type (by member name).
    /// </summary>
    public static class EnumHelper
    {
        public class EnumHelperSettings
        {
            public bool IgnoreCase { get; set; }

            /// <summary>
            /// Fails a development assertion when the text names no member.
            /// </summary>
            public bool AssertOnParseFailure { get; set; }

            /// <summary>
            /// Keeps each parsed text and its result for the next call.
            /// </summary>
            public bool UseCache { get; set; }
        }

        public static readonly EnumHelperSettings SettingsWithCacheAndAssert =
            new EnumHelperSettings { UseCache = true, AssertOnParseFailure = true };

        private static readonly ConcurrentDictionary<Tuple<Type, string, bool>, object> _cache =
            new ConcurrentDictionary<Tuple<Type, string, bool>, object>();

        public static bool TryParse<T>(string value, out T result) where T : struct
        {
            return TryParse(value, out result, new EnumHelperSettings());
        }

        public static bool TryParse<T>(string value, out T result, bool ignoreCase) where T : struct
        {
            return TryParse(value, out result, new EnumHelperSettings { IgnoreCase = ignoreCase });
        }

        /// <summary>
        /// Converts a value of one enum type into the member of the same name of another.
        /// </summary>
        public static bool TryParse<T>(Enum value, out T result) where T : struct
        {
            return TryParse(value?.ToString(), out result, new EnumHelperSettings());
        }

        public static bool TryParse<T>(Enum value, out T result, EnumHelperSettings settings) where T : struct
        {
            return TryParse(value?.ToString(), out result, settings);
        }

        public static bool TryParse<T>(string value, out T result, EnumHelperSettings settings) where T : struct
        {
            settings = settings ?? new EnumHelperSettings();
            var key = Tuple.Create(typeof(T), value ?? string.Empty, settings.IgnoreCase);
            if (settings.UseCache && _cache.TryGetValue(key, out var cached))
            {
                result = (T)cached;
                return true;
            }
            if (value != null && Enum.TryParse(value, settings.IgnoreCase, out result)
                && IsDefinedOrFlags(result))
            {
                if (settings.UseCache)
                {
                    _cache[key] = result;
                }
                return true;
            }
            result = default(T);
            if (settings.AssertOnParseFailure)
            {
                DebugTools.FailAssertion("'{0}' is not a value of {1}", value, typeof(T).Name);
            }
            return false;
        }

        /// <summary>
        /// Returns the member of that name, in any letter case, or the default value after
        /// logging the message.
        /// </summary>
        public static T TryParseLogError<T>(string value, string errorMessage) where T : struct
        {
            if (TryParse(value, out T result, true))
            {
                return result;
            }
            DebugTools.LogError(errorMessage + ": '" + value + "'");
            return default(T);
        }

        /// <summary>
        /// Converts a value of one enum type into the member of the same name (in any letter case)
        /// of another, or the default value after logging the message.
        /// </summary>
        public static T TryParseLogError<T>(Enum value, string errorMessage) where T : struct
        {
            return TryParseLogError<T>(value?.ToString(), errorMessage);
        }

        private static bool IsDefinedOrFlags<T>(T value)
        {
            var type = typeof(T);
            if (Enum.IsDefined(type, value))
            {
                return true;
            }
            // A numeric text parses to any number; only a combination of flags is accepted then.
            return type.IsDefined(typeof(FlagsAttribute), false)
                && !char.IsDigit(value.ToString()[0]) && value.ToString()[0] != '-';
        }
    }
}
