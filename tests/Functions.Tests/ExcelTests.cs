/*
 * Writes workbooks with writeExcel into a temporary folder of its own per test instance, reads
 * them back with readExcel and compares cells as doubles or text. The constructor creates the
 * folder and Dispose deletes it and resets s_UseSharedStrings, so each test starts from the
 * default setting. Tests cover a round trip of numbers, text and a complex value, a second write
 * into an existing file with shared strings on, rows absent from the sheet, and the messages for
 * bad descriptors, sheets, modes, file types and sizes.
 */
using System;
using System.IO;
using dralevik;
using Lorrevex;
using Mpl.Run;
using Xunit;

namespace Functions.Tests
{
    // READEXCEL and WRITEEXCEL (012): workbooks written from the embedded template and read back.
    public class ExcelTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own folder, so files left by one test cannot
        /// affect another.
        /// </summary>
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "excel-" + Guid.NewGuid().ToString("N"));

        public ExcelTests()
        {
            new RuntimeOptions().SyncToThread();
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            // The flag is set through XL, not on an instance, so it is reset here to keep it from
            // carrying into later tests.
            XL.s_UseSharedStrings = false;
            Directory.Delete(m_dir, true);
        }

        static MatVal Cells(int rows, int cols, params object[] v)
        {
            var m = new MatVal(rows, cols);
            for (int k = 0; k < v.Length; k++)
                m.SetAt(k / cols, k % cols, v[k] is string s ? new StrVal(s) : v[k] as NumVal ?? new NumVal(Convert.ToDouble(v[k]), 0.0, Dim.identity));
            return m;
        }

        static object Cell(MatVal m, int i, int j)
        {
            object v = m.GetAt(i, j);
            // A NumVal with nonzero IsReal compares as its Real double; anything else, a complex
            // number included, compares by its ToString text.
            return v is NumVal n && n.IsReal != 0 ? n.Real : v.ToString();
        }

        static string Raised(Action action) { return AppException.asAppException(Record.Exception(action)).Message; }

        [Fact]
        public void AWrittenWorkbookReadsBackTheSameCells()
        {
            XL.writeExcel("book.xlsx", "Sheet1!B2", Cells(2, 3, 1.5, "abc", -2, 1e-9, "x y", new NumVal(1.0, 2.0, Dim.identity)), m_dir);
            var back = XL.readExcel("book.xlsx", "B2:D3", m_dir, null, null);
            // The six values fill B2:D3 row by row; the complex 1 + 2i comes back as the text "1 +
            // 2i".
            Assert.Equal(new object[] { 1.5, "abc", -2.0, 1e-9, "x y", "1 + 2i" },
                new[] { Cell(back, 0, 0), Cell(back, 0, 1), Cell(back, 0, 2), Cell(back, 1, 0), Cell(back, 1, 1), Cell(back, 1, 2) });
        }

        [Fact]
        public void NewSharedStringsExtendTheTableLoadedFromTheFile()
        {
            XL.s_UseSharedStrings = true;
            XL.writeExcel("strings.xlsx", "A1", Cells(1, 2, "first", "second"), m_dir);
            // This write reuses "first", which must still read back as the same text next to the
            // new "third".
            XL.writeExcel("strings.xlsx", "A2", Cells(1, 2, "third", "first"), m_dir);
            var back = XL.readExcel("strings.xlsx", "A1:B2", m_dir, null, null);
            Assert.Equal(new object[] { "first", "second", "third", "first" },
                new[] { Cell(back, 0, 0), Cell(back, 0, 1), Cell(back, 1, 0), Cell(back, 1, 1) });
        }

        [Fact]
        public void RowsMissingFromTheSheetAreFilledWhenReadAndLeftOutWhenSkipped()
        {
            XL.writeExcel("gaps.xlsx", "A1", Cells(1, 1, 1), m_dir);
            var read = XL.readExcel("gaps.xlsx", "A1:A3", m_dir, new NumVal(-1.0, 0.0, Dim.identity), "read");
            // Only A1 was written, so in "read" mode A2 and A3 come back holding the given -1.
            Assert.Equal(new object[] { 1.0, -1.0, -1.0 }, new[] { Cell(read, 0, 0), Cell(read, 1, 0), Cell(read, 2, 0) });
            // "skip" leaves the missing rows out, so one row remains.
            Assert.Equal(1, XL.readExcel("gaps.xlsx", "A1:A3", m_dir, null, "skip").Rows);
        }

        [Fact]
        public void BadDescriptorsSheetsAndFileTypesRaise()
        {
            XL.writeExcel("book.xlsx", "A1", Cells(1, 1, 1), m_dir);
            Assert.Equal("bad dimension", Raised(() => XL.readExcel("book.xlsx", "A1:", m_dir, null, null)));
            Assert.Equal("bad sheet index", Raised(() => XL.readExcel("book.xlsx", "[2]A1", m_dir, null, null)));
            Assert.Equal("Sheet does not exist.", Raised(() => XL.readExcel("book.xlsx", "Other!A1", m_dir, null, null)));
            Assert.Equal("must be \"skip\", \"read\", or \"stop reading\"", Raised(() => XL.readExcel("book.xlsx", "A1", m_dir, null, "ignore")));
            Assert.StartsWith("File type \".xls\" is not supported", Raised(() => XL.writeExcel("book.xls", "A1", Cells(1, 1, 1), m_dir)));
            // A 1 x 1 matrix cannot fill the 2 x 2 range A1:B2.
            Assert.StartsWith("specified dimension", Raised(() => XL.writeExcel("book.xlsx", "A1:B2", Cells(1, 1, 1), m_dir)));
        }
    }
}
