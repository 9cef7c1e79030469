/*
 * A single-method contract through which an element hands its focus on elsewhere.
 */
namespace Valbeza.Controls.Core;

public interface IDelegateFocus
{
    void DelegateFocus();
}
