/*
 * A value type pairing two values, equal when both members are by each type's default equality
 * comparer; ==, != and Equals share that rule and GetHashCode matches it, so a Pair can key a
 * dictionary.
 */
using System.Collections.Generic;

namespace Valbeza
{
    /// <summary>
    /// Two values kept together. A value type: its default has null/zero members.
    /// </summary>
    public struct Pair<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; set; }

        public TSecond Second { get; set; }

        public static bool operator ==(Pair<TFirst, TSecond> left, Pair<TFirst, TSecond> right)
        {
            return EqualityComparer<TFirst>.Default.Equals(left.First, right.First)
                && EqualityComparer<TSecond>.Default.Equals(left.Second, right.Second);
        }

        public static bool operator !=(Pair<TFirst, TSecond> left, Pair<TFirst, TSecond> right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is Pair<TFirst, TSecond> other && this == other;
        }

        public override int GetHashCode()
        {
            // Scaling the first hash by 397 before the XOR makes swapped pairs such as (a, b) and
            // (b, a) usually hash differently.
            return EqualityComparer<TFirst>.Default.GetHashCode(First) * 397
                ^ EqualityComparer<TSecond>.Default.GetHashCode(Second);
        }

        public override string ToString()
        {
            // A null member prints as empty text, so a default Pair<string, string> shows as "(,
            // )".
            return "(" + First + ", " + Second + ")";
        }
    }
}
