/*
 * Grades a focus change as none, logical focus only, or keyboard focus.
 */
namespace Valbeza.Controls.Core
{
    public enum FocusChangeLevel
    {
        None,
        Logical,
        Keyboard
    }
}
