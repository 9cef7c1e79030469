using Lorrevex;
using Mpl.Run;

namespace Efi
{
    /***************
     * Name: Pair  
     * Desc: container for <x, y>
     **************/
    struct Pair<T>
    {
        public T x;
        public T y;
        /// <summary>
        /// Value type, so copies must be written back to change a stored point.
        /// </summary>
        public Pair (T xx, T yy)
        {
            x = xx;
            y = yy;
        }
    }
}
