/*
 * Keeps a custom spelling dictionary as a UTF-8 file of one word per line. Its path comes from
 * settings, with a default under local application data. When enabled, the words are mirrored into
 * a Windows speller .dic file written as UTF-16. The static constructor resolves both paths and
 * mirrors the current file once. Adding or removing a word reads the file, edits the list, writes
 * it back and mirrors it again. Failures are reported as assertions and give false instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using Valbeza.IO;

namespace Valbeza.Controls.Text
{
    public static class DictionaryHelper
    {
        internal const int MaxDictionaryWordLength = 128;

        internal static readonly TextFromRunsStops DictionaryWordStopFlags = TextFromRunsStops.StopOnWhitespace | TextFromRunsStops.StopOnPunctuation;

        /// <summary>
        /// After the static constructor this is always an absolute file URI, either from settings
        /// or the default path.
        /// </summary>
        public static Uri WpfSpellerCustomDictionaryUri { get; }
        /// <summary>
        /// Empty when the Windows mirror is disabled, and every mirror write is then skipped.
        /// </summary>
        private static string WindowsSpellerCustomDictionaryPath { get; }

        static DictionaryHelper()
        {
            DebugTools.DevAssert(DictionaryWordStopFlags == (TextFromRunsStops.StopOnWhitespace | TextFromRunsStops.StopOnPunctuation));

            var defaultDictionaryPath = FileUtils.GetLocalApplicationDataPath(appendTrailingSlash: false) + @"\SpellCheck\MathcadDictionary.lex";
            var settings = Properties.Settings.Default;
            // The setting is accepted only if, after expanding environment variables, it parses as
            // an absolute URI with the file scheme. Otherwise the failure is asserted and the
            // default path is used.
            if (!Uri.TryCreate(Environment.ExpandEnvironmentVariables(settings.DictionaryPath), UriKind.Absolute, out var dictionaryUri) || !dictionaryUri.IsFile)
            {
                DebugTools.FailAssertion(settings.DictionaryPath);
                dictionaryUri = new Uri(defaultDictionaryPath, UriKind.Absolute);
            }
            WpfSpellerCustomDictionaryUri = dictionaryUri;

            if (DebugTools.IsDebug)
            {
                var entryAssemblyName = Assembly.GetEntryAssembly()?.GetName();
                // When running unit tests, we won't be in Prime
                if (entryAssemblyName?.Name == "MathcadPrime")
                {
                    var settingsDefaultDictionaryPath = settings.Properties["DictionaryPath"]?.DefaultValue as string;
                    if (settingsDefaultDictionaryPath != null)
                    {
                        settingsDefaultDictionaryPath = Environment.ExpandEnvironmentVariables(settingsDefaultDictionaryPath);
                    }
                    else
                    {
                        settingsDefaultDictionaryPath = string.Empty;
                    }
                    DebugTools.DevAssert(defaultDictionaryPath.Equals(settingsDefaultDictionaryPath), defaultDictionaryPath + ", " + settingsDefaultDictionaryPath);
                }
            }

            var dictionaryName = Path.GetFileNameWithoutExtension(WpfSpellerCustomDictionaryUri.LocalPath);
            // The mirror is set up only when the setting enables it, the OS is Windows 8.1 or
            // later, and the dictionary has a file name. The mirror file takes that name with a
            // .dic extension, so "Words.lex" maps to "Words.dic" in the roaming Spelling folder.
            WindowsSpellerCustomDictionaryPath =
                (settings.UseWindowsDictionary && SystemInfo.IsWindows8Point1orGreater() && DebugTools.DevAssert(dictionaryName.IsNotEmpty()).Passed) ?
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Microsoft\Spelling\" + dictionaryName + ".dic":
                string.Empty;


            try
            {
                // A missing dictionary file gives an empty list. Mirroring that deletes any
                // existing Windows file.
                var lines = File.Exists(WpfSpellerCustomDictionaryUri.LocalPath) ?
                               File.ReadAllLines(WpfSpellerCustomDictionaryUri.LocalPath, Encoding.UTF8).ToList() as IList<string> :
                               new List<string>();
                SynchronizeWindowsSpellerCustomDictionary(in lines);
            }
            catch (Exception ex)
            {
                DebugTools.FailAssertion(ex);
            }
        }

        public static bool IsWindowsSpellerCustomDictionaryValid => WindowsSpellerCustomDictionaryPath.IsNotEmpty();

        public static bool AddWordToDictionary(string word)
        {
            return UpdateCustomDictionary(word, null);
        }

        public static bool RemoveFromDictionary(string word)
        {
            return UpdateCustomDictionary(null, word);
        }

        /// <summary>
        /// At least one word must be non-empty, or false is returned without touching files.
        /// Removal runs before adding, so passing the same word to both leaves it present. The
        /// result is the mirror's result, and any exception gives false.
        /// </summary>
        private static bool UpdateCustomDictionary(string wordToAdd, string wordToRemove)
        {
            var addNewWord = wordToAdd.IsNotEmpty();
            var removeWord = wordToRemove.IsNotEmpty();
            if (DebugTools.DevAssert(addNewWord || removeWord).Failed)
                return false;

            var customDictionaryPath = WpfSpellerCustomDictionaryUri.LocalPath;
            var result = false;
            try
            {
                var directory = Path.GetDirectoryName(customDictionaryPath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                var lines = File.Exists(customDictionaryPath) ?
                    File.ReadAllLines(customDictionaryPath, Encoding.UTF8).ToList() :
                    new List<string>();
                if (removeWord)
                {
                    // Every ordinal match is removed, so ["a","b","a"] with "a" removed becomes
                    // ["b"].
                    lines.RemoveAll(word => word.Equals(wordToRemove, StringComparison.Ordinal));
                }

                // Matching is ordinal, so "Word" and "word" are separate entries. A word already
                // present is not added twice.
                if (addNewWord && lines.Find(word => word.Equals(wordToAdd, StringComparison.Ordinal)) == null)
                {
                    lines.Add(wordToAdd);
                }
                File.WriteAllLines(customDictionaryPath, lines, Encoding.UTF8);
                // An argument passed with the in modifier must be a variable of exactly the
                // parameter's type, so the List is first assigned to an IList<string> variable.
                IList<string> lines2 = lines;
                result = SynchronizeWindowsSpellerCustomDictionary(in lines2);
            }
            catch (Exception ex)
            {
                result = false;
                DebugTools.FailAssertion(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns false only for a null list or an exception. With no mirror path it writes
        /// nothing and returns true. A non-empty list overwrites the file as UTF-16, and an empty
        /// one deletes the file if it exists.
        /// </summary>
        internal static bool SynchronizeWindowsSpellerCustomDictionary(in IList<string> lines)
        {
            if (DebugTools.AssertNotNull(lines).Failed)
                return false;

            var result = false;
            try
            {
                if (WindowsSpellerCustomDictionaryPath.IsNotEmpty())
                {
                    var directory = Path.GetDirectoryName(WindowsSpellerCustomDictionaryPath);
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    if (lines.Count != 0)
                    {
                        File.WriteAllLines(WindowsSpellerCustomDictionaryPath, lines, Encoding.Unicode);
                    }
                    else if (File.Exists(WindowsSpellerCustomDictionaryPath))
                    {
                        File.Delete(WindowsSpellerCustomDictionaryPath);
                    }
                }

                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                DebugTools.FailAssertion(ex);
            }
            return result;
        }
    }
}
