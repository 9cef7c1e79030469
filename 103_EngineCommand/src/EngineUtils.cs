using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Engine;

namespace Engine.Command
{
	#region The EngineUtils static helper functions

	/// <summary>
	/// All members are static; the class keeps no state between calls.
	/// </summary>
	public class EngineUtils
	{
        #region Variable Dependency Utils
        /// <summary>
        /// Retrieve variable dependendese for the specified variable
        /// </summary>
        /// <param name="engine">The IEngine instance </param>
        /// <param name="handle">The engine handle for which to retrieve the dependendents</param>
        /// <returns>An IList containing dependent variable names</returns>
        public static IList<string> GetVariableDependencies(IEngine engine, int handle)
        {
            // Filtered: only "mc_" names are returned.
            return GetDependencies(engine, handle, false);
        }
        /// <summary>
        /// Retrieve dependents for the specified instance
        /// </summary>
        /// <param name="engine">The IEngine instance </param>
        /// <param name="handle">The engine handle for which to retrieve the dependendents</param>
        /// <returns>An IList containing dependent variable names</returns>
        public static IList<string> GetDependencies(IEngine engine, int handle)
        {
            // Raw: every item from the engine is returned.
            return GetDependencies(engine, handle, true);
        }
        /// <summary>
        /// Retrieve variable dependendese for the specified instance
        /// </summary>
        /// <param name="engine">The IEngine instance </param>
        /// <param name="handle">The engine handle for which to retrieve the dependendents</param>
        /// <param name="raw">If true, do not attempt to filter out non-mc_ variable names</param>
        /// <returns>An IList containing dependent variable names</returns>
        public static IList<string> GetDependencies(IEngine engine, int handle, bool raw)
        {
            SortedList<string, string> lst = new SortedList<string, string>();
            IList deps = engine.GetDependencies(handle);
            // Each element is cast to string here, so a non-string entry throws
            // InvalidCastException, unlike GetDependents, which calls ToString().
            foreach (string item in deps)
            {
                // In raw mode there is no duplicate check, so the same item twice from the engine
                // makes SortedList.Add throw ArgumentException.
                if (raw)
                {
                    // Add this item even if we don't recognize it as a variable name
                    lst.Add(item, item);
                }
                else
                {
                    // See if we recognize this as a variable name
                    int iSpace = item.IndexOf(' ');
                    // Only items with a space count; the name is the text after the first space,
                    // e.g. "x mc_total" gives "mc_total". Items without a space are dropped.
                    if (iSpace >= 0)
                    {
                        string varName = item.Substring(iSpace+1);
                        // StartsWith(string) is culture-sensitive and case-sensitive, so
                        // "MC_total" is not kept.
                        if (varName.StartsWith("mc_"))
                        {
                            // The values are also the keys, so this check rejects a duplicate name
                            // before SortedList.Add would throw on the repeated key.
                            if (!lst.ContainsValue(varName))
                                lst.Add(varName, varName);
                        }
                    }
                }
            }

            // Values come back ordered by key with ordinal-free default string comparison, not in
            // engine order.
            return lst.Values;
        }
        /// <summary>
        /// Retrieve variable dependents for the specified variable
        /// </summary>
        /// <param name="engine">The IEngine instance </param>
        /// <param name="handle">The engine handle for which to retrieve the dependendents</param>
        /// <param name="var_name">The variable name to retrieve dependents for</param>
        /// <returns>An IList containing dependent variable names</returns>
        public static IList<string> GetVariableDependents(IEngine engine, int handle, string var_name)
        {
            // Filtered: only "mc_" names are returned.
            return GetDependents(engine, handle, var_name, false);
        }
        /// <summary>
        /// Retrieve dependents for the specified instance
        /// </summary>
        /// <param name="engine">The IEngine instance </param>
        /// <param name="handle">The engine handle for which to retrieve the dependendents</param>
        /// <param name="var_name">The variable name to retrieve dependents for</param>
        /// <returns>An IList containing dependent variable names</returns>
        public static IList<string> GetDependents(IEngine engine, int handle, string var_name)
        {
            // Raw: every item from the engine is returned.
            return GetDependents(engine, handle, var_name, true);
        }
        /// <summary>
        /// Retrieve variable dependendese for the specified instance
        /// </summary>
        /// <param name="engine">The IEngine instance </param>
        /// <param name="handle">The engine handle for which to retrieve the dependendents</param>
        /// <param name="var_name">The variable name to retrieve dependents for</param>
        /// <param name="raw">If true, do not attempt to filter out non-mc_ variable names</param>
        /// <returns>An IList containing dependent variable names</returns>
        public static IList<string> GetDependents(IEngine engine, int handle, string var_name, bool raw)
        {
            SortedList<string, string> lst = new SortedList<string, string>();
            IList deps = engine.GetDependents(var_name, handle);
            foreach (object obj in deps)
            {
                // Any non-string entry is turned into text so that the name filter below can run;
                // a null entry throws NullReferenceException.
                string item = obj is string ? (string)obj : obj.ToString();
                if (raw)
                {
                    // Add this item even if we don't recognize it as a variable name
                    lst.Add(item, item);
                }
                else
                {
                    // See if we recognize this as a variable name
                    int iSpace = item.IndexOf(' ');
                    if (iSpace >= 0)
                    {
                        string varName = item.Substring(iSpace + 1);
                        if (varName.StartsWith("mc_"))
                        {
                            if (!lst.ContainsValue(varName))
                                lst.Add(varName, varName);
                        }
                    }
                }
            }

            return lst.Values;
        }
        #endregion

