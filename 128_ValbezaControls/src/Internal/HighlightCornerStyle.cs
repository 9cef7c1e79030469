namespace Valbeza.Controls.Internal
{
    public enum HighlightCornerStyle
    {
        Rounded,
        RoundedWithBorder,
        Squared,
        // Square, as the left bracket of a program is.
        Left,
        // A square frame drawn with the border color around the element (the include region's
        // error frame).
        LargerFrame,
        // Square, the frame of the whole element (an OLE component's error frame).
        ElementWidth
    }
}
