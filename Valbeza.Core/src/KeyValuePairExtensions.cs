using System.Collections.Generic;

namespace Valbeza
{
    /// <summary>
    /// Lets a dictionary entry be taken apart in a foreach, as .NET Core's KeyValuePair can.
    /// </summary>
    public static class KeyValuePairExtensions
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
