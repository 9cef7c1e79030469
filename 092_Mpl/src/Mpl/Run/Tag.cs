namespace Mpl.Run
{
    // Tag - base of the values of Mpl data types: each constructor of a type passes its own
    // number, and compiled pattern matches switch on m_tag.
    [System.Serializable]
    public class Tag
    {
        public int m_tag;

        public Tag(int tag) { m_tag = tag; }
    }
}
