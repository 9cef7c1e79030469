namespace Valbeza.Controls.Internal
{
    public enum HighlightCornerStyle
    {
        Rounded,
        RoundedWithBorder,
        Squared,
        // Square, as the left bracket of a program is.
        Left
    }
}
