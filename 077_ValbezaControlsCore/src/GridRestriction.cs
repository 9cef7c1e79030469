namespace Valbeza.Controls.Core
{
    /// <summary>
    /// How grid snapping treats a restriction when looking for the nearest intersection.
    /// </summary>
    public enum GridRestriction
    {
        Default,
        Skip,
        Assert,
        Ignore
    }
}
