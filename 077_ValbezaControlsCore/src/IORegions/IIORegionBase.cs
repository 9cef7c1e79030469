namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Common base of input/output regions and of the containers that hold them.
    /// </summary>
    public interface IIORegionBase
    {
    }
}
