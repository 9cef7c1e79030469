/*
 * Holds a class whose static constructor calls an empty Update method.
 */
using Mpl.Run;

namespace EfiImage
{
public class values
{
    public static void Update()
    {
    }
    /// <summary>
    /// Runs once, before the class is first used.
    /// </summary>
    static values()
    {
        Update();
    }
}
}
