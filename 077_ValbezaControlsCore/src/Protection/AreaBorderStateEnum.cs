/*
 * Whether a protected area's border is shown or hidden.
 */
namespace Valbeza.Controls.Core.Protection
{
    public enum AreaBorderStateEnum
    {
        Shown,
        Hidden,
    }
}
