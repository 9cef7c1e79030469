/*
 * Reads and writes files as worksheet matrices: whitespace- or comma-separated text, Excel
 * workbooks through dralevik.XL, bitmaps, colour maps and PCM WAV audio. Each public function
 * first resolves its file name against the worksheet folder with Path, or with Open when the file
 * must already exist. It then converts between the untyped arguments and plain double arrays with
 * the Args helpers. Writers check and convert their data before creating the file, so a bad
 * argument leaves any existing file untouched. Writers return the data argument unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Lorrevex;
using Mpl.Run;

namespace Efi
{
    /// <summary>
    /// The file functions of the function table (a library no part holds). The engine hands each
    /// the worksheet's folder (cwd) first; a relative file name is taken from there. Structured text
    /// (PRN: numbers separated by blanks, CSV: by commas) and Excel workbooks (012's XL) read into
    /// and write from real matrices; images read through System.Drawing into matrices of 0-255
    /// intensities (a colour image as its red, green and blue planes side by side); WAV files are
    /// 8- or 16-bit PCM, one column a channel, samples scaled to [-1, 1).
    /// </summary>
    public struct IO
    {
        /// <summary>
        /// Path.Combine returns the file name itself when it is rooted, so absolute names ignore
        /// cwd. A null cwd leaves a relative name to the process's current directory, which is how
        /// LoadColormap and SaveColormap resolve theirs.
        /// </summary>
        static string Path(string cwd, object file, uint arg)
        {
            StrVal s = file as StrVal;
            if (s == null) AppException.Raise("must be string", arg);
            return System.IO.Path.Combine(cwd ?? "", s.m_string);
        }

        /// <summary>
        /// Checks for the file first, so a missing file is reported against its argument number
        /// before anything tries to open it.
        /// </summary>
        static string Open(string cwd, object file, uint arg)
        {
            string p = Path(cwd, file, arg);
            if (!File.Exists(p)) AppException.Raise("file not found", arg);
            return p;
        }

        /// <summary>
        /// Raises an error if any of the trailing optional arguments was supplied (not null).
        /// </summary>
        static void NoMore(params object[] rest)
        {
            if (rest.Any(x => x != null)) Args.NotImplemented();
        }

        // ----- structured text
        static MatVal ReadTable(string path, char[] separators)
        {
            // Blank lines are dropped. RemoveEmptyEntries makes a run of separators count as one,
            // so "1   2" holds two cells.
            var rows = File.ReadAllLines(path).Where(l => l.Trim().Length > 0)
                .Select(l => l.Split(separators, StringSplitOptions.RemoveEmptyEntries)).ToList();
            // Ragged rows are allowed: the widest row sets the column count and shorter rows are
            // padded with NaN. For example, lines "1 2" and "3" give [[1, 2], [3, NaN]].
            int cols = rows.Count == 0 ? 0 : rows.Max(r => r.Length);
            double[,] a = new double[rows.Count, cols];
            for (int i = 0; i < rows.Count; i++)
                for (int j = 0; j < cols; j++)
                {
                    double d = double.NaN;
                    // Invariant culture, so a decimal point is always "." whatever the machine's
                    // locale. Any cell that does not parse raises rather than becoming NaN.
                    if (j < rows[i].Length && !double.TryParse(rows[i][j].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                        AppException.Raise("could not read the file as numbers", 2);
                    a[i, j] = d;
                }
            return Args.Matrix(a);
        }

        /// <summary>
        /// One text line per matrix row, with the separator only between cells. AppendLine ends
        /// every row, the last one included, with the platform's newline.
        /// </summary>
        static string Table(double[,] a, string separator, Func<double, string> cell)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < a.GetLength(0); i++)
            {
                for (int j = 0; j < a.GetLength(1); j++) b.Append(j == 0 ? "" : separator).Append(cell(a[i, j]));
                b.AppendLine();
            }
            return b.ToString();
        }

        /// <summary>
        /// Precision counts significant digits and is held to at least 1; width left-pads each
        /// cell. For example, precision 4 and width 8 turn 3.14159 into "   3.142".
        /// </summary>
        static Func<double, string> Prn(int precision, int width) =>
            d => d.ToString("G" + Math.Max(1, precision), CultureInfo.InvariantCulture).PadLeft(width);

        public static object READPRN(string cwd, object b) => ReadTable(Open(cwd, b, 1), new[] { ' ', '\t', ',' });

        /// <summary>
        /// b is the precision, c the width, d the file and e the data.
        /// </summary>
        public static object WRITEPRN(string cwd, int b, int c, object d, object e, object f, object g, object h)
        {
            NoMore(f, g, h);
            double[,] m = Args.RealMatrix(e, 2);
            File.WriteAllText(Path(cwd, d, 1), Table(m, " ", Prn(b, c)));
            return e;
        }

        /// <summary>
        /// Same as WRITEPRN but adds to the end of the file, creating it if it does not exist.
        /// </summary>
        public static object APPENDPRN(string cwd, int b, int c, object d, object e)
        {
            double[,] m = Args.RealMatrix(e, 2);
            File.AppendAllText(Path(cwd, d, 1), Table(m, " ", Prn(b, c)));
            return e;
        }

        public static object READCSV(string cwd, object b, object c, object d, object e, object f)
        {
            NoMore(c, d, e, f);
            return ReadTable(Open(cwd, b, 1), new[] { ',' });
        }

        public static object WRITECSV(string cwd, object b, object c, object d, object e, object f)
        {
            NoMore(d, e, f);
            double[,] m = Args.RealMatrix(c, 2);
            // The "R" round-trip format writes enough digits for READCSV to read back the same
            // doubles.
            File.WriteAllText(Path(cwd, b, 1), Table(m, ",", x => x.ToString("R", CultureInfo.InvariantCulture)));
            return c;
        }

        // ----- Excel workbooks (012's reader and writer)
        static string Text(object v, uint arg) => v == null ? null : (v as StrVal)?.m_string ?? (string)AppException.Raise("must be string", arg);

        /// <summary>
        /// An omitted sheet argument reaches the reader as null; d and e pass through as they
        /// arrive.
        /// </summary>
        public static object READEXCEL(string cwd, object b, object c, object d, object e) =>
            dralevik.XL.readExcel(Path(cwd, b, 1), Text(c, 2), cwd ?? "", d, e);

        public static object WRITEEXCEL(string cwd, object b, object c, object d, object e, object f)
        {
            NoMore(e, f);
            // The data is argument 2 and the sheet name argument 3.
            return dralevik.XL.writeExcel(Path(cwd, b, 1), Text(d, 3), Args.Matrix(c, 2), cwd ?? "");
        }

        // ----- images
        static Color[,] Pixels(string cwd, object file)
        {
            // The bitmap is disposed once its pixels are copied, releasing the file. GetPixel
            // takes (x, y), so matrix row i is image row y and column j is x.
            using (Bitmap bmp = new Bitmap(Open(cwd, file, 1)))
            {
                Color[,] p = new Color[bmp.Height, bmp.Width];
                for (int i = 0; i < bmp.Height; i++)
                    for (int j = 0; j < bmp.Width; j++) p[i, j] = bmp.GetPixel(j, i);
                return p;
            }
        }

        static double[,] Plane(Color[,] p, Func<Color, double> f)
        {
            double[,] a = new double[p.GetLength(0), p.GetLength(1)];
            for (int i = 0; i < a.GetLength(0); i++)
                for (int j = 0; j < a.GetLength(1); j++) a[i, j] = f(p[i, j]);
            return a;
        }

        /// <summary>
        /// Plane k fills columns k*c to k*c+c-1. A 640-pixel-wide image read with three functions
        /// gives a 1920-column matrix.
        /// </summary>
        static MatVal Planes(Color[,] p, params Func<Color, double>[] f)
        {
            int r = p.GetLength(0), c = p.GetLength(1);
            double[,] a = new double[r, c * f.Length];
            for (int k = 0; k < f.Length; k++)
            {
                double[,] q = Plane(p, f[k]);
                for (int i = 0; i < r; i++)
                    for (int j = 0; j < c; j++) a[i, j + k * c] = q[i, j];
            }
            return Args.Matrix(a);
        }

        /// <summary>
        /// The Rec. 601 luma weights, rounded to a whole 0-255 intensity. Pure red (255, 0, 0)
        /// gives 76.
        /// </summary>
        static double Gray(Color c) => Math.Round(0.299 * c.R + 0.587 * c.G + 0.114 * c.B);

        /// <summary>Hue, saturation and value of a colour, each scaled to 0-255.</summary>
        static double[] Hsv(Color c)
        {
            // Hue comes from Color.GetHue in degrees and is rescaled from 0-360 to 0-255.
            // Saturation is (max - min) / max, taken as 0 for black to avoid dividing by zero.
            // Value is max, already 0-255.
            double max = Math.Max(c.R, Math.Max(c.G, c.B)), min = Math.Min(c.R, Math.Min(c.G, c.B));
            return new[] { Math.Round(c.GetHue() / 360d * 255d), max == 0 ? 0 : Math.Round((max - min) / max * 255d), max };
        }

        /// <summary>Hue, lightness and saturation of a colour, each scaled to 0-255.</summary>
        static double[] Hls(Color c) =>
            new[] { Math.Round(c.GetHue() / 360d * 255d), Math.Round(c.GetBrightness() * 255d), Math.Round(c.GetSaturation() * 255d) };

        public static object READBMP(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), Gray));
        public static object READ_IMAGE(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), Gray));
        public static object READRGB(string cwd, object b) => Planes(Pixels(cwd, b), c => c.R, c => c.G, c => c.B);
        public static object READ_RED(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), c => c.R));
        public static object READ_GREEN(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), c => c.G));
        public static object READ_BLUE(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), c => c.B));
        public static object READ_HSV(string cwd, object b) => Planes(Pixels(cwd, b), c => Hsv(c)[0], c => Hsv(c)[1], c => Hsv(c)[2]);
        public static object READ_HSV_HUE(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), c => Hsv(c)[0]));
        public static object READ_HSV_SAT(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), c => Hsv(c)[1]));
        public static object READ_HSV_VALUE(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), c => Hsv(c)[2]));
        public static object READ_HLS(string cwd, object b) => Planes(Pixels(cwd, b), c => Hls(c)[0], c => Hls(c)[1], c => Hls(c)[2]);
        public static object READ_HLS_HUE(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), c => Hls(c)[0]));
        public static object READ_HLS_LIGHT(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), c => Hls(c)[1]));
        public static object READ_HLS_SAT(string cwd, object b) => Args.Matrix(Plane(Pixels(cwd, b), c => Hls(c)[2]));

        /// <summary>
        /// Rounds, then clamps into a colour byte: 300 gives 255, -5 gives 0. Math.Round rounds
        /// halves to even, so 12.5 gives 12.
        /// </summary>
        static int Byte(double d) => (int)Math.Max(0, Math.Min(255, Math.Round(d)));

        /// <summary>
        /// The matrix holds planes blocks of c columns side by side, the layout Planes reads. With
        /// 3 planes and 12 columns, c is 4 and pixel (i, j) takes a[i,j], a[i,j+4] and a[i,j+8]. A
        /// column count not divisible by planes, or zero width, raises.
        /// </summary>
        static object WriteImage(string cwd, object file, object m, int planes, Func<double, double, double, Color> colour)
        {
            double[,] a = Args.RealMatrix(m, 2);
            int r = a.GetLength(0), c = a.GetLength(1) / planes;
            if (c * planes != a.GetLength(1) || c == 0) AppException.Raise("array size mismatch", 2);
            using (Bitmap bmp = new Bitmap(c, r, PixelFormat.Format24bppRgb))
            {
                for (int i = 0; i < r; i++)
                    for (int j = 0; j < c; j++)
                        bmp.SetPixel(j, i, colour(a[i, j], planes > 1 ? a[i, j + c] : 0, planes > 2 ? a[i, j + 2 * c] : 0));
                // Always saved in BMP format, whatever extension the name has.
                bmp.Save(Path(cwd, file, 1), ImageFormat.Bmp);
            }
            return m;
        }

        public static object WRITEBMP(string cwd, object b, object c) => WriteImage(cwd, b, c, 1, (g, _, __) => Color.FromArgb(Byte(g), Byte(g), Byte(g)));
        public static object WRITERGB(string cwd, object b, object c) => WriteImage(cwd, b, c, 3, (x, y, z) => Color.FromArgb(Byte(x), Byte(y), Byte(z)));
        public static object WRITE_HSV(string cwd, object b, object c) => WriteImage(cwd, b, c, 3, FromHsv);
        public static object WRITE_HLS(string cwd, object b, object c) => WriteImage(cwd, b, c, 3, FromHls);

        static Color FromHsv(double h, double s, double v)
        {
            // Hue is rescaled from 0-255 to six sectors and saturation to 0-1. Value stays on
            // 0-255, so p, q and t come out on the colour-byte scale.
            double hh = h / 255d * 6d, ss = s / 255d;
            // The modulo wraps h = 255 (hh = 6) back to sector 0, the same as hue 0. For example,
            // h = 0, s = 255, v = 200 gives k = 0, f = 0, p = 0, t = 0 and colour (200, 0, 0).
            int k = (int)Math.Floor(hh) % 6;
            double f = hh - Math.Floor(hh), p = v * (1 - ss), q = v * (1 - ss * f), t = v * (1 - ss * (1 - f));
            double[][] rgb = { new[] { v, t, p }, new[] { q, v, p }, new[] { p, v, t }, new[] { p, q, v }, new[] { t, p, v }, new[] { v, p, q } };
            return Color.FromArgb(Byte(rgb[k][0]), Byte(rgb[k][1]), Byte(rgb[k][2]));
        }

        static Color FromHls(double h, double l, double s)
        {
            // The HSL-to-RGB conversion on a 0-1 scale. Red, green and blue sample part at hue +
            // 1/3, hue and hue - 1/3.
            double hh = h / 255d, ll = l / 255d, ss = s / 255d;
            double q = ll < 0.5 ? ll * (1 + ss) : ll + ss - ll * ss, p = 2 * ll - q;
            Func<double, double> part = t =>
            {
                // Wraps the shifted hue back into 0 to 1; one step is enough because hh stays near
                // 0-1.
                t = t < 0 ? t + 1 : t > 1 ? t - 1 : t;
                return t < 1 / 6d ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2 / 3d ? p + (q - p) * (2 / 3d - t) * 6 : p;
            };
            // For example, h = 0, l = 127.5, s = 255 gives q = 1 and p = 0. Then part(1/3) = 1,
            // part(0) = 0 and part(-1/3) = part(2/3) = 0, so the colour is (255, 0, 0).
            return Color.FromArgb(Byte(255 * part(hh + 1 / 3d)), Byte(255 * part(hh)), Byte(255 * part(hh - 1 / 3d)));
        }

        // ----- colour maps: rows of red, green, blue
        public static object LoadColormap(object a) => ReadTable(Open(null, a, 1), new[] { ' ', '\t', ',' });

        public static object SaveColormap(object a, object b)
        {
            double[,] m = Args.RealMatrix(b, 2);
            // One row per colour: red, green and blue.
            if (m.GetLength(1) != 3) AppException.Raise("must have 3 columns", 2);
            File.WriteAllText(Path(null, a, 1), Table(m, " ", x => x.ToString("R", CultureInfo.InvariantCulture)));
            return b;
        }

        // ----- WAV (PCM)
        static void Wav(string path, out short channels, out int rate, out short bits, out byte[] data)
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
            {
                // The RIFF size field that follows is read and ignored; chunks are walked until
                // the stream ends instead.
                if (new string(r.ReadChars(4)) != "RIFF") AppException.Raise("not a WAV file", 1);
                r.ReadInt32();
                if (new string(r.ReadChars(4)) != "WAVE") AppException.Raise("not a WAV file", 1);
                channels = 0; rate = 0; bits = 0; data = null;
                // Each chunk starts with a 4-character id and a 32-bit size; 8 bytes must remain
                // for that header. Chunks other than "fmt " and "data" are skipped by size.
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    string id = new string(r.ReadChars(4));
                    int size = r.ReadInt32();
                    if (id == "fmt ")
                    {
                        // Format tag 1 is PCM. The byte rate and block alignment between the
                        // sample rate and bit depth are read past, and any fmt bytes beyond the 16
                        // standard ones are skipped.
                        if (r.ReadInt16() != 1) AppException.Raise("only PCM WAV files are read", 1);
                        channels = r.ReadInt16(); rate = r.ReadInt32(); r.ReadInt32(); r.ReadInt16(); bits = r.ReadInt16();
                        r.ReadBytes(size - 16);
                    }
                    else if (id == "data") { data = r.ReadBytes(size); break; }
                    else r.ReadBytes(size);
                }
                // Only 8- and 16-bit samples are accepted, so the readers can assume one or two
                // bytes a sample.
                if (data == null || channels == 0 || (bits != 8 && bits != 16)) AppException.Raise("only 8- and 16-bit PCM WAV files are read", 1);
            }
        }

        public static object GETWAVINFO(string cwd, object b)
        {
            Wav(Open(cwd, b, 1), out short channels, out int rate, out short bits, out _);
            // The fourth entry is bytes per second: 44100 Hz, 2 channels and 16 bits give 176400.
            return Args.Vector(new double[] { channels, rate, bits, rate * channels * bits / 8 });
        }

        public static object READWAV(string cwd, object b)
        {
            Wav(Open(cwd, b, 1), out short channels, out int rate, out short bits, out byte[] data);
            // Whole frames only: with 2 channels of 16 bits a frame is 4 bytes, so 1000 data bytes
            // give 250 rows.
            int n = data.Length / (channels * bits / 8);
            double[,] a = new double[n, channels];
            for (int i = 0; i < n; i++)
                for (int k = 0; k < channels; k++)
                {
                    // Samples interleave by channel within each frame. With 2 channels of 16 bits,
                    // row 3 channel 1 starts at byte (3*2+1)*2 = 14.
                    int at = (i * channels + k) * bits / 8;
                    // 8-bit samples are unsigned around 128 (0 gives -1, 255 gives 0.9921875);
                    // 16-bit samples are signed little-endian divided by 32768.
                    a[i, k] = bits == 8 ? (data[at] - 128) / 128d : BitConverter.ToInt16(data, at) / 32768d;
                }
            return Args.Matrix(a);
        }

        /// <summary>WRITEWAV(file, rate, bits, data): samples in [-1, 1), one column a channel.</summary>
        public static object WRITEWAV(string cwd, object b, object c, object d, object e)
        {
            int rate = Args.Int(c, 2), bits = Args.Int(d, 3);
            // Rate and bits are checked before the file is created.
            if (bits != 8 && bits != 16) AppException.Raise("must be 8 or 16", 3);
            double[,] a = Args.RealMatrix(e, 4);
            int n = a.GetLength(0), ch = a.GetLength(1), bytes = bits / 8;
            using (BinaryWriter w = new BinaryWriter(File.Create(Path(cwd, b, 1))))
            {
                // A 44-byte header. The RIFF size is 36 plus the data size, since it counts
                // everything after its own field.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n * ch * bytes); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)ch); w.Write(rate); w.Write(rate * ch * bytes); w.Write((short)(ch * bytes)); w.Write((short)bits);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n * ch * bytes);
                for (int i = 0; i < n; i++)
                    for (int k = 0; k < ch; k++)
                    {
                        // Samples are clamped to [-1, 1] first. At 8 bits, 1 would round to 256
                        // and is held to 255. At 16 bits, 32768 is held to 32767, while -1 reaches
                        // -32768.
                        double s = Math.Max(-1d, Math.Min(1d, a[i, k]));
                        if (bits == 8) w.Write((byte)Math.Min(255, Math.Round(s * 128 + 128)));
                        else w.Write((short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(s * 32768))));
                    }
            }
            return e;
        }

        // ----- typed binary and free text: their argument lists are not known here
        public static object READBIN(string cwd, object[] b) => Args.NotImplemented();
        public static object WRITEBIN(string cwd, object b, object c, object d, object e) => Args.NotImplemented();
        public static object READFILE(string cwd, object[] b) => Args.NotImplemented();
        public static object WRITEFILE(string cwd, object b, object c) => Args.NotImplemented();
        public static object READTEXT(string cwd, object[] b) => Args.NotImplemented();
        public static object WRITETEXT(string cwd, object b, object c, object d, object e, object f) => Args.NotImplemented();
    }
}
