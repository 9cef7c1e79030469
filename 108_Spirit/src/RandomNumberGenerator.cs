using System;

namespace Spirit
{
    /// <summary>
    /// The uniform random integers of System.Security.Cryptography.RandomNumberGenerator.GetInt32,
    /// which .NET Framework lacks, from the same cryptographic generator.
    /// </summary>
    internal static class RandomNumberGenerator
    {
        /// <summary>
        /// A random integer from <paramref name="fromInclusive"/> up to, not including,
        /// <paramref name="toExclusive"/>.
        /// </summary>
        public static int GetInt32(int fromInclusive, int toExclusive)
        {
            if (fromInclusive >= toExclusive)
            {
                throw new ArgumentException("The range is empty.");
            }

            var range = (uint)(toExclusive - fromInclusive);
            // Values from the last incomplete multiple of the range are drawn again, so each value
            // is equally likely.
            var limit = uint.MaxValue - (uint.MaxValue % range + 1) % range;
            var bytes = new byte[4];
            using (var generator = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                uint value;
                do
                {
                    generator.GetBytes(bytes);
                    value = BitConverter.ToUInt32(bytes, 0);
                }
                while (value > limit);

                return (int)(fromInclusive + value % range);
            }
        }
    }
}
