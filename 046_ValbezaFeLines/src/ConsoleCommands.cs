/*
 * Enumerates console commands; Unknown is zero, so an unset value means Unknown.
 */
namespace Valbeza.FeLines
{
    public enum ConsoleCommands
    {
        Unknown = 0,
        Quit,
        Exit,
        Save,
        Load,
        Debug,
        Reset,
        AbortTest,
        ListConstants,
        WaitOnFirstFailure
    }
}
