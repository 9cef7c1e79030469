using Valbeza.Controls.Plots.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
	/// <summary>
	/// Handles incoming xml spreadshet on paste to interactive worksheet.
	/// </summary>
	internal static class XmlSpreadsheetPasteHandler
	{
		/// <summary>
		/// Gets the control creator.
		/// </summary>
		private static IControlFactory ControlCreator
		{
			get
			{
				return WorksheetViewModel.ControlCreator;
			}
		}

		/// <summary>
		/// Processes the XML spreadsheet.
		/// </summary>
		/// <param name="spreadsheet">The spreadsheet.</param>
		/// <returns></returns>
		public static IDictionary<IWhiteboardItem, Vector> ProcessXmlSpreadsheet(XmlDocument spreadsheet)
		{
			if (spreadsheet == null)
				return null;

			//
			// Get the whole tables node using XPath
			//
			var nsManager = new XmlNamespaceManager(spreadsheet.NameTable);
			// Element names in this XML are in the Office spreadsheet namespace, so queries need
			// the "ss" prefix bound to it to match anything.
			nsManager.AddNamespace("ss", "urn:schemas-microsoft-com:office:spreadsheet");
			var spreadsheetTable = spreadsheet.SelectSingleNode("ss:Workbook/ss:Worksheet/ss:Table", nsManager);
			if (spreadsheetTable == null)
				return null;

			//
			// Get all Rows, that has at least one Cell with a Data tag.
			// This is need because Excel might copy entire rows / columns, even if they are not all used.
			//
			var rows = spreadsheetTable.SelectNodes("ss:Row[ss:Cell/ss:Data]", nsManager);
			if (rows == null)
				return null;

			//
			// The ss:ExpandedColumnCount, is the actual number of columns in this XML data
			//
			if (spreadsheetTable.Attributes == null)
				return null;
			// ExpandedColumnCount sizes the array; a cell whose Index or merge pushes j beyond it
			// would overflow contents.
			int columnCount = int.Parse(spreadsheetTable.Attributes["ss:ExpandedColumnCount"].Value, NumberFormatInfo.InvariantInfo);

			//
			// If there exist only one cell of non-number type, stop processing
			//
			if (rows.Count == 1 && columnCount == 1)
			{
				var cells = rows[0].SelectNodes("ss:Cell", nsManager);
				if (cells != null && cells[0].SelectSingleNode("ss:Data", nsManager).Attributes["ss:Type"].Value != "Number")
				{
					return null;
				}
			}

			//
			// Join the copied cells
			//
			string[,] contents = new string[rows.Count, columnCount];


			int i = 0;
			// i counts only rows selected by the Data filter, so blank rows in the source collapse
			// and the table has no empty rows.
			foreach (XmlNode rowNode in rows)
			{
				//
				// Get all the columns in this row, that has a Data tag
				//
				var cellNodes = rowNode.SelectNodes("ss:Cell", nsManager);
				DebugTools.AssertNotNull(cellNodes);
				int j = -1;
				foreach (XmlNode cellNode in cellNodes)
				{
					// j starts at -1 so this increment yields 0 for the first cell and one past
					// the previous cell otherwise.
					j++;

					//
					// Support ss:Index attribute
					// From https://support.office.com/en-us/article/XML-Reference-f0e6c473-f5ce-4d20-847a-35b091c9a508#ID0EEABAAG:
					//
					// helps you create a sparse array. For example, it specifies the column index for the Cell  element. If you do not 
					// use this attribute, cells are placed in sequential columns, starting with the first column.
					//
					if (cellNode.Attributes != null)
					{
						XmlAttribute indexAttribute = cellNode.Attributes["ss:Index"];
						if (indexAttribute != null)
						{
							// An explicit 1-based index moves j to that column; later cells
							// without an index continue sequentially from it, and skipped columns
							// stay null in contents.
							j = int.Parse(indexAttribute.Value, NumberFormatInfo.InvariantInfo) - 1;  // Excel index start from 1, and c# start from zero.
						}
					}

					var cellDataNode = cellNode.SelectSingleNode("ss:Data", nsManager);
					if (cellDataNode != null)
					{
						//
						// Get the value as string of this cell from the cell data node
						//

						if (cellDataNode.Attributes != null)
						{
							string cellDataType = cellDataNode.Attributes["ss:Type"].Value;
							string cellContent = cellDataNode.InnerText;

							if (cellDataType == "Number")
							{
								contents[i, j] = FormatNumber(cellContent, cellNode, nsManager);
							}
							else
							{
								contents[i, j] = AddQuotationMarks(cellContent);
							}
						}
						//
						// Skip columns if there exist a MergeAcross value, which indicate how many columns the text node
						// contained in this node should "expand". Therefore we should skip this many columns next iteration.
						// We are not interested in the actual content of the other cells, since, as said, the text is "expanded."
						//
						if (cellNode.Attributes != null)
						{
							XmlAttribute mergeAcrossAttribute = cellNode.Attributes["ss:MergeAcross"];
							if (mergeAcrossAttribute != null)
							{
								// MergeAcross counts the extra columns the merged cell spans;
								// adding it here and then the loop's j++ lands the next cell after
								// the merged block, e.g. j=1 with MergeAcross=2 makes the next
								// cell j=4.
								j += int.Parse(mergeAcrossAttribute.Value, NumberFormatInfo.InvariantInfo);
							}
						}
					}
				}
				i++;
			}
			ISpecTableControl specTable = ControlCreator.CreateSpecTableControl(contents);
			// The table is placed at a zero offset relative to the paste position.
			return new Dictionary<IWhiteboardItem, Vector> {{specTable, new Vector(0, 0)}};
		}

		/// <summary>
		/// Adds the quotation marks.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private static string AddQuotationMarks(string value)
		{
			// Embedded quotes are backslash-escaped so the cell content stays one string literal,
			// e.g. say "hi" becomes "say \"hi\"".
			value = value.Replace("\"", "\\\"");
			return String.Format("\"{0}\"", value);
		}

		/// <summary>
		/// Formats the number.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="cellNode">The cell node.</param>
		/// <param name="nsManager">The NS manager.</param>
		private static string FormatNumber(string value, XmlNode cellNode, XmlNamespaceManager nsManager)
		{
			double doubleValue = double.Parse(value, NumberFormatInfo.InvariantInfo);

			string excelNumberFormat = GetExcelNumberFormat(cellNode, nsManager);
			return FormatNumber(doubleValue, excelNumberFormat);
		}

		private static string FormatNumber(double value, string excelNumberFormat)
		{
			if (excelNumberFormat == null)
			{
				//
				// No number format given: show up to ten significant digits.
				//
				int decimalPlaces;
				// At 10^11 and above the value goes exponential (threshold 11), so a fixed 5
				// decimal places applies to the mantissa.
				if (value >= Math.Pow(10, 11))
				{
					decimalPlaces = 5;
				}
				else
				{
					// Example: 1234.5 gives exponent 4 and 6 decimal places, so about ten
					// significant digits are kept; zero is treated as exponent 1 because Log10(0)
					// is negative infinity.
					int exponent = value == 0 ? 1 : (int)Math.Ceiling(Math.Log10(Math.Abs(value)));
					decimalPlaces = 10 - exponent;
				}
				return new SExpressionFormatter(new NumberFormat
				{
					DecimalPlaces = decimalPlaces,
					ShowTrailingDecimalZeros = false,
					ExponentialThreshold = 11,
					NumberStyle = NumberFormat.NumberStyles.General
				}).FormatReal(value);
			}

			switch (excelNumberFormat)
			{
				case "Fixed":
				{
					//
					// https://support.office.com/en-us/article/Number-format-codes-5026bbd6-04bc-48cd-bf33-80f18b4eae68
					//
					return new SExpressionFormatter(new NumberFormat
					{
						DecimalPlaces = 2,
						ShowTrailingDecimalZeros = true,
						NumberStyle = NumberFormat.NumberStyles.Floating
					}).FormatReal(value);
				}
				case "Scientific":
				{
					//
					// https://support.office.com/en-us/article/Number-format-codes-5026bbd6-04bc-48cd-bf33-80f18b4eae68
					//
					return new SExpressionFormatter(new NumberFormat
					{
						DecimalPlaces = 2,
						ShowTrailingDecimalZeros = true,
						NumberStyle = NumberFormat.NumberStyles.Scientific
					}).FormatReal(value);
				}
				case "Percent":
				{
					//
					// https://support.office.com/en-us/article/Number-format-codes-5026bbd6-04bc-48cd-bf33-80f18b4eae68
					//
					return new SExpressionFormatter(new NumberFormat
					{
						DecimalPlaces = 2,
						ShowTrailingDecimalZeros = true,
						NumberStyle = NumberFormat.NumberStyles.Percent
					}).FormatReal(value);
				}
				default:
				{
					//
					// First, remove all culture signs, as they are not supported in mathcad.
					//
					excelNumberFormat = FixExcelNumberFormat(excelNumberFormat);

					//
					// See https://support.office.com/en-us/article/Number-format-codes-5026bbd6-04bc-48cd-bf33-80f18b4eae68
					//
					if (IsNumberFormat(value, excelNumberFormat))
					{
						return new SExpressionFormatter(CreateNumberFormatFromExcelFormat(value, excelNumberFormat, NumberFormat.NumberStyles.Floating)).FormatReal(value);
					}

					if (IsFloatFormat(value, excelNumberFormat))
					{
						return new SExpressionFormatter(CreateNumberFormatFromExcelFormat(value, excelNumberFormat, NumberFormat.NumberStyles.Scientific)).FormatReal(value);
					}

					if (IsPrecentNumberFormat(value, excelNumberFormat))
					{
						return new SExpressionFormatter(CreateNumberFormatFromExcelFormat(value, excelNumberFormat, NumberFormat.NumberStyles.Percent)).FormatReal(value);
					}

					// Formats matching none of the numeric styles are rendered with .NET's custom
					// formatting and pasted as a quoted text cell.
					return AddQuotationMarks(value.ToString(excelNumberFormat));
				}
			}
		}

		private static NumberFormat CreateNumberFormatFromExcelFormat(double value, string excelNumberFormat,
			NumberFormat.NumberStyles numberStyle)
		{
			int decimalPlaces;
			bool showTrailingZeros;
			GetDecimalPlacesAndShowTralingZeros(value, excelNumberFormat, out decimalPlaces, out showTrailingZeros);
			return new NumberFormat
			{
				DecimalPlaces = decimalPlaces,
				ShowTrailingDecimalZeros = showTrailingZeros,
				NumberStyle = numberStyle
			};
		}

		private static string FixExcelNumberFormat(string excelNumberFormat)
		{
			// The pattern is greedy, so "[Red]0.00[$-409]" loses everything from the first '[' to
			// the last ']', including any text between the two brackets.
			return Regex.Replace(excelNumberFormat, "\\[.*\\]", "");
		}

		private static string GetExcelNumberFormat(XmlNode cellNode, XmlNamespaceManager nsManager)
		{
			string styleId = "Default";
			if (cellNode.Attributes != null)
			{
				XmlAttribute styleIdAttribute = cellNode.Attributes["ss:StyleID"];
				if (styleIdAttribute != null)
				{
					styleId = styleIdAttribute.Value;
				}
			}
			// The XPath is absolute, so it searches the whole workbook's styles rather than the
			// cell's subtree; cells without a StyleID look up the style with ID "Default".
			var cellFormatNode = cellNode.SelectSingleNode(
				String.Format("/ss:Workbook/ss:Styles/ss:Style[@ss:ID='{0}']/ss:NumberFormat/@ss:Format", styleId),
				nsManager);
			if (cellFormatNode == null)
				return null;

			return cellFormatNode.Value;
		}

		/// <summary>
		/// Determines whether the specified value is a number format.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		/// <returns>
		///   <c>true</c> if is a number format; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsNumberFormat(double value, string format)
		{
			double val;
			// The format is judged by whether its rendered text round-trips as a plain number; a
			// format adding text or currency signs fails here and falls through to the next
			// checks.
			return Double.TryParse(value.ToString(format, NumberFormatInfo.InvariantInfo), NumberStyles.Number,
				NumberFormatInfo.InvariantInfo, out val);
		}

		/// <summary>
		/// Determines whether the specified value is a float format.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		/// <returns>
		///   <c>true</c> if is a float format; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsFloatFormat(double value, string format)
		{
			double val;
			return Double.TryParse(value.ToString(format, NumberFormatInfo.InvariantInfo), NumberStyles.Float, NumberFormatInfo.InvariantInfo, out val);
		}

		/// <summary>
		/// Determines whether the specified value is a precent number format.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="format">The format.</param>
		/// <returns>
		///   <c>true</c> if is a precent number format; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsPrecentNumberFormat(double value, string format)
		{
			// Assumes a non-empty format; an empty string would throw here. A trailing '%' is
			// stripped so the rest can be tested as a plain number format.
			if (format[format.Length - 1] != '%')
				return false;

			return IsNumberFormat(value, format.Remove(format.Length - 1));
		}

		private static void GetDecimalPlacesAndShowTralingZeros(double value, string format, out int decimalPlaces, out bool showTrailingZeros)
		{
			string[] formats = format.Split(';');

			switch (formats.Length)
			{
				case 1:
					format = formats[0];
					break;
				case 2:
					// With two sections, zero shares the first (positive) section, unlike the
					// three-section case below.
					format = value >= 0 ? formats[0] : formats[1];
					break;
				default:
					// Three or more sections follow the positive;negative;zero order, so a value
					// of exactly 0 takes the third section and any further sections are ignored.
					format = value > 0 ? formats[0] : (value < 0 ? formats[1] : formats[2]);
					break;
			}

			// The capture group repeats, so each 0 or # after the first decimal point is one
			// capture; "0.000" yields three decimal places.
			var regex = new Regex(@"\.([0#])*");
			Match match = regex.Match(format);
			if (match.Success)
			{
				var matches = match.Groups[1].Captures;
				decimalPlaces = matches.Count;
				// Only the last captured digit decides trailing zeros: "0.0#" gives 2 places with
				// zeros hidden, "0.#0" gives 2 places with zeros shown.
				showTrailingZeros = matches[matches.Count - 1].Value == "0";
			}
			else
			{
				decimalPlaces = 0;
				showTrailingZeros = false;
			}
		}
	}
}
