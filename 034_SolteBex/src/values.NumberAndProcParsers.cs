/*
 * Parser builders for bracketed number literals and procedure syntax. Each public method returns a
 * parser value made with pBind, pAlt, pbuild, pUntil or pempty, not a parsed result. Steps that
 * follow a match are closures over the short-named helpers, and each closure carries its context
 * in an object or an object[] state array. Each helper that receives such an array reads its slots
 * by position, so the order in which a method fills the array matters. build_mcfloat and
 * build_xproc1 check the shape of a finished list and raise an AppException when the shape is
 * wrong.
 */
using DorroNia;
using ObriDex;
using MplPrelude;
using Mpl.Run;

namespace SolteBex
{
public partial class values
{
    public static object make_complex(object @as, object by)
    {
        int kind = ((Tag)by).m_tag;
        // Any tag from 1 through 16 means by is not treated as a literal, so the pair always goes
        // to make_full_complex.
        if (kind >= 1 && kind <= 16)
        {
            return make_full_complex(@as, by);
        }

        var literal = (Literal)by;
        var value = literal.Field1;
        int valueKind = ((Tag)value).m_tag;

        if (valueKind == 5)
        {
            var number = (Float)value;
            // The text must equal exactly "0.0", so a float written as "0" or "0.00" still goes to
            // make_full_complex.
            if (str_eq(number.Field1, "0.0") != null)
            {
                return @as;
            }
            return make_full_complex(@as, by);
        }

        // Within 0 to 316 only tag 3 passes this check. That tag, or a tag outside the range,
        // reaches the ITok cast below.
        if (valueKind >= 0 && valueKind <= 316 && valueKind != 3)
        {
            return make_full_complex(@as, by);
        }

        var token = (ITok)value;
        // An integer token whose Field1 is 0 drops the second part, just as a float of "0.0" does.
        if ((int)token.Field1 == 0)
        {
            return @as;
        }
        return make_full_complex(@as, by);
    }

    /// <summary>
    /// A list [a] or [a, b] yields a, with b ignored. A list [a, b, c] yields make_complex(a, c),
    /// with the middle element skipped.
    /// </summary>
    public static object build_mcfloat(object @as)
    {
        if (@as != null)
        {
            var first = (Cons)@as;
            object rest = first.Field2;
            if (rest == null)
            {
                return first.Field1;
            }

            var second = (Cons)rest;
            object tail = second.Field2;
            if (tail == null)
            {
                return first.Field1;
            }

            var third = (Cons)tail;
            if (third.Field2 == null)
            {
                return make_complex(first.Field1, third.Field1);
            }
        }

        // Reached for an empty list or for a list of four or more elements.
        return Mpl.Run.AppException.Raise("soltebex: ill-formed mcfloat");
    }

    public static object parse_mcfloat(object @as, object by)
    {
        // Parses a parenthesised, comma-separated list and hands it to a builder. The by argument
        // is not used.
        return pbuild(parse_bracketed(@as, T_LPAREN.singleton, parse_delimited(@as, null,
        	T_COMMA.singleton)), build_mcfloat32);
    }

    public static object bz(object @as, object by)
    {
        
        // The slots are reversed here: slot 0 holds by and slot 1 holds @as.
        var state = new object[]{by, @as};
        
        return pBind(pMatchTok( T_COMMA.singleton),  Function.closure<object[]>(v, state, 2));
    }


    public static object ca(object[] @as, object by)
    {
        
        var context = @as[0];
        
        // The binding power is computed as 0 minus 1, which gives -1.
        return pBind(parse(@as[1], MplPrelude.values.SubtractInts( 0, 1)),  Function.closure<object>(u, context, 2));
    }

    public static object cb(object @as, object by)
    {
        return pempty(new SLam(@as, by));
    }

    public static object build_xproc1(object @as)
    {
        if (@as != null)
        {
            var first = (Cons)@as;
            object rest = first.Field2;
            if (rest != null)
            {
                var second = (Cons)rest;
                if (second.Field2 == null)
                {
                    // The first element is wrapped as a one-element Cons list, and the second
                    // element becomes the body.
                    return new SLam(new Cons(first.Field1, null), second.Field1);
                }
            }
        }

        return Mpl.Run.AppException.Raise("soltebex: ill-formed xproc1");
    }

    public static object parse_xproc1(object @as, object by)
    {
        return pbuild(parse_bracketed(@as, T_LPAREN.singleton, parse_delimited(@as, null,
        	T_COMMA.singleton)), build_xproc136);
    }

    /// <summary>
    /// Tries the terminator parser first. If it fails, reads one token and passes it, together with
    /// the terminator, to the continuation x.
    /// </summary>
    public static object pUntil(object tok)
    {
        var terminator = tok;
        
        return pAlt(tok, pBind(getToken,  Function.closure<object>(x, terminator, 2)));
    }

    public static object cc(object @as, object by)
    {
        return pUntil(@as);
    }

    public static object parse_to_proc_end(object @as, object by)
    {
        
        var state = new object[]{@as, by};
        
        // Stops at "end_proc", or at "proc" followed by whatever z parses.
        return pUntil(pAlt(pBind(pMatchTok(new Id("proc")), Function.closure<object[]>
        	(z, state, 2)), pMatchTok(new Id("end_proc"))));
    }


