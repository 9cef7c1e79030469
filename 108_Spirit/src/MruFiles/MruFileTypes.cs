using System;
namespace Spirit.MruFiles
{
    /// <summary>
    /// Flags so one file can carry several kinds; the combined members are bitwise unions of the
    /// single bits.
    /// </summary>
    [Flags]
    public enum MruFileTypes
    {
        NoType = 0,
        RegularMruFileType = 1,
        NewFromTemplatesMruFileType = 2,
        RegularTemplateMruFileType = 4,
        MruFileTypeForTemplates = NewFromTemplatesMruFileType+RegularTemplateMruFileType,
        /// <summary>
        /// Equals 7, all three single bits set.
        /// </summary>
        MruFileTypeThatIsBothRegularAndTemplate = MruFileTypeForTemplates+RegularMruFileType
    }
}
