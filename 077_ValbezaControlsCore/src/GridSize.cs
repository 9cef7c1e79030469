/*
 * Selects between the Standard grid size, which is the default value, and Fine.
 */
namespace Valbeza.Controls.Core
{
    public enum GridSize
    {
        Standard,
        Fine
    }
}
