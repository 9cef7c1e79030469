/*
 * Converts spreadsheet column letters to 1-based numbers and back, and parses row/column ranges
 * plus A1 and R1C1 cell and area references. Descriptor feeds a descriptor string, optionally
 * prefixed by a "[n]" sheet index or a "name!" sheet name, through its Dimension setter, which
 * yields sorted Left/Top/Right/Bottom bounds with Width and Height. A1ref and R1C1ref rebuild
 * reference text from those bounds on demand. Constructors that take matrix sizes extend or check
 * the parsed area; when given non-positive sizes they store an anchor row and column that the
 * Dimension setter applies each time it runs. Errors go through AppException.Raise, which the code
 * expects to throw.
 */
using System;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Mpl;
using Mpl.Run;

namespace dralevik
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets instances be used across AppDomain boundaries through
    /// a proxy.
    /// </summary>
    public class ExcelSupport:MarshalByRefObject
    {
        /// <summary>
        /// These relationship type URIs are the Office Open XML ones for a package's main document
        /// part and its shared strings part.
        /// </summary>
        protected const string s_DocumentRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        protected const string s_SharedStringsRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings";

        /// <summary>
        /// Worksheets and the shared string table both live in the SpreadsheetML main namespace, so
        /// these two constants hold the same value.
        /// </summary>
        protected const string s_WorksheetSchema = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        protected const string s_SharedStringSchema = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

        public ExcelSupport()
        {
        }

        /// <summary>
        /// The Dimension setter uses this to put reversed corners back in order.
        /// </summary>
        protected void swap<T>(ref T var1, ref T var2)
        {
            T temp = var1;
            var1 = var2;
            var2 = temp;
        }

        /// <summary>
        /// Accepts "n" or "n-m" against s_RowColRange. "5" gives start=end=5, "3-7" gives 3 and 7,
        /// and "3-" gives start 3 with end -1 for an open end. A null input, a non-match or an
        /// int.Parse overflow returns false, and the outputs may then hold -1 or a partly parsed
        /// value.
        /// </summary>
        static public bool ParseRowColRange(string s, out int start ,out int end)
        {
            start = -1;
            end = -1;
            try
            {
                Match m;
                if ((m = s_RowColRange.Match(s)).Success)
                {
                    string head = m.Result("${start}");
                    start = int.Parse(head);
                    // When the optional group did not match, Result substitutes an empty string,
                    // so a length test is enough to tell "3" apart from "3-".
                    if (m.Result("${range}").Length >= 1)
                    {
                        string tail = m.Result("${end}");
                        end = (tail.Length > 0) ? int.Parse(tail) : -1;
                    }
                    else end = start;
                    return true;
                }
                else return false;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Both helpers round-trip through the number. prevCol("A") reaches 0, and intToCol turns
        /// that into an empty string.
        /// </summary>
        static public string nextCol(string col)
        { return ExcelSupport.intToCol(ExcelSupport.colToInt(col) + 1); }

        static public string prevCol(string col)
        { return ExcelSupport.intToCol(ExcelSupport.colToInt(col) - 1); }

        static public int colToInt(string col) { return ExcelSupport.colToInt(col, 0, col.Length); }
        /// <summary>
        /// Reads the letters in [start, end) as a base-26 number with digits 1..26 and no zero,
        /// from the rightmost letter left. For example "AB" is 2*1 + 1*26 = 28. Any non-letter
        /// raises an error.
        /// </summary>
        static public int colToInt(string column_ref, int start, int end)
        {
            // 
            // Convert AAA to 703.        
            //
            if (string.IsNullOrEmpty(column_ref)) { AppException.Raise("Null or empty row identifier"); }

            int place_multiplier = 1;        // AA is 26+1
            int sum = 0;
            for (int i = end - 1; i >= start; i--)
            {
                char ch = char.ToUpperInvariant(column_ref[i]);
                if (!char.IsLetter(ch)) { AppException.Raise("Invalid char"); }
                int n = ch - 'A' + 1;
                sum += n * place_multiplier;
                place_multiplier *= (1 + 'Z' - 'A');
            }
            return sum;
        }

        /// <summary>
        /// Bijective base 26 has no zero digit, so a remainder of 0 stands for 'Z' and borrows one
        /// from the quotient. For 52, 52/26 = 2 r 0 gives 'Z' with num 1, then 'A', so the result
        /// is "AZ". For 703, remainder 1 gives 'A' three times, so the result is "AAA". Zero or a
        /// negative number returns an empty string.
        /// </summary>
        static public string intToCol(int num)
        {
            // 
            // Convert 703 to AAA.
            //

            StringBuilder col = new StringBuilder();

            while(num > 0)
            {
                int basefloor  = (num / 26);
                int basermdr = (num % 26);

                if (basermdr==0)
                {
                    num = basefloor - 1;
                    col.Append('Z');
                }
                else
                {
                    num = basefloor;
                    col.Append((char)(basermdr + 'A' - 1));
                }
            }

            // The digits are appended least significant first, so the builder is reversed before
            // it is returned.
            return reverse(col).ToString();
        }

        /// <summary>
        /// Reverses the builder in place by swapping each character with its mirror, and returns
        /// the same instance. In an odd-length string the middle character stays where it is.
        /// </summary>
        static public StringBuilder reverse(StringBuilder sb)        
        {
            int j = 0;
            int k = 0;

            j = sb.Length / 2;
            k = sb.Length;

            for (int i = 0; i < j; i++)
            {
                char j1 = sb[i];
                sb[i] = sb[--k];
                sb[k] = j1;
            }

            return sb;
        }

        static public object testColumns() { return testColumns(1000000); }

        /// <summary>
        /// Checks that intToCol and colToInt round-trip for every column from 1 to z. Instead of
        /// throwing, it reports the first mismatch or exception as a "Failed" string.
        /// </summary>
        static public object testColumns(int z)
        {
            string last_col = null;

            try
            {
                for (int i = 1; i <= z; ++i)
                {
                    string s = ExcelSupport.intToCol(i);
                    last_col = s;

                    int v = ExcelSupport.colToInt(s);

                    if (v != i) { AppException.Raise(string.Format("Lose: {0} {1} {2}", i, s, v)); }
                }
            }
            catch (Exception e)     {    return string.Format("Failed: {0}", e.Message);   }

            return string.Format("PASSED: {0} = {1}", z, last_col);
        }

        /// <summary>
        /// \D+ matches any run of non-digits, so bad column text gets past these patterns and is
        /// rejected later by colToInt.
        /// </summary>
        static protected Regex s_A1DimensionRegex = new Regex("^(?<left>\\D+)(?<top>\\d+):(?<right>\\D+)(?<bottom>\\d+)$");
        /// <summary>
        /// R1C1 patterns accept R and C in either case. Rows come before columns, which is the
        /// reverse of the A1 order.
        /// </summary>
        static protected Regex s_R1C1DimensionRegex = new Regex("^[Rr](?<topnum>\\d+)[Cc](?<leftnum>\\d+):[Rr](?<bottomnum>\\d+)[Cc](?<rightnum>\\d+)$");
        static protected Regex s_A1ReferenceRegex = new Regex("^(?<col>\\D+)(?<row>\\d+)$");
        static protected Regex s_R1C1ReferenceRegex = new Regex("^[Rr](?<rownum>\\d+)[Cc](?<colnum>\\d+)$");
        static protected Regex s_RowColRange = new Regex("^(?<start>\\d+)((?<range>-)(?<end>\\d*))?$");
    }



    public class Descriptor:ExcelSupport
    {
        protected int m_Left;
        protected int m_Top;
        protected int m_Right;
        protected int m_Bottom;
        protected object m_Fill;
        /// <summary>
        /// Stays 0 until SetBlank runs. After that it holds 1 for skip, 2 for read or 3 for stop.
        /// </summary>
        protected int m_blank; // skip, read, stop
        private int m_Width;
        private int m_Height;
        private bool m_IsRange;

        public int Left { get { return m_Left; } }
        public int Top { get { return m_Top; } }
        public int Right { get { return m_Right; } }
        public int Bottom { get { return m_Bottom; } }
        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }
        public int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
        public bool IsRange
        {
            get { return m_IsRange; }
            set { m_IsRange = value; }
        }

        /// <summary>
        /// Setting null stores a NaN Lorrevex.NumVal instead, so Fill is never null after going
        /// through this setter.
        /// </summary>
        public object Fill
        {
            get { return m_Fill; }
            set
            {
                m_Fill = (value == null
                ? new Lorrevex.NumVal(Lorrevex.NumVal.NaN)
                : value);
            }
        }
        public int BlankRows
        {
            get { return m_blank; }
        }

        protected string m_SheetName;
        public string SheetName { get { return m_SheetName; } }
        public bool HasSheetName { get { return m_SheetName != null; } }
        public bool HasSheetIndex { get { return m_SheetIndex >= 0; } }

        /// <summary>
        /// -1 means no index was given. A stored index is zero-based, converted from the 1-based
        /// "[n]" text.
        /// </summary>
        protected int m_SheetIndex = -1;
        public int SheetIndex { get { return m_SheetIndex; } }

        protected string m_Dimension;
        public bool HasDimension { get { return m_Dimension != null;  } }

        private string m_A1ref;
        /// <summary>
        /// Built lazily from the sorted bounds and cached until the Dimension setter clears it. A
        /// single cell gives "B3" rather than "B3:B3".
        /// </summary>
        public string A1ref
        {
            get
            {
                if (m_A1ref == null)
                {
                    string tl = MakeA1Reference(m_Top, m_Left), br = MakeA1Reference(m_Bottom, m_Right);
                    m_A1ref = (tl == br) ?
                        tl : $"{tl}:{br}";
                }
                return m_A1ref;

            }
        }

        private string m_R1C1ref;
        public string R1C1ref
        {
            get
            {
                if (m_R1C1ref == null)
                {
                    string tl = MakeR1C1Reference(m_Top, m_Left), br = MakeR1C1Reference(m_Bottom, m_Right);
                    m_R1C1ref = (tl == br) ?
                        tl : $"{tl}:{br}";
                }
                return m_R1C1ref;
            }
        }


        // for parameters with dynamic sizes, initialize with only the x,y loc
        protected bool m_init_from_rowcol = false;  
        /// <summary>
        /// These are read only when m_init_from_rowcol is set; the Dimension setter then applies
        /// them on top of whatever area it parses.
        /// </summary>
        protected int m_r = 0,m_c = 0, m_nr = 0, m_nc = 0;

        public Descriptor(string descriptor):this(descriptor,2u) { }

        /// <summary>
        /// "[2]B3:C4" stores sheet index 1 and parses "B3:C4". An index of 0 or less raises, and
        /// non-numeric index text makes int.Parse throw. Otherwise the text before the last '!'
        /// becomes the sheet name, so "Data!A1" gives sheet "Data". Any '!' inside the name is
        /// kept. An empty descriptor leaves the object with no dimension and a NaN fill.
        /// </summary>
        public Descriptor(string descriptor,uint sheetarg)
        {
            m_Fill = new Lorrevex.NumVal(Lorrevex.NumVal.NaN);
            
            if (String.IsNullOrEmpty(descriptor))
                return;
            
            int sheetprefix = descriptor.IndexOf('[');
            if (sheetprefix >= 0)
            {
                int closebracket = descriptor.IndexOf(']');                
                if (closebracket >= 0)
                {
                    string sidx = descriptor.Substring(sheetprefix + 1, closebracket - sheetprefix - 1);
                    m_SheetIndex = int.Parse(sidx);
                    if (m_SheetIndex > 0)
                        --m_SheetIndex;
                    else AppException.Raise(string.Format("bad sheet index"), sheetarg);
                    // Everything up to the closing bracket is dropped, including any text before
                    // '['.
                    descriptor = descriptor.Substring(closebracket + 1);
                }
                else AppException.Raise(string.Format("bad sheet index"), sheetarg);
            }
            else
            {
                int pling = descriptor.LastIndexOf('!');
                if (pling >= 0)
                {
                    m_SheetName = descriptor.Substring(0, pling);
                    descriptor = descriptor.Substring(pling + 1);
                }
                else m_SheetName = null;
            }


            Dimension = descriptor;
        }

        /// <summary>
        /// Null means "read". The comparisons are case-sensitive, and any text that starts with
        /// "stop" counts as stop. A value that is not a string raises an error.
        /// </summary>
        private int ParseBlankParameter(object blank)
        {
            if (blank == null)
                return 2;

            string s = blank as string;
            if (s == null)
                AppException.Raise("must be string", 4u);

            if (s.Equals("skip"))
                return 1;

            if (s.Equals("read"))
                return 2;

            if (s.StartsWith("stop")) // stop or stop reading
                return 3;

            AppException.Raise("must be \"skip\", \"read\", or \"stop reading\"", 4u);
            return 0; // unreachable
        }

        public int SetBlank(object blank)
        {
            m_blank = ParseBlankParameter(blank);
            return m_blank;
        }

        /// <summary>
        /// Fill and blank mode are applied after the string constructor has parsed the dimension.
        /// </summary>
        public Descriptor(string descriptor, object fill, object blank) : this(descriptor)
        {
            this.Fill = fill;
            this.SetBlank(blank);
        }

        public Descriptor(string descriptor, object fill) : this(descriptor)
        {
            this.Fill = fill;
        }

        public Descriptor(string descriptor, Int32 matrix_rows, Int32 matrix_cols, object fill) : this(descriptor, matrix_rows, matrix_cols)
        {
            this.Fill = fill;
        }

        /// <summary>
        /// With no dimension, the area is anchored at A1: 3 rows and 2 columns give "A1:B3". A
        /// range must match the given size exactly or an error is raised. A single cell is
        /// stretched from that corner: "C5" with 2 rows and 3 columns becomes "C5:E6".
        /// </summary>
        public Descriptor(string descriptor, Int32 matrix_rows, Int32 matrix_cols) : this(descriptor, 5u)
        {
            // check for discrepancy
            if (this.m_Dimension == null)  // extend...
            {
                this.Dimension = string.Format("A1:{0}{1}", ExcelSupport.intToCol(matrix_cols), matrix_rows);
            }
            else if (this.IsRange)
            {
                if (     matrix_rows != this.m_Height
                     ||  matrix_cols != this.m_Width)
                {
                    AppException.Raise(string.Format("specified dimension\t{0}\t{1}\t{2}", this.m_Dimension, matrix_rows, matrix_cols),3u);
                }
            }
            else // scalar but only indicates the starting point
            { this.Dimension = string.Format("{0}{1}:{2}{3}", ExcelSupport.intToCol(this.Left), this.Top, ExcelSupport.intToCol(this.Left + matrix_cols - 1), this.Top + matrix_rows - 1); }
        }

        public Descriptor(int r, int c, int matrix_rows, int matrix_cols, object fill) : this(r, c, matrix_rows, matrix_cols)
        {
            this.Fill = fill;
        }

        public Descriptor(int r, int c, int matrix_rows, int matrix_cols, object fill, object blankrows) : this(r, c, matrix_rows, matrix_cols)
        {
            this.Fill = fill;
            this.SetBlank(blankrows);
        }

        /// <summary>
        /// Positive sizes build the A1 area directly: r=2, c=3 with 3 rows and 2 columns gives
        /// "C2:D4". Otherwise the anchor is only recorded and the bounds stay 0 until Dimension is
        /// set.
        /// </summary>
        public Descriptor(int r, int c, int matrix_rows, int matrix_cols) : this("")
        {
            if (matrix_rows > 0 && matrix_cols > 0)
            {
                this.Dimension = string.Format("{0}{1}:{2}{3}", ExcelSupport.intToCol(c), r, ExcelSupport.intToCol(c + matrix_cols - 1), r + matrix_rows - 1);
            }
            else
            {
                this.m_init_from_rowcol = true;
                this.m_r = r;
                this.m_c = c;
                this.m_nr = matrix_rows;
                this.m_nc = matrix_cols;
            }
        }

        /// <summary>
        /// Null or empty text is ignored and the previous area is kept. The patterns are tried in
        /// order: A1 area, R1C1 area, A1 cell, R1C1 cell. Text that matches none raises "bad
        /// dimension".
        /// </summary>
        public string Dimension
        {
            get { return m_Dimension; }
            set
            {
                string descriptor = value;
                if (descriptor == null || descriptor == String.Empty) return;

                m_IsRange = descriptor.IndexOf(':') >= 0;
                                   
                string left, top, right, bottom;
                Match m;
                if ((m = s_A1DimensionRegex.Match(descriptor)).Success)
                {
                    left    = m.Result("${left}").ToUpperInvariant();
                    top     = m.Result("${top}");
                    right    = m.Result("${right}").ToUpperInvariant();
                    bottom  = m.Result("${bottom}");
                    m_Left  = colToInt(left );
                    m_Top   = int.Parse   (top  );
                    m_Right = colToInt(right);
                    m_Bottom= int.Parse   (bottom);
                }
                else if ((m = s_R1C1DimensionRegex.Match(descriptor)).Success)
                {
                    left    = m.Result("${leftnum}");
                    top     = m.Result("${topnum}");
                    right   = m.Result("${rightnum}");
                    bottom  = m.Result("${bottomnum}");
                    m_Left  = int.Parse(left);
                    m_Top   = int.Parse(top);
                    m_Right = int.Parse(right);
                    m_Bottom= int.Parse(bottom);
                }

                else if ((m = s_A1ReferenceRegex.Match(descriptor)).Success)
                {
                    left = right = m.Result("${col}").ToUpperInvariant();
                    top = bottom = m.Result("${row}");
                    m_Left = colToInt(left );
                    m_Top = int.Parse(top );
                    m_Right = m_Left;
                    m_Bottom = m_Top;
                }
                else if ((m=s_R1C1ReferenceRegex.Match(descriptor)).Success)
                {
                    left = right= m.Result("${colnum}");
                    top = bottom=m.Result("${rownum}");
                    m_Left = int.Parse(left);
                    m_Top = int.Parse(top);
                    m_Right = m_Left;
                    m_Bottom = m_Top;
                }
                else { AppException.Raise("bad dimension",2u); return; }

                // The cached reference strings are cleared so they get rebuilt from the new
                // bounds.
                m_Dimension = descriptor;
                m_A1ref = null;
                m_R1C1ref = null;
                // Width and Height use absolute differences, so reversed text such as "D4:B2"
                // still measures 3 by 3. The swaps below then make Left <= Right and Top <=
                // Bottom.
                m_Width = Math.Abs(m_Right - m_Left) + 1;
                m_Height = Math.Abs(m_Bottom - m_Top) + 1;

                if (m_Left > m_Right)
                {
                    swap<Int32>(ref m_Right, ref m_Left);
                    swap<String>(ref left, ref right);
                }
                if (m_Top > m_Bottom)
                {
                    swap<Int32>(ref m_Top, ref m_Bottom);
                    swap<String>(ref top, ref bottom);
                }

                // A positive m_nr pins the top to m_r and fixes the height: m_r=3, m_nr=4 gives
                // rows 3..6. Otherwise the area contracts: "A1:A10" with m_r=3 keeps bottom 10,
                // moves top to 3 and sets height 10-(3-1) = 8. Columns follow the same rule.
                // m_Dimension keeps the original text, while A1ref and R1C1ref reflect these
                // adjusted bounds.
                if (this.m_init_from_rowcol)
                {
                    if (m_nr > 0)
                    {
                        m_Top = m_r;
                        m_Height = m_nr;
                        m_Bottom = m_Top + m_Height - 1;
                    }
                    else            // "contract"
                    {
                        m_Height -= (m_r - m_Top);
                        m_Top = m_r;
                    }
                    if (m_nc > 0)
                    {
                        m_Left = m_c;
                        m_Width = m_nc;
                        m_Right = m_Left + m_Width - 1;
                    }
                    else            // contract
                    {
                        m_Width -= (m_c - m_Left);
                        m_Left = m_c;
                    }
                }
            }
        }

        /// <summary>
        /// MakeA1Reference(3, 2) gives "B3". Row comes first in the arguments, but the column
        /// letters come first in the text.
        /// </summary>
        public static String MakeA1Reference(Int32 row, Int32 col)
        { return string.Format("{0}{1}", ExcelSupport.intToCol(col) , row ); }
        public static String MakeR1C1Reference(Int32 row, Int32 col) { return string.Format("R{0}C{1}", row, col); }
        /// <summary>
        /// The arguments are in top, left, bottom, right order, but the output writes column
        /// letters first: (2, 3, 4, 4) gives "C2:D4".
        /// </summary>
        public static String MakeA1Dimension(Int32 top, Int32 left, Int32 bottom, Int32 right)
        { return string.Format("{0}{1}:{2}{3}", ExcelSupport.intToCol(left) , top, ExcelSupport.intToCol(right) , bottom ); }
        public static String MakeR1C1Dimension(Int32 top, Int32 left, Int32 bottom, Int32 right) { return string.Format("R{0}C{1}:R{2}C{3}", top, left, bottom, right); }
    }
}
