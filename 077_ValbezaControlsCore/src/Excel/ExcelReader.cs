/*
 * Reads every sheet of an .xlsx workbook into plain ExcelBook, ExcelSheet, ExcelRow and ExcelCell
 * objects by parsing the raw XML of its package parts with XPath. LoadExcelBook opens the file and
 * parses the workbook part to get each sheet's relationship id and name. It then hands each
 * worksheet to CreateExcelSheet, which builds rows through CreateExcelRow and cells through
 * CreateExcelCel. The shared string table is loaded on first need into _sharedStringDoc and reused
 * for the rest of that load, so _doc must stay open the whole time. The finished book is stored in
 * WorkBook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;
using Valbeza.IO;

namespace Valbeza.Controls.Core.Excel
{
    public class ExcelReader
    {
        /// <summary>
        /// Maps the prefixes s (SpreadsheetML main) and r (relationships) that every XPath query
        /// below relies on.
        /// </summary>
        private readonly XmlNamespaceManager _nsManager = new XmlNamespaceManager(new NameTable());
        /// <summary>
        /// Set only inside LoadExcelBook's using block, which also disposes it; GetSharedString
        /// reads it, so shared string lookups work only during a load.
        /// </summary>
        private SpreadsheetDocument _doc;
        /// <summary>
        /// Cache of the shared string table XML for the current file.
        /// </summary>
        private XmlDocument _sharedStringDoc;
        public ExcelReader()
        {
            _nsManager.AddNamespace("s", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            _nsManager.AddNamespace("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        }

        /// <summary>
        /// Splits an A1-style address into its leading non-digit column letters and the digits
        /// after them; for example, "AB12" gives col "AB" and row "12".
        /// </summary>
        private static readonly Regex addressRegex = new Regex(@"^(?<col>\D+)(?<row>\d+)");

        /// <summary>
        /// Extracts the row from the beginning of the address
        /// </summary>
        /// <param name="address">The address string.</param>
        /// <returns>
        /// The row component of the address.
        /// </returns>
        private static int GetRow(string address)
        {
            // For example, "C7" gives 7.
            return Convert.ToInt32(addressRegex.Match(address).Result("${row}"));
        }

        /// <summary>
        /// Extracts the column from the beginning of the address
        /// </summary>
        /// <param name="address">The address string.</param>
        /// <returns>
        /// The column component of the address.
        /// </returns>
        private static string GetColumn(string address)
        {
            return addressRegex.Match(address).Result("${col}");
        }

        /// <summary>
        /// Advances column letters like a base-26 counter with carry: "A" becomes "B", "AZ" becomes
        /// "BA", and "ZZ" becomes "AAA". Null or empty input returns "A", which also ends the carry
        /// recursion. The input is upper-cased first.
        /// </summary>
        public static string GetNextColumn(string column)
        {
            if (string.IsNullOrEmpty(column))
            {
                return "A";
            }

            string nextColumn = column.ToUpper();
            int lastIndex = nextColumn.Length - 1;
            char lastCharacter = nextColumn[nextColumn.Length - 1];

            if (lastCharacter == 'Z')
            {
                nextColumn = GetNextColumn(nextColumn.Substring(0, lastIndex)) + "A";
            }
            else
            {
                // Replaces the last letter with the next character code; for example, "AC" becomes
                // "AD".
                nextColumn = $"{nextColumn.Substring(0, lastIndex)}{char.ConvertFromUtf32(lastCharacter + 1)}";
            }

            return nextColumn;
        }

        private string GetSharedString(string sharedStringId)
        {
            // Loads the shared string part only on the first lookup after LoadExcelBook resets the
            // cache.
            if (_sharedStringDoc == null)
            {
                var sharedStringPartUri = _doc.WorkbookPart.SharedStringTablePart.Uri;
                var pPart = _doc.Package.GetPart(sharedStringPartUri);
                _sharedStringDoc = new XmlDocument();
                _sharedStringDoc.Load(pPart.GetStream());
            }

            string sharedString = string.Empty;
            int id = Convert.ToInt32(sharedStringId);
            // XPath positions start at 1 but shared string ids start at 0, so id 0 selects si[1];
            // an id past the end of the table finds no node and yields the empty string.
            var expression = $"//s:sst/s:si[{id + 1}]";
            var node = _sharedStringDoc.SelectSingleNode(expression, _nsManager);

            if (node != null)
            {
                // InnerText joins all descendant text of the si element, so a string made of
                // several formatted runs comes back as one string.
                sharedString = node.InnerText;
            }

            return sharedString;
        }

        private ExcelCell CreateExcelCel(XmlElement element)
        {
            // r holds the cell address and t holds the value type; GetAttribute returns empty when
            // t is absent, and that case takes the default branch below.
            var rowAtt = element.GetAttribute("r");
            var typeAtt = element.GetAttribute("t");

            var value = string.Empty;
            // Inline strings keep their text under the is element; every other type keeps it under
            // v.
            var valueNode = element.SelectSingleNode(typeAtt == "inlineStr" ? "s:is" : "s:v", _nsManager);

            if (valueNode != null)
            {
                switch (typeAtt)
                {
                    case "b":
                        // Booleans are stored as 1 or 0; any text other than "1" reads as FALSE.
                        value = valueNode.InnerText == "1" ? "TRUE" : "FALSE";
                        break;

                    case "s":
                        // For type s, the v text is an index into the shared string table.
                        value = GetSharedString(valueNode.InnerText);
                        break;

                    default:
                        // Numbers and other types come back as stored text, with no number
                        // formatting applied.
                        value = valueNode.InnerText;
                        break;
                }
            }

            return new ExcelCell
                   {
                       Column = GetColumn(rowAtt),
                       Row = GetRow(rowAtt),
                       Value = value
                   };
        }

        private ExcelRow CreateExcelRow(XmlElement element)
        {
            // Keyed by column letters; if two cells share a column, the later one replaces the
            // earlier.
            IDictionary<string, ExcelCell> cells = new Dictionary<string, ExcelCell>();
            var cellElements = element.SelectNodes("s:c", _nsManager);

            if (cellElements != null)
            {
                foreach (XmlElement cellElement in cellElements)
                {
                    var cell = CreateExcelCel(cellElement);
                    // Empty cells are left out, so Cells holds only columns that have a value.
                    if (!string.IsNullOrEmpty(cell.Value))
                    {
                        cells[cell.Column] = cell;
                    }
                }
            }

            return new ExcelRow
                   {
                       Row = Convert.ToInt32(element.GetAttribute("r")),
                       Cells = cells
                   };
        }

        /// <summary>
        /// Orders column letters the way a sheet does: shorter names come first, then equal lengths
        /// compare as strings. For example, "Z" comes before "AA", and "AB" before "AC".
        /// </summary>
        public static int CompareColumn(string first, string second)
        {
            if (first.Length != second.Length)
            {
                return first.Length - second.Length;
            }

            return first.CompareTo(second);
        }

        public static string MinColumn(string column1, string column2)
        {
            // On a tie the first argument is returned.
            return CompareColumn(column1, column2) <= 0 ? column1 : column2;
        }
        /// <summary>
        /// Lists every column from startColumn through endColumn inclusive; for example, "A" to "C"
        /// gives A, B, C. If the start is past the end, the list is empty.
        /// </summary>
        private static IEnumerable<string> CreateColumns(string startColumn, string endColumn)
        {
            var result = new List<string>();
            for (string col = startColumn;
                 CompareColumn(col, endColumn) <= 0;
                 col = GetNextColumn(col))
            {
                result.Add(col);
            }

            return result;
        }

        private ExcelSheet CreateExcelSheet(XmlNode element, string name)
        {
            var rows = new List<ExcelRow>();
            // lastRow detects gaps in row numbering; lastColumn starts at A, so a sheet with no
            // cells still has one column.
            int lastRow = 0;
            string lastColumn = "A";
            var sheetData = element.SelectSingleNode("s:sheetData", _nsManager);

            if (sheetData != null)
            {
                var rowElements = sheetData.SelectNodes("s:row", _nsManager);
                if (rowElements != null)
                {
                    foreach (XmlElement rowElement in rowElements)
                    {
                        var row = CreateExcelRow(rowElement);

                        // 0 padding for missing row elements
                        if (lastRow + 1 < row.Row)
                        {
                            // For example, after row 2, a row element numbered 5 first adds empty
                            // rows 3 and 4 whose Cells stay null, so rows in ascending order sit
                            // at index row minus one.
                            for (int i = lastRow + 1; i < row.Row; i++)
                            {
                                rows.Add(
                                    new ExcelRow
                                    {
                                        Row = i
                                    });
                            }
                        }

                        rows.Add(row);
                        lastRow = row.Row;

                        if (row.Cells.Count() > 0)
                        {
                            // Treats the last entry the dictionary enumerates as this row's widest
                            // column, and widens lastColumn when that entry lies further right.
                            string lastColumnInRow = row.Cells.Last().Value.Column;
                            if (CompareColumn(lastColumnInRow, lastColumn) > 0)
                            {
                                lastColumn = lastColumnInRow;
                            }
                        }
                    }
                }
            }

            // Columns run from A to the widest column seen in any row, even when the leading
            // columns are empty.
            var columns = CreateColumns("A", lastColumn);

            return new ExcelSheet
                   {
                       Rows = rows,
                       Columns = columns,
                       Name = name
                   };
        }

        public void LoadExcelBook(string fileName)
        {
            // Cleared before opening so that the lazy shared string load reads this file and not
            // the previous one.
            _sharedStringDoc = null;
            using (Stream fileStream = PackageOperationsProvider.OpenFileStreamForReadWithFullShare(fileName))
            {
                // Opened read-only; _doc is disposed when this block ends, so all parsing, shared
                // string lookups included, has to finish inside it.
                using (_doc = SpreadsheetDocument.Open(fileStream, false))
                {
                    var sheets = new List<ExcelSheet>();
                    var workbookPartUri = _doc.WorkbookPart.Uri;
                    var pPart = _doc.Package.GetPart(workbookPartUri);
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(pPart.GetStream());

                    // Loop over sheets
                    var sheetNodes = xdoc.SelectNodes("s:workbook/s:sheets/s:sheet", _nsManager);
                    if (sheetNodes != null)
                    {
                        foreach (XmlElement sheetNode in sheetNodes)
                        {
                            // r:id links the sheet entry to its worksheet part through the
                            // workbook relationships; name is the sheet's tab name.
                            var sheetId = sheetNode.GetAttribute("r:id");
                            var sheetName = sheetNode.GetAttribute("name");
                            var rWorkSheet = _doc.WorkbookPart.GetPartById(sheetId);
                            var wDocPart = _doc.Package.GetPart(rWorkSheet.Uri);
                            var wSheetDoc = new XmlDocument();
                            wSheetDoc.Load(wDocPart.GetStream());

                            sheets.Add(CreateExcelSheet(wSheetDoc.DocumentElement, sheetName));
                        }
                    }

                    // Assigned only after every sheet has parsed, so an exception during the load
                    // leaves the previous WorkBook in place.
                    WorkBook = new ExcelBook
                               {
                                   Sheets = sheets
                               };
                }
            }
        }

        public ExcelBook WorkBook { get; private set; }
    }
}
