/*
 * The static constructor calls Update once, before values is first used.
 */
namespace IxnoRen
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
