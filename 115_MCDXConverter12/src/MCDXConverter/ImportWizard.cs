/*
 * Gathers an import wizard component's settings, as the caller sets them one by one, and then
 * turns the region into an output math region through InputOutputFileDataObjectCreator. Most
 * settings arrive as uint or BStr values: enum settings are cast from their raw numbers, and
 * expressions are parsed into XML. GetAdaptedRegion passes this object, the region XML and the
 * settings to the creator, so every setter should run before it does.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter
{
    [
        Guid("AEA73F38-EF55-45d7-B0E3-2244BEC48AD6"),
        ComVisible(false)
    ]
    public class ImportWizard : BaseRegion, IImportWizard, IMathcad14ImportWizard
    {
        /// <summary>
        /// Stays null until CreateNumberFormat is called; NumberFormat exposes it only through
        /// IMathcad14ResultFormat.
        /// </summary>
        private INumberFormat _numberFormat;
        private int _worksheetNumber;

        public ImportWizard(string regionData)
            : base(regionData)
        { }

        #region IImportWizard Members

        public XmlElement OutputExpression { get; private set; }
        public void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string expression)
        {
            OutputExpression = McdxConverterUtilities.LoadStringToXml(expression);
        }

        public string FileName { get; private set; }
        public void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName)
        {
            FileName = fileName;
        }

        public Mathcad14ComponentImportWizardFileFormat FileFormat { get; private set; }
        public void SetFileFormat(uint format)
        {
            // The cast does no range check: a number with no matching named member is stored as
            // that raw value. The other uint setters below work the same way.
            FileFormat = (Mathcad14ComponentImportWizardFileFormat)format;
        }

        public bool UseRelativePath { get; set; }
        public bool DisplayAsIcon { get; set; }

        public IMathcad14ResultFormat NumberFormat
        {
            // Returns null if CreateNumberFormat has not been called, or if the created object
            // does not implement IMathcad14ResultFormat.
            get { return _numberFormat as IMathcad14ResultFormat; }
        }

        public Mathcad14ComponentDelimiter Delimiter { get; private set; }
        public void SetDelimiter(uint delimiter)
        {
            Delimiter = (Mathcad14ComponentDelimiter)delimiter;
        }

        public string CustomDelimiter { get; private set; }
        public void SetCustomDelimiter([MarshalAs(UnmanagedType.BStr)] string delimiter)
        {
            CustomDelimiter = delimiter;
        }

        public uint StartingRow { get; set; }
        public uint FooterRows { get; set; }

        public Mathcad14ComponentBlank BlankRows { get; private set; }
        public void SetBlankRows(uint blankRows)
        {
            BlankRows = (Mathcad14ComponentBlank)blankRows;
        }

        public Mathcad14ComponentBlank BlankColumns { get; private set; }
        public void SetBlankColumns(uint blankColumns)
        {
            BlankColumns = (Mathcad14ComponentBlank)blankColumns;
        }

        public string ColumnWidths { get; private set; }
        public void SetColumnWidths([MarshalAs(UnmanagedType.BStr)] string widths)
        {
            ColumnWidths = widths;
        }

        public Mathcad14ComponentTextQualifier TextQualifier { get; private set; }
        public void SetTextQualifier(uint qualifier)
        {
            TextQualifier = (Mathcad14ComponentTextQualifier)qualifier;
        }

        public Mathcad14ComponentDecimalSymbol DecimalSymbol { get; private set; }
        public void SetDecimalSymbol(uint symbol)
        {
            DecimalSymbol = (Mathcad14ComponentDecimalSymbol)symbol;
        }

        public Mathcad14ComponentThousandsSeparator ThousandsSeparator { get; private set; }
        public void SetThousandsSeparator(uint separator)
        {
            ThousandsSeparator = (Mathcad14ComponentThousandsSeparator)separator;
        }

        public Mathcad14ComponentMissingValue MissingValue { get; private set; }
        public void SetMissingValue(uint value)
        {
            MissingValue = (Mathcad14ComponentMissingValue)value;
        }

        public string ExcelDataRange { get; private set; }
        public void SetExcelDataRange([MarshalAs(UnmanagedType.BStr)] string data)
        {
            ExcelDataRange = data;
        }

        public int WorksheetNumber
        {
            get { return _worksheetNumber; }
            // The stored value is one more than the value passed in: setting 0 reads back 1, and
            // setting 2 reads back 3.
            set { _worksheetNumber = value + 1; }
        }

        public string Worksheet { get; private set; }
        public void SetWorksheet([MarshalAs(UnmanagedType.BStr)] string name)
        {
            Worksheet = name;
        }

        public Mathcad14ComponentBinaryDataType BinaryDataType { get; private set; }
        public void SetBinaryDataType(uint type)
        {
            BinaryDataType = (Mathcad14ComponentBinaryDataType)type;
        }

        public Mathcad14ComponentBinaryEndian Endian { get; private set; }
        public void SetEndian(uint value)
        {
            Endian = (Mathcad14ComponentBinaryEndian)value;
        }

        public uint Columns { get; set; }
        public uint Skip { get; set; }

        public string RowsRange { get; private set; }
        public string ColumnsRange { get; private set; }
        public void SetDataRange([MarshalAs(UnmanagedType.BStr)] string rows, [MarshalAs(UnmanagedType.BStr)] string columns)
        {
            RowsRange = rows;
            ColumnsRange = columns;
        }

        public INumberFormat CreateNumberFormat()
        {
            // Each call replaces the previous format object, so settings made on an earlier
            // returned instance are lost.
            return _numberFormat = new NumberFormat();
        }

        #endregion

        /// <summary>
        /// settings is cast directly, so any object that is not a DataObjectHelper throws
        /// InvalidCastException; null passes through as null.
        /// </summary>
        public override object GetAdaptedRegion(object settings)
        {
            //pass the functionality to the data objects Creator
            NewRegion.Item = InputOutputFileDataObjectCreator.CreateMathFromMC14ImportWizard(
                                                 this,
                                                 XmlRegionData,
                                                 (DataObjectHelper)settings);

            return NewRegion;
        }

    }
}
