namespace Valbeza
{
    public static class NullableExtensions
    {
        /// <summary>
        /// The value, or the type's default when there is none; returns whether there was one.
        /// </summary>
        public static bool GetValueOrDefault<T>(this T? nullable, out T value) where T : struct
        {
            value = nullable.GetValueOrDefault();
            return nullable.HasValue;
        }
    }
}
