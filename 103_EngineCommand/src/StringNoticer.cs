/*
 * Delegate type for callbacks that take one string and return nothing.
 */
namespace Engine.Command
{
    public delegate void StringNoticer(string text);
}