        #region Builtin Utils
        /// <summary>
        /// Retrieve the engine's builtin variables. IEngine has no such member; the engine front
        /// end answers it through its public GetBuiltins method.
        /// </summary>
        /// <param name="engine">The IEngine instance </param>
        /// <returns>An IList of the builtin variables</returns>
        public static IList GetBuiltins(IEngine engine)
        {
            return (IList)engine.GetType().GetMethod("GetBuiltins").Invoke(engine, null);
        }
        #endregion

        #region Syntax Checking Utils
        /// <summary>
        /// Matches the most common unboxed scalar literals like 0x12345678, 1000000 (1 million), and 12345678 (100 million) .. 99999999 (one hundred million).
        /// NOTE: Any literal with MORE than 8 digits needs an "unboxed" declaration because it is above the MMSPARSID max boxed scalar of 99999999 (100000000-1)
        /// </summary>
        public static Regex s_SuspiciousUnboxedPattern = new Regex(@"(^|[\n])[^/;#]*[(][\t ]*unboxed[\t ]+([0-9][0-9][0-9][0-9][0-9]+|0x[0-9a-f][0-9a-f][0-9a-f][0-9a-f][0-9a-f]+)[\t ]*[)]", RegexOptions.IgnoreCase);

        public static Regex s_MaybeSuspiciousUnboxedPattern = new Regex(@"unboxed", RegexOptions.IgnoreCase);
        /// <summary>
        /// Determine if a scalar is suspiciously unboxed
        /// </summary>
        /// <param name="literal">The scalar to check</param>
        /// <param name="problem">Any error message</param>
        /// <returns>True if there is a problem with the scalar (message is in problem)</returns>
        public static bool IsSuspiciousLiteral(string literal, out string problem)
        {
            // Placeholder message, left as is when the text never contains "unboxed".
            problem = "NO ERROR";
            // Cheap pre-check: the full pattern is only run when the word "unboxed" appears
            // anywhere, in any case.
            if (EngineUtils.s_MaybeSuspiciousUnboxedPattern.Match(literal).Success)
            {
                // maybe
                string txt = literal;
                Match litMatch = EngineUtils.s_SuspiciousUnboxedPattern.Match(txt);
                // Match() always returns a Match, so a failed match is not null; it has Index 0
                // and Length 0, so this Substring yields "" and problem reads "Suspicious unboxed
                // literal: " even when false is returned.
                problem = String.Format("Suspicious unboxed literal: {0}", literal.Substring(litMatch.Index, litMatch.Length));
                return litMatch.Success;
            }
            return false;
        }
        #endregion

        #region Float Utils
        /// <summary>
        /// Compare two floating point strings. This function makes floats like "-.5" equal "-0.5".
        /// Keep in mind that this is not a numeric comparison, so
        /// a string like "-0.50" would NOT equal either "-.5" or "-0.5"
        /// </summary>
        /// <param name="fp1"></param>
        /// <param name="fp2"></param>
        /// <returns></returns>
        public static bool CompareFloatStrings(string fp1, string fp2)
        {
            // Trim first so that " .5" is also seen as starting with '.'; a null argument throws
            // here.
            string fs1 = fp1.Trim();
            string fs2 = fp2.Trim();

            // This is the only test we need to make sure for MC3 mode, where the first character could
            // be a '-'. If nobody typed this as "-.5", and the conversion to MC2 put a leading zero, we
            // need to be able to match.
            if (fs1.StartsWith("-."))
                fs1 = String.Format("-0{0}", fs1.Substring(1));
            else if (fs1.StartsWith("."))
                fs1 = String.Format("0{0}", fs1);

            // Same normalisation as fs1, e.g. "-.25" becomes "-0.25" and ".25" becomes "0.25"; a
            // string that is just "." becomes "0.".
            if (fs2.StartsWith("-."))
                fs2 = String.Format("-0{0}", fs2.Substring(1));
            else if (fs2.StartsWith("."))
                fs2 = String.Format("0{0}", fs2);
            
            // Do a case-insensitive comparison here, so that a lower-case e matches "E".
            return fs1.Equals(fs2, StringComparison.InvariantCultureIgnoreCase);
        }
        #endregion
    }
    #endregion
}
