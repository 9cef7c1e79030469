/*
 * Two ignorable actions; Hurry is zero, so it is the default.
 */
namespace Engine.Command
{
    public enum IgnorableActionName 
    {
        Hurry,
        Optional,
    }
}
