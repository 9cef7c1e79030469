namespace Valbeza.Controls.Internal
{
    public enum LayoutChildType
    {
        Child,
        OperatorPart
    }
}
