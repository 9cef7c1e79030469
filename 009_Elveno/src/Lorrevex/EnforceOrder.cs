/*
 * Holds a Dim and casts objects to DimVal, applying their dv to that stored Dim.
 */
namespace Lorrevex {
	internal struct EnforceOrder  {
		public Dim m_d;

		public EnforceOrder(Dim d)	{
			m_d= d;
		}
		public DimVal dv(object v) {
			return ((DimVal)v).dv(m_d);
		}
	}
}
