/*
 * Creates page break regions and returns null instead of throwing.
 */
using System;
using Valbeza.Controls.Core.Serialization;
using System.Windows;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    ///  Creates page break region types.
    /// </summary>
    public static class PageBreakTypeDataObjectsCreator
    {
        public static worksheetRegionTypePageBreak Create()
        {
            try
            {
                return new worksheetRegionTypePageBreak();
            }
            catch (Exception exception)
            {
                Valbeza.DebugTools.LogError("Exception thrown during pageBreakType creation: " + exception);
                return null;
            }
        }
    }
}
