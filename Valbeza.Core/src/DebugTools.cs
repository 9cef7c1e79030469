using System;
using System.Diagnostics;

namespace Valbeza
{
    /// <summary>
    /// What a development assertion reports. Passed: the condition held. Failed (also read as
    /// Assert, Return or TRUE: "the assertion fired, return"): it did not.
    /// </summary>
    public enum AssertionE
    {
        Passed = 0,
        Failed = 1,
        Assert = Failed,
        Return = Failed,
        TRUE = Failed
    }

    /// <summary>
    /// The result of a development assertion: read as <see cref="Passed"/>/<see cref="Failed"/>
    /// or compared with an <see cref="AssertionE"/> value.
    /// </summary>
    public struct AssertionResult
    {
        private readonly bool _passed;

        public AssertionResult(bool passed)
        {
            _passed = passed;
        }

        public bool Passed => _passed;

        public bool Failed => !_passed;

        public static implicit operator AssertionE(AssertionResult result)
        {
            return result._passed ? AssertionE.Passed : AssertionE.Failed;
        }
    }

    /// <summary>
    /// Thrown by a failed development assertion while <see cref="DebugTools.ReplaceAssertionWithException"/> is set.
    /// </summary>
    [Serializable]
    public class DevAssertionException : Exception
    {
        public DevAssertionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Development assertions and the debug log. A failed assertion is written to the trace log;
    /// while <see cref="ReplaceAssertionWithException"/> is set (test drivers set it) it also
    /// throws <see cref="DevAssertionException"/>, except in the DoNotThrow forms.
    /// </summary>
    public static class DebugTools
    {
#if DEBUG
        private const bool DebugBuild = true;
#else
        private const bool DebugBuild = false;
#endif
        private static bool _debugVerificationsEnabled = DebugBuild;

        /// <summary>
        /// True in a debug build while debug verifications are enabled.
        /// </summary>
        public static bool IsDebug => _debugVerificationsEnabled;

        /// <summary>
        /// When set, a failed assertion throws <see cref="DevAssertionException"/> instead of only
        /// being logged.
        /// </summary>
        public static bool ReplaceAssertionWithException { get; set; }

        /// <summary>
        /// Turns debug verifications on or off; they can only be on in a debug build.
        /// </summary>
        public static void AttemptEnablingDebugVerifications(bool enable)
        {
            _debugVerificationsEnabled = enable && DebugBuild;
        }

        public static AssertionResult DevAssert(bool condition)
        {
            return Check(condition, null, true);
        }

        public static AssertionResult DevAssert(bool condition, string message, params object[] args)
        {
            return Check(condition, Format(message, args), true);
        }

        /// <summary>
        /// Extension form: <c>(a == b).DevAssert()</c>.
        /// </summary>
        public static AssertionResult DevAssert(this bool condition, string message = null)
        {
            return Check(condition, message, true);
        }

        public static void Assert(bool condition, string message)
        {
            Check(condition, message, true);
        }

        public static AssertionResult AssertNotNull(object value)
        {
            return Check(value != null, "Unexpected null value", true);
        }

        /// <summary>
        /// <see cref="AssertNotNull(object)"/> for a nullable value, in extension form.
        /// </summary>
        public static AssertionResult AssertNotNull<T>(this T? value) where T : struct
        {
            return Check(value.HasValue, "Unexpected null value", true);
        }

        public static AssertionResult AssertNotNull(object value, string message, params object[] args)
        {
            return Check(value != null, Format(message, args), true);
        }

        public static AssertionResult AssertNotNullDoNotThrow(object value, string message = null)
        {
            return Check(value != null, message ?? "Unexpected null value", false);
        }

        public static void FailAssertion()
        {
            Check(false, null, true);
        }

        public static void FailAssertion(string message, params object[] args)
        {
            Check(false, Format(message, args), true);
        }

        /// <summary>
        /// Fails with what went wrong: an exception or any other object.
        /// </summary>
        public static void FailAssertion(object failure)
        {
            Check(false, failure?.ToString(), true);
        }

        public static void FailAssertionDoNotThrow()
        {
            Check(false, null, false);
        }

        public static void FailAssertionDoNotThrow(string message)
        {
            Check(false, message, false);
        }

        public static void FailAssertionDoNotThrow(this Exception exception)
        {
            Check(false, exception?.ToString(), false);
        }

        /// <summary>
        /// Logs the message as an error when the condition is false; never throws.
        /// </summary>
        public static void LogAssert(bool condition, string message)
        {
            if (!condition)
            {
                LogError(message);
            }
        }

        public static void LogData(string data)
        {
            Trace.WriteLine(data, "Data");
        }

        public static void LogMessage(string message)
        {
            Trace.WriteLine(message, "Message");
        }

        public static void LogError(string message)
        {
            Trace.WriteLine(message, "Error");
        }

        private static AssertionResult Check(bool condition, string message, bool mayThrow)
        {
            if (condition)
            {
                return new AssertionResult(true);
            }
            var text = "Assertion failed" + (string.IsNullOrEmpty(message) ? "" : ": " + message);
            Trace.WriteLine(text + Environment.NewLine + new StackTrace(2, true), "Assert");
            if (mayThrow && ReplaceAssertionWithException)
            {
                throw new DevAssertionException(text);
            }
            return new AssertionResult(false);
        }

        private static string Format(string message, object[] args)
        {
            return args == null || args.Length == 0 || message == null ? message : string.Format(message, args);
        }
    }

    public static class DebugToolsExtensions
    {
        /// <summary>
        /// <see cref="DebugTools.AssertNotNull(object)"/> in extension form.
        /// </summary>
        public static AssertionResult AssertNotNull(this object value)
        {
            return DebugTools.AssertNotNull(value);
        }

        /// <summary>
        /// <see cref="DebugTools.FailAssertion(string, object[])"/> in extension form, for a
        /// message.
        /// </summary>
        public static void FailAssertion(this string message)
        {
            DebugTools.FailAssertion(message);
        }
    }
}
