/*
 * Recognizes two shapes of syntax tree, switching on each node's integer m_tag. isComplexLit
 * unwraps parentheses and accepts an application of either complex token to exactly two arguments,
 * one real and one imaginary literal, in either order. decodeRangeArg splits an application into a
 * pair when its second and last argument is a two-bound range application, and otherwise pairs the
 * input with itself.
 */
using Mpl.Run;

namespace SelveBex
{
public partial class values
{
	private const int TagLiteral = 0;
	private const int TagParens = 2;
	private const int TagApp = 4;
	private const int TokenRangeA = 27;
	private const int TokenRangeB = 28;
	private const int TokenComplexA = 115;
	private const int TokenComplexB = 116;

	public static object isComplexLit(object @as)
	{
		switch(((Mpl.Run.Tag)@as).m_tag)
		{
			case TagParens:
				SolteBex.Parens parens = (SolteBex.Parens)@as;
				// Unwraps recursively, so any depth of parentheses around a complex literal still
				// matches.
				return isComplexLit(parens.Field1);
			case TagApp:
				SolteBex.App app = (SolteBex.App)@as;
				object head = app.Field1;
				if (((Mpl.Run.Tag)head).m_tag != TagLiteral)
				{
					return null;
				}
				SolteBex.Literal literal = (SolteBex.Literal)head;
				int token = ((Mpl.Run.Tag)literal.Field1).m_tag;
				if (token != TokenComplexA && token != TokenComplexB)
				{
					return null;
				}
				object args = app.Field2;
				if (args == null)
				{
					return null;
				}
				// The argument list must have exactly two cells; one or three arguments yield
				// null.
				Mpl.Run.Cons first = (Mpl.Run.Cons)args;
				object rest = first.Field2;
				if (rest == null)
				{
					return null;
				}
				Mpl.Run.Cons second = (Mpl.Run.Cons)rest;
				if (second.Field2 != null)
				{
					return null;
				}
				if (isRealLit(first.Field1) != null && isImagLit(second.Field1) != null)
				{
					return Mpl.Run.True.singleton;
				}
				// For imaginary-then-real order the result is whatever isRealLit returns, not
				// necessarily True.singleton.
				if (isImagLit(first.Field1) != null)
				{
					return isRealLit(second.Field1);
				}
				return null;
			default:
				return null;
		}
	}

	public static object decodeRangeArg(object @as)
	{
		if (((Mpl.Run.Tag)@as).m_tag != TagApp)
		{
			// A non-application is returned as the list (as, as).
			return new Mpl.Run.Cons(@as, new Mpl.Run.Cons(@as, null));
		}
		SolteBex.App app = (SolteBex.App)@as;
		object args = app.Field2;
		if (args != null)
		{
			Mpl.Run.Cons first = (Mpl.Run.Cons)args;
			object rest = first.Field2;
			if (rest != null)
			{
				Mpl.Run.Cons second = (Mpl.Run.Cons)rest;
				if (second.Field2 == null)
				{
					object rangeExpr = second.Field1;
					if (((Mpl.Run.Tag)rangeExpr).m_tag == TagApp)
					{
						SolteBex.App rangeApp = (SolteBex.App)rangeExpr;
						object rangeHead = rangeApp.Field1;
						if (((Mpl.Run.Tag)rangeHead).m_tag == TagLiteral)
						{
							SolteBex.Literal rangeLiteral = (SolteBex.Literal)rangeHead;
							int token = ((Mpl.Run.Tag)rangeLiteral.Field1).m_tag;
							if (token == TokenRangeA || token == TokenRangeB)
							{
								object bounds = rangeApp.Field2;
								if (bounds != null)
								{
									Mpl.Run.Cons lower = (Mpl.Run.Cons)bounds;
									object upperCell = lower.Field2;
									if (upperCell != null)
									{
										Mpl.Run.Cons upper = (Mpl.Run.Cons)upperCell;
										if (upper.Field2 == null)
										{
											// Returns (first argument, range); either range token
											// is rebuilt with the single T_RANGE literal head.
											return new Mpl.Run.Cons(first.Field1, new Mpl.Run.Cons(new SolteBex.App(new SolteBex.Literal(DorroNia.T_RANGE.singleton), new Mpl.Run.Cons(lower.Field1, new Mpl.Run.Cons(upper.Field1, null))), null));
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// Any other shape falls back to pairing the input with itself.
		return new Mpl.Run.Cons(@as, new Mpl.Run.Cons(@as, null));
	}
}
}
