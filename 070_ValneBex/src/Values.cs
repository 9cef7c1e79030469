/*
 * Calls Update once from the static constructor, before the type's first use.
 */
namespace ValneBex
{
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
}
