/*
 * Writes small .xlsx workbooks with the OpenXml SDK into a temp file, loads them with ExcelReader
 * and checks the sheet, row and cell model it builds, along with its static column-name helpers.
 * xUnit creates an instance per test and disposes it afterwards, so each test gets its own file
 * name and its file is removed at the end. A test must write the file before calling
 * LoadExcelBook.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Valbeza.Controls.Core.Excel;
using Xunit;

namespace Worksheet.Tests
{
    public class ExcelReaderTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps repeated or concurrent runs from sharing one file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "Worksheet.Tests." + Guid.NewGuid().ToString("N") + ".xlsx");

        public void Dispose()
        {
            // File.Delete does not throw for a missing file, so a test that never wrote one still
            // disposes cleanly.
            File.Delete(_file);
        }

        /// <summary>
        /// The data type decides how the text is read: for SharedString the text is an index into
        /// the shared string table, not the string itself.
        /// </summary>
        private static Cell CellOf(string reference, string value, CellValues type)
        {
            return new Cell { CellReference = reference, CellValue = new CellValue(value), DataType = type };
        }

        /// <summary>
        /// A workbook with one sheet "Inputs": A1 a shared string, B1 a number, no row 2, A3 a
        /// boolean and C3 an empty cell.
        /// </summary>
        private void WriteWorkbook()
        {
            // Disposing the document saves the package, which must happen before the reader opens
            // it.
            using (var document = SpreadsheetDocument.Create(_file, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                var strings = workbookPart.AddNewPart<SharedStringTablePart>();
                // Item 0 is a decoy: A1 holds index 1, so reading "length" shows that the index is
                // resolved, not just the first item taken.
                strings.SharedStringTable = new SharedStringTable(new SharedStringItem(new Text("unused")), new SharedStringItem(new Text("length")));
                var sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                sheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(new SheetData(
                    new Row(CellOf("A1", "1", CellValues.SharedString), CellOf("B1", "2.5", CellValues.Number)) { RowIndex = 1 },
                    new Row(CellOf("A3", "1", CellValues.Boolean), new Cell { CellReference = "C3" }) { RowIndex = 3 }));
                // The Sheet entry ties the worksheet part to the workbook by relationship id and
                // gives it its name; without it the part is never listed as a sheet.
                workbookPart.Workbook.AppendChild(new Sheets(new Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = 1, Name = "Inputs" }));
            }
        }

        [Fact]
        public void WorkbookIsReadSheetByRowAndCell()
        {
            WriteWorkbook();
            var reader = new ExcelReader();

            reader.LoadExcelBook(_file);

            var sheet = reader.WorkBook.Sheets.Single();
            Assert.Equal("Inputs", sheet.Name);
            // Column C is absent because C3 carries no value.
            Assert.Equal(new[] { "A", "B" }, sheet.Columns);
            var rows = sheet.Rows.ToList();
            // The reader fills in the missing row 2, and that row's Cells is null rather than an
            // empty dictionary.
            Assert.Equal(new[] { 1, 2, 3 }, rows.Select(row => row.Row));
            Assert.Equal("length", rows[0].Cells["A"].Value);
            Assert.Equal("2.5", rows[0].Cells["B"].Value);
            Assert.Null(rows[1].Cells);
            // A boolean stored as "1" comes back as "TRUE".
            Assert.Equal("TRUE", rows[2].Cells["A"].Value);
            Assert.False(rows[2].Cells.ContainsKey("C"));
        }

        [Fact]
        public void InlineStringCellsKeepTheirText()
        {
            using (var document = SpreadsheetDocument.Create(_file, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                var sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                sheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(new SheetData(
                    new Row(new Cell(new InlineString(new Text("width"))) { CellReference = "A1", DataType = CellValues.InlineString }) { RowIndex = 1 }));
                workbookPart.Workbook.AppendChild(new Sheets(new Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = 1, Name = "Inputs" }));
            }
            var reader = new ExcelReader();

            reader.LoadExcelBook(_file);

            Assert.Equal("width", reader.WorkBook.Sheets.Single().Rows.Single().Cells["A"].Value);
        }

        [Theory]
        [InlineData("A", "B")]
        [InlineData("z", "AA")]
        [InlineData("AZ", "BA")]
        [InlineData("ZZ", "AAA")]
        [InlineData("", "A")]
        public void NextColumnCarriesLikeASpreadsheet(string column, string next)
        {
            // Works like counting in base 26 with no zero digit: Z carries to AA and ZZ to AAA,
            // lowercase input still gives uppercase, and empty input gives A.
            Assert.Equal(next, ExcelReader.GetNextColumn(column));
        }

        [Fact]
        public void ShorterColumnNamesComeFirst()
        {
            // Length is compared first, so Z comes before AA although Z sorts after A
            // alphabetically; MinColumn picks B over AB for the same reason.
            Assert.True(ExcelReader.CompareColumn("Z", "AA") < 0);
            Assert.Equal("B", ExcelReader.MinColumn("AB", "B"));
        }
    }
}
