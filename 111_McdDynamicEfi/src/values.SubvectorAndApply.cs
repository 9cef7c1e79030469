namespace McdDynamicEfi
{
    //Defines the class "values".
    public partial class values
    {
        //Returns the subvector of a vector, starting at the given index and leaving out the given number of trailing elements.
        public static object subvector(object vector, int start, int dropFromEnd)
        {
            object[] source = (object[])vector;
            // vector must be an object[] so that both casts succeed; end can fall below start when
            // dropFromEnd is large, e.g. length 3, start 1, drop 3 gives end 0.
            int end = ((System.Array)vector).Length - dropFromEnd;
            int count = end - start;
            int size;
            // A negative count is clamped to an empty array, and the loop below then runs zero
            // times.
            if (count < 0)
            {
                size = 0;
            }
            else
            {
                size = count;
            }
            object[] result = new object[size];
            for (int index = start; index < end; index++)
            {
                result[index - start] = source[index];
            }
            return result;
        }
        //Returns a partial application.
        public static object av(object arguments)
        {
            object[] items = (object[])arguments;
            // Element 0 is the function and elements 1 onward are the bound arguments; a
            // one-element list binds none.
            return new Mpl.Run.Fn_papp((Mpl.Run.Function)items[0], (object[])subvector(arguments, 1, 0));
        }
        //Applies the first element to the remaining elements.
        public static object aw(object arguments)
        {
            object[] items = (object[])arguments;
            // Element 0 must be a Mcd.DimVal, and it is applied to elements 1 onward.
            return ((Lorrevex.DimVal)items[0]).Apply((object[])subvector(arguments, 1, 0));
        }
    }
}
