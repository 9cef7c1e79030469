/*
 * Adds the file-exchange fields shared by FileInput and FileOutput regions: output expression,
 * file format, file name, decimal and path flags, data range, worksheet name, and row and column
 * bounds. The COM caller fills these through setters and properties after construction.
 * GetAdaptedRegion in each subclass then passes the whole object, its XML and the DataObjectHelper
 * to InputOutputFileDataObjectCreator. FileOutput additionally records an input expression.
 */
using System.Xml;
using Ptc.Serialization;
using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter7
{
    [System.Runtime.InteropServices.GuidAttribute("A0887910-8B0C-4509-BF67-D4FED44C80AF")]
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class FileInputOutputBaseRegion : BaseRegion, IMathcad14FileInputOutputBase
    {
        protected FileInputOutputBaseRegion(string regionData)
            : base(regionData)
        {
        }

        public XmlElement OutputExpression { get; private set; }
        public void SetOutputExpression([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string output)
        {
            OutputExpression = McdxConverterUtilities.LoadStringToXml(output);
        }

        public Mathcad14ComponentInputOutputFileFormat FileFormat { get; private set; }
        public void SetFileFormat(uint format)
        {
            // The raw uint is cast without a range check, so an unknown number is kept as an
            // unnamed enum value.
            FileFormat = (Mathcad14ComponentInputOutputFileFormat) format;
        }
	    
		public string FileName { get; private set; }
        public void SetFileName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName)
        {
            FileName = fileName;
        }

        public bool UseCommaAsDecimal { get; set; }
	    
		public bool UseRelativePath { get; set; }
	    
		public string DataRangeAsString { get; private set; }
        public void SetDataRangeAsString([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string dataRange)
        {
            DataRangeAsString = dataRange;
        }

        public string Worksheet { get; private set; }
        public void SetWorksheetName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string worksheetName)
        {
            Worksheet = worksheetName;
        }

        /// <summary>
        /// These bounds are plain settable values with no validation here, and they stay 0 until
        /// the caller sets them.
        /// </summary>
        public int StartAtRow { get; set; }
        public int StopAtRow { get; set; }
        public int StartAtColumn { get; set; }
        public int StopAtColumn { get; set; }
	}

    [System.Runtime.InteropServices.GuidAttribute("AFD99682-5FE9-48CF-900F-CE06DB59EBE9")]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FileOutput : FileInputOutputBaseRegion, IFileOutput, IMathcad14FileOutput
	{
		public FileOutput(string regionData) : base(regionData){}

        #region IFileOutput interface implementation

        /// <summary>
        /// Only FileOutput carries an input expression; the string is parsed to XML when it is set.
        /// </summary>
        public XmlElement InputExpression { get; private set; }
        public void SetInputExpression([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string input)
        {
            InputExpression = McdxConverterUtilities.LoadStringToXml(input);
        }

        #endregion

        public override object GetAdaptedRegion(object settings)
        {
            // Unlike ExcelComponent, settings is cast directly, so anything other than a
            // DataObjectHelper throws InvalidCastException, while null passes through.
            NewRegion.Item = InputOutputFileDataObjectCreator.CreateMathFromMC14FileOutput(this, XmlRegionData, (DataObjectHelper)settings);
            return NewRegion;
        }
    }

    [System.Runtime.InteropServices.GuidAttribute("A01197DA-EDB4-430D-8DDB-EDC769416E2F")]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FileInput : FileInputOutputBaseRegion, IFileInput, IMathcad14FileInput
	{
        public FileInput(string regionData) : base(regionData) { }

        public override object GetAdaptedRegion(object settings)
        {
            // Follows the same pattern as FileOutput but uses the input-specific creator, and the
            // result replaces any earlier Item.
            NewRegion.Item = InputOutputFileDataObjectCreator.CreateMathFromMC14FileInput(this, XmlRegionData, (DataObjectHelper)settings);
            return NewRegion;
        }
	}
}
