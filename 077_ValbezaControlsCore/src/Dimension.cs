namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The axis along which items are measured or moved: Width (horizontal) or Height
    /// (vertical).
    /// </summary>
    public enum Dimension
    {
        Width,
        Height,
        Horizontal = Width
    }
}
