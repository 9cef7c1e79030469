/*
 * Holds one dynamic resource key constant whose string value is the same as its field name.
 */
#region Using directives

using Valbeza.Controls.Core;

#endregion

namespace Valbeza.Controls.Core
{
    public static class DocumentDynamicResourceKeys
    {
        public const string IsDocumentSectionClickableKey = "IsDocumentSectionClickableKey";
    }
}
