using System.Globalization;
using Lorrevex;

namespace Efi
{
    /// <summary>
    /// The half of Core that Core.cs calls and does not hold: the culture-aware number parsers
    /// behind str2num and the invariant overloads, and vec2str, the inverse of str2vec.
    /// </summary>
    public partial struct Core
    {
        /// <summary>
        /// Reads the whole text as a real number in the given culture into *number. Returns 1 on
        /// success and 0 otherwise, leaving *number as it was.
        /// </summary>
        public static unsafe int try_parse_number(CultureInfo culture, string text, double* number)
        {
            double value;
            if (text == null || !double.TryParse(text.Trim(), NumberStyles.Float, culture, out value))
            {
                return 0;
            }
            *number = value;
            return 1;
        }

        /// <summary>
        /// The real number that the whole text reads as (invariant culture), as the symbolic module
        /// (078) reads numeric tokens; text that is no number raises.
        /// </summary>
        public static unsafe double parse_number(string text)
        {
            double number;
            if (try_parse_number(CultureInfo.InvariantCulture, text, &number) == 0)
            {
                Mpl.Run.AppException.Raise("must be a number");
            }
            return number;
        }

        /// <summary>
        /// Reads a real or complex literal such as "2.5", "3i", "1-2j" or "-1e3+4.5i" (the imaginary
        /// unit is i or j; a bare "i" is 1i). On success number holds the value.
        /// </summary>
        public static bool try_parse_complex(CultureInfo culture, string text, ref NumVal number)
        {
            string s = text == null ? "" : text.Trim();
            if (s.Length == 0)
            {
                return false;
            }
            double re = 0d, im = 0d;
            char last = s[s.Length - 1];
            if (last == 'i' || last == 'j')
            {
                string body = s.Substring(0, s.Length - 1).TrimEnd();
                int split = -1;
                for (int k = body.Length - 1; k > 0; k--)
                {
                    if ((body[k] == '+' || body[k] == '-') && body[k - 1] != 'e' && body[k - 1] != 'E')
                    {
                        split = k;
                        break;
                    }
                }
                string imag = split < 0 ? body : body.Substring(split).Replace(" ", "");
                if (split > 0 && !double.TryParse(body.Substring(0, split).Trim(), NumberStyles.Float, culture, out re))
                {
                    return false;
                }
                if (imag.Length == 0 || imag == "+")
                {
                    im = 1d;
                }
                else if (imag == "-")
                {
                    im = -1d;
                }
                else if (!double.TryParse(imag, NumberStyles.Float, culture, out im))
                {
                    return false;
                }
            }
            else if (!double.TryParse(s, NumberStyles.Float, culture, out re))
            {
                return false;
            }
            number = NumVal.NumDv(re, im);
            return true;
        }

        /// <summary>
        /// Turns a vector of character codes (0 to 65535) into a string; the scalar 0, which str2vec
        /// gives for "", turns back into "".
        /// </summary>
        public static object vec2str(object value)
        {
            NumVal number = value as NumVal;
            if (number != null)
            {
                return number.Data.rp == 0d && number.Data.ip == 0d ? "" : Code(number.Data, 1uL).ToString();
            }
            MatVal vector = value as MatVal;
            if (vector == null || vector.Data.m_cols != 1)
            {
                Module1.bp("must be vector", 1uL);
            }
            char[] text = new char[vector.Data.m_rows];
            for (int i = 0; i < text.Length; i++)
            {
                NumVal element = vector.GetAt(i, 0) as NumVal;
                if (element == null)
                {
                    Module1.bp("must be real", 1uL);
                }
                text[i] = Code(element.Data, 1uL);
            }
            return new string(text);
        }

        static char Code(num_val value, ulong argument)
        {
            if (value.ip != 0d || value.rp < 0d || value.rp > 65535d || value.rp != System.Math.Floor(value.rp))
            {
                Module1.bp("must be an integer between 0 and 65535", argument);
            }
            return (char)value.rp;
        }
    }
}
