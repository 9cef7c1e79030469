namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Draw aspect enumeration.
    /// </summary>
    public enum Mathcad14DrawAspect
    {
        /// <summary>
        /// Values are powers of two, so they can be tested as single bits; no member is zero, so
        /// default(Mathcad14DrawAspect) names none.
        /// </summary>
        Content = 1,
        Thumbnail = 2,
        Icon = 4,
        DocPrint = 8,
    }
}
