using System.Linq;

namespace Valbeza.License
{
    /// <summary>
    /// A product code as the user types it: 22 letters and digits, entered in three fields of 8,
    /// 7 and 7 characters. A code that starts with X is an upgrade code: the 7 characters after
    /// the X are the customer number, the 14 that follow the sales order number (SON).
    /// </summary>
    public class ProductCode
    {
        private const int Length = 22;
        private string _code = string.Empty;

        /// <summary>
        /// The code, upper case, without the blanks and hyphens it was typed with.
        /// </summary>
        public string Code
        {
            get { return _code; }
            set { _code = new string((value ?? string.Empty).Where(c => c != '-' && !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant(); }
        }

        public string Part1 => Part(0, 8);

        public string Part2 => Part(8, 7);

        public string Part3 => Part(15, 7);

        public bool IsValid => _code.Length == Length && _code.All(char.IsLetterOrDigit);

        public bool StartsWithX => _code.StartsWith("X");

        public string CustomerNumber => StartsWithX ? Part(1, 7) : null;

        public string SON => StartsWithX ? Part(8, 14) : null;

        public override string ToString()
        {
            return _code;
        }

        private string Part(int start, int length)
        {
            return start >= _code.Length ? string.Empty : _code.Substring(start, System.Math.Min(length, _code.Length - start));
        }
    }
}
