/*
 * Builds an include-worksheet reference to the given path. It sets the last-saved date to the
 * maximum date in invariant format, turns off cache use, leaves no item id, and attaches a
 * ConvertToDoc conversion-loss annotation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Valbeza.Controls.Core.MC14Conversion;
using Valbeza.PersistentData;

namespace Valbeza.PersistentDataObjects
{
    public static class IncludeWorksheetTypeDataObjectsCreator
    {
        public static includeWorksheetType CreateMC14IncludeWorksheetDataObject(string filePath)
        {
            return new includeWorksheetType
            {
                href = filePath,
                lastsaveddate = DateTime.MaxValue.ToString(CultureInfo.InvariantCulture),
                usedcache = false,
                itemidref = null,
                MC14ConversionLossAnnotationsLocal = new List<string> { MC14ConversionAnnotationType.ConvertToDoc.ToString() }
            };
        }
    }
}
