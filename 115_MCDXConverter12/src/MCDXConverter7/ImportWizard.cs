/*
 * Holds the settings of one imported-data component, filled in through a series of setter calls
 * and then turned into a region item by GetAdaptedRegion. Enum-valued settings arrive as uint and
 * are cast directly to their enum types. A number with no named member is therefore kept as an
 * unnamed enum value rather than rejected. GetAdaptedRegion passes the whole object, the region
 * XML and the settings to InputOutputFileDataObjectCreator, so every setter whose value matters
 * must run before it.
 */
using System.Runtime.InteropServices;
using System.Xml;
using McdxConverterHelper;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
 /// <summary>
 /// Summary description for ImportWizard.
 /// </summary>
 [GuidAttribute("AF2DA0CF-C886-4F94-8616-4B9E4FA724E2"), ComVisible(false)]
 public class ImportWizard : BaseRegion, IImportWizard, IMathcad14ImportWizard
 {
  public ImportWizard(string regionData) : base(regionData)
  {
  }

  public XmlElement OutputExpression { get; private set; }
  public void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string expression)
  {
   this.OutputExpression = McdxConverterUtilities.LoadStringToXml(expression);
  }

  public string FileName { get; private set; }
  public void SetFileName([MarshalAs(UnmanagedType.BStr)] string fileName)
  {
   this.FileName = fileName;
  }

  public Mathcad14ComponentImportWizardFileFormat FileFormat { get; private set; }
  public void SetFileFormat(uint format)
  {
   this.FileFormat = (Mathcad14ComponentImportWizardFileFormat)format;
  }

  public bool UseRelativePath { get; set; }

  public bool DisplayAsIcon { get; set; }

  /// <summary>
  /// Save what might have been set to the format
  /// </summary>
  private INumberFormat _numberFormat;
  /// <summary>
  /// Null until CreateNumberFormat has run, and also null if the stored object does not implement
  /// IMathcad14ResultFormat, since the as-cast yields null instead of throwing.
  /// </summary>
  public IMathcad14ResultFormat NumberFormat
  {
   get { return _numberFormat as IMathcad14ResultFormat; }
  }

  public Mathcad14ComponentDelimiter Delimiter { get; private set; }
  public void SetDelimiter(uint delimiter)
  {
   this.Delimiter = (Mathcad14ComponentDelimiter) delimiter;
  }

  public string CustomDelimiter { get; private set; }
  public void SetCustomDelimiter([MarshalAs(UnmanagedType.BStr)] string delimiter)
  {
   this.CustomDelimiter = delimiter;
  }

  public uint StartingRow { get; set; }

  public uint FooterRows { get; set; }

  public Mathcad14ComponentBlank BlankRows { get; private set; }
  public void SetBlankRows(uint blankRows)
  {
   this.BlankRows = (Mathcad14ComponentBlank) blankRows;
  }

  public Mathcad14ComponentBlank BlankColumns { get; private set; }
  public void SetBlankColumns(uint blankColumns)
  {
   this.BlankColumns = (Mathcad14ComponentBlank) blankColumns;
  }

  public string ColumnWidths { get; private set; }
  public void SetColumnWidths([MarshalAs(UnmanagedType.BStr)] string widths)
  {
   this.ColumnWidths = widths;
  }

  public Mathcad14ComponentTextQualifier TextQualifier { get; private set; }
  public void SetTextQualifier(uint qualifier)
  {
   this.TextQualifier = (Mathcad14ComponentTextQualifier) qualifier;
  }

  public Mathcad14ComponentDecimalSymbol DecimalSymbol { get; private set; }
  public void SetDecimalSymbol(uint symbol)
  {
   this.DecimalSymbol = (Mathcad14ComponentDecimalSymbol) symbol;
  }

  public Mathcad14ComponentThousandsSeparator ThousandsSeparator { get; private set; }
  public void SetThousandsSeparator(uint separator)
  {
   this.ThousandsSeparator = (Mathcad14ComponentThousandsSeparator) separator;
  }

  public Mathcad14ComponentMissingValue MissingValue { get; private set; }
  public void SetMissingValue(uint value)
  {
   this.MissingValue = (Mathcad14ComponentMissingValue) value;
  }

  public string ExcelDataRange { get; private set; }
  public void SetExcelDataRange([MarshalAs(UnmanagedType.BStr)] string data)
  {
   this.ExcelDataRange = data;
  }

  private int _worksheetNumber;
  /// <summary>
  /// The getter returns one more than the value last assigned: assigning 0 reads back 1 and
  /// assigning 2 reads back 3, so code reading this must not add the offset again.
  /// </summary>
  public int WorksheetNumber
  {
   get { return _worksheetNumber; }
   set
   {
    // NOTE: we add 1 to offset for when 0 is used to refer to "Choose sheet" in the UI
    this._worksheetNumber = value + 1;
   }
  }

  public string Worksheet { get; private set; }
  public void SetWorksheet([MarshalAs(UnmanagedType.BStr)] string name)
  {
   this.Worksheet = name;
  }

  public Mathcad14ComponentBinaryDataType BinaryDataType { get; private set; }
  public void SetBinaryDataType(uint type)
  {
   this.BinaryDataType = (Mathcad14ComponentBinaryDataType) type;
  }

  public Mathcad14ComponentBinaryEndian Endian { get; private set; }
  public void SetEndian(uint value)
  {
   this.Endian = (Mathcad14ComponentBinaryEndian) value;
  }

  public uint Columns { get; set; }

  public uint Skip { get; set; }

  public string RowsRange { get; private set; }
  public string ColumnsRange { get; private set; }
  /// <summary>
  /// Both range strings are stored exactly as given, without parsing, and are replaced together on
  /// each call.
  /// </summary>
  public void SetDataRange(
   [MarshalAs(UnmanagedType.BStr)] string rows,
   [MarshalAs(UnmanagedType.BStr)] string columns)
  {
   this.RowsRange = rows;
   this.ColumnsRange = columns;
  }

  /// <summary>
  /// Each call stores a new instance in _numberFormat, replacing any earlier one. Only the latest
  /// instance is exposed through NumberFormat, and it is the same object the caller receives here
  /// and configures.
  /// </summary>
  public INumberFormat CreateNumberFormat()
  {
   return this._numberFormat = new NumberFormat();
  }

  /// <summary>
  /// The direct cast throws InvalidCastException for any non-null settings object that is not a
  /// DataObjectHelper. The created item is stored on NewRegion, which is then returned.
  /// </summary>
  public override object GetAdaptedRegion(object settings)
  {
   ((regionBase)this.NewRegion).Item = InputOutputFileDataObjectCreator.CreateMathFromMC14ImportWizard(
                                                               this,
                                                               XmlRegionData,
                                                               (DataObjectHelper)settings);
   return this.NewRegion;
  }
 }
}
