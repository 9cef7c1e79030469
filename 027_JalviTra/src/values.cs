/*
 * Declares a class whose static constructor runs the empty Update once, before the class is first
 * used.
 */
namespace JalviTra;

public class values
{
    public static void Update()
    {
    }

    static values()
    {
        Update();
    }
}
