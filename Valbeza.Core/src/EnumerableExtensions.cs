using System;
using System.Collections.Generic;
using System.Linq;

namespace Valbeza
{
    /// <summary>
    /// Small helpers over sequences and counts.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Calls the action with each item's index and the item, in order.
        /// </summary>
        public static void EachWithIndex<T>(this IEnumerable<T> items, Action<int, T> action)
        {
            var index = 0;
            foreach (var item in items)
            {
                action(index++, item);
            }
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        public static bool IsEmpty<T>(this IEnumerable<T> items)
        {
            return !items.Any();
        }

        public static bool IsNotEmpty<T>(this IEnumerable<T> items)
        {
            return items != null && items.Any();
        }

        /// <summary>
        /// True when there are items; <paramref name="list"/> then holds them (else null).
        /// </summary>
        public static bool IsNotEmpty<T>(this IEnumerable<T> items, out IList<T> list)
        {
            list = items?.ToList();
            if (list != null && list.Count == 0)
            {
                list = null;
            }
            return list != null;
        }

        public static bool IsNotEmpty(this string text)
        {
            return !string.IsNullOrEmpty(text);
        }

        public static IEnumerable<TResult> Collect<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            return items.Select(selector);
        }

        public static List<TResult> CollectAsList<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector)
        {
            return items.Select(selector).ToList();
        }

        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// The item alone, or nothing when it is null.
        /// </summary>
        public static IEnumerable<T> YieldOrEmpty<T>(this T item) where T : class
        {
            if (item != null)
            {
                yield return item;
            }
        }

        /// <summary>
        /// True when the sequence has items and all are equal; <paramref name="value"/> is then
        /// that value (else its default).
        /// </summary>
        public static bool HasCommonValue<T>(this IEnumerable<T> items, out T value)
        {
            value = default(T);
            var first = true;
            foreach (var item in items)
            {
                if (first)
                {
                    value = item;
                    first = false;
                }
                else if (!EqualityComparer<T>.Default.Equals(value, item))
                {
                    value = default(T);
                    return false;
                }
            }
            return !first;
        }

        /// <summary>
        /// The value that <paramref name="getValue"/> gives for every item, or
        /// <paramref name="defaultValue"/> when there are no items or they differ.
        /// </summary>
        public static TValue GetCommonValue<T, TValue>(this IEnumerable<T> items, Func<T, TValue> getValue, TValue defaultValue)
        {
            return items.Select(getValue).HasCommonValue(out var value) ? value : defaultValue;
        }

        /// <summary>
        /// The integers from <paramref name="from"/> to <paramref name="to"/>, both included.
        /// </summary>
        public static IEnumerable<int> Range(int from, int to)
        {
            for (var i = from; i <= to; i++)
            {
                yield return i;
            }
        }

        /// <summary>
        /// Calls the action for each integer from <paramref name="from"/> to <paramref name="to"/>, both included.
        /// </summary>
        public static void UpTo(this int from, int to, Action<int> action)
        {
            for (var i = from; i <= to; i++)
            {
                action(i);
            }
        }

        /// <summary>
        /// Calls the action for each integer from <paramref name="from"/> down to <paramref name="to"/>, both included.
        /// </summary>
        public static void DownTo(this int from, int to, Action<int> action)
        {
            for (var i = from; i >= to; i--)
            {
                action(i);
            }
        }

        public static void Times(this int count, Action<int> action)
        {
            for (var i = 0; i < count; i++)
            {
                action(i);
            }
        }

        public static void Times(this int count, Action action)
        {
            for (var i = 0; i < count; i++)
            {
                action();
            }
        }

        public static void RemoveAll<T>(this ICollection<T> items)
        {
            foreach (var item in items.ToList())
            {
                items.Remove(item);
            }
        }

        public static void RemoveLast<T>(this IList<T> items)
        {
            items.RemoveAt(items.Count - 1);
        }

        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            var index = 0;
            foreach (var current in items)
            {
                if (EqualityComparer<T>.Default.Equals(current, item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public static T MinBy<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            var comparer = Comparer<TKey>.Default;
            var first = true;
            var best = default(T);
            var bestKey = default(TKey);
            foreach (var item in items)
            {
                var key = keySelector(item);
                if (first || comparer.Compare(key, bestKey) < 0)
                {
                    best = item;
                    bestKey = key;
                    first = false;
                }
            }
            if (first)
            {
                throw new InvalidOperationException("Sequence contains no elements");
            }
            return best;
        }
    }
}
