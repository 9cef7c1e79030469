namespace MCDXConverter12
{
    using System;

    using System.Runtime.InteropServices;

    using System.Xml;

    using static MCDXConverter12.McdxConverterHelper;

    using Valbeza;

    using Valbeza.PersistentDataObjects;



    /// <summary>

    /// Data import wizard component region.

    /// </summary>

    [Guid("B7FB7073-676C-4107-A7B4-73229C4CD8B7")]

    [ComVisible(false)]

    public class ImportWizard : BaseRegion, IImportWizard, IMathcad14ImportWizard

    {

        #region Constructors



        /// <summary>

        /// Initializes a new instance of the ImportWizard class.

        /// </summary>

        /// <param name="regionData">An XML representation of the region.</param>

        public ImportWizard(string regionData)

            : base(regionData)

        {

        }



        #endregion



        #region IImportWizard Members



        /// <summary>

        /// Gets or sets OutputExpression property.

        /// </summary>

        /// <value>A property for the element 'OutputExpression'.</value>

        public XmlElement OutputExpression { get; private set; }



        /// <summary>

        /// Sets OutputExpression property.

        /// </summary>

        /// <param name="expression">The new value for the OutputExpression.</param>

        public void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string expression)

        {

            // The public setter marshals the call through MCDXConverterComHelper.Invoke so the
            // assignment happens where the COM helper runs it; any exception from that dispatch is
            // swallowed, so a failed set leaves the previous value in place and the caller is
            // never told.
            try

            {

                // The expression text is parsed into XML by TrySetOutputExpression; if parsing
                // fails the property keeps whatever it held before, which is null for a fresh
                // region.
                MCDXConverterComHelper.Invoke<string>(TrySetOutputExpression, expression);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets FileName property.

        /// </summary>

        /// <value>A property for the element 'FileName'.</value>

        public string FileName { get; private set; }



        /// <summary>

        /// Sets FileName property.

        /// </summary>

        /// <param name="fileName">The new value for the FileName.</param>

        public void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName)

        {

            try

            {

                // FileName is stored as given, with no check for null, empty or path validity.
                MCDXConverterComHelper.Invoke<string>(TrySetFileName, fileName);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets FileFormat property.

        /// </summary>

        /// <value>A property for the element 'FileFormat'.</value>

        public Mathcad14ComponentImportWizardFileFormat FileFormat { get; private set; }



        /// <summary>

        /// Sets FileFormat property.

        /// </summary>

        /// <param name="format">The new value for the FileFormat.</param>

        public void SetFileFormat(uint format)

        {

            try

            {

                // The raw uint is cast to the enum without range checking, so an out-of-range
                // number is stored as an undefined enum value rather than rejected.
                MCDXConverterComHelper.Invoke<uint>(TrySetFileFormat, format);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets UseRelativePath property.

        /// </summary>

        /// <value>A property for the element 'UseRelativePath'.</value>

        public bool UseRelativePath

        {

            get

            {

                return _useRelativePath;

            }

            set

            {

                try

                {

                    // The setter does not assign _useRelativePath directly; it goes through the
                    // COM helper, and a failure there silently leaves the old flag.
                    MCDXConverterComHelper.Invoke<bool>(TrySetUseRelativePath, value);

                }

                catch

                {

                    // dismiss the failed operation

                }

            }

        }



        /// <summary>

        /// Gets or sets DisplayAsIcon property.

        /// </summary>

        /// <value>A property for the element 'DisplayAsIcon'.</value>

        public bool DisplayAsIcon

        {

            get

            {

                return _displayAsIcon;

            }

            set

            {

                try

                {

                    // As with UseRelativePath, a failed dispatch leaves _displayAsIcon unchanged
                    // without reporting an error.
                    MCDXConverterComHelper.Invoke<bool>(TrySetDisplayAsIcon, value);

                }

                catch

                {

                    // dismiss the failed operation

                }

            }

        }



        /// <summary>

        /// Gets NumberFormat property.

        /// </summary>

        /// <value>A property for the element 'NumberFormat'.</value>

        public IMathcad14ResultFormat NumberFormat

        {

            get

            {

                // The stored format is only exposed if the object created by CreateNumberFormat
                // also implements IMathcad14ResultFormat; otherwise this returns null, and it is
                // null until CreateNumberFormat has run.
                return _numberFormat as IMathcad14ResultFormat;

            }

        }



        /// <summary>

        /// Gets or sets Delimiter property.

        /// </summary>

        /// <value>A property for the element 'Delimiter'.</value>

        public Mathcad14ComponentDelimiter Delimiter { get; private set; }



        /// <summary>

        /// Sets Delimiter property.

        /// </summary>

        /// <param name="delimiter">The new value for the Delimiter.</param>

        public void SetDelimiter(uint delimiter)

        {

            try

            {

                // Like the other enum setters, the uint is cast unchecked, so values outside the
                // defined members are kept as they are.
                MCDXConverterComHelper.Invoke<uint>(TrySetDelimiter, delimiter);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets CustomDelimiter property.

        /// </summary>

        /// <value>A property for the element 'CustomDelimiter'.</value>

        public string CustomDelimiter { get; private set; }



        /// <summary>

        /// Sets CustomDelimiter property.

        /// </summary>

        /// <param name="delimiter">The new value for the CustomDelimiter.</param>

        public void SetCustomDelimiter([MarshalAs(UnmanagedType.BStr)] string delimiter)

        {

            try

            {

                // CustomDelimiter is kept independently of Delimiter; setting one does not change
                // or clear the other.
                MCDXConverterComHelper.Invoke<string>(TrySetCustomDelimiter, delimiter);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets StartingRow property.

        /// </summary>

        /// <value>A property for the element 'StartingRow'.</value>

        public uint StartingRow

        {

            get

            {

                return _startingRow;

            }

            set

            {

                try

                {

                    // StartingRow is stored exactly as received, with no adjustment of its base,
                    // unlike WorksheetNumber.
                    MCDXConverterComHelper.Invoke<uint>(TrySetStartingRow, value);

                }

                catch

                {

                    // dismiss the failed operation

                }

            }

        }



        /// <summary>

        /// Gets or sets FooterRows property.

        /// </summary>

        /// <value>A property for the element 'FooterRows'.</value>

        public uint FooterRows

        {

            get

            {

                return _footerRows;

            }

            set

            {

                try

                {

                    // FooterRows is stored as received; no relation to StartingRow or the data
                    // size is checked here.
                    MCDXConverterComHelper.Invoke<uint>(TrySetFooterRows, value);

                }

                catch

                {

                    // dismiss the failed operation

                }

            }

        }



        /// <summary>

        /// Gets or sets BlankRows property.

        /// </summary>

        /// <value>A property for the element 'BlankRows'.</value>

        public Mathcad14ComponentBlank BlankRows { get; private set; }



        /// <summary>

        /// Sets BlankRows property.

        /// </summary>

        /// <param name="blankRows">The new value for the BlankRows.</param>

        public void SetBlankRows(uint blankRows)

        {

            try

            {

                // Blank row handling is cast unchecked from uint to the enum.
                MCDXConverterComHelper.Invoke<uint>(TrySetBlankRows, blankRows);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets BlankColumns property.

        /// </summary>

        /// <value>A property for the element 'BlankColumns'.</value>

        public Mathcad14ComponentBlank BlankColumns { get; private set; }



        /// <summary>

        /// Sets BlankColumns property.

        /// </summary>

        /// <param name="blankColumns">The new value for the BlankColumns.</param>

        public void SetBlankColumns(uint blankColumns)

        {

            try

            {

                // Blank column handling is cast unchecked from uint to the enum.
                MCDXConverterComHelper.Invoke<uint>(TrySetBlankColumns, blankColumns);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets ColumnWidths property.

        /// </summary>

        /// <value>A property for the element 'ColumnWidths'.</value>

        public string ColumnWidths { get; private set; }



        /// <summary>

        /// Sets ColumnWidths property.

        /// </summary>

        /// <param name="widths">The new value for the ColumnWidths.</param>

        public void SetColumnWidths([MarshalAs(UnmanagedType.BStr)] string widths)

        {

            try

            {

                // ColumnWidths is kept as the raw string; it is not split or parsed here.
                MCDXConverterComHelper.Invoke<string>(TrySetColumnWidths, widths);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets TextQualifier property.

        /// </summary>

        /// <value>A property for the element 'TextQualifier'.</value>

        public Mathcad14ComponentTextQualifier TextQualifier { get; private set; }



        /// <summary>

        /// Sets TextQualifier property.

        /// </summary>

        /// <param name="qualifier">The new value for the TextQualifier.</param>

        public void SetTextQualifier(uint qualifier)

        {

            try

            {

                MCDXConverterComHelper.Invoke<uint>(TrySetTextQualifier, qualifier);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets DecimalSymbol property.

        /// </summary>

        /// <value>A property for the element 'DecimalSymbol'.</value>

        public Mathcad14ComponentDecimalSymbol DecimalSymbol { get; private set; }



        /// <summary>

        /// Sets DecimalSymbol property.

        /// </summary>

        /// <param name="symbol">The new value for the DecimalSymbol.</param>

        public void SetDecimalSymbol(uint symbol)

        {

            try

            {

                MCDXConverterComHelper.Invoke<uint>(TrySetDecimalSymbol, symbol);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets ThousandsSeparator property.

        /// </summary>

        /// <value>A property for the element 'ThousandsSeparator'.</value>

        public Mathcad14ComponentThousandsSeparator ThousandsSeparator { get; private set; }



        /// <summary>

        /// Sets ThousandsSeparator property.

        /// </summary>

        /// <param name="separator">The new value for the ThousandsSeparator.</param>

        public void SetThousandsSeparator(uint separator)

        {

            try

            {

                MCDXConverterComHelper.Invoke<uint>(TrySetThousandsSeparator, separator);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets MissingValue property.

        /// </summary>

        /// <value>A property for the element 'MissingValue'.</value>

        public Mathcad14ComponentMissingValue MissingValue { get; private set; }



        /// <summary>

        /// Sets MissingValue property.

        /// </summary>

        /// <param name="value">The new value for the MissingValue.</param>

        public void SetMissingValue(uint value)

        {

            try

            {

                MCDXConverterComHelper.Invoke<uint>(TrySetMissingValue, value);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets ExcelDataRange property.

        /// </summary>

        /// <value>A property for the element 'ExcelDataRange'.</value>

        public string ExcelDataRange { get; private set; }



        /// <summary>

        /// Sets ExcelDataRange property.

        /// </summary>

        /// <param name="data">The new value for the ExcelDataRange.</param>

        public void SetExcelDataRange([MarshalAs(UnmanagedType.BStr)] string data)

        {

            try

            {

                MCDXConverterComHelper.Invoke<string>(TrySetExcelDataRange, data);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets WorksheetNumber property.

        /// </summary>

        /// <value>A property for the element 'WorksheetNumber'.</value>

        public int WorksheetNumber

        {

            get

            {

                return _worksheetNumber;

            }

            set

            {

                try

                {

                    // The value passed in is converted by TrySetWorksheetNumber from zero-based to
                    // one-based, so setting 0 makes the getter return 1; reading the property and
                    // writing it back therefore shifts it by one each time.
                    MCDXConverterComHelper.Invoke<int>(TrySetWorksheetNumber, value);

                }

                catch

                {

                    // dismiss the failed operation

                }

            }

        }



        /// <summary>

        /// Gets or sets Worksheet property.

        /// </summary>

        /// <value>A property for the element 'Worksheet'.</value>

        public string Worksheet { get; private set; }



        /// <summary>

        /// Sets Worksheet property.

        /// </summary>

        /// <param name="name">The new value for the Worksheet.</param>

        public void SetWorksheet([MarshalAs(UnmanagedType.BStr)] string name)

        {

            try

            {

                MCDXConverterComHelper.Invoke<string>(TrySetWorksheet, name);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets BinaryDataType property.

        /// </summary>

        /// <value>A property for the element 'BinaryDataType'.</value>

        public Mathcad14ComponentBinaryDataType BinaryDataType { get; private set; }



        /// <summary>

        /// Sets BinaryDataType property.

        /// </summary>

        /// <param name="type">The new value for the BinaryDataType.</param>

        public void SetBinaryDataType(uint type)

        {

            try

            {

                MCDXConverterComHelper.Invoke<uint>(TrySetBinaryDataType, type);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets Endian property.

        /// </summary>

        /// <value>A property for the element 'Endian'.</value>

        public Mathcad14ComponentBinaryEndian Endian { get; private set; }



        /// <summary>

        /// Sets Endian property.

        /// </summary>

        /// <param name="value">The new value for the Endian.</param>

        public void SetEndian(uint value)

        {

            try

            {

                MCDXConverterComHelper.Invoke<uint>(TrySetEndian, value);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Gets or sets Columns property.

        /// </summary>

        /// <value>A property for the element 'Columns'.</value>

        public uint Columns

        {

            get

            {

                return _columns;

            }

            set

            {

                try

                {

                    MCDXConverterComHelper.Invoke<uint>(TrySetColumns, value);

                }

                catch

                {

                    // dismiss the failed operation

                }

            }

        }



        /// <summary>

        /// Gets or sets Skip property.

        /// </summary>

        /// <value>A property for the element 'Skip'.</value>

        public uint Skip

        {

            get

            {

                return _skip;

            }

            set

            {

                try

                {

                    MCDXConverterComHelper.Invoke<uint>(TrySetSkip, value);

                }

                catch

                {

                    // dismiss the failed operation

                }

            }

        }



        /// <summary>

        /// Gets or sets RowsRange property.

        /// </summary>

        /// <value>A property for the element 'RowsRange'.</value>

        public string RowsRange { get; private set; }



        /// <summary>

        /// Gets or sets ColumnsRange property.

        /// </summary>

        /// <value>A property for the element 'ColumnsRange'.</value>

        public string ColumnsRange { get; private set; }



        /// <summary>

        /// Sets DataRange property.

        /// </summary>

        /// <param name="rows">Rows range of the input data.</param>

        /// <param name="columns">Columns range of the input data.</param>

        public void SetDataRange([MarshalAs(UnmanagedType.BStr)] string rows, [MarshalAs(UnmanagedType.BStr)] string columns)

        {

            try

            {

                // Rows and columns ranges are set together in one dispatch, so both are assigned
                // in the same call; if the first assignment failed the second would not run.
                MCDXConverterComHelper.Invoke<string, string>(TrySetDataRange, rows, columns);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// CreateNumberFormat method.

        /// </summary>

        /// <returns>A new NumberFormat.</returns>

        public INumberFormat CreateNumberFormat()

        {

            try

            {

                // Unlike the setters, creation failures are rethrown to the caller instead of
                // being swallowed.
                return MCDXConverterComHelper.Invoke<INumberFormat>(TryCreateNumberFormat);

            }

            catch

            {

                // Rethrowing keeps the original stack trace; the catch only exists to mirror the
                // other wrappers.
                throw;

            }

        }



        /// <summary>

        /// GetAdaptedRegion method.

        /// </summary>

        public override object GetAdaptedRegion(object settings)

        {

            NewRegion.Item = InputOutputFileDataObjectCreator.CreateMathFromMC14ImportWizard(this, XmlRegionData, (DataObjectHelper)settings);

            // NewRegion is returned with its Item replaced each time this is called, built from
            // the current wizard settings and the region XML.
            return NewRegion;

        }



        #endregion



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetOutputExpression(string expression)

        {

            try

            {

                // If LoadStringToXml throws, OutputExpression is left at its previous value.
                OutputExpression = McdxConverterUtilities.LoadStringToXml(expression);

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetFileName(string fileName)

        {

            try

            {

                FileName = fileName;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetFileFormat(uint format)

        {

            try

            {

                FileFormat = (Mathcad14ComponentImportWizardFileFormat)format;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetUseRelativePath(bool useRelativePath)

        {

            try

            {

                _useRelativePath = useRelativePath;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetDisplayAsIcon(bool displayAsIcon)

        {

            try

            {

                _displayAsIcon = displayAsIcon;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetDelimiter(uint delimiter)

        {

            try

            {

                Delimiter = (Mathcad14ComponentDelimiter)delimiter;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetCustomDelimiter(string delimiter)

        {

            try

            {

                CustomDelimiter = delimiter;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetStartingRow(uint row)

        {

            try

            {

                _startingRow = row;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetFooterRows(uint row)

        {

            try

            {

                _footerRows = row;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetBlankRows(uint blankRows)

        {

            try

            {

                BlankRows = (Mathcad14ComponentBlank)blankRows;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetBlankColumns(uint blankColumns)

        {

            try

            {

                BlankColumns = (Mathcad14ComponentBlank)blankColumns;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetColumnWidths(string widths)

        {

            try

            {

                ColumnWidths = widths;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetTextQualifier(uint qualifier)

        {

            try

            {

                TextQualifier = (Mathcad14ComponentTextQualifier)qualifier;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetDecimalSymbol(uint symbol)

        {

            try

            {

                DecimalSymbol = (Mathcad14ComponentDecimalSymbol)symbol;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetThousandsSeparator(uint separator)

        {

            try

            {

                ThousandsSeparator = (Mathcad14ComponentThousandsSeparator)separator;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetMissingValue(uint value)

        {

            try

            {

                MissingValue = (Mathcad14ComponentMissingValue)value;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetExcelDataRange(string data)

        {

            try

            {

                ExcelDataRange = data;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetWorksheetNumber(int number)

        {

            try

            {

                // Incoming worksheet numbers are zero-based and stored one-based, e.g. 0 becomes 1
                // and 2 becomes 3. An input of int.MaxValue wraps to int.MinValue in unchecked
                // arithmetic.
                _worksheetNumber = number + 1; // Zero bias to one bias

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetWorksheet(string name)

        {

            try

            {

                Worksheet = name;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetBinaryDataType(uint type)

        {

            try

            {

                BinaryDataType = (Mathcad14ComponentBinaryDataType)type;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetEndian(uint value)

        {

            try

            {

                Endian = (Mathcad14ComponentBinaryEndian)value;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetColumns(uint columns)

        {

            try

            {

                _columns = columns;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetSkip(uint skip)

        {

            try

            {

                _skip = skip;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private void TrySetDataRange(string rows, string columns)

        {

            try

            {

                RowsRange = rows;

                ColumnsRange = columns;

            }

            catch

            {

                // dismiss the failed operation

            }

        }



        /// <summary>

        /// Method that should be run on sta thread

        /// </summary>

        private INumberFormat TryCreateNumberFormat()

        {

            try

            {

                // Each call replaces the stored format with a fresh instance, so settings made on
                // an earlier returned object are no longer the ones NumberFormat exposes.
                return _numberFormat = new NumberFormat();

            }

            catch

            {

                throw;

            }

        }



        // Members

        private bool _useRelativePath;

        private bool _displayAsIcon;

        private INumberFormat _numberFormat;

        private uint _startingRow;

        private uint _footerRows;

        private int _worksheetNumber;

        private uint _columns;

        private uint _skip;

    }

}
