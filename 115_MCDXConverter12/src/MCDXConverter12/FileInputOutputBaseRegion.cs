namespace MCDXConverter12
{
    using System;
    using System.Runtime.InteropServices;
    using System.Xml;

    using Valbeza;
    using Valbeza.PersistentDataObjects;
    using Valbeza.Wpf;

    /// <summary>
    /// Represents a Microsoft Excel file input-output region.
    /// </summary>
    [Guid("B3DF8EBE-9C31-41E0-A1B9-CAC17945EE84")]
    [ComVisible(false)]
    public abstract class FileInputOutputBaseRegion : BaseRegion, IMathcad14FileInputOutputBase
    {
        /// <summary>
        /// Indicates whether the comma is used as decimal.
        /// </summary>
        private bool _useCommaAsDecimal;

        /// <summary>
        /// Indicates whether the relative path is used.
        /// </summary>
        private bool _useRelativePath;

        /// <summary>
        /// The starting row.
        /// </summary>
        private int _startAtRow;

        /// <summary>
        /// The ending row.
        /// </summary>
        private int _stopAtRow;

        /// <summary>
        /// The starting column.
        /// </summary>
        private int _startAtColumn;

        /// <summary>
        /// The ending column.
        /// </summary>
        private int _stopAtColumn;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileInputOutputBaseRegion"/> class.
        /// </summary>
        /// <param name="regionData">Xml string that defines the region.</param>
        protected FileInputOutputBaseRegion(string regionData)
            : base(regionData)
        {
        }

        /// <summary>
        /// Gets the output expression.
        /// </summary>
        public XmlElement OutputExpression { get; private set; }

        /// <summary>
        /// Sets the output expression.
        /// </summary>
        /// <param name="output">The output expression.</param>
        public void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetOutputExpression, output);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetOutputExpression method.
        /// </summary>
        /// <param name="output">The output expression.</param>
        private void TrySetOutputExpression(string output)
        {
            try
            {
                OutputExpression = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(output);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the file format.
        /// </summary>
        public Mathcad14ComponentInputOutputFileFormat FileFormat { get; private set; }

        /// <summary>
        /// Sets the file format.
        /// </summary>
        /// <param name="format">The format.</param>
        public void SetFileFormat(uint format)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetFileFormat, format);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetFileFormat method.
        /// </summary>
        /// <param name="format">The format.</param>
        private void TrySetFileFormat(uint format)
        {
            try
            {
                // The cast does not validate the value; an unknown format number is stored as an
                // undefined enum value.
                FileFormat = (Mathcad14ComponentInputOutputFileFormat)format;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Sets the name of the file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        public void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetFileName, fileName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetFileName method.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        private void TrySetFileName(string fileName)
        {
            try
            {
                FileName = fileName;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets a value indicating whether the comma is used as decimal.
        /// </summary>
        public bool UseCommaAsDecimal
        {
            get
            {
                return _useCommaAsDecimal;
            }

            set
            {
                try
                {
                    // Setting the property from COM goes through the same swallowing Invoke as the
                    // Set methods, so a failed assignment leaves the old value unchanged.
                    McdxConverterHelper.MCDXConverterComHelper.Invoke(TryToSetUseCommaAsDecimal, value);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets a value indicating whether the comma is used as decimal.
        /// </summary>
        /// <param name="useCommaAsDecimal">Indicates whether the comma is used as decimal.</param>
        private void TryToSetUseCommaAsDecimal(bool useCommaAsDecimal)
        {
            try
            {
                _useCommaAsDecimal = useCommaAsDecimal;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets a value indicating whether the relative path is used.
        /// </summary>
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
                    McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetUseRelativePath, value);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets a value indicating whether the relative path is used.
        /// </summary>
        /// <param name="useRelativePath">Indicates whether the relative path is used.</param>
        private void TrySetUseRelativePath(bool useRelativePath)
        {
            try
            {
                _useRelativePath = useRelativePath;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the data range as a string.
        /// </summary>
        public string DataRangeAsString { get; private set; }

        /// <summary>
        /// Sets the data range as a string.
        /// </summary>
        /// <param name="dataRange">The data range.</param>
        public void SetDataRangeAsString([MarshalAs(UnmanagedType.BStr)] string dataRange)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetDataRangeAsString, dataRange);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetDataRangeAsString method.
        /// </summary>
        /// <param name="dataRange">The data range.</param>
        private void TrySetDataRangeAsString(string dataRange)
        {
            try
            {
                DataRangeAsString = dataRange;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the worksheet name.
        /// </summary>
        public string Worksheet { get; private set; }

        /// <summary>
        /// Sets the name of the worksheet.
        /// </summary>
        /// <param name="worksheetName">The name of the worksheet.</param>
        public void SetWorksheetName([MarshalAs(UnmanagedType.BStr)] string worksheetName)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetWorksheetName, worksheetName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// TrySetWorksheetName method.
        /// </summary>
        /// <param name="worksheetName">The name of the worksheet.</param>
        private void TrySetWorksheetName(string worksheetName)
        {
            try
            {
                Worksheet = worksheetName;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the start row.
        /// </summary>
        public int StartAtRow 
        {
            get
            {
                return _startAtRow;
            }

            set 
            {
                try
                {
                    // No check is made between start and stop rows or columns; any integers,
                    // including negative ones or a start after the stop, are stored as given.
                    McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetStartAtRow, value);
                }
                catch 
                {
                }    
            }
        }

        /// <summary>
        /// Sets the starting row.
        /// </summary>
        /// <param name="row">The starting row.</param>
        private void TrySetStartAtRow(int row)
        {
            try
            {
                _startAtRow = row;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the end row.
        /// </summary>
        public int StopAtRow
        {
            get
            {
                return _stopAtRow;
            }

            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetStopAtRow, value);
                }
                catch
                {
                }    
            }
        }

        /// <summary>
        /// Sets the ending row.
        /// </summary>
        /// <param name="row">The ending row.</param>
        private void TrySetStopAtRow(int row)
        {
            try
            {
                _stopAtRow = row;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the start column.
        /// </summary>
        public int StartAtColumn 
        {
            get
            {
                return _startAtColumn;
            }

            set
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetStartAtColumn, value);
                }
                catch
                {
                }    
            }
        }

        /// <summary>
        /// Sets the starting column.
        /// </summary>
        /// <param name="column">The starting column.</param>
        private void TrySetStartAtColumn(int column)
        {
            try
            {
                _startAtColumn = column;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the end column.
        /// </summary>
        public int StopAtColumn
        {
            get
            {
                return _stopAtColumn;
            }

            set 
            {
                try
                {
                    McdxConverterHelper.MCDXConverterComHelper.Invoke(TrySetStopAtColumn, value);
                }
                catch
                {
                }    
            }
        }

        /// <summary>
        /// Sets the ending column.
        /// </summary>
        /// <param name="column">The ending column.</param>
        private void TrySetStopAtColumn(int column)
        {
            try
            {
                _stopAtColumn = column;
            }
            catch
            {
            }
        }
    }
}
