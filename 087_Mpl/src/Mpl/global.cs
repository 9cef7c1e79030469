/*
 * Holds two static encodings: one left unset, one UTF-8 encoder.
 */
using System.Text;

namespace Mpl
{
    internal struct Global
    {
        public static Encoding current;

        public static Encoding utf8 = new UTF8Encoding();
    }
}
