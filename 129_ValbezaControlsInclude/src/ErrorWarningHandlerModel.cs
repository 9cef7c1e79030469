/*
 * Keeps the errors and warnings reported for included worksheets, turns their codes into display
 * text through a resource dictionary, and converts them to and from a serializable array form.
 * Callers push codes through UpdateErrors and UpdateWarnings. These replace or drop existing
 * entries keyed by path indexes and build new entries with text. Lists assigned from outside get
 * any missing texts filled in, and setting PathIndexes trims both lists to the entries for that
 * one path. File paths in texts are shown relative to the directory returned by the supplied
 * delegate, unless they are marked rooted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Include;
using System.Windows;
using System.Linq;
using Valbeza.IO;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Include
{
    internal class ErrorWarningHandlerModel
    {
        private ErrorsList _errorsList;
        private WarningsList _warningsList;
        private readonly ResourceDictionary _resources;
        private readonly Func<string> _getCwd; // Current Directory where this worksheet was opened.
        /// <summary>
        /// Path key of the entries this model owns. It stays null until PathIndexes is set to a
        /// non-null value, and from then on entries with any other key are removed.
        /// </summary>
        private string _pathIndexes;

        /// <summary>
        /// Joins the conflict prefix and the setting codes into one stored warning code; ParseCode
        /// splits on it, while GetWarningCodeForDiffSetting writes the same "#" as a literal.
        /// </summary>
        public const string WarningCodesSeparator = "#";

        /// <summary>
        /// Every message text is read from resources by key. getCwd is called each time a
        /// non-rooted file name is shown, so the directory current at text-building time is used,
        /// and it may be null.
        /// </summary>
        internal ErrorWarningHandlerModel([NotNull] ResourceDictionary resources, Func<string> getCwd)
        {
            _resources = resources;
            _getCwd = getCwd;
            _errorsList = new ErrorsList();
            _warningsList = new WarningsList();
            _pathIndexes = null;
        }

        internal string PathIndexes
        {
            // A null value is ignored, so the last non-null key stays. Entries with a null key
            // first take on the new key and so survive the filter; every other entry whose key
            // differs is removed from both lists.
            set { if (value != null) { _pathIndexes = value; FilterOutNotOwnErrorsWarnings(); } }
        }

        internal ErrorsList ErrorsList
        {
            get { return _errorsList; }
            // The previous list is emptied in place before being replaced, so any other holder of
            // that instance sees it cleared. The new value must not be null, since its Count is
            // read; entries in it that have a code but no text get their text built.
            set
            {
                if (_errorsList.Count > 0)
                {
                    _errorsList.Clear();
                }
                _errorsList = value;
                if (_errorsList.Count > 0)
                {
                    UpdateErrorStruct();
                }
            }
        }

        internal WarningsList WarningsList
        {
            get { return _warningsList; }
            // Same replace-and-fill steps as ErrorsList, but the texts are rebuilt from the stored
            // composite warning codes.
            set
            {
                if (_warningsList.Count > 0)
                {
                    _warningsList.Clear();
                }
                _warningsList = value;
                if (_warningsList.Count > 0)
                {
                    UpdateWarningStruct();
                }
            }
        }

        /// <summary>
        /// Maps each entry to the stored form, with the file name already turned relative to the
        /// current directory. Every item must be an IncludeWorksheetErrorWarningData, or Cast
        /// throws, and an empty list gives null rather than an empty array.
        /// </summary>
        internal includeWorksheetErrorWarningData[] GetIncludeWorksheetErrorWarningData(IList list)
        {
            if (list.Count > 0)
                return list.Cast<IncludeWorksheetErrorWarningData>().Select(item => new includeWorksheetErrorWarningData { code = item.Code, fileName = GetFilePathRelativeToCwd(new Pair<string, bool>(item.FileName, item.IsPathRooted)), indexes = item.PathIndexes }).ToArray();
            return null;
        }

        /// <summary>
        /// Reverses GetIncludeWorksheetErrorWarningData. Stored names are marked rooted, so
        /// GetFilePathRelativeToCwd later returns them unchanged instead of relativizing them
        /// again. The items are plain IncludeWorksheetErrorWarningData rather than error or warning
        /// subclasses, datas must not be null, and an empty array gives null.
        /// </summary>
        internal IList SetIncludeWorksheetErrorWarningData(includeWorksheetErrorWarningData[] datas)
        {
            if (datas.Length > 0)
                return datas.Cast<includeWorksheetErrorWarningData>().Select(item => new IncludeWorksheetErrorWarningData { Code = item.code, FileName = item.fileName, IsPathRooted = true, PathIndexes = item.indexes }).ToList();
            return null;
        }

        internal void UpdateErrors(string pathIndexes, string errorCode, Pair<string, bool> fileName)
        {
            UpdateErrorsWarnings(pathIndexes, new List<string>() { errorCode }, fileName, NodeMessageAdornerType.Error);
        }

        internal void UpdateWarnings(string pathIndexes, List<string> codes, Pair<string, bool> fileName)
        {
            UpdateErrorsWarnings(pathIndexes, codes, fileName, NodeMessageAdornerType.Warning);
        }

        private void FilterOutNotOwnErrorsWarnings()
        {
            ValidateErrorsWarningsList(_errorsList);
            _errorsList.RemoveAll(error => !string.Equals(error.PathIndexes, _pathIndexes));

            ValidateErrorsWarningsList(_warningsList);
            _warningsList.RemoveAll(warning => !string.Equals(warning.PathIndexes, _pathIndexes));
        }

        private void ValidateErrorsWarningsList(IEnumerable<IncludeWorksheetErrorWarningData> list)
        {
            var errorsWithNullPath = list.Where(error => error.PathIndexes == null);
            // Asserts through DebugTools that no entry lacks a key, then gives any such entry the
            // current key.
            DebugTools.DevAssert(errorsWithNullPath.Count() == 0);
            errorsWithNullPath.Each(error => error.PathIndexes = _pathIndexes);
        }

        /// <summary>
        /// Errors and warnings differ only in target list, factory and removal rule. Error example:
        /// the list holds CalculationFailedErrorCode at "0.1" and FileDoesNotExistErrorCode arrives
        /// for "0.1". The rule returns true, so the old entry is removed and the new one is added.
        /// A sole Reset or CalculationSucceededErrorCode code only removes.
        /// </summary>
        private void UpdateErrorsWarnings(string pathIndexes, List<string> codes, Pair<string, bool> fileName, NodeMessageAdornerType type)
        {
            // An empty code list leaves both lists untouched.
            if (codes.Count == 0)
            {
                return;
            }

            IList errorWarnings;
            DelegateFunction3<IncludeWorksheetErrorWarningData, string, List<string>, Pair<string, bool>> createDelagate;
            DelegateFunction2<bool, string, string> shouldRemovePrevious;
            if (type == NodeMessageAdornerType.Error)
            {
                errorWarnings = ErrorsList;
                createDelagate = CreateError;
                shouldRemovePrevious = ShouldRemovePreviousError;
            }
            else if (type == NodeMessageAdornerType.Warning)
            {
                errorWarnings = WarningsList;
                createDelagate = CreateWarning;
                // Any warning at the same path is replaced by the new one.
                shouldRemovePrevious = (d, e) => { return true; };
            }
            else
            {
                return;
            }

            // Remove existing error/warnings.
            IncludeWorksheetErrorWarningData itemToRemove = null;
            // Only the last matching entry is remembered, so at most one entry is removed per
            // call, even when several share the path.
            foreach (IncludeWorksheetErrorWarningData item in errorWarnings)
            {
                // The == operator on strings compares by value, so two null keys also match.
                if ((item.PathIndexes == pathIndexes))
                {
                    if (IsResetCode(codes) || (shouldRemovePrevious(codes[0], item.Code)))
                    {
                        itemToRemove = item;
                    }
                }
            }
            if (itemToRemove != null)
                errorWarnings.Remove(itemToRemove);

            // Add new error warnings
            if (!IsResetCode(codes) && !IsCalculationSuccedErrorCode(codes))
            {
                // The factory builds the text at this point, so the resource dictionary and the
                // current directory are read now.
                errorWarnings.Add(createDelagate(pathIndexes, codes, fileName));
            }
        }

        private static bool IsResetCode(IList<string> codes)
        {
            // Reset counts only when it is the sole code; a list holding Reset beside other codes
            // is handled as ordinary codes.
            return ((codes.Count == 1) && (codes[0] == IncludeWorksheetErrorWarningData.ResetCode));
        }

        private static bool IsCalculationSuccedErrorCode(IList<string> codes)
        {
            return ((codes.Count == 1) 
                && (codes[0] == IncludeWorksheetErrorWarningData.CalculationSuccededErrorCode));
        }

        internal void ClearErrors()
        {
            ErrorsList.Clear();
        }

        internal void ClearWarnings()
        {
            WarningsList.Clear();
        }

        private string GetFilePathRelativeToCwd(Pair<string, bool> fileName)
        {
            // Rooted names are returned unchanged, and others go through
            // FileUtils.EvaluateRelativePath with the current directory. If the delegate yields
            // null, the result is an empty string rather than the original name.
            string filePath = fileName.First;
            bool isPathRooted = fileName.Second;
            string filePathRelativeToCWD = string.Empty;
            if (isPathRooted)
            {
                filePathRelativeToCWD = filePath;
            }
            else
            {
                string cwd = _getCwd();
                if (cwd != null)
                {
                    filePathRelativeToCWD = FileUtils.EvaluateRelativePath(cwd, filePath, true);
                }
            }
            DebugTools.DevAssert(filePathRelativeToCWD != null);
            return filePathRelativeToCWD;
        }

        /// <summary>
        /// Returns the resource value for the key, which must be a string. A missing key falls back
        /// to the key itself with one "_{i}" placeholder per parameter, so String.Format still
        /// inserts values. For example, FileNotExist with count 1 becomes "FileNotExist_{0}", which
        /// formats to "FileNotExist_a.txt" for the path "a.txt".
        /// </summary>
        private string FindInResource(string resourceCode, int inlineParamCount)
        {
            if (_resources.Contains(resourceCode))
            {
                return (string)_resources[resourceCode];
            }
            else
            {
                for (int i = 0; i < inlineParamCount; i++)
                {
                    resourceCode = resourceCode + "_{" + i.ToString() + "}";
                }
                return resourceCode;
            }
        }

        /// <summary>
        /// The resource text is expected to hold a single {0} placeholder for the file path; a null
        /// resource value yields an empty string.
        /// </summary>
        private string GetErrorTextByCode(string errorCode, Pair<string, bool> fileName)
        {
            string errorText = "";
            string errorTextInGenericStringFormat = FindInResource(errorCode, 1);
            if (errorTextInGenericStringFormat != null)
            {
                string filePathRelativeToCWD = GetFilePathRelativeToCwd(fileName);
                errorText = String.Format(errorTextInGenericStringFormat, filePathRelativeToCWD);
            }

            return errorText;
        }

        private static bool ShouldRemovePreviousError(string newErrorCode, string oldErrorCode)
        {
            // The && binds tighter than ||, so this reads: new != Failed || ((new == Succeeded ||
            // new == Failed) && old == Failed). Any new code other than CalculationFailedErrorCode
            // replaces the old entry, and a new Failed replaces only an old Failed. With old
            // FileDoesNotExist and new Failed the result is false, so both stay listed.
            return (!newErrorCode.Equals(IncludeWorksheetErrorWarningData.CalculationFailedErrorCode)
                || ((newErrorCode.Equals(IncludeWorksheetErrorWarningData.CalculationSuccededErrorCode))
                    || (newErrorCode.Equals(IncludeWorksheetErrorWarningData.CalculationFailedErrorCode)))
                    && oldErrorCode.Equals(IncludeWorksheetErrorWarningData.CalculationFailedErrorCode));
        }

        private IncludeWorksheetErrorWarningData CreateError(string indexes, List<string> codes, Pair<string, bool> fileName)
        {
            // Only the first code is used, for both the stored code and the text.
            string errorText = GetErrorTextByCode(codes[0], fileName);
            return new ErrorOnIncludeWorksheet { PathIndexes = indexes, FileName = fileName.First, Code = codes[0], Text = errorText , IsPathRooted = fileName.Second};
        }

        private void UpdateErrorStruct()
        {
            // Runs after a list is assigned. Entries that already carry text, or that have no
            // code, are left as they are.
            foreach (ErrorOnIncludeWorksheet error in _errorsList)
            {
                if (!string.IsNullOrEmpty(error.Code) && String.IsNullOrEmpty(error.Text))
                {
                    error.Text = GetErrorTextByCode(error.Code, new Pair<string, bool>(error.FileName, error.IsPathRooted));
                }
            }
        }

        private string GetWarningTextByCodes(List<string> codes, Pair<string, bool> fileName)
        {
            // Cache warnings use their own resource text with no parameters, and any other list is
            // read as setting conflicts; only codes[0] decides which path is taken.
            return IncludeWorksheetErrorWarningData.IsCacheWarningCode(codes[0]) 
                ? FindInResource(codes[0], 0)
                : GetWarningTextOnDiffSettings(codes, fileName);
        }

        private IncludeWorksheetErrorWarningData CreateWarning(string indexes, List<string> codes, Pair<string, bool> fileName)
        {
            // A cache code is stored as given. Conflicts get the composite code, so
            // UpdateWarningStruct can recover the list later, and WarningCount counts every code
            // passed in.
            string warningCode = IncludeWorksheetErrorWarningData.IsCacheWarningCode(codes[0]) ? codes[0] : GetWarningCodeForDiffSetting(codes);
            var warning = new WarningOnIncludeWorksheet { Code = warningCode, 
                                                            PathIndexes = indexes, 
                                                            Text = GetWarningTextByCodes(codes, fileName), 
                                                            WarningCount = codes.Count, 
                                                            FileName = fileName.First, 
                                                            IsPathRooted = fileName.Second};
            return warning;
        }

        private static string GetWarningCodeForDiffSetting(List<string> codes)
        {
            // For the TOL and CWD codes this gives
            // "IncludeControlWarningsConflict#IncludeControlWarningsConflictPropertyNameTOL#IncludeControlWarningsConflictPropertyNameCWD".
            string warningCode = IncludeWorksheetErrorWarningData.ConflictWarningCode;
            codes.ForEach(code => warningCode += ("#" + code));
            return warningCode;
        }

        private static List<string> ParseCode(string code)
        {
            // Splits on the separator and drops the first part, which is the conflict prefix. For
            // "P#A#B", end 1 adds "P", end 3 adds "A", and end -1 adds the rest, "B"; then "P" is
            // removed, leaving [A, B]. A code with no separator, such as a cache code, comes back
            // whole as its only item.
            var individualCodes = new List<string>();
            var startIndex = 0;
            var endIndex = 0;
            while (endIndex >= 0)
            {
                endIndex = code.IndexOf(WarningCodesSeparator, startIndex);
                individualCodes.Add((endIndex > startIndex) ? code.Substring(startIndex, endIndex - startIndex) : code.Substring(startIndex));
                startIndex = endIndex + 1;
            }
            if (individualCodes.Count > 1)
                individualCodes.RemoveAt(0);
            return individualCodes;
        }

        public static string CleanUpLegacyWarnings(string warningCode)
        {
            // Drops the LegacySymbolicEngine conflict segment from a stored code and returns null
            // if only the bare conflict prefix is left. The prefix plus that segment alone gives
            // null, while a code that also names TOL keeps its TOL part.
            string cleanedUpWarning = warningCode;
            if (warningCode.Contains("IncludeControlWarningsConflictPropertyNameLegacySymbolicEngine"))
            {
                cleanedUpWarning = warningCode.Replace("#IncludeControlWarningsConflictPropertyNameLegacySymbolicEngine", String.Empty);
                cleanedUpWarning = (cleanedUpWarning == IncludeWorksheetErrorWarningData.ConflictWarningCode) ? null : cleanedUpWarning;
            }
            return cleanedUpWarning;
        }

        private void UpdateWarningStruct()
        {
            // Stored warnings hold only the composite code, so the count and the text are rebuilt
            // from its parsed parts.
            foreach (WarningOnIncludeWorksheet warning in _warningsList)
            {
                if (!string.IsNullOrEmpty(warning.Code) && String.IsNullOrEmpty(warning.Text))
                {
                    var codes = ParseCode(warning.Code);
                    warning.WarningCount = codes.Count;
                    warning.Text = GetWarningTextByCodes(codes, new Pair<string, bool>(warning.FileName, warning.IsPathRooted));
                }
            }
        }

        private string GetWarningTextOnDiffSettings(List<string> codes, Pair<string, bool> fileName)
        {
            if (codes.Count == 0)
                return null;
            int idx = 0;
            // Joins the resource text of each conflict code with ", ". Then it appends the plural
            // or singular settings word and formats the ConflictWarningCode resource with {0} as
            // that phrase and {1} as the file path. For [TOL, CWD], idx ends at 2, so the plural
            // key is used. idx counts only codes that pass the filter, and the assert expects
            // every code to be a conflict code.
            var conflictItemsSum = codes.Where(IncludeWorksheetErrorWarningData.IsConflictWarningCode).Aggregate("", (current, code) => current + ((idx++ > 0) ? ", " : "") + FindInResource(code, 0));
            DebugTools.DevAssert(idx == codes.Count);
            conflictItemsSum += " " + ((idx > 1) ? FindInResource("IncludeControlWarningsConflictSettings", 0) : FindInResource("IncludeControlWarningsConflictSetting", 0));
            string filePathRelativeToCWD = GetFilePathRelativeToCwd(fileName);
            var text = FindInResource(IncludeWorksheetErrorWarningData.ConflictWarningCode, 0);
            return String.Format(text, conflictItemsSum, filePathRelativeToCWD);
        }
    }
}
