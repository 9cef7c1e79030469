/*
 * Shared state for file-input and file-output regions: an output expression parsed from XML, plus
 * the file format, file name, worksheet name, data range, decimal and path flags, and row and
 * column bounds. Each value is stored as given. Subclasses pass themselves, carrying these values,
 * to their data-object creators.
 */
using System.Runtime.InteropServices;
using System.Xml;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter
{
    [Guid("A0C37BE5-571B-4a95-B763-A06DD72037AB")]
    [ComVisible(false)]
    public abstract class FileInputOutputBaseRegion : BaseRegion,
                                                      IMathcad14FileInputOutputBase
    {
        protected FileInputOutputBaseRegion(string regionData)
            : base(regionData)
        { }

        #region Implementation of IMathcad14FileInputOutputBase

        public XmlElement OutputExpression { get; private set; }
        public void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output)
        {
            OutputExpression = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(output);
        }

        public Mathcad14ComponentInputOutputFileFormat FileFormat { get; private set; }
        public void SetFileFormat(uint format)
        {
            // The numeric format is cast to Mathcad14ComponentInputOutputFileFormat without
            // checking that it is a defined member.
            FileFormat = (Mathcad14ComponentInputOutputFileFormat)format;
        }

        public string FileName { get; private set; }
        public void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName)
        {
            FileName = fileName;
        }

        public bool UseCommaAsDecimal { get; set; }

        public bool UseRelativePath { get; set; }

        public string DataRangeAsString { get; private set; }
        public void SetDataRangeAsString([MarshalAs(UnmanagedType.BStr)] string dataRange)
        {
            DataRangeAsString = dataRange;
        }

        public string Worksheet { get; private set; }
        public void SetWorksheetName([MarshalAs(UnmanagedType.BStr)] string worksheetName)
        {
            Worksheet = worksheetName;
        }

        /// <summary>
        /// Row and column bounds are stored as set; nothing here checks that a start comes before
        /// its stop.
        /// </summary>
        public int StartAtRow { get; set; }

        public int StopAtRow { get; set; }

        public int StartAtColumn { get; set; }

        public int StopAtColumn { get; set; }
        #endregion
    }
}
