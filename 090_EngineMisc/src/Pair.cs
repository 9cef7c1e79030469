/*
 * Mutable pair whose First and Second can be read and replaced; LinePartition uses it to hold a
 * segment's start and end offsets.
 */
namespace Engine.Misc
{
    public class Pair<T1, T2>
    {
        private T1 m_Datum1;
        private T2 m_Datum2;
        public Pair(T1 f, T2 s)
        {
            m_Datum1 = f;
            m_Datum2 = s;
        }

        public T1 First
        {
            get { return m_Datum1; }
            set { m_Datum1 = value; }
        }

        public T2 Second
        {
            get { return m_Datum2; }
            set { m_Datum2 = value; }
        }
    }
}
