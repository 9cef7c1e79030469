/*
 * Defines the include error and warning codes, which double as keys into the message resources. It
 * also defines the entry types that carry a code, its text, the file name and the path indexes of
 * the include the entry belongs to. Conflict warning codes name individual settings and are
 * grouped, so the handler can tell them apart from cache warnings. Error and warning entries are
 * kept in separate list types, each with a copy constructor.
 */
using System;
using Valbeza.Controls.Core;
using System.Collections.Generic;
using System.Linq;
namespace Valbeza.Controls.Include
{
    public class IncludeWorksheetErrorWarningData
    {
        /// <summary>
        /// Never stored as an entry: a sole Succeeded code only clears the existing entries at that
        /// path.
        /// </summary>
        public const string CalculationSuccededErrorCode = "CalculationSucceededErrorCode";
        /// <summary>
        /// A new error with this code replaces only an earlier error with the same code at that
        /// path; other errors stay beside it.
        /// </summary>
        public const string CalculationFailedErrorCode = "IncludeControlCalculationErrors";
        public const string CalculationFreemiumErrorCode = "IncludeControlCalculationFreemiumErrors";
        public const string FileNotExist = "FileNotExist";
        public const string FileDoesNotExistErrorCode = "IncludeControlErrorsFileDoesNotExist";
        public const string RecursiveInclusionErrorCode = "IncludeControlErrorsRecursive";
        public const string IncorrectFileFormatErrorCode = "IncludeControlErrorsIncorrectFileFormat";
        public const string UnaccesibleFileErrorCode = "IncludeControlErrorsFileCannotBeAccessed";

        public const string CacheUsedWarningCode = "IncludeControlWarningsCache";
        public const string CorruptedCacheWarningCode = "IncludeControlWarningsCorruptedCachedPart";

        /// <summary>
        /// Prefix of every composite conflict code and key of the conflict message, whose text
        /// takes the setting list as {0} and the file path as {1}.
        /// </summary>
        public const string ConflictWarningCode = "IncludeControlWarningsConflict";
        /// <summary>
        /// Plural and singular words appended after the list of conflicting settings.
        /// </summary>
        public const string ConflictSettingsWarningCode = "IncludeControlWarningsConflictSettings";
        public const string ConflictSettingWarningCode = "IncludeControlWarningsConflictSetting";
        public const string ORIGINConflictWarningCode = "IncludeControlWarningsConflictPropertyNameORIGIN";
        public const string TOLConflictWarningCode = "IncludeControlWarningsConflictPropertyNameTOL";
        public const string CTOLConflictWarningCode = "IncludeControlWarningsConflictPropertyNameCTOL";
        public const string CWDConflictWarningCode = "IncludeControlWarningsConflictPropertyNameCWD";
        public const string ApproximateEqualityConflictWarningCode = "IncludeControlWarningsConflictPropertyNameApproximateEquality";
        public const string OriginInStringsConflictWarningCode = "IncludeControlWarningsConflictPropertyNameOriginInStrings";
        public const string StrictSingularityCheckConflictWarningCode = "IncludeControlWarningsConflictPropertyNameStrictSingularityCheck";
        public const string UnitsAndConstantsInSymbolicsConflictWarningCode = "IncludeControlWarningsConflictPropertyNameUnitsAndConstantsInSymbolics";

        /// <summary>
        /// A sole Reset code removes an entry at the path and adds nothing.
        /// </summary>
        public static string ResetCode = "Reset";

        // Warning codes for settings that conflict between the worksheets.
        private static string[] conflictwarnings = new []{ORIGINConflictWarningCode, TOLConflictWarningCode, 
            CTOLConflictWarningCode, CWDConflictWarningCode, ApproximateEqualityConflictWarningCode,
            OriginInStringsConflictWarningCode, StrictSingularityCheckConflictWarningCode, UnitsAndConstantsInSymbolicsConflictWarningCode };

        internal static bool IsConflictWarningCode(string code)
        {
            // Membership test against the eight setting codes above; a null code gives false.
            return conflictwarnings.Contains(code);
        }

        internal static bool IsCacheWarningCode(string code)
        {
            // code must not be null, since Equals is called on it.
            return (code.Equals(CacheUsedWarningCode) || code.Equals(CorruptedCacheWarningCode));
        }

        /// <summary>
        /// Ties an entry to one include; the handler matches on it both to replace entries and to
        /// keep only its own.
        /// </summary>
        public string PathIndexes { get; set; }
        public string FileName { get; set; }
        public string Code { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// When true, the file name is shown as stored; otherwise it is made relative to the
        /// current directory when the text is built.
        /// </summary>
        public bool IsPathRooted { get; set; }
    }

    public class ErrorOnIncludeWorksheet : IncludeWorksheetErrorWarningData
    {
        public ErrorOnIncludeWorksheet() {}
    }

    public class ErrorsList : List<ErrorOnIncludeWorksheet>
    {
        public ErrorsList(ErrorsList list) : base(list) {}
        public ErrorsList() { }
    }

    public class WarningOnIncludeWorksheet : IncludeWorksheetErrorWarningData
    {
        /// <summary>
        /// Number of codes that made up the warning.
        /// </summary>
        public int WarningCount { get; set; }
        public WarningOnIncludeWorksheet() { }

        public enum FieldName {FileName, WarningCode, WarningText, WarningCount};
    }

    public class WarningsList : List<WarningOnIncludeWorksheet>
    {
        public WarningsList() {}
        public WarningsList(WarningsList list)
            : base(list) {}
    }
}
