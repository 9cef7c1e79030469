/*
 * Static helpers for a command-line front end to a computation engine. They gather host and OS
 * details once in the static constructor, parse and format time spans, tags and file paths, and
 * read or extend a per-assembly release list keyed by the assembly's MD5. They also build one
 * shared engine factory lazily. The rest turn engine results into test-friendly strings: result
 * dictionaries are read through keys such as "%result", "%time", "%labels" and "%errors", errors
 * are walked along their AppException inner chains, and matrix values are flattened into "assert"
 * lines. Factory state is process-wide, so OnExitInstance must run before a new factory can be
 * built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Policy;
using Engine;
using Engine.Misc;
using Mpl.Run;
namespace Engine.Command
{
    /// <summary>
    /// All members are static, so the fields below are process-wide state shared by every caller.
    /// </summary>
    public class CommandUtils
    {
    #region Computer Metadata   //developer only, not meant to be human-readable
        /// <summary>
        /// Filled once by the static constructor; the properties below only read them.
        /// </summary>
        private static string s_ComputerHostName, s_ComputerUserName,
            s_OperatingSystemVersionName,
            s_OperatingSystemServicePack,
            s_OperatingSystemAddressType,
            s_OperatingSystemProcessType,
            s_ProcessorArchitecture;
        public static string OperatingSystemVersionName
        {
            get { return s_OperatingSystemVersionName; }
        }
        public static string OperatingSystemServicePack
        {
            get { return s_OperatingSystemServicePack; }
        }
        public static string OperatingSystemAddressType
        {
            get { return s_OperatingSystemAddressType; }
        }
        public static string OperatingSystemProcessType
        {
            get { return s_OperatingSystemProcessType; }
        }
        public static string ProcessorArchitecture
        {
            get { return s_ProcessorArchitecture; }
        }
        public static string ComputerHostName
        {
            get { return s_ComputerHostName; }
        }
        public static string ComputerUserName
        {
            get { return s_ComputerUserName; }
        }
        /// <summary>
        /// Uses a single space as the line prefix.
        /// </summary>
        public static string EnvironmentMetadata()
        {
            return EnvironmentMetadata(" ");
        }
        /// <summary>
        /// Each line is the prefix, a padded label and one value, ending in "\n"; with prefix " "
        /// the first line reads " Host:           &lt;name&gt;". All values but the launch folder
        /// come from fields filled once by the static constructor. The folder is read at each call,
        /// so it follows later changes of the current directory.
        /// </summary>
        public static string EnvironmentMetadata(string prefix)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}Host:           {1}\n", prefix, ComputerHostName);
            sb.AppendFormat("{0}User:           {1}\n", prefix, ComputerUserName);
            sb.AppendFormat("{0}Architecture:   {1}\n", prefix, ProcessorArchitecture);
            sb.AppendFormat("{0}OS Version:     {1}\n", prefix, OperatingSystemVersionName);
            sb.AppendFormat("{0}OS Addressing:  {1}\n", prefix, OperatingSystemAddressType);
            sb.AppendFormat("{0}Launched As:    {1}\n", prefix, OperatingSystemProcessType);
            sb.AppendFormat("{0}Launched From:  {1}\n", prefix, Directory.GetCurrentDirectory());
            return sb.ToString();
        }
    #endregion
    #region String Parsing
        /// <summary>
        /// Any exception from ParseMilliseconds gives false and leaves n at -1. Since "forever"
        /// also yields -1, callers must use the return value, not n, to tell the two apart.
        /// </summary>
        public static bool TryParseMilliseconds(string s, out int n)
        {
            n = -1;
            try { n = ParseMilliseconds(s); return true;  }
            catch (Exception) { return false; }
        }
        /// <summary>
        /// Splits the text into a leading run of digits and a unit suffix, matched exactly and
        /// case-sensitively. "250" and "250ms" give 250, "5s" gives 5000, "2min" gives 120000 and
        /// "forever" gives -1. A leading sign, a decimal point as in "1.5s" or an empty string
        /// leaves the digit run empty or cut short: int.Parse then throws on the empty run, or the
        /// leftover suffix is unknown and throws. An unknown unit such as "5h" also throws.
        /// </summary>
        public static int ParseMilliseconds(string s)
        {
            if (s.Equals("forever")) { return -1; }
            int i = 0, n = s.Length;
            while (i < n)
            {
                if (!Char.IsDigit(s[i])) { break; }
                i += 1;
            }
            // Invariant culture keeps parsing of the digit run independent of locale settings.
            int value = int.Parse(s.Substring(0, i),
                System.Globalization.CultureInfo.InvariantCulture);
            string suffix = s.Substring(i);
            if (suffix == "" || suffix == "ms" || suffix == "msec")
                { return value; }
            if (suffix == "s" || suffix == "sec")
                { return value * 1000; }
            if (suffix == "m" || suffix == "min")
                { return value * 1000 * 60; }
            throw new Exception(string.Format("Unknown time format: {0}", s));
        }
        /// <summary>
        /// Inverse of ParseMilliseconds, choosing the largest unit that divides n exactly: 120000
        /// gives "2min", 5000 gives "5sec", 1500 gives "1500msec", and -1 gives "forever". Zero is
        /// divisible by a minute, so it prints as "0min". For any n of -1 or above, the output
        /// parses back to the same value.
        /// </summary>
        public static string Milliseconds(int n)
        {
            if (n == -1) { return "forever"; }
            if (n % (1000 * 60) == 0) { return string.Format("{0}min", n / (1000 * 60)); }
            if (n % (1000) == 0) { return string.Format("{0}sec", n / (1000)); }
            return string.Format("{0}msec", n);
        }
        /// <summary>
        /// Splits only on commas and trims each piece, keeping empty entries: "a, b,,c" gives
        /// ["a","b","","c"]. An empty string gives a single empty tag, and a null argument throws.
        /// </summary>
        public static List<string> ParseTags(string tagNames)
        {
            List<string> result = new List<string>();
            string[] strTags = tagNames.Split(new char[] { ',' });
            foreach (string oneTag in strTags)
            {
                string processedTag = oneTag.Trim();
                result.Add(processedTag);
            }
            return result;
        }
        /// <summary>
        /// Returns the folder part including its trailing separator, accepting either slash:
        /// "C:\dir\f.txt" gives "C:\dir\", and "f.txt" gives "". Null and empty both give "".
        /// </summary>
        public static string FilenameFolder(string filename)
        {
            if (filename == null || filename == "") { return ""; }
            int n = filename.LastIndexOfAny(s_Slashes);
            if (n >= 0) { return filename.Substring(0, n + 1); }
            return "";
        }
        /// <summary>
        /// Complement of FilenameFolder, so FilenameFolder(f) + FilenameName(f) rebuilds f:
        /// "C:\dir\f.txt" gives "f.txt". A name with no slash is returned whole.
        /// </summary>
        public static string FilenameName(string filename)
        {
            if (filename == null || filename == "") { return ""; }
            int n = filename.LastIndexOfAny(s_Slashes);
            if (n >= 0) { return filename.Substring(n + 1); }
            return filename;
        }
        /// <summary>
        /// Ensures a trailing separator: "C:\dir" becomes "C:\dir\", while "C:/dir/" already ends
        /// in a slash and is kept. The separator added is always a backslash, even for a path
        /// written with forward slashes.
        /// </summary>
        public static string FolderFilename(string filename)
        {
            if (filename == null || filename == "") { return ""; }
            // LastIndexOfAny equal to Length - 1 means the last character itself is a slash.
            if (filename.LastIndexOfAny(s_Slashes) == (filename.Length - 1)) { return filename; }
            return string.Format(@"{0}\", filename);
        }
        /// <summary>
        /// Either separator is accepted, so paths written with forward or back slashes split the
        /// same way in the helpers above.
        /// </summary>
        public static char[] s_Slashes = new char[] { '/', '\\' };
        /// <summary>
        /// A null given name counts as empty. With default "C:\a\b.txt", an empty given name yields
        /// "C:\a\" and "x.txt" yields "C:\a\x.txt". Without a default file, the given name is
        /// returned unchanged.
        /// </summary>
        public static string MergeFilenames(string given_name, string default_filename)
        {
            string fn = given_name == null ? "" : given_name;
            if (default_filename == null || default_filename == "") { return fn; }
            // A rooted name is returned as is. Any other name, one with a relative folder
            // too, is prefixed with the default file's folder.
            if (Path.IsPathRooted(fn)) { return fn; }
            return string.Format("{0}{1}", FilenameFolder(default_filename), fn);
        }
    #endregion
    #region File System
        /// <summary>
        /// The parameterless and object overloads only choose an assembly: the executing one, or
        /// the one defining obj's runtime type. They then defer to the Assembly overload, and the
        /// same pattern repeats for the name, release and MD5 helpers below.
        /// </summary>
        public static string AssemblyFileFolder() { return AssemblyFileFolder(Assembly.GetExecutingAssembly()); }
        public static string AssemblyFileFolder(object obj) { return AssemblyFileFolder(obj.GetType().Assembly); }
        public static string AssemblyFileFolder(Assembly assembly) { return FilenameFolder(AssemblyFileName(assembly)); }
        public static string AssemblyFileName() { return AssemblyFileName(Assembly.GetExecutingAssembly()); }
        public static string AssemblyFileName(object obj) { return AssemblyFileName(obj.GetType().Assembly); }
        public static string AssemblyFileName(Assembly assembly)
        {
            string fn = assembly.CodeBase;
            string header = @"file:///";
            if (fn.StartsWith(header))
            {
                fn = new Uri(fn).LocalPath;
            }
            return fn;
        }
        #region from TestDriver
        public static string AssemblyRelease(object obj) { return AssemblyRelease(obj.GetType().Assembly); }
        public static string AssemblyRelease() { return AssemblyRelease(Assembly.GetExecutingAssembly()); }
        public static string AssemblyRelease(Assembly assembly) { string best; return AssemblyRelease(assembly, out best); }
        /// <summary>
        /// Looks up the assembly's MD5 in a text file beside it. "tool.exe" uses
        /// "tool.releases.txt", but any other name just gains the suffix, so "lib.dll" uses
        /// "lib.dll.releases.txt". Each non-empty line is "&lt;md5&gt; &lt;release&gt;", split at
        /// its first space, and the first line whose hash matches gives the result. Lines without a
        /// space are skipped.
        /// </summary>
        public static string AssemblyRelease(Assembly assembly, out string best)
        {
            best = null;
            string exe = AssemblyFileName(assembly);
            if (exe.EndsWith(".exe")) { exe = exe.Substring(0, exe.Length - ".exe".Length); }
            exe += ".releases.txt";
            if (File.Exists(exe))
            {
                using (StreamReader reader = new StreamReader(exe))
                {

                    // The hash is computed once before the scan and compared exactly, so stored
                    // hashes must be in the lowercase hex form AssemblyMD5 produces.
                    string md5 = AssemblyMD5(assembly);
                    while (!reader.EndOfStream)
                    {
                        // Trimming first means the split below finds the first space inside the
                        // line, not a leading one.
                        string line = reader.ReadLine().Trim();
                        if (line.Length > 0)
                        {
                            int n = line.IndexOf(' ');
                            if (n >= 0)
                            {
                                string release = line.Substring(n).Trim(); // release number
                                if (md5.Equals(line.Substring(0, n)))
                                {
                                    return release;
                                }
                                else
                                {
                                  // best ends as the release of the last non-matching line read,
                                  // not the highest one. With lines "a1 6" and "b2 7" and no
                                  // match, the result is "Unknown (but believed later than 7)".
                                  best = release;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A missing file returns at once and leaves best null, which NewAssemblyRelease
                // reads as failure.
                return string.Format("Unknown ({0} is missing).", exe);
            }
            if (best != null)
            {
                return string.Format("Unknown (but believed later than {0})", best);
            }
            return "Unknown";
        }
        public static string NewAssemblyRelease(object obj) {
            return NewAssemblyRelease(obj.GetType().Assembly);
        }
        public static string NewAssemblyRelease() {
            return NewAssemblyRelease(Assembly.GetExecutingAssembly());
        }
        /// <summary>
        /// Registers the running build as the next release when its hash is not yet listed; a
        /// release that parses as an integer means it already is. Otherwise the last listed release
        /// must parse as an integer. For example, if the file ends with "b2 7", the line
        /// "&lt;md5&gt; 8" is appended, and the file is read again so the reply is "8".
        /// </summary>
        public static string NewAssemblyRelease(Assembly assembly)
        {
            string exe = AssemblyFileName(assembly);
            if (exe.EndsWith(".exe")) { exe = exe.Substring(0, exe.Length - ".exe".Length); }
            exe += ".releases.txt";
            string best;
            string release = AssemblyRelease(assembly, out best);
            int release_number;
            if (int.TryParse(release, out release_number))
            {
                return String.Format("Already released as version {0}.", release);
            }
            int best_number;
            // best is null when the file is missing or has no usable line, so int.TryParse fails
            // and nothing is written.
            if (!int.TryParse(best, out best_number))
            {
                return string.Format("Failed. Version is still {0}", release);
            }
            int new_release_number = best_number + 1;
            // The true argument opens the file for appending, so existing lines are kept.
            using (StreamWriter writer = new StreamWriter(exe, true))
            {
                writer.WriteLine("{0} {1}", AssemblyMD5(assembly), new_release_number);
            }
            return AssemblyRelease(assembly);
        }
        public static string AssemblyMD5(object obj) { return AssemblyMD5(obj.GetType().Assembly); }
        public static string AssemblyMD5() { return AssemblyMD5(Assembly.GetExecutingAssembly()); }
        /// <summary>
        /// Each hash byte becomes two lowercase hex digits, so a 16-byte MD5 gives a 32-character
        /// string, the form stored in the release file.
        /// </summary>
        public static string AssemblyMD5(Assembly assembly)
        {
            byte[] hashBytes = new Hash(assembly).MD5;
            StringBuilder hash = new StringBuilder();
            foreach (byte hashByte in hashBytes)
            {
                hash.AppendFormat("{0:x2}", hashByte);
            }
            return hash.ToString();
        }
        #endregion
        #region from TestDriver
        /// <summary>
        /// Same characters as s_Slashes, kept separately for MatchFiles.
        /// </summary>
        private static char[] s_DirectorySeparators = new char[] { '\\', '/' };
        /// <summary>
        /// Splits the pattern at its last slash into a folder and a file mask, so "logs\*.txt"
        /// searches "logs\" for "*.txt". A pattern with no slash searches the current directory.
        /// The folder part is passed as a plain path, so wildcards work only in the mask. fdir
        /// reports the folder actually searched.
        /// </summary>
        public static string[] MatchFiles(string pattern, out string fdir, bool recursive)
        {
            int n = pattern.LastIndexOfAny(s_DirectorySeparators);
            string fpattern;
            if (n < 0)
            {
                fdir = Directory.GetCurrentDirectory();
                fpattern = pattern;
            }
            else
            {
                fdir = pattern.Substring(0, n + 1);
                fpattern = pattern.Substring(n + 1);
            }
            return Directory.GetFiles(fdir, fpattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }
        #endregion
    #endregion
        /// <summary>
        /// Exact, case-sensitive spellings; "Quit" or "q " with a trailing space do not count.
        /// </summary>
        private static string[] s_ExitRequests = { "q", "quit", "(quit)", "exit", "(exit)", "xit" };
        /// <summary>
        /// A null request throws, since Equals is called on it.
        /// </summary>
        public static bool IsExitRequest(string request)
        {
            foreach (string exit_request in s_ExitRequests)
            {
                if (request.Equals(exit_request))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Both objects are created on first use and then shared by every caller in the process.
        /// </summary>
        private static IFactoryFactory s_FactoryFactory = null;
        private static IFactory s_Factory = null;
        /// <summary>
        /// The path is appended only when this object is first built. Later calls with a different
        /// assembly_path get the same object and the new path is ignored, even after
        /// OnExitInstance.
        /// </summary>
        private static IFactoryFactory EngineFactoryFactory(string assembly_path)
        {
            if (s_FactoryFactory == null)
            {
                s_FactoryFactory = new Factory();
                s_FactoryFactory.AppendPath(assembly_path);
            }
            return s_FactoryFactory;
        }
        /// <summary>
        /// Only the first call's arguments take effect. The factory is created once, initialized
        /// with app_data and given a worker stack size of 10000000. Later calls return it as is
        /// until OnExitInstance clears it.
        /// </summary>
        public static IFactory EngineFactory(string assembly_path, string app_data)
        {
            if (s_Factory == null)
            {
                s_Factory = EngineFactoryFactory(assembly_path).NewFactory();
                s_Factory.Initialize(app_data);
                s_Factory.WorkerStackSize = 10000000;
            }
            return s_Factory;
        }
        /// <summary>
        /// Each call gets a new engine from the one shared factory, so all engines share its single
        /// initialization.
        /// </summary>
        public static IEngine NewEngine(string assembly_path, string app_data)
        {
            return EngineFactory(assembly_path, app_data).NewEngine();
        }
        /// <summary>
        /// Disposes the shared factory and clears it, so the next EngineFactory call builds and
        /// initializes a fresh one. Calling it twice, or before any factory exists, does nothing.
        /// </summary>
        public static void OnExitInstance()
        {
            if (s_Factory != null)
            {
                s_Factory.Dispose();
                s_Factory = null;
            }
        }
        /// <summary>
        /// Returns a code for the type of region.
        /// If we recognize it, the spos out value is the position
        /// in the region string of the operator symbol.
        /// Otherwise, in the event that it's not Inert, it doesn't really
        /// mean anything in particular.
        /// </summary>
        /// <param name="rl">String with at least one RussianLisp expression, possibly plus other stuff.</param>
        /// <param name="spos">Out param with the begining of the first expression's operator name, or
        /// to the null string's beginning, if there is no expression.</param>
        public static RegionClassification ClassifyRegion(string rl, out int spos)
        {
            int epos = 0;
            spos = 0;
            // A false result from findExpressionStart, or a character other than '(' at spos,
            // makes the region Inert.
            if (!LispUtils.findExpressionStart(rl, ref spos))
            {
                return RegionClassification.Inert;
            }
            if (rl[spos] != '(')
            {
                return RegionClassification.Inert;
            }
            // Steps past the parenthesis so the scan starts at the operator name. The operator is
            // then the text between spos and the epos that scanExpression reports, and only its
            // leading part is classified.
            spos = spos + 1;
            if (!LispUtils.scanExpression(rl, ref spos, out epos))
            {
                return RegionClassification.Inert;
            }
            return ClassifyRegionOperator(rl.Substring(spos, epos - spos));
        }
        /// <summary>
        /// Overload for callers that need only the classification, not the operator position.
        /// </summary>
        public static RegionClassification ClassifyRegion(string rl)
        {
            int spos = 0;
            return ClassifyRegion(rl, out spos);
        }
        /// <summary>
        /// Wraps the region as "(eval &lt;rl&gt;)" when its classification shares a bit with Inert,
        /// and returns it unchanged otherwise; spos is not used.
        /// </summary>
        public static string AffixEval(string rl)
        {
            int spos;
            string result;
            RegionClassification rc = ClassifyRegion(rl, out spos);
            if ((rc & RegionClassification.Inert) != 0)
            {
                result = AffixSimpleEval(rl);
            }
            else
            {
                result = rl;
            }
            return result;
        }
        /// <summary>
        /// Matching is by prefix and in this order, so "eval" also claims "evaluate" and "define"
        /// also claims "defined". "fragment" gives Fragment, and any operator outside these lists,
        /// such as "plus", gives Inert. Definition covers define, undefine, global and the two
        /// %-prefixed forms.
        /// </summary>
        private static RegionClassification ClassifyRegionOperator(string oper)
        {
            RegionClassification rc;
            if (oper.StartsWith("eval"))
            {
                rc = RegionClassification.Evaluation;
            }
            else if (oper.StartsWith("fragment"))
            {
                rc = RegionClassification.Fragment;
            }
            else if (oper.StartsWith("define") ||
                oper.StartsWith("undefine") ||
                oper.StartsWith("global") ||
                oper.StartsWith("%define") ||
                oper.StartsWith("%undefine"))
            {
                rc = RegionClassification.Definition;
            }
            else
            {
                rc = RegionClassification.Inert;
            }
            return rc;
        }
        private static string AffixEvalLossage(string rl, int spos, int epos)
        {  // This doesn't tack on an eval correctly.
            return AffixSimpleEval(rl);
        }
        /// <summary>
        /// Wraps the text in an eval form: "x" becomes "(eval x)".
        /// </summary>
        private static string AffixSimpleEval(string rl)
        {
            return string.Format("(eval {0})", rl);
        }
    #region Input conversion
        /// <summary>
        /// Converts an input expression given in the specified mode
        /// to its RL text.
        /// </summary>
        public static string ToRL(string user_string, InputModeName mode)
        {
            string backend_input = user_string;
            // RL and Command input pass through unchanged. The two other modes are converted by
            // calls on SelveBex.values, whose result is cast to string. Any other mode throws
            // through BadInputMode.
            switch (mode)
            {
                case InputModeName.MuPad:
                    backend_input = (string)SelveBex.values.showRL(user_string);
                    break;
                case InputModeName.Mathcad:
                    backend_input = (string)SelveBex.values.mcshowRL(user_string);
                    break;
                case InputModeName.RL:
                case InputModeName.Command:
                    break;
                default:
                    throw BadInputMode(mode);
            }
            return backend_input;
        }
    #endregion
    #region Output with Caller-selected Formats
        /// <summary>
        /// A null object gives NO_TIME, and anything but a dictionary gives INTERNAL_ERROR.
        /// Dictionaries go to the IDictionary overload, which answers NO_HANDLE only for a null
        /// dictionary, a case this overload never passes on.
        /// </summary>
        public static string ToExecutionTimeString(object obj, double calibration)
        {
            string res;
            if (obj == null)
            {
                res = s_NoTime;
            }
            else if (obj is IDictionary)
            {
                res = ToExecutionTimeString((IDictionary)obj, calibration);
            }
            else
            {
                res = s_InternalError;
            }
            return res;
        }
        /// <summary>
        /// Same dispatch as ToExecutionTimeString(object), except that a null object gives
        /// NO_HANDLE.
        /// </summary>
        public static string ToLabelsMappingString(object obj)
        {
            string res;
            if (obj == null)
            {
                res = s_NoHandle;
            }
            else if (obj is IDictionary)
            {
                res = ToLabelsMappingString((IDictionary)obj);
            }
            else
            {
                res = s_InternalError;
            }
            return res;
        }
        /// <summary>
        /// Orders label entries by their string keys using the culture-sensitive String.CompareTo.
        /// A non-string key throws InvalidCastException during the sort.
        /// </summary>
        private static int CompareKeys(DictionaryEntry e1, DictionaryEntry e2)
        {
            return ((string)e1.Key).CompareTo((string)e2.Key);
        }
        public static string ToExecutionTimeString(IDictionary result_dict, double calibration)
        {
            string res;
            if (result_dict == null)
            {
                res = s_NoHandle;
            }
            else
            {
                // "%time" must hold a boxed double, since the unboxing cast below fails for any
                // other numeric type. It is divided by calibration, so a time of 2.5 with
                // calibration 0.5 gives "5". ToString uses the current culture, so the decimal
                // separator depends on locale.
                object t_o = result_dict["%time"];
                if (t_o == null)
                {
                    res = s_NoTime;
                }
                else
                {
                    double t = (double)t_o;
                    res = (t / calibration).ToString();
                }
            }
            return res;
        }
        public static string ToLabelsMappingString(IDictionary result_dict)
        {
            string res;
            if (result_dict == null)
            {
                res = s_NoHandle;
            }
            else
            {
                // "%labels" must be a dictionary from string keys to string arrays. Entries are
                // written one per line, sorted by key, as key, space and comma-joined values.
                // {b:[x], a:[1,2]} gives "a 1,2" and then "b x", with a newline between and none
                // at the end. An empty label dictionary gives an empty string.
                object o = result_dict["%labels"];
                if (o == null)
                {
                    res = s_NoLabels;
                }
                else
                {
                    IDictionary labels = (IDictionary)o;
                    List<DictionaryEntry> entries;
                    entries = new List<DictionaryEntry>();
                    // Copied into a list because IDictionary has no defined order and cannot be
                    // sorted in place.
                    foreach (DictionaryEntry entry in labels)
                    {
                        entries.Add(entry);
                    }
                    entries.Sort(CompareKeys);
                    StringBuilder sb;
                    sb = new StringBuilder();
                    bool firstTime = true;
                    foreach (DictionaryEntry entry in entries)
                    {
                        if (!firstTime) { sb.AppendLine(); }
                        string k = (string)entry.Key;
                        string v = string.Join(",", (string[])entry.Value);
                        sb.Append(k);
                        sb.Append(" ");
                        sb.Append(v);
                        firstTime = false;
                    }
                    res = sb.ToString();
                }
            }
            return res;
        }
        /// <summary>
        /// Selects which AppException field ToErrDataString formats.
        /// </summary>
        public enum ETagType { Handle, Tag, Region };
        public static string ToErrTagString(Exception e)
        {
           return ToErrDataString(e, ETagType.Handle);
        }
        public static string ToErrRegionNumString(Exception e)
        {
           return ToErrDataString(e, ETagType.Region);
        }
        public static string ToErrRegionTagString(Exception e)
        {
           return ToErrDataString(e, ETagType.Tag);
        }
        /// <summary>
        /// The first switch only picks the answer for a null exception, which is NO_ERROR for every
        /// tag type. A non-null exception that is not an AppException gives NO_ERROR_DATA instead.
        /// </summary>
        public static string ToErrDataString(Exception err, ETagType tag_type)
        {
            string res;
            switch (tag_type)
            {
                case ETagType.Handle:
                    res = s_NoErrTag;
                    break;
                case ETagType.Region:
                    res = s_NoErrRegionNum;
                    break;
                case ETagType.Tag:
                    res = s_NoErrRegionTag;
                    break;
                default:
                    throw new Exception("Missing case.");
            }
            if (err == null)
            {
                return res;
            }
            string tmp;
            AppException app_err;
            app_err = err as AppException;
            if (app_err == null)
            {
                tmp = s_NoErrorData;
            }
            else
            {
                // Handle prints with at least eight hex digits, Region and Tag with at least four:
                // a Region of 18 gives "0x0012" and a Handle of 18 gives "0x00000012". The width
                // is a minimum, so larger values print in full.
                bool tag_is_2_bytes;
                uint tag;
                switch (tag_type)
                {
                    case ETagType.Handle:
                        tag = app_err.Handle;
                        tag_is_2_bytes = false;
                        break;
                    case ETagType.Region:
                        tag = app_err.Region;
                        tag_is_2_bytes = true;
                        break;
                    case ETagType.Tag:
                        tag = app_err.Tag;
                        tag_is_2_bytes = true;
                        break;
                    default:
                        throw new Exception("Missing case.");
                }
                if (tag_is_2_bytes)
                {
                    tmp = string.Format("0x{0:x4}", tag);
                }
                else
                {
                    tmp = string.Format("0x{0:x8}", tag);
                }
            }
            return tmp;
        }
        /// <summary>
        /// Null and non-AppException errors both give NO_ERROR. uint.MaxValue in Argument is
        /// reported as "-1", and any other value in decimal.
        /// </summary>
        public static string ToErrLocString(Exception err)
        {
            if (err == null) { return s_ErrLoc_NoLoc; }
            AppException app_err = err as AppException;
            if (app_err == null)
            {
                return s_ErrLoc_NoLoc;
            }
            if (app_err.Argument == uint.MaxValue)
            {
                return "-1";
            }
            return string.Format("{0}", app_err.Argument);
        }
        /// <summary>
        /// The short form keeps only the text before the first tab, so "Bad value\tat step 3"
        /// becomes "Bad value". A message without a tab is unchanged.
        /// </summary>
        public static string ToErrMsgString(Exception err, bool bLong)
        {
            if (err == null) { return s_NoError; }
            string msg = err.Message;
            if (!bLong)
            {
                int i = msg.IndexOf('\t');
                if (i >= 0)
                {
                    msg = msg.Substring(0, i);
                }
            }
            return msg;
        }
        /// <summary>
        /// Relies on ToErrRegionNumString producing "0x" plus hex digits, so "0x0012" parses to 18
        /// and is looked up in the document. No-error and non-AppException results lack the prefix
        /// and land in the catch. So do a number above 0xffff, where ushort.Parse overflows, and
        /// any failure in the lookup. Each is rethrown as RequestFailure carrying the string and
        /// the original message.
        /// </summary>
        public static string ToErrRegionNameString(Exception err, IDocument document)
        {
            string res = ToErrRegionNumString(err);
            try
            {
                if (!res.StartsWith("0x"))
                {
                    throw new RequestFailure("Missing 0x");
                }
                ushort num = ushort.Parse(res.Substring(2), System.Globalization.NumberStyles.HexNumber);
                IRegion region = document.ToRegion(num);
                if (region == null)
                {
                    // A missing region maps to UNKNOWN_REGION when its number is 0 and to
                    // INTERNAL_REGION for any other number.
                    res = num == 0 ? UnknownRegion : InternalRegion;
                }
                else
                {
                    res = region.GetUserAlias();
                }
                return res;
            }
            catch (Exception e)
            {
                throw new RequestFailure("Internal mcengtest problem in errreg ({0}):\n{1}", res, e.Message);
            }
        }
        /// <summary>
        /// A null dictionary counts as no errors.
        /// </summary>
        public static string ErrorsInfoStringFromDictionary(IDictionary dict)
        {
            return ErrorsInfoString(dict == null ? null : (ICollection)dict["%errors"]);
        }
        /// <summary>
        /// Joins the chain lengths from ErrorsInfo with commas, for example "1,3". A null or empty
        /// collection gives NO_ERROR.
        /// </summary>
        public static string ErrorsInfoString(ICollection errors)
        {
            StringBuilder info = new StringBuilder();
            bool first = true;
            foreach (int r in ErrorsInfo(errors))
            {
                if (!first)
                {
                    info.Append(',');
                }
                info.AppendFormat("{0}", r);
                first = false;
            }
            if (first) { return s_NoError; }
            return info.ToString();
        }
        /// <summary>
        /// For each error, counts the depth of its inner-exception chain while the links are
        /// AppExceptions. An AppException wrapping an AppException wrapping an IOException gives 3:
        /// the first non-AppException is counted, but its own inner exception is not followed.
        /// Items are cast to Exception, so any other item type throws, and a null item gives 0.
        /// </summary>
        public static Queue<int> ErrorsInfo(ICollection errors)
        {
            Queue<int> reqs = new Queue<int>();
            if (errors == null) { return reqs; }
            foreach (object o in errors)
            {
                Exception e = (Exception)o;
                int length = 0;
                while (e != null)
                {
                    ++length;
                    AppException app = e as AppException;
                    if (app == null) { break; }
                    e = app.InnerException;
                    if (e == null) { break; }
                }
                reqs.Enqueue(length);
            }
            return reqs;
        }
        /// <summary>
        /// Sum of all chain lengths from ErrorsInfo, so 0 for null or empty input.
        /// </summary>
        public static int ErrorsCount(ICollection errors)
        {
            int sum = 0;
            foreach (int len in ErrorsInfo(errors))
            {
                sum += len;
            }
            return sum;
        }
        /// <summary>
        /// index picks an error by enumeration position. depth then walks its inner chain by the
        /// same rule ErrorsInfo counts with, so valid depths run from 0 to that length minus 1.
        /// With lengths "1,3", index 1 and depth 2 give the innermost exception of the second
        /// error. An index or depth out of range gives null.
        /// </summary>
        public static Exception SelectError(ICollection errors, int depth, int index)
        {
            if (errors == null) { return null; }
            Exception err = null;
            int i = 0;
            // A foreach typed as Exception casts each item, so a non-Exception item throws here.
            foreach (Exception e in errors)
            {
                if (i++ == index)
                {
                    err = e;
                    break;
                }
            }
            i = 0;
            while (err != null)
            {
                if (i++ == depth) { return err; }
                AppException app = err as AppException;
                if (app == null) { break; }
                err = app.InnerException;
                if (err == null) { break; }
            }
            return null;
        }
        public static Exception SelectPrimaryErrorFromDictionary(IDictionary dict)
        {
            return SelectErrorFromDictionary(dict, 0, 0, false);
        }
        /// <summary>
        /// bQuoteForXaml switches the source list from "%errors" to "%errors-new".
        /// </summary>
        public static Exception SelectErrorFromDictionary(IDictionary dict, int depth, int index, bool bQuoteForXaml)
        {
            if (dict == null) { return null; }
            return SelectError((ICollection)dict[bQuoteForXaml ? "%errors-new" : "%errors"], depth, index);
        }
		/// <summary>
		/// An empty string becomes two quote marks, and a string with a space or tab is quoted by
		/// StringUtils.StringQuote, so either stays one token. Anything else is returned as is, and
		/// null throws.
		/// </summary>
		public static string ToTestLiteral(string str)
		{
			if (str.Length == 0) { return "\"\""; }
			if (str.IndexOfAny(s_WhitespaceArray) >= 0)
			{
				return StringUtils.StringQuote(str);
			}
			return str;
		}
		private static Char[] s_WhitespaceArray = new char[] { ' ','\t' };
        /// <summary>
        /// True for a null dictionary or a null "%result" entry.
        /// </summary>
        public static bool HasNoValue(IDictionary dict)
        {
            if (dict == null) { return true; }
            if (dict["%result"] == null) { return true; }
            return false;
        }
        /// <summary>
        /// A null dictionary yields the raw "&lt;null/&gt;" sentinel in every mode. Otherwise the
        /// entry under key is formatted, and a null entry shows as the null token.
        /// </summary>
        public static string ToDisplayString(IDictionary dict, string key, DisplayModeName mode)
        {
            if (dict == null) { return s_NullRequest; }
            return ToDisplayString(dict[key], mode);
        }
        public static string ToDisplayString(IDictionary dict, DisplayModeName mode)
        {
            return ToDisplayString(dict, "%result", mode);
        }
        /// <summary>
        /// Dispatches on the runtime type. Null becomes "{null}" in String mode or "&lt;null/&gt;"
        /// in both XML modes, the same text as the null-request sentinel. A nested dictionary is
        /// shown through its own "%result" entry, and automation Values through their XML or
        /// ToString. Anything else shows as its type name and ToString text, so 42 in String mode
        /// gives "{System.Int32{42}}".
        /// </summary>
        public static string ToDisplayString(object obj, DisplayModeName mode)
        {
            string t;
            if (obj == null)
            {
                t = ToTokenDisplayString("null", mode);
            }
            else if (obj is string)
            {
                t = ToDisplayString((string)obj, mode);
            }
            else if (obj is IDictionary)
            {
                t = ToDisplayString((IDictionary)obj, mode);
            }
            else if (obj is Mathcad.Automation.Value)
            {
                t = ToDisplayString((Mathcad.Automation.Value)obj, mode);
            }
            else
            {
                t = ToTypedDisplayString(obj.GetType().ToString(), obj.ToString(), mode);
            }
            return t;
        }
        /// <summary>
        /// The three request sentinels pass through untouched, so they stay recognisable in output.
        /// Any other string is wrapped like other typed values, so "abc" in String mode becomes
        /// "{String{abc}}".
        /// </summary>
        public static string ToDisplayString(string str, DisplayModeName mode)
        {
            if (str.Equals(s_PendingRequest) || str.Equals(s_PlaceholderRequest) || str.Equals(s_NullRequest))
                return str;
            return ToTypedDisplayString("String", str, mode);
        }
        /// <summary>
        /// Returns null unless obj is an automation Value whose proxy for the chosen simplification
        /// is non-null, in which case it returns that proxy's AsScalar view.
        /// </summary>
        public static Mathcad.Automation.IScalarValueProxy ToScalarValueProxy(object obj, bool simplified)
        {
            Mathcad.Automation.IScalarValueProxy result = null;
            if (obj is Mathcad.Automation.Value)
            {
                Mathcad.Automation.IValueProxy valueProxy = ((Mathcad.Automation.Value)obj).GetProxy(simplified);
                if (valueProxy != null)
                    result = valueProxy.AsScalar;
            }
            return result;
        }
        
        static public void ToDisplayMatrixShowInternal(int i, int j, ref Mathcad.Automation.MatrixValue v, ref List<string> result, ref StringBuilder superIndex, bool simplify, ShowScalarModeName ssm, MatrixDirectionName smd)
        {
            Mathcad.Automation.Value element = (Mathcad.Automation.Value)v.GetElement(i, j); 
            if (element is Mathcad.Automation.MatrixValue)
            {
                // Each nested matrix gets its own copy of the path, so positions of sibling
                // elements never pile up in the caller's builder.
                StringBuilder newSuperIndex = new StringBuilder(superIndex.ToString());
                if (newSuperIndex.Length != 0)
                    newSuperIndex.Append('|');
                newSuperIndex.AppendFormat("{0},{1}", i, j);
                ToDisplayMatrixShow((Mathcad.Automation.MatrixValue)element, result, newSuperIndex, simplify, ssm, smd);
            }
            else
            {
                Mathcad.Automation.IScalarValueProxy scalarValueProxy = CommandUtils.ToScalarValueProxy(element, simplify);
                // In Multiple mode a scalar gives three lines, for real part, imaginary part and
                // units, each with its own XML. Any other element, or a scalar without a proxy,
                // gives one "assert value" line with the element's whole XML.
                if ((scalarValueProxy != null) && (ssm == ShowScalarModeName.Multiple))
                {
                    StringBuilder tempResult = new StringBuilder("assert realpart {0}@");
                    if (superIndex.Length != 0)
                        tempResult.AppendFormat("{0}|", superIndex.ToString());
                    tempResult.AppendFormat("{0},{1} = {2}", i, j, CommandUtils.scalarPartXML(scalarValueProxy, true));
                    result.Add(tempResult.ToString());
                    tempResult = new StringBuilder("assert imagpart {0}@");
                    if (superIndex.Length != 0)
                        tempResult.AppendFormat("{0}|", superIndex.ToString());
                    tempResult.AppendFormat("{0},{1} = {2}", i, j, CommandUtils.scalarPartXML(scalarValueProxy, false));
                    result.Add(tempResult.ToString());
                    tempResult = new StringBuilder("assert unitpart {0}@");
                    if (superIndex.Length != 0)
                        tempResult.AppendFormat("{0}|", superIndex.ToString());
                    tempResult.AppendFormat("{0},{1} = {2}", i, j, CommandUtils.unitPartXML(scalarValueProxy));
                    result.Add(tempResult.ToString());
                }
                else
                {
                    StringBuilder tempResult = new StringBuilder("assert value {0}@");
                    if (superIndex.Length != 0)
                        tempResult.AppendFormat("{0}|", superIndex.ToString());
                    tempResult.AppendFormat("{0},{1} = {2}", i, j, CommandUtils.ToXML(element, simplify));
                    result.Add(tempResult.ToString());
                }
            }
        }
        /// <summary>
        /// The chosen traversal order is passed down, so nested matrices are walked in the same
        /// order as the outer one. result is filled in place and also returned.
        /// </summary>
        static public List<string> ToDisplayMatrixShow(Mathcad.Automation.MatrixValue v, List<string> result, StringBuilder superIndex, bool simplify, ShowScalarModeName ssm, MatrixDirectionName smd)
        {
            switch (smd)
            {
                case MatrixDirectionName.RowMajor: 
                    return ToDisplayMatrixShowRowMajor(ref v, ref result, ref superIndex, simplify, ssm, smd);
                
                case MatrixDirectionName.ColumnMajor:
                    return ToDisplayMatrixShowColumnMajor(ref v, ref result, ref superIndex, simplify, ssm, smd);
                
                default:
                    throw new Exception("Missing case in ToDisplayMatrixShow.");
            }
            
        }
        /// <summary>
        /// Column j is outer, so a 2x2 matrix is visited (0,0), (1,0), (0,1), (1,1).
        /// </summary>
        static public List<string> ToDisplayMatrixShowColumnMajor(ref Mathcad.Automation.MatrixValue v, ref List<string> result, ref StringBuilder superIndex, bool simplify, ShowScalarModeName ssm, MatrixDirectionName smd)
        {
            for (int j = 0; j < v.Cols; j++)
            {
                for (int i = 0; i < v.Rows; i++)
                {
                    ToDisplayMatrixShowInternal(i, j, ref v, ref result, ref superIndex, simplify, ssm, smd);
                }
            }
            return result;
        }
        /// <summary>
        /// Row i is outer, so a 2x2 matrix is visited (0,0), (0,1), (1,0), (1,1).
        /// </summary>
        static public List<string> ToDisplayMatrixShowRowMajor(ref Mathcad.Automation.MatrixValue v, ref List<string> result, ref StringBuilder superIndex, bool simplify, ShowScalarModeName ssm, MatrixDirectionName smd)
        {
            for (int i = 0; i < v.Rows; i++)
            {
                for (int j=0;j< v.Cols;j++)
                {
                    ToDisplayMatrixShowInternal(i, j, ref v, ref result, ref superIndex, simplify, ssm, smd);
                }
            }
            return result;
        }

        public static string ToXML(Mathcad.Automation.Value v, bool simplify)
        {
            return XmlUtils.StripXmlnsAttrs(v.XML(simplify));
        }
        /// <summary>
        /// location is a path of (row, column) pairs, each stepping into the element of the matrix
        /// reached so far; an empty path gives the proxy of v itself. Each First and Second must be
        /// a boxed int, and every step but the last must land on a matrix, or a cast throws.
        /// </summary>
        public static Mathcad.Automation.IValueProxy ToValueProxyMatrixElement(Mathcad.Automation.MatrixValue v, List<System.Web.UI.Pair> location, bool simplify)
        {
            Mathcad.Automation.Value valueProxy = v;
            
            foreach (System.Web.UI.Pair p in location)
            {
                valueProxy = (Mathcad.Automation.Value)((Mathcad.Automation.MatrixValue)valueProxy).GetElement((int)p.First, (int)p.Second);
            }
            return valueProxy.GetProxy(simplify);
        }
        /// <summary>
        /// Same path walk as ToValueProxyMatrixElement, returning the reached element's XML instead
        /// of its proxy.
        /// </summary>
        public static string ToDisplayMatrixElement(Mathcad.Automation.MatrixValue v, List<System.Web.UI.Pair> location, bool simplify)
        {
            Mathcad.Automation.Value valueElement = v;
            foreach (System.Web.UI.Pair p in location)
            {
                valueElement = (Mathcad.Automation.Value)((Mathcad.Automation.MatrixValue)valueElement).GetElement((int)p.First, (int)p.Second);
            }
            return CommandUtils.ToXML(valueElement, simplify); 
        }
        /// <summary>
        /// The two XML modes differ only in the simplify flag passed to ToXML.
        /// </summary>
        public static string ToDisplayString(Mathcad.Automation.Value v, DisplayModeName mode)
        {
            string t;
            if (v == null)
            {
                t = ToTokenDisplayString("null", mode);
            }
            else
            {
                switch (mode)
                {
                    case DisplayModeName.SimplifiedXML:
                    case DisplayModeName.UnsimplifiedXML:
                        t = ToXML(v, mode == DisplayModeName.SimplifiedXML);
                        break;
                    case DisplayModeName.String:
                        t = v.ToString();
                        break;
                    default:
                        throw BadDisplayMode(mode);
                }
            }
            return t;
        }
    
        /// <summary>
        /// Writes one element, "ml:real" or "ml:imag", holding the chosen part in round-trip ("R")
        /// form with the invariant culture. So a real part of 0.1 reads "0.1" on any locale and
        /// parses back to the same double.
        /// </summary>
        public static string scalarPartXML(Mathcad.Automation.IScalarValueProxy svp, bool real)
        {
            System.IO.StringWriter s = new System.IO.StringWriter();
            System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(s);
            xmlWriter.WriteStartElement(real? "ml:real" : "ml:imag");
            if (real)
                xmlWriter.WriteString(svp.RealPart.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            else
                xmlWriter.WriteString(svp.ImagPart.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));

            xmlWriter.WriteEndElement();

            return s.ToString();

        }
        /// <summary>
        /// No units gives an empty string, so the matching assert line ends right after "= ".
        /// </summary>
        public static string unitPartXML(Mathcad.Automation.IScalarValueProxy svp)
        {
            if (svp.Units == null)
            {
                return "";
            }
            System.IO.StringWriter s = new System.IO.StringWriter();
            System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter(s);
            svp.WriteUnitsXml(xmlWriter);
            return s.ToString();

        }
        private static Exception BadDisplayMode(DisplayModeName mode)
        {
            return new Exception(string.Format("Unknown display mode: {0}", mode));
        }
        private static Exception BadInputMode(InputModeName mode)
        {
            return new Exception(string.Format("Unknown input mode: {0}", mode));
        }
        /// <summary>
        /// String mode gives "{Type{text}}". The XML modes put the type in a comment and the text
        /// in a CDATA section that starts with a newline.
        /// </summary>
        private static string ToTypedDisplayString(string typename, string str, DisplayModeName mode)
        {
            switch (mode)
            {
                case DisplayModeName.String:
                    return "{" + typename + "{" + str + "}}";
                case DisplayModeName.SimplifiedXML:
                case DisplayModeName.UnsimplifiedXML:
                    return string.Format("<!--Type={0}--><![CDATA[\n{1}]]>", typename, str);
                default:
                    throw BadDisplayMode(mode);
            }
        }
        /// <summary>
        /// XML modes give "&lt;name/&gt;" through s_TokenDisplayFormat, and String mode gives
        /// "{name}".
        /// </summary>
        private static string ToTokenDisplayString(string tokenName, DisplayModeName mode)
        {
            if (mode == DisplayModeName.SimplifiedXML || mode == DisplayModeName.UnsimplifiedXML)
            {
                return string.Format(s_TokenDisplayFormat, tokenName);
            }
            return "{" + tokenName + "}";
        }
    #endregion
    #region Constant Strings
        public static string NoError { get { return s_NoError; } }
        public static string InternalRegion { get { return s_InternalRegion; } }
        public static string UnknownRegion { get { return s_UnknownRegion; } }
        public static string PlaceholderRequest { get { return s_PlaceholderRequest; } }
        public static string PendingRequest { get { return s_PendingRequest; } }
        /// <summary>
        /// Static field initializers run in textual order, so the aliases below copy "NO_ERROR"
        /// only because s_NoError is declared first.
        /// </summary>
        private static string s_NoError = "NO_ERROR";
        private static string s_ErrLoc_NoLoc = s_NoError;
        private static string s_NoErrorData = "NO_ERROR_DATA";
        private static string s_InternalError = "INTERNAL_ERROR";
        private static string s_NoErrTag = s_NoError;
        private static string s_NoErrRegionNum = s_NoError;
        private static string s_NoErrRegionTag = s_NoError;
        private static string s_InternalRegion = "INTERNAL_REGION";
        private static string s_UnknownRegion = "UNKNOWN_REGION";
        private static string s_NoLabels = "NO_LABELS";
        private static string s_NoHandle = "NO_HANDLE";
        private static string s_NoTime = "NO_TIME";
        //These three must be different.
        private static string s_PlaceholderRequest = "<placeholder/>";
        private static string s_PendingRequest     = "<pending/>";
        private static string s_NullRequest        = "<null/>";
        /// <summary>
        /// Runs after every static field initializer, including s_TokenDisplayFormat declared below
        /// it, and fills the metadata once per process.
        /// </summary>
        static CommandUtils()
        {
            OperatingSystem os = Environment.OSVersion;
            s_OperatingSystemVersionName = os.ToString();
            s_OperatingSystemServicePack = os.ServicePack; // will be the empty string if none
            bool bThereIsAServicePack = (s_OperatingSystemServicePack.Length > 0);
            // A trailing service pack name is cut off here so it can be added back once, after the
            // product name, at the end.
            if (bThereIsAServicePack && s_OperatingSystemVersionName.EndsWith(s_OperatingSystemServicePack))
            {
                s_OperatingSystemVersionName = s_OperatingSystemVersionName.Substring(0, s_OperatingSystemVersionName.Length - s_OperatingSystemServicePack.Length).TrimEnd(StringUtils.Whitespace);
            }
            //Adjust the operating systems name:
            try
            {
                // Reads the product name from the registry, using "Unknown" when that value is
                // absent; if the read throws, the text built so far is kept. A version text of
                // "Microsoft Windows NT <n>" becomes "<product> (NT <n>)", followed by ", <service
                // pack>" when there is one.
                string system_name = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows NT\\CurrentVersion", "ProductName", "Unknown");
                string to_delete = "Microsoft Windows ";
                if (s_OperatingSystemVersionName.StartsWith(to_delete))
                {
                    s_OperatingSystemVersionName = s_OperatingSystemVersionName.Substring(to_delete.Length);
                }
                s_OperatingSystemVersionName = string.Format("{0} ({1})", system_name, s_OperatingSystemVersionName);
            }
            catch (Exception)
            {
                //Just leave the string as it came.
            }
            //And finally, tack on the service pack (if any):
            if (bThereIsAServicePack)
            {
                s_OperatingSystemVersionName = string.Format("{0}, {1}", s_OperatingSystemVersionName, s_OperatingSystemServicePack);
            }
            // OS and process bitness are reported separately, since a 32-bit process can run on a
            // 64-bit system.
            s_OperatingSystemAddressType = Environment.Is64BitOperatingSystem ? "64-bit operating system" : "32-bit operating system";
            s_OperatingSystemProcessType = Environment.Is64BitProcess ? "64-bit process" : "32-bit process";
            // The fallback stays only if reading the variable throws. An unset variable makes
            // GetEnvironmentVariable return null, which then replaces it. The same holds for the
            // host and user names below.
            s_ProcessorArchitecture = "unknown";
            try
            {
                s_ProcessorArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            }
            catch (Exception)
            { }
            s_ComputerHostName = "localhost";
            try
            {
                s_ComputerHostName = Environment.GetEnvironmentVariable("COMPUTERNAME");
            }
            catch (Exception)
            { }
            s_ComputerUserName = "user";
            try
            {
                s_ComputerUserName = Environment.GetEnvironmentVariable("USERNAME");
            }
            catch (Exception)
            { }
        }
        private static string s_TokenDisplayFormat = "<{0}/>";
		#region existing methods
		/// <summary>
		/// Whole percent of n over m, rounded down: 1 of 3 gives "33%" and 2 of 3 gives "66%". A
		/// zero total gives "100%", and the "##0" format still prints "0%" for a zero count.
		/// </summary>
		public static string percentage(int n, int m)
		{
			if (m == 0) { return "100%"; }
			return string.Format("{0:##0}%", System.Math.Floor((n * 100d) / m));
		}
		#endregion
    #endregion
    }
}
