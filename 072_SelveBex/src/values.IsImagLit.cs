namespace SelveBex
{
  public partial class values
  {
    public static object isImagLit(object @as)
    {
      if (((Mpl.Run.Tag)@as).m_tag != 4)
        return null;
      SolteBex.App app = (SolteBex.App)@as;
      object head = app.Field1;
      if (((Mpl.Run.Tag)head).m_tag != 0)
        return null;
      SolteBex.Literal headLiteral = (SolteBex.Literal)head;
      if (((Mpl.Run.Tag)headLiteral.Field1).m_tag != 117)
        return null;
      object args = app.Field2;
      if (args == null)
        return null;
      Mpl.Run.Cons firstCell = (Mpl.Run.Cons)args;
      object rest = firstCell.Field2;
      if (rest == null)
        return null;
      Mpl.Run.Cons secondCell = (Mpl.Run.Cons)rest;
      // A third argument disqualifies the call, so exactly two pass.
      if (secondCell.Field2 != null)
        return null;

      // The second argument is tried first. When it is a tag-10 literal, the first argument's
      // real-literal test decides the result, even if that test returns null.
      object secondItem = secondCell.Field1;
      if (((Mpl.Run.Tag)secondItem).m_tag == 0)
      {
        SolteBex.Literal secondLiteral = (SolteBex.Literal)secondItem;
        if (((Mpl.Run.Tag)secondLiteral.Field1).m_tag == 10)
          return isRealLit(firstCell.Field1);
      }

      // Reached only when the second argument is not a tag-10 literal, so the roles swap.
      object firstItem = firstCell.Field1;
      if (((Mpl.Run.Tag)firstItem).m_tag != 0)
        return null;
      SolteBex.Literal firstLiteral = (SolteBex.Literal)firstItem;
      if (((Mpl.Run.Tag)firstLiteral.Field1).m_tag != 10)
        return null;
      return isRealLit(secondCell.Field1);
    }
  }
}
