/*
 * Empty abstract base type for visual node wrappers such as ComboBoxInputControlApi; it declares
 * no members.
 */
namespace Valbeza.SpiritAutomation
{
    public abstract class VisualNodeApi
    {
    }
}
