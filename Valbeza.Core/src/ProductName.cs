namespace Valbeza
{
    /// <summary>
    /// The installed products that the licence wizard knows and licenses.
    /// </summary>
    public enum ProductName
    {
        None,
        MathcadPrime
    }
}
