namespace Valbeza.Controls.Internal
{
    public enum HighlightCornerStyle
    {
        Rounded,
        RoundedWithBorder,
        Squared
    }
}
