/*
 * Shared encodings: a settable current one and UTF-8 without a byte order mark.
 */
using System.Text;

namespace Mpl
{
    internal struct Global
    {
        public static Encoding current;
        public static Encoding utf8 = new UTF8Encoding(false);
    }
}
