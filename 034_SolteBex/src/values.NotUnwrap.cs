/*
 * Peels wrappers off a tagged value before passing it to cq: a Parens node, or an App whose head
 * is a literal tagged 263 applied to one argument, is unwrapped recursively.
 */
namespace SolteBex {
	public partial class values {
		public static object cp(object as_1) {
			int tag = ((Mpl.Run.Tag)as_1).m_tag;
			if(tag == 4) {
				App app = (App)as_1;
				object head = app.Field1;
				int headTag = ((Mpl.Run.Tag)head).m_tag;
				if(headTag >= 1 && headTag <= 16)
					return cq(as_1);
				Literal literal = (Literal)head;
				int literalTag = ((Mpl.Run.Tag)literal.Field1).m_tag;
				if(literalTag >= 0 && literalTag <= 316 && literalTag != 263)
					return cq(as_1);
				object args = app.Field2;
				if(args != null) {
					Mpl.Run.Cons cons = (Mpl.Run.Cons)args;
					// Only a one-element argument list is unwrapped; an empty or longer list falls
					// through to cq with the whole App.
					if(cons.Field2 == null)
						return cp(cons.Field1);
				}
				return cq(as_1);
			}
			if(tag >= 0 && tag <= 16 && tag != 2)
				return cq(as_1);
			Parens parens = (Parens)as_1;
			return cp(parens.Field1);
		}
	}
}
