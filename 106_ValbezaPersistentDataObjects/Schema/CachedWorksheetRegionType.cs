using System;
using System.Xml.Serialization;
using Valbeza.PersistentData;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// A region of the cached copy of an included worksheet (the part under "cachedWorksheet"):
    /// a worksheet region that holds only the kinds of items that take part in calculation.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class cachedWorksheetRegionType : worksheetRegionType
    {
        /// <summary>
        /// Kinds of items the cached copy keeps.
        /// </summary>
        public static readonly Type[] SupportedTypes =
        {
            typeof(mathType), typeof(textType), typeof(solveBlockType), typeof(includeWorksheetType),
            typeof(worksheetRegionTypeSpectable), typeof(AreaType), typeof(excelContainerType), typeof(excelComponentType)
        };
    }
}
