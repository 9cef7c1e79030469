/*
 * Parses subscript and call suffixes: the tag in dk selects a comma separator and a matching
 * closing parenthesis, bracket or brace. Comma-delimited expressions are then parsed, the closing
 * token is required, and the result is built from the value in by. A call may also close at once,
 * with no arguments.
 */
using System.Numerics;
using Mpl.Run;

namespace SolteBex {
public partial class values {
	public static object separator(object @as,object by) {
		switch(((Tag)by).m_tag) {
		case 205:
		case 207:
		case 212:
			return DorroNia.T_COMMA.singleton;
		default:
			// Only tags 205, 207 and 212 are handled, and any other tag throws.
			throw new AppException("pattern match exception");
		}
	}
	public static object match(object @as,object by) {
		switch(((Tag)by).m_tag) {
		case 205:
			return DorroNia.T_RPAREN.singleton;
		case 207:
			return DorroNia.T_RBRACKET.singleton;
		case 212:
			return DorroNia.T_RBRACE.singleton;
		default:
			throw new AppException("pattern match exception");
		}
	}
	public static object pKeep1(object @as,object by) {
		object dk = default(object);
		dk = by;
		return pBind(@as, Function.closure<object>(n, dk, 2));
	}
	public static object bq(object @as,object by) {
		object dk = default(object);
		dk = by;
		return pBind(@as, Function.closure<object>(m, dk, 2));
	}
	public static object br(object @as,object by) {
		return pempty(@as);
	}
	public static object parse_subscript(object @as,object by,object dk) {
		object dl = default(object);
		dl = separator(@as, dk);
		// Elements parse one binding power above the comma's: if lbp gives 1, elements parse at 2,
		// so each comma ends an element.
		return pbuild((pKeep1(pDelimited(parse(@as, MplPrelude.values.AddInts(lbp(@as, dl), 1)), null, pMatchTok(dl)), pMatchTok(match(@as, dk)))), ((Function)build_subscript17).Call_1<object,object>(by));
	}
	public static object parse_call(object @as,object by,object dk) {
		object dl = default(object);
		object dm = default(object);
		object dn = default(object);
		dl = match(@as, dk);
		dm = separator(@as, dk);
		dn = by;
		// The first alternative accepts an immediate closing token, which covers an empty argument
		// list.
		return pAlt(pBind(pMatchTok(dl), Function.closure<object>(o, dn, 2)), pbuild((pKeep1(pDelimited(parse(@as, MplPrelude.values.AddInts(lbp(@as, dm), 1)), null, pMatchTok(dm)), pMatchTok(dl))), ((Function)anonymous1920).Call_1<object,object>(by)));
	}
	public static object bs(object @as,object by) {
		return pempty(new App(@as, null));
	}
	public static object anonymous19(object @as,object by) {
		return new App(@as, by);
	}
	public static object default_rbp(object @as) {
		return 0;
	}
}
}
