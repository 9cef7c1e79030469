/*
 * Converts MC14 file-input, file-output and import-wizard components into worksheet math objects.
 * Each object's definition is a single function call (READFILE, READEXCEL, READTEXT, READBIN or a
 * WRITE* function) built as a math30 XML string. The three public entry points switch on the
 * component's file format and turn its enum settings into string tokens. They then call a private
 * Create*Math method, which builds the XML through an internal *XmlString builder and passes it,
 * with the output expression and conversion annotations, to MathTypeCreator.ConvertFromXmlString.
 * Formats with no counterpart throw MC14ConversionLossException or a not-implemented or
 * not-supported exception. Optional function arguments are positional, so the builders drop
 * trailing defaults but keep any default that comes before a non-default argument.
 */
using System;
using System.Linq;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Pair = Valbeza.Pair<int, int>;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Every member is static and no state is kept between calls. The constants are the literal
    /// tokens and XML fragments spliced into the generated function calls.
    /// </summary>
    public class InputOutputFileDataObjectCreator
    {
        /// <summary>
        /// Content-type token for READFILE, and for the delimited and PRN formats in READTEXT.
        /// </summary>
        private const string Delimiited = "delimited";
        /// <summary>
        /// These format strings take their value through string.Format. The string variants keep
        /// whitespace via xml:space preserve and insert the value as-is, so callers pass text that
        /// is already XML-escaped, as file names are by ConvertFileNameToXmlAcceptable.
        /// </summary>
        private const string StringArgumentFormat = "<ml:str xml:space=\"preserve\">{0}</ml:str>";
        /// <summary>
        /// Id element used as a NaN missing-value argument when a later positional argument, such
        /// as a blank-row action, must be emitted but no missing-value override was chosen.
        /// </summary>
        private const string NaNForMissingValueFormat = "<ml:id xml:space=\"preserve\">NaN</ml:id>";
        private const string RealArgumentFormat = "<ml:real>{0}</ml:real>";
        /// <summary>
        /// READFILE's trailing pair for comma decimals: a NaN missing value followed by a ","
        /// string.
        /// </summary>
        private const string MissigValueReplacementAndSeparatorFormat = "<ml:id xml:space=\"preserve\">NaN</ml:id><ml:str xml:space=\"preserve\">,</ml:str>";
        private const string SeparatorFormat = "<ml:str xml:space=\"preserve\">,</ml:str>";
        /// <summary>
        /// Blank-row action tokens. ReadAction counts as the default and is left out where the
        /// argument order allows.
        /// </summary>
        private const string SkipAction = "skip";
        private const string ReadAction = "read";
        private const string StopReadingAction = "stop reading";

        /// <summary>
        /// Delimiter tokens. Tab is the two characters backslash and t, not a tab character. Auto
        /// is both the default delimiter and the fallback content type.
        /// </summary>
        private const string Comma = ",";
        private const string Tab = "\\t";
        private const string Space = " ";
        private const string Auto = "auto";

        /// <summary>
        /// Decimal, thousands and text-qualifier tokens. The defaults are Dot for decimals, Comma
        /// for thousands and DQuote for the qualifier (see the IsDefault* helpers). None is the
        /// empty string.
        /// </summary>
        private const string Dot = ".";
        private const string DQuote = "\"";
        private const string Quote = "'";
        private const string None = "";

    /// <summary>
    /// Converts a file-input component. Text files become READFILE with the "delimited" content
    /// type and row and column bound pairs. Excel files become READEXCEL with the component's range
    /// string, no missing-value or blank-row override, no result format and the FileReadFunction
    /// annotation. Lotus, Matlab and dBase-style formats throw the loss exception with the
    /// annotation name as message; anything else throws NotImplementedException.
    /// </summary>
    public static mathType CreateMathFromMC14FileInput(IMathcad14FileInput fileInput,
                                                       XmlElement xmlRegionData,
                                                       DataObjectHelper dataObjectHelper)
    {
      switch (fileInput.FileFormat)
      {
        case Mathcad14ComponentInputOutputFileFormat.Text:
          // File names are escaped before they go inside XML string elements.
          return CreateReadFileMath(fileInput.OutputExpression.InnerXml,
                                     ConvertFileNameToXmlAcceptable(fileInput.FileName),
                                     Delimiited,
                                     new Pair(fileInput.StartAtRow, fileInput.StopAtRow),
                                     new Pair(fileInput.StartAtColumn, fileInput.StopAtColumn),
                                     fileInput.UseCommaAsDecimal,
                                     xmlRegionData,
                                     dataObjectHelper);
        case Mathcad14ComponentInputOutputFileFormat.Excel:
          return CreateReadExcelMath(fileInput.OutputExpression.InnerXml,
                                     ConvertFileNameToXmlAcceptable(fileInput.FileName),
                                     fileInput.DataRangeAsString,
                                     null,
                                     null,
                                     true,
                                     null,
                                     true,
                                     xmlRegionData,
                                     dataObjectHelper);
		case Mathcad14ComponentInputOutputFileFormat.Lotus:
			throw new MC14ConversionLossException(MC14ConversionAnnotationType.LotusUnlimited.ToString());
		case Mathcad14ComponentInputOutputFileFormat.Matlab:
			throw new MC14ConversionLossException(MC14ConversionAnnotationType.Matlab.ToString());
		case Mathcad14ComponentInputOutputFileFormat.Base:
			throw new MC14ConversionLossException(MC14ConversionAnnotationType.dBaseUnlimited.ToString());
		default:
			throw new NotImplementedException(fileInput.FileFormat.ToString() + "file format conversion is not supported");
      }
    }

    /// <summary>
    /// Converts an import-wizard component. Delimited, PRN and fixed-width text go to READTEXT with
    /// every wizard option turned into a token. Excel goes to READEXCEL with a worksheet-qualified
    /// range, and binary goes to READBIN. Matlab, Lotus and dBase-style formats raise the loss
    /// exception, and any other format raises NotImplementedException.
    /// </summary>
    public static mathType CreateMathFromMC14ImportWizard(IMathcad14ImportWizard fileWizard,
                                                          XmlElement xmlRegionData,
                                                          DataObjectHelper dataObjectHelper)
    {
      switch (fileWizard.FileFormat)
      {
        case Mathcad14ComponentImportWizardFileFormat.Delimited:
        case Mathcad14ComponentImportWizardFileFormat.MathcadPrn:
        case Mathcad14ComponentImportWizardFileFormat.FixedWidth:
          // Each option is converted here so it reaches the builder as a string token; a custom
          // delimiter passes through as given.
          string threeDelimiters = ConvertMC14DelimiterData(fileWizard.Delimiter, fileWizard.CustomDelimiter);
          string missingValue = ConvertMC14MissingValue(fileWizard.MissingValue);
          string inputFileFormatAsContentType = ConvertMC14FileFormatToContentType(fileWizard.FileFormat);
          string blankRowsAction = ConvertMC14BlankRowsAction(fileWizard.BlankRows);
          return CreateReadTextMath(fileWizard.OutputExpression.InnerXml,
                                    ConvertFileNameToXmlAcceptable(fileWizard.FileName),
                                    inputFileFormatAsContentType,
                                    threeDelimiters,
                                    fileWizard.StartingRow,
                                    fileWizard.FooterRows,
                                    fileWizard.RowsRange,
                                    fileWizard.ColumnsRange,
                                    missingValue,
                                    blankRowsAction,
                                    ConvertMC14TextQualifier(fileWizard.TextQualifier),
                                    ConvertMC14DecimalSymbol(fileWizard.DecimalSymbol),
                                    ConvertMC14ThousandsSeparator(fileWizard.ThousandsSeparator),
                                    fileWizard.DisplayAsIcon,
                                    fileWizard.NumberFormat,
                                    xmlRegionData,
                                    dataObjectHelper);
        case Mathcad14ComponentImportWizardFileFormat.Excel:
          string excelMissingValue = ConvertMC14MissingValue(fileWizard.MissingValue);
          // The worksheet number prefixes the range: worksheet 2 and range A1:C5 give "[2]A1:C5".
          string excelRange = string.Format("[{0}]{1}", fileWizard.WorksheetNumber, fileWizard.ExcelDataRange);
          // only pass an action if it is not the default
          string action = ConvertMC14BlankRowsAction( fileWizard.BlankRows );
          // Nulling the action lets CreateReadExcelMath30XmlString drop both the action and its
          // NaN filler, so READEXCEL gets fewer arguments.
          if ( true == IsDefaultBlankRowsAction(action) )
            action = null;
          return CreateReadExcelMath(fileWizard.OutputExpression.InnerXml,
                                     ConvertFileNameToXmlAcceptable(fileWizard.FileName),
                                     excelRange,
                                     excelMissingValue,
                                     action,
                                     fileWizard.DisplayAsIcon,
                                     fileWizard.NumberFormat,
                                     false,
                                     xmlRegionData,
                                     dataObjectHelper);
		case Mathcad14ComponentImportWizardFileFormat.Matlab:
			throw new MC14ConversionLossException(MC14ConversionAnnotationType.Matlab.ToString());
		case Mathcad14ComponentImportWizardFileFormat.Binary:
			string readBinOutputXmlString = fileWizard.OutputExpression.InnerXml;
			string readBinModFileName = ConvertFileNameToXmlAcceptable(fileWizard.FileName);
			Mathcad14ComponentBinaryDataType readBinMC14DataType = fileWizard.BinaryDataType;
			// The binary data-type token is the enum member's name in lower case.
			string readBinDataType = readBinMC14DataType.ToString().ToLower();
			// Any endianness other than Little sets this flag, which makes READBIN receive 1 as
			// its third argument.
			bool readBinIsEndian = fileWizard.Endian != Mathcad14ComponentBinaryEndian.Little;
			ulong readBinNumberOfColumns = fileWizard.Columns;
			ulong readBinNumberToSkip = fileWizard.Skip;
			bool readBinDisplayAsIcon = fileWizard.DisplayAsIcon;
			IMathcad14ResultFormat readBinResultFormat = fileWizard.NumberFormat;
			// READBIN carries no row or column range, so a range set in the wizard only adds the
			// RowsRange annotation to the result.
			bool readBinHasRows = !string.IsNullOrEmpty(fileWizard.ColumnsRange) || !string.IsNullOrEmpty(fileWizard.RowsRange);
			// Columns is cast from ulong to long for the builder, while the skip count stays
			// ulong.
			return CreateReadBinMath(readBinOutputXmlString, readBinModFileName, readBinDataType, readBinIsEndian, (long)readBinNumberOfColumns, readBinNumberToSkip, readBinDisplayAsIcon, readBinResultFormat, readBinHasRows, xmlRegionData, dataObjectHelper);
		case Mathcad14ComponentImportWizardFileFormat.Lotus:
			throw new MC14ConversionLossException(MC14ConversionAnnotationType.LotusUnlimited.ToString());
		case Mathcad14ComponentImportWizardFileFormat.Base:
			throw new MC14ConversionLossException(MC14ConversionAnnotationType.dBaseUnlimited.ToString());
		default:
			var wizFileFormat = fileWizard.FileFormat;
			throw new NotImplementedException(wizFileFormat.ToString() + "file format conversion is not supported");
      }
    }

    /// <summary>
    /// Compares with "read". The argument must be non-null because Equals is called on it; the
    /// converter below never returns null.
    /// </summary>
    private static bool IsDefaultBlankRowsAction(string action)
    {
      return action.Equals(ReadAction);
    }


    /// <summary>
    /// Maps the blank-row enum to its token; an unknown value gives the empty string.
    /// </summary>
    private static string ConvertMC14BlankRowsAction(Mathcad14ComponentBlank action)
    {
      switch (action)
      {
        case Mathcad14ComponentBlank.Skip:
          return SkipAction;
        case Mathcad14ComponentBlank.Read:
          return ReadAction;
        case Mathcad14ComponentBlank.StopReading:
          return StopReadingAction;
        default:
          return string.Empty;
      }          
    }

    /// <summary>
    /// Converts a file-output component. Excel, tab-delimited, formatted-text and CSV targets
    /// become WRITEEXCEL, WRITETEXT, WRITEPRN or WRITECSV; the other formats throw. A missing
    /// output expression is passed on as null.
    /// </summary>
    public static mathType CreateMathFromMC14FileOutput(IMathcad14FileOutput fileOutput,
                                                        XmlElement xmlRegionData,
                                                        DataObjectHelper dataObjectHelper)
    {
      switch (fileOutput.FileFormat)
      {
        case Mathcad14ComponentInputOutputFileFormat.Excel:
        case Mathcad14ComponentInputOutputFileFormat.TabDelimitedText:
        case Mathcad14ComponentInputOutputFileFormat.FormattedText:
        case Mathcad14ComponentInputOutputFileFormat.CommaSeparated:
          return CreateWriteFunctionMath(fileOutput.OutputExpression == null ? null : fileOutput.OutputExpression.InnerXml,
                                       fileOutput.InputExpression.InnerXml,
                                       ConvertFileNameToXmlAcceptable(fileOutput.FileName),
                                       fileOutput.FileFormat,
                                       new Pair(fileOutput.StartAtRow, fileOutput.StopAtRow),
                                       new Pair(fileOutput.StartAtColumn, fileOutput.StopAtColumn),
                                       fileOutput.UseCommaAsDecimal,
                                       xmlRegionData,
                                       dataObjectHelper);
        case Mathcad14ComponentInputOutputFileFormat.Lotus:
          throw new MC14ConversionLossException(MC14ConversionAnnotationType.LotusFileOutput.ToString());
        case Mathcad14ComponentInputOutputFileFormat.Matlab:
          throw new MC14ConversionLossException(MC14ConversionAnnotationType.MatlabFileOutput.ToString());
        case Mathcad14ComponentInputOutputFileFormat.Base:
          throw new MC14ConversionLossException(MC14ConversionAnnotationType.dBaseFileOutput.ToString());
		default:
			throw new NotSupportedException(fileOutput.FileFormat.ToString() + "file format conversion is not supported");
      }
    }
    #region Math Creator

    /// <summary>
    /// Builds the write-function math. The write call becomes the definition, and the result is
    /// flagged as a placeholder unless there is a left-hand side worth showing. It is always
    /// annotated FileWriteFunction.
    /// </summary>
    static private mathType CreateWriteFunctionMath(string outputXml,
                                                 string inputXml,
                                                 string fileName,
                                                 Mathcad14ComponentInputOutputFileFormat format,
                                                 Pair row,
                                                 Pair column,
                                                 bool useCommaAsSeparator,
                                                 XmlElement xmlRegionData,
                                                 DataObjectHelper dataObjectHelper)
    {
      string appliedFunctionXml = CreateWriteFunctionMath30XmlString(format,
                                                                     inputXml,
                                                                     fileName,
                                                                     row,
                                                                     column,
                                                                     useCommaAsSeparator);

      // Default bounds are the pair (1, -1): start at 1 and no stop.
      bool boundsAreDefault = IsDefaultBounds(row) && IsDefaultBounds(column);

      // Because && binds tighter than ||, this is true only when there is no output expression and
      // either the bounds are non-default or the input is neither a plain id nor a placeholder.
      // Example: no output, input id x and default bounds give false; the same input with row (2,
      // -1) gives true.
      bool isPlaceholder = !(!string.IsNullOrEmpty(outputXml) ||
                             (IsIdXml(inputXml) ||
                              MathTypeCreator.IsPlaceholderXml(inputXml)) &&
                             boundsAreDefault);

      //copy input expression if write file bounds are default, not output expression exist, simple variable input
      if (string.IsNullOrEmpty(outputXml) && boundsAreDefault && IsIdXml(inputXml))
        outputXml = inputXml;

      // Pairs the output XML, possibly copied from the input above, with the WRITE* call XML.
      return MathTypeCreator.ConvertFromXmlString(outputXml,
                                                  appliedFunctionXml,
                                                  isPlaceholder,
                                                  new MC14ConversionAnnotationType[] { MC14ConversionAnnotationType.FileWriteFunction },
                                                  xmlRegionData,
                                                  dataObjectHelper);

    }

    /// <summary>
    /// READFILE path. It is never flagged as a placeholder, is annotated FileReadFunction and gets
    /// no result format.
    /// </summary>
    private static mathType CreateReadFileMath(string outputXml,
                                               string fileName,
                                               string contentType,
                                               Pair row,
                                               Pair column,
                                               bool useCommaAsSeparator,
                                               XmlElement xmlRegionData,
                                               DataObjectHelper dataObjectHelper)
    {
      string appliedFunctionXml = CreateReadFileMath30XmlString(fileName,
                                                              contentType,
                                                              row,
                                                              column,
                                                              useCommaAsSeparator);

      return MathTypeCreator.ConvertFromXmlString(outputXml,
                                                  appliedFunctionXml,
                                                  false,
                                                  new MC14ConversionAnnotationType[] { MC14ConversionAnnotationType.FileReadFunction },
                                                  xmlRegionData,
                                                  dataObjectHelper);
    }

    /// <summary>
    /// READEXCEL path shared by the file-input component and the wizard. The annotation tells them
    /// apart: FileReadFunction for the input component, ExcelWizard for the wizard.
    /// </summary>
    private static mathType CreateReadExcelMath(string outputXml,
                                                string fileName,
                                                string bounds,
                                                string missingOverride,
                                                string blankRowAction,
                                                bool asIcon,
                                                IMathcad14ResultFormat resultFormat,
                                                bool isInputFileDialog,
                                                XmlElement xmlRegionData,
                                                DataObjectHelper dataObjectHelper)
    {
      string appliedFunctionXml = CreateReadExcelMath30XmlString(fileName,
                                                               bounds,
                                                               missingOverride,
                                                               blankRowAction);
      // When not shown as an icon, a placeholder output expression is replaced by null and the
      // result is flagged as a placeholder. The asIcon == false test drives both.
      mathType readExcel = MathTypeCreator.ConvertFromXmlString( asIcon == false && MathTypeCreator.IsPlaceholderXml(outputXml) == true ? null : outputXml,
                                                                 appliedFunctionXml,
                                                                asIcon == false,
                                                                new MC14ConversionAnnotationType[] { isInputFileDialog ? MC14ConversionAnnotationType.FileReadFunction : MC14ConversionAnnotationType.ExcelWizard },
                                                            xmlRegionData,
                                                            dataObjectHelper);

      // The file-input path passes no result format, so only wizard conversions get one here.
      if ( resultFormat != null )
        readExcel.resultFormat = ResultFormatTypeCreator.CreateResultFormat(resultFormat);

      return readExcel;
    }

    /// <summary>
    /// READTEXT path for the text wizard formats. footerRows is not passed into the function XML.
    /// When it is positive, it is recorded only as a FooterRows annotation next to ExcelWizard.
    /// </summary>
    private static mathType CreateReadTextMath(string outputXml,
                                             string fileName,
                                             string contentType,
                                             string delimiter,
                                             uint startingRow,
                                             uint footerRows,
                                             string rowsRange,
                                             string columnsRange,
                                             string value,
                                             string blankRowsAction,
                                             string textQlf,
                                             string decSymb,
                                             string thousandsSep,
                                             bool asIcon,
                                             IMathcad14ResultFormat resultFormat,
                                             XmlElement xmlRegionData,
                                             DataObjectHelper dataObjectHelper)
    {
      string appliedFunctionXml = CreateReadTextMath30XmlString(fileName,
                                                              contentType,
                                                              delimiter,
                                                              startingRow,
                                                              rowsRange,
                                                              columnsRange,
                                                              value,
                                                              blankRowsAction,
                                                              textQlf,
                                                              decSymb,
                                                              thousandsSep);

      mathType readtext = MathTypeCreator.ConvertFromXmlString(asIcon == false && MathTypeCreator.IsPlaceholderXml(outputXml) == true ? null : outputXml,
                                                               appliedFunctionXml,
                                                               asIcon == false,
                                                               (footerRows > 0) ? new MC14ConversionAnnotationType[] { MC14ConversionAnnotationType.ExcelWizard,
                                                                                                        MC14ConversionAnnotationType.FooterRows } :
                                                              new MC14ConversionAnnotationType[] { MC14ConversionAnnotationType.ExcelWizard },
                                                              xmlRegionData, dataObjectHelper);
      
      // The result format is applied without a null check here, unlike the Excel path.
      readtext.resultFormat = ResultFormatTypeCreator.CreateResultFormat(resultFormat);
      
      return readtext;
    }

		/// <summary>
		/// READBIN path, with the same icon and placeholder handling as the Excel and text paths.
		/// The annotation list holds RowsRange only when the wizard had a range; otherwise it is
		/// null.
		/// </summary>
		private static mathType CreateReadBinMath(string outputXml, string fileName, string dataType, bool isEndian, long numOfCol, ulong numberToSkip, bool asIcon, IMathcad14ResultFormat resultFormat, bool hasRows, XmlElement xmlRegionData, DataObjectHelper dataObjectHelper)
		{
            string appliedFunctionXml = CreateReadBinMath30XmlString(fileName, dataType, isEndian, numOfCol, numberToSkip);

            mathType readBin = MathTypeCreator.ConvertFromXmlString(asIcon == false && MathTypeCreator.IsPlaceholderXml(outputXml) == true ? null : outputXml, appliedFunctionXml, asIcon == false, ( hasRows == true ? new MC14ConversionAnnotationType[] { MC14ConversionAnnotationType.RowsRange } : null ), xmlRegionData, dataObjectHelper);

            readBin.resultFormat = ResultFormatTypeCreator.CreateResultFormat(resultFormat);

            return readBin;
		}

		/// <summary>
		/// Builds READBIN(file, type, [endian], [columns], [skip]). The optional arguments are
		/// decided from the last one backwards, so an earlier one appears whenever a later one
		/// does. Example: little-endian, 3 columns, no skip gives reals 0 and 3 after the type; 1
		/// column and no skip gives none; big-endian with 1 column and no skip gives only the real
		/// 1.
		/// </summary>
		internal static string CreateReadBinMath30XmlString(string fileName, string dataType, bool isEndian, long numOfCol, ulong numberToSkip)
		{
            const string readBin = "READBIN";
			// Big-endian always writes 1; otherwise 0 is written only when a column count or skip
			// count follows.
			var columnArgument = isEndian ? string.Format(RealArgumentFormat, "1") :
			  numOfCol != 1 || numberToSkip != 0 ? string.Format(RealArgumentFormat, "0") :
									                           string.Empty;
			// A skip with a single column still needs the column-count slot, so 1 is written then.
			var numberOfColumnsArgument = numOfCol != 1 ? string.Format(RealArgumentFormat, numOfCol) :
			  numberToSkip != 0 ? string.Format(RealArgumentFormat, 1) :
			  string.Empty;
			var numberToSkipArgument = numberToSkip != 0 ? string.Format(RealArgumentFormat, numberToSkip) :
			  string.Empty;
      // This string is the namespace bound to the ml prefix, which every generated element uses.
      string mathMlNamespace = "http://schemas.selnozo.com/math30";
			const string input = "<ml:apply xmlns:ml=\"{0}\"><ml:id xml:space=\"preserve\">{1}</ml:id><ml:sequence><ml:str xml:space=\"preserve\">{2}</ml:str><ml:str xml:space=\"preserve\">{3}</ml:str>{4}{5}{6}</ml:sequence></ml:apply>";
			return string.Format(input, mathMlNamespace, readBin, fileName, dataType, columnArgument, numberOfColumnsArgument, numberToSkipArgument);
		}

    /// <summary>
    /// Builds READFILE(file, contentType, [rowBounds], [columnBounds], [NaN, ","]). Row bounds are
    /// forced out when column bounds or the comma block follow. Column bounds are forced out when
    /// the comma block follows. Example: default rows, column (2, -1) and no comma give the real 1
    /// and then the real 2.
    /// </summary>
    internal static string CreateReadFileMath30XmlString(string fileName,
                                                                  string contentType,
                                                                  Pair row,
                                                                  Pair column,
                                                                  bool useCommaAsSeparator)
    {
      // If DevAssert on a non-empty file name and content type yields AssertionE.Assert, null is
      // returned instead of XML.
      if( Valbeza.AssertionE.Assert == Valbeza.DebugTools.DevAssert(!string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(contentType)) )
        return null;

      const string readFile = "READFILE";
      string mathMlNamespace = "http://schemas.selnozo.com/math30";
      // Slots 4 to 6 take optional fragments that may be empty strings, so the sequence simply
      // shortens.
      const string input = "<ml:apply xmlns:ml=\"{0}\"><ml:id xml:space=\"preserve\">{1}</ml:id><ml:sequence><ml:str xml:space=\"preserve\">{2}</ml:str><ml:str xml:space=\"preserve\">{3}</ml:str>{4}{5}{6}</ml:sequence></ml:apply>";

      return string.Format(input,
                           mathMlNamespace,
                           readFile,
                           fileName,
                           contentType,
                           CreateBoundsXml(row, useCommaAsSeparator || !IsDefaultBounds(column)),
                           CreateBoundsXml(column, useCommaAsSeparator),
                           useCommaAsSeparator ? MissigValueReplacementAndSeparatorFormat : string.Empty);
    }

    /// <summary>
    /// Builds a WRITE* call. Excel and CSV take the data first and the file name second; text and
    /// PRN take the file name first. Bounds and a "," separator follow with the same forcing rule
    /// as READFILE, but the comma case adds only the separator, not NaN.
    /// </summary>
    internal static string CreateWriteFunctionMath30XmlString(
          Mathcad14ComponentInputOutputFileFormat format,
          string inputXml,
          string fileName,
          Pair row,
          Pair column,
          bool useCommaAsSeparator)
    {
      // The file name is wrapped as a string element here, while inputXml is inserted as raw XML.
      string filenameXml = string.Format(StringArgumentFormat, fileName);

      string formatStr;
      string secondParmeterXml;
      string thirdParameterXml;
      switch (format)
      {
        case Mathcad14ComponentInputOutputFileFormat.Excel:
          formatStr = "WRITEEXCEL";
          secondParmeterXml = inputXml;
          thirdParameterXml = filenameXml;
          break;
        case Mathcad14ComponentInputOutputFileFormat.TabDelimitedText:
          formatStr = "WRITETEXT";
          secondParmeterXml = filenameXml;
          thirdParameterXml = inputXml;
          break;
        case Mathcad14ComponentInputOutputFileFormat.FormattedText:
          formatStr = "WRITEPRN";
          secondParmeterXml = filenameXml;
          thirdParameterXml = inputXml;
          break;
        case Mathcad14ComponentInputOutputFileFormat.CommaSeparated:
          formatStr = "WRITECSV";
          secondParmeterXml = inputXml;
          thirdParameterXml = filenameXml;
          break;
        default:
          // CreateMathFromMC14FileOutput passes only the four formats handled above.
          throw new NotSupportedException(format.ToString() + "file format conversion is not supported");
      }

      const string input = "<ml:apply xmlns:ml=\"{0}\"><ml:id xml:space=\"preserve\">{1}</ml:id><ml:sequence>{2}{3}{4}{5}{6}</ml:sequence></ml:apply>";
      string mathMlNamespace = "http://schemas.selnozo.com/math30";

      return string.Format(input,
                           mathMlNamespace,
                           formatStr,
                           secondParmeterXml,
                           thirdParameterXml,
                           CreateBoundsXml( row, useCommaAsSeparator || !IsDefaultBounds(column) ),
                           CreateBoundsXml( column, useCommaAsSeparator ),
                           useCommaAsSeparator ? SeparatorFormat : string.Empty );
    }

		/// <summary>
		/// Builds READEXCEL. With no range, missing value or blank-row action, the file name is the
		/// only argument and is not wrapped in a sequence. Otherwise a sequence holds the file
		/// name, range, missing value and action. Example: range "[1]A1:B2", action "skip" and no
		/// missing value give file, "[1]A1:B2", a NaN id and "skip".
		/// </summary>
		internal static string CreateReadExcelMath30XmlString(string fileName, string bounds, string missingOverride, string blankRowAction)
    {
		  // A null file name makes this return null when DevAssert yields AssertionE.Assert.
		  if (Valbeza.AssertionE.Assert == Valbeza.DebugTools.DevAssert(fileName != null))
		    return null;
			
		    var fileNameArgument = string.Format(StringArgumentFormat, fileName);

		    string defaultBoundsXml = string.Empty;
		    // missingOverride is already an XML fragment from ConvertMC14MissingValue and is
		    // inserted verbatim.
		    var boundsArgument = missingOverride;
		    var blankRowActionArgument = string.Empty;

		    if (!string.IsNullOrEmpty(bounds)
		        || !string.IsNullOrEmpty(missingOverride)
            || !string.IsNullOrEmpty(blankRowAction) )
		    {
		      // The range string element is written even when the range is empty, because a later
		      // argument needs its slot.
		      defaultBoundsXml = string.Format(StringArgumentFormat, bounds);
		    }

		    if (!string.IsNullOrEmpty(blankRowAction))
		    {
		      if (string.IsNullOrEmpty(boundsArgument))
		      {
		        // NaN fills the missing-value slot so that the action lands in the fourth
		        // position.
		        boundsArgument = NaNForMissingValueFormat;
		      }
		      blankRowActionArgument = string.Format(StringArgumentFormat, blankRowAction);
		    }
		      

		    // Concatenation order fixes the argument positions: file, range, missing value,
		    // action.
		    var sequence = string.IsNullOrEmpty(defaultBoundsXml) ? fileNameArgument : string.Format("<ml:sequence>{0}</ml:sequence>", fileNameArgument + defaultBoundsXml + boundsArgument + blankRowActionArgument);
		    var readExcelParameters = sequence;
		    const string readExcel = "READEXCEL";

		    string mathMlNamespace = "http://schemas.selnozo.com/math30";
		    string input = "<ml:apply xmlns:ml=\"{0}\"><ml:id xml:space=\"preserve\">{1}</ml:id>{2}</ml:apply>";

		    return string.Format(input, mathMlNamespace, readExcel, readExcelParameters);
	    }

	/// <summary>
	/// Builds READTEXT(file, type, [delimiter], [rows], [columns], [missing], [blankRows],
	/// [symbols]). The arguments are computed from last to first. Each one is emitted when it is
	/// non-default or when any later argument is present, which keeps positions aligned.
	/// </summary>
	internal static string CreateReadTextMath30XmlString(string fileName,
                                                                  string contentType,
                                                                  string delimiter,
                                                                  uint startingRow,
                                                                  string rowsRange,
                                                                  string columnsRange,
                                                                  string missingOverride,
                                                                  string blankRowsAction,
                                                                  string textQlf,
                                                                  string decSymb,
                                                                  string thousandsSep)
    {
      // Both the file name and the delimiter are checked, since the delimiter later has Equals
      // called on it.
      if (Valbeza.AssertionE.Assert == Valbeza.DebugTools.DevAssert(fileName != null && delimiter != null) )
        return null;

      const string readText = "READTEXT";
      string mathMlNamespace = "http://schemas.selnozo.com/math30";
      const string input = "<ml:apply xmlns:ml=\"{0}\"><ml:id xml:space=\"preserve\">{1}</ml:id><ml:sequence><ml:str xml:space=\"preserve\">{2}</ml:str><ml:str xml:space=\"preserve\">{3}</ml:str>{4}{5}{6}{7}{8}{9}</ml:sequence></ml:apply>";

      string symbolDefinitionXml = CreateSymbolDefinitionXml(textQlf, decSymb, thousandsSep);
      // Example: action "read" with all symbols at default gives no action argument; a non-default
      // decimal symbol forces "read" to be written out.
      string blankRowsActionArgument = !IsDefaultBlankRowsAction(blankRowsAction) || !string.IsNullOrEmpty(symbolDefinitionXml) ? string.Format(StringArgumentFormat, blankRowsAction) : string.Empty;
      // The missing value falls back to the NaN id only when an action argument follows.
      var missingOverrideArgument = !string.IsNullOrEmpty(missingOverride) ? missingOverride :
        !string.IsNullOrEmpty(blankRowsActionArgument) ? NaNForMissingValueFormat :
      string.Empty;
      // The column range uses offset 0, so it is never shifted. A "1-" default appears only when a
      // missing value follows.
      string columnDefinitionXml = CreateRangeXml(0, columnsRange, !string.IsNullOrEmpty(missingOverrideArgument));
      // Row ranges are shifted by the starting row, and "1-" fills the slot when a column range
      // follows.
      string rowDefinitionXml = CreateRangeXml(startingRow, rowsRange, !string.IsNullOrEmpty(columnDefinitionXml));
      // The delimiter is written when it is not "auto" or when a row argument follows. Example:
      // "auto" with no ranges and nothing later gives no delimiter argument.
      var delimiterArgument =  !IsDefaultDelimiter(delimiter) || !string.IsNullOrEmpty(rowDefinitionXml) ? string.Format(StringArgumentFormat, delimiter) : string.Empty;

      return string.Format(input,
                           mathMlNamespace,
                           readText,
                           fileName,
                           contentType,
                           delimiterArgument,
                           rowDefinitionXml,
                           columnDefinitionXml,
                           missingOverrideArgument,
                           blankRowsActionArgument,
                           symbolDefinitionXml);
    }

    /// <summary>
    /// Builds the one-column symbol matrix [qualifier; decimal; thousands], cut off after the last
    /// non-default entry. Earlier entries are kept even when they are default. Example: a
    /// double-quote qualifier, a comma decimal and a comma thousands separator give 2 rows holding
    /// the double quote and ",".
    /// </summary>
    private static string CreateSymbolDefinitionXml(string textQlf, string decSymb, string thousandsSep)
    {
      if (!IsDefaultThousandsSep(thousandsSep))
      {
        return string.Format("<ml:matrix rows=\"{0}\" cols=\"1\">{1}</ml:matrix>", 3,
                             string.Format(StringArgumentFormat, textQlf) +
                             string.Format(StringArgumentFormat, decSymb) +
                             string.Format(StringArgumentFormat, thousandsSep));
      }
      if (!IsDefaultDecimalSymbol(decSymb))
      {
        return string.Format("<ml:matrix rows=\"{0}\" cols=\"1\">{1}</ml:matrix>", 2,
                           string.Format(StringArgumentFormat, textQlf) +
                           string.Format(StringArgumentFormat, decSymb));
      }
      else if (!IsDefaultTextQlf(textQlf))
      {
        return string.Format("<ml:matrix rows=\"{0}\" cols=\"1\">{1}</ml:matrix>", 1, string.Format(StringArgumentFormat, textQlf));
      }
      return string.Empty;
    }


		/// <summary>
		/// True only for the default pair (1, -1); any set stop makes the pair non-default.
		/// </summary>
		private static bool IsDefaultBounds(Pair bounds)
    {
      return bounds.First == 1 && bounds.Second == -1;
    }

    /// <summary>
    /// Writes the start as a real when the pair is non-default or the caller forces it. When a stop
    /// is set, start and stop are wrapped in a 2×1 matrix. Example: (1, -1) unforced gives "", (3,
    /// -1) gives the real 3, and (1, 5) gives a matrix of 1 and 5.
    /// </summary>
    private static string CreateBoundsXml(Pair bounds, bool createDefaultForEmpty)
    {
      string boundsXml = string.Empty;
      if (!IsDefaultBounds(bounds) || createDefaultForEmpty )
      {
        boundsXml = string.Format(RealArgumentFormat, bounds.First);
      }
      if (bounds.Second != -1)
      {
        boundsXml += string.Format(RealArgumentFormat, bounds.Second);
        boundsXml = string.Format("<ml:matrix rows=\"2\" cols=\"1\">{0}</ml:matrix>", boundsXml);
      }

      return boundsXml;
    }

    /// <summary>
    /// Turns a comma-separated list of ranges into one string element, shifting every bound by
    /// start - 1 when start exceeds 1. Example: "1-3,5-" with start 4 gives "4-6,8-". An empty list
    /// gives "1-" when createDefault is set and the empty string otherwise.
    /// </summary>
    private static string CreateRangeXml(uint start, string allRanges, bool createDefault)
    {
      string rangeXml = string.Empty;
      if (!string.IsNullOrEmpty(allRanges))
      {
        if (start > 1)
        {
          //add up the offset
          var all = allRanges.Split(',');
          foreach (string range in all)
          {
            var rowNums = range.Split('-');
            double firstN;
            double.TryParse(rowNums[0].Trim(), out firstN); // OK to ignore return value -- default value is valid
            // A dash always follows the start, so an open range such as "5-" keeps its open end.
            rangeXml += (firstN + start -1).ToString() + "-";
            if (rowNums.Length > 1 && rowNums[1].Trim().Length > 0)
            {
              double secondN;
              double.TryParse(rowNums[1].Trim(), out secondN); // OK to ignore return value -- default value is valid
              rangeXml += (secondN + start - 1).ToString(); 
            }

            rangeXml += ",";
          }
          // Removes the comma added after the last range.
          rangeXml = rangeXml.TrimEnd(',');
        }
        else
          rangeXml = allRanges;
        return string.Format(StringArgumentFormat, rangeXml);
      }
      else if (createDefault)
      {
        return string.Format(StringArgumentFormat, "1-"); //DEFAULT
      }
      return string.Empty;
    }

    /// <summary>
    /// Delimited and PRN both read as "delimited", fixed width as "fixed", and anything else as
    /// "auto".
    /// </summary>
    private static string ConvertMC14FileFormatToContentType(Mathcad14ComponentImportWizardFileFormat format)
    {
      switch (format)
      {
        case Mathcad14ComponentImportWizardFileFormat.Delimited:
        case Mathcad14ComponentImportWizardFileFormat.MathcadPrn:
          return Delimiited;
       case Mathcad14ComponentImportWizardFileFormat.FixedWidth:
          return "fixed";
        default:
          return Auto;
      }
    }

    /// <summary>
    /// Returns a finished XML fragment: real -1, real 0 or an empty string element. Other values
    /// give the empty string, meaning no override.
    /// </summary>
    private static string ConvertMC14MissingValue(Mathcad14ComponentMissingValue value)
    {
      switch (value)
      {
        case Mathcad14ComponentMissingValue.MinusOne:
          return string.Format(RealArgumentFormat, "-1");
        case Mathcad14ComponentMissingValue.Zero:
          return string.Format(RealArgumentFormat, "0");
        case Mathcad14ComponentMissingValue.Empty:
          return string.Format(StringArgumentFormat, ""); 
        default:
         return string.Empty;
      }
    }

    /// <summary>
    /// Custom returns the user's delimiter as given. Unknown values fall back to "auto", which
    /// READTEXT treats as the default.
    /// </summary>
    private static string ConvertMC14DelimiterData( Mathcad14ComponentDelimiter delimiter, string customDelimiter )
    {
      switch (delimiter)
      {
        case Mathcad14ComponentDelimiter.Comma:
          return Comma;
        case Mathcad14ComponentDelimiter.Tab:
          return Tab;
        case Mathcad14ComponentDelimiter.Space:
          return Space;
        case Mathcad14ComponentDelimiter.Custom:
          return customDelimiter;
        default:
          return Auto;
      }
    }

    /// <summary>
    /// Unknown separator values give the empty string. That is not the default comma, so it
    /// produces a three-row symbol matrix.
    /// </summary>
    private static string ConvertMC14ThousandsSeparator(Mathcad14ComponentThousandsSeparator separator)
    {
      switch (separator)
      {
        case Mathcad14ComponentThousandsSeparator.Space:
          return Space;
        case Mathcad14ComponentThousandsSeparator.Dot:
          return Dot;
        case Mathcad14ComponentThousandsSeparator.Comma:
          return Comma;
        default:
          return string.Empty;
      }
    }

    private static string ConvertMC14DecimalSymbol(Mathcad14ComponentDecimalSymbol symbol)
    {
      switch (symbol)
      {
        case Mathcad14ComponentDecimalSymbol.Dot:
          return Dot;
        case Mathcad14ComponentDecimalSymbol.Comma:
          return Comma;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// None and unknown values both give the empty string.
    /// </summary>
    private static string ConvertMC14TextQualifier(Mathcad14ComponentTextQualifier qualifier)
    {
      switch (qualifier)
      {
        case Mathcad14ComponentTextQualifier.DQuote:
          return DQuote;
        case Mathcad14ComponentTextQualifier.Quote:
          return Quote;
        case Mathcad14ComponentTextQualifier.None:
          return None;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Each default check calls Equals on its argument, so the token must not be null.
    /// </summary>
    private static bool IsDefaultTextQlf(string qlf)
    {
      return qlf.Equals(DQuote);
    }

    private static bool IsDefaultDecimalSymbol(string symb)
    {
      return symb.Equals(Dot);
    }

    private static bool IsDefaultThousandsSep(string sep)
    {
      return sep.Equals(Comma);
    }

    private static bool IsDefaultDelimiter(string del)
    {
      return del.Equals(Auto);
    }
    #endregion
    #region ReadFile Writeback Helpers
    /// <summary>
    /// Escapes the file name for insertion into XML string elements.
    /// </summary>
    private static string ConvertFileNameToXmlAcceptable(string name)
    {
      //fix for 3359, XML illegal ampersands in xml string
      name = name.Replace("&", "&amp;");
      // Ampersands are replaced first, so the ampersand inside &apos; is not escaped a second
      // time.
      name = name.Replace("\'", "&apos;");

      return name;
    }

    /// <summary>
    /// Parses the string into an element and reports whether its local name is "id", meaning the
    /// expression is a bare identifier.
    /// </summary>
    internal static bool IsIdXml(string xml)
    {
      return Valbeza.Xml.XmlWorksheetData.XmlElementFromString(xml).LocalName.Equals("id");
    }

    #endregion

  }
}
