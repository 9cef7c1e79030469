/*
 * Generic tuple classes for two to five fields named m_1 onward, the names Tuple.GetFieldInfo
 * builds from a position number.
 */
namespace Mpl.Run
{
  public class Tuple<A,B>
  {
    public A m_1;
    public B m_2;
  }

  public class Tuple<A,B,C>
  {
    public A m_1;
    public B m_2;
    public C m_3;
  }

  public class Tuple<A,B,C,D>
  {
    public A m_1;
    public B m_2;
    public C m_3;
    public D m_4;
  }

  public class Tuple<A,B,C,D,E>
  {
    public A m_1;
    public B m_2;
    public C m_3;
    public D m_4;
    public E m_5;
  }
}
