/*
 * Two-value enum of assertion kinds; Value is the zero default.
 */
namespace Engine.Command
{
    public enum AssertionType
    {
        Value, Error
    }
}