    public static object cd(object[] @as, object by)
    {
        
        var state = new object[]{@as[0], @as[1]};
        
        return pBind(parse_to_proc_end(@as[0], by),  Function.closure<object[]>(y, state, 2));
    }


    public static object ce(object[] @as, object by)
    {
        return parse_to_proc_end(@as[0], @as[1]);
    }

    public static object pUntilTok(object tok)
    {
        return pUntil(pMatchTok(tok));
    }

    public static object parse_past_proc_body(object @as, object by)
    {
        
        var state = new object[]{@as, by};
        
        // Skips tokens through "begin", then continues with the original @as and by in the state
        // array.
        return pBind(pUntilTok(new Id("begin")),  Function.closure<object[]>(aa, state, 2));
    }


    public static object cf(object[] @as, object by)
    {
        return parse_to_proc_end(@as[0], @as[1]);
    }

    /// <summary>
    /// Returns True only when no character of the string equals 95. An empty string yields True.
    /// </summary>
    public static object anonymous_procname(object @as)
    {
        object chars = DorroNia.values.stringToCharList(@as);

        while (chars != null)
        {
            var cell = (Cons)chars;
            if (MplPrelude.values.IsEqual(cell.Field1, 95) != null)
            {
                return null;
            }
            chars = cell.Field2;
        }

        return True.singleton;
    }

    public static object anonymous_procname_tok(object @as, object by)
    {
        int kind = ((Tag)by).m_tag;
        // Every tag from 0 to 316 except tag 1 returns null, so only identifier tokens are tested
        // as names.
        if (kind >= 0 && kind <= 316 && kind != 1)
        {
            return null;
        }

        var id = (Id)by;
        return anonymous_procname(id.Field1);
    }

    public static object parse_proc_body(object @as, object by)
    {
        
        return pBind(parse(@as, MplPrelude.values.SubtractInts( 0, 1)),  Function.closure<object>(ac, by, 2));
    }

    public static object cg(object @as, object by)
    {
        var state = new object[]{by, @as};

        return pBind(pMatchTok(new Id("end_proc")), Function.closure<object[]>(ab, state, 2));
    }

    public static object ch(object[] @as, object by)
    {
        return pempty(new SLam(@as[1], @as[0]));
    }

    public static object parse_proc(object @as, object by)
    {
        var context = @as;

        return pBind(pMatchTok(T_LPAREN.singleton), Function.closure<object>(aj, context, 2));
    }

    public static object ci(object @as, object by)
    {
        var context = @as;

        return pBind(parse_seq(@as, null, T_COMMA.singleton), Function.closure<object>(ai, context, 2));
    }

    public static object cj(object @as, object by)
    {
        int kind = ((Tag)by).m_tag;
        // Only tag 1, or a tag outside 0 to 16, is treated as a Seq. Every other tag throws.
        if (kind >= 0 && kind <= 16 && kind != 1)
        {
            throw new Mpl.Run.AppException("pattern match exception");
        }

        var seq = (Seq)by;
        var state = new object[]{@as, seq.Field1};

        return pBind(pMatchTok(T_RPAREN.singleton), Function.closure<object[]>(ah, state, 2));
    }

    public static object ck(object[] @as, object by)
    {
        
        var state = new object[]{@as[0], @as[1]};
        
        var context = @as[0];
        
        // Scans until "begin" or "name" matches. Both branches get the same context in @as[0].
        return pUntil(pAlt(pBind(pMatchTok(new Id("begin")),  Function.closure<object[]>
        	(af, state, 2)), pBind(pMatchTok(new Id("name")),  Function.closure<object>(ag, context,
        	 2))));
    }


    public static object cl(object[] @as, object by)
    {
        return parse_proc_body(@as[0], @as[1]);
    }

    public static object cm(object @as, object by)
    {
        
        var context = @as;
        
        return pBind(getToken,  Function.closure<object>(ae, context, 2));
    }
    
    public static object cn(object @as, object by)
    {
        // A name that passes anonymous_procname makes this branch fail with pFail.
        if (anonymous_procname_tok(@as, by) != null)
        {
            return pFail;
        }

        var context = by;
        
        return pBind(parse_past_proc_body(@as, by),  Function.closure<object>(ad, context,
        	 2));
    }

    public static object co(object @as, object by)
    {
        return pempty(new Literal(@as));
    }

    public static object parse_proc_axiom(object @as, object by)
    {
        
        var context = @as;
        
        // Expects a parenthesised group that holds a bracketed, comma-separated list, then passes
        // that list to w with @as as context.
        return parse_bracketed(@as,
	T_LPAREN.singleton,
	pBind(parse_bracketed(@as,
		T_LBRACKET.singleton,
		parse_delimited(@as, null, T_COMMA.singleton)),
	Function.closure<object>(w, context, 2)));
    }

    public static object parse_not(object @as, object by)
    {
        
        // The operand is parsed at the binding power that rbp returns for T_NOT, and the result
        // goes to ak.
        return pBind(parse(@as, rbp(@as, T_NOT.singleton)), ak);
    }
}

}
