using System;

namespace Valbeza.Controls
{
	[Flags]
	public enum MruFileTypes
	{
		NoType					= 0,

		RegularMruFileType		= 1 << 0,
		NewFromTemplatesMruFileType		= 1 << 1,
		RegularTemplateMruFileType	= 1 << 2,

        /// <summary>
        /// Composite masks that overlap, because both include RegularTemplateMruFileType.
        /// </summary>
        MruFileTypeForTemplates     = NewFromTemplatesMruFileType | RegularTemplateMruFileType,
		MruFileTypeThatIsBothRegularAndTemplate = RegularMruFileType | RegularTemplateMruFileType,

		/// <summary>
		/// The lists of the application menu: worksheets, templates, and both with the templates
		/// new worksheets are made from.
		/// </summary>
		Documents = RegularMruFileType,
		Templates = RegularTemplateMruFileType,
		MixedDocuments = RegularMruFileType | RegularTemplateMruFileType | NewFromTemplatesMruFileType,
	}
}
