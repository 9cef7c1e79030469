/*
 * Mutable holder of three values of independent types; the constructor stores them in order, and
 * First, Second and Third each read or replace one of them.
 */
namespace Engine.Misc
{
    public class Triple<T1, T2, T3>
    {
        public Triple(T1 datum1, T2 datum2, T3 datum3)
        {
            m_Datum1 = datum1;
            m_Datum2 = datum2;
            m_Datum3 = datum3;
        }

        private T1 m_Datum1;
        private T2 m_Datum2;
        private T3 m_Datum3;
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

        public T3 Third
        {
            get { return m_Datum3; }
            set { m_Datum3 = value; }
        }
    }
}
