/*
 * Stores a Dimension and applies it to a value through DimVal.dv; the value passed must be a
 * DimVal, or the cast throws.
 */
namespace Lorrevex
{
    using System.Runtime.CompilerServices;

    internal struct EnforceOrder
    {
        public Dimension Shape;

        public EnforceOrder(Dimension d)
        {
            this.Shape = d;
        }

        public DimVal ApplyDimension(object v)
        {
            return ((DimVal) v).dv(this.Shape);
        }
    }
}
