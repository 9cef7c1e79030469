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
        MruFileTypeThatIsBothRegularAndTemplate = MruFileTypeForTemplates+RegularMruFileType,
        /// <summary>
        /// The bits by file kind, as the MRU manager sets them: a worksheet is a regular file, a
        /// template is both a regular template and one that new worksheets are made from.
        /// </summary>
        MXCD = RegularMruFileType,
        MCTX = RegularTemplateMruFileType,
        Template = NewFromTemplatesMruFileType
    }
}
