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
        Ignore,
        // Names the callers use: snapped and fitted to the grid (Adjust, Lines, SizeToGrid),
        // asserted within the bounds (Bounded), bounds ignored (Unbounded).
        Adjust = Default,
        Lines = Default,
        SizeToGrid = Default,
        Bounded = Assert,
        Unbounded = Ignore
    }
}
