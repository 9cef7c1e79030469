/*
 * Folds an added term into an expression tree where it can cancel or combine. The result is a
 * two-slot array: the first slot is True.singleton when a fold happened and null otherwise, and
 * the second slot holds the resulting expression. addp works by structural recursion. Integer
 * literals are summed or dropped when zero, a negation cancels against an equal term, and a binary
 * plus or minus pushes the term into its left operand first, then its right. expr_eq and negative
 * supply equality and negation, with a non-null expr_eq result meaning equal.
 */
namespace SolteBex
{
  using Mpl;
  public partial class values
  {
    public static object /*Run.Tag*/ addp(object /*Run.Tag*/ @as, object /*Run.Tag*/ by)
    {
      const int literalTag = 0;
      const int appTag = 4;
      const int intTokenTag = 3;
      const int plusTokenTag = 115;
      const int minusTokenTag = 116;
      const int negateTokenTag = 120;

      int asTag = ((Mpl.Run.Tag)@as).m_tag;
      if (asTag == literalTag)
      {
        object token = ((Literal)@as).Field1;
        if (((Mpl.Run.Tag)token).m_tag == intTokenTag)
        {
          DorroNia.ITok x = (DorroNia.ITok)token;
          if ((int)x.Field1 == 0)
          {
            // Adding to zero yields the other term unchanged, so addp(0, t) gives [True, t].
            return new object[] { Mpl.Run.True.singleton, by };
          }
          if (((Mpl.Run.Tag)by).m_tag == literalTag)
          {
            object byToken = ((Literal)by).Field1;
            if (((Mpl.Run.Tag)byToken).m_tag == intTokenTag)
            {
              DorroNia.ITok y = (DorroNia.ITok)byToken;
              // Both sides are integer literals, so 3 and 4 fold to the literal 7.
              object sum = MplPrelude.values.AddInts(x.Field1, y.Field1);
              return new object[] { Mpl.Run.True.singleton, new Literal(new DorroNia.ITok(sum)) };
            }
          }
          // A nonzero integer can't absorb a non-integer term, so retry with the operands swapped,
          // letting a compound `by` absorb the constant.
          return addp(by, @as);
        }
      }
      else if (asTag == appTag)
      {
        App app = (App)@as;
        object head = app.Field1;
        if (((Mpl.Run.Tag)head).m_tag == literalTag)
        {
          int op = ((Mpl.Run.Tag)((Literal)head).Field1).m_tag;
          object args = app.Field2;
          if (op == negateTokenTag && args != null)
          {
            Mpl.Run.Cons x = (Mpl.Run.Cons)args;
            if (x.Field2 == null)
            {
              // -t plus t cancels to zero. Any other term returns the negation as it is, without
              // reaching the final cancellation check.
              if (expr_eq(x.Field1, by) != null)
              {
                return new object[] { Mpl.Run.True.singleton, new Literal(new DorroNia.ITok(0)) };
              }
              return new object[] { null, @as };
            }
          }
          else if ((op == plusTokenTag || op == minusTokenTag) && args != null)
          {
            Mpl.Run.Cons x = (Mpl.Run.Cons)args;
            object rest = x.Field2;
            if (rest != null)
            {
              Mpl.Run.Cons x0 = (Mpl.Run.Cons)rest;
              if (x0.Field2 == null)
              {
                object left = x.Field1;
                object right = x0.Field1;
                object opToken = op == plusTokenTag ? DorroNia.T_PLUS.singleton : DorroNia.T_MINUS.singleton;

                // The left operand is tried first, and the right is tried only if the left can't
                // absorb the term.
                object[] leftResult = (object[])addp(left, by);
                if (leftResult[0] != null)
                {
                  object p = leftResult[1];
                  object x2;
                  if (expr_eq(p, new Literal(new DorroNia.ITok(0))) == null)
                  {
                    x2 = new App(new Literal(opToken), new Mpl.Run.Cons(p, new Mpl.Run.Cons(right, null)));
                  }
                  else
                  {
                    // A left side that folded to zero leaves only the right operand, negated for
                    // subtraction.
                    x2 = op == plusTokenTag ? right : negative(right);
                  }
                  return new object[] { Mpl.Run.True.singleton, x2 };
                }

                // For minus, left - right + by equals left - (right + (-by)), so the right operand
                // absorbs the negated term. For plus it absorbs by directly, turning x + 3 with 4
                // into x + 7.
                object[] rightResult = (object[])addp(right, op == plusTokenTag ? by : negative(by));
                if (rightResult[0] != null)
                {
                  object p = rightResult[1];
                  object x2;
                  if (expr_eq(p, new Literal(new DorroNia.ITok(0))) == null)
                  {
                    x2 = new App(new Literal(opToken), new Mpl.Run.Cons(left, new Mpl.Run.Cons(p, null)));
                  }
                  else
                  {
                    x2 = left;
                  }
                  return new object[] { Mpl.Run.True.singleton, x2 };
                }

                // Neither operand absorbed the term, so no fold is reported.
                return new object[] { null, @as };
              }
            }
          }
        }
      }

      // For any other shape, a term equal to the negation of by cancels to zero.
      if (expr_eq(@as, negative(by)) != null)
      {
        return new object[] { Mpl.Run.True.singleton, new Literal(new DorroNia.ITok(0)) };
      }
      return new object[] { null, @as };
    }
  }
}
