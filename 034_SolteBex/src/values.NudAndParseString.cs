/*
 * Turns source text or a token stream into a parsed value: parseString lexes the text,
 * parseAnyTokens starts a parse from a fresh ParserState, and parseWith runs the parser and
 * unpacks the resulting state. parse_nud chooses the sub-parser for the token that begins an
 * expression, by its numeric tag. ct and anonymous55 are small helpers that test a token's tag and
 * wrap items in an SList.
 */
using DorroNia;

namespace SolteBex
{
    public partial class values
    {
        public static object parse_nud(object context, object token)
        {
            // The tag alone selects the sub-parser, and every case passes the same context on.
            int tag = ((Mpl.Run.Tag) token).m_tag;
            switch (tag)
            {
                case 6:
                    return parse_proc(context, null);
                case 7:
                    return parse_xproc1(context, null);
                case 8:
                    return parse_proc_axiom(context, null);
                case 9:
                    return parse_matrix(context, null);
                case 13:
                    return parse_piecewise(context, null);
                case 15:
                    return parse_mcfloat(context, null);
                case 116:
                    return parse_unary(context, T_UMINUS.singleton);
                case 148:
                    return parse_not(context, null);
                case 205:
                    return parse_parens(context, T_LPAREN.singleton);
                case 207:
                    return parse_braces(context, T_LBRACKET.singleton, anonymous5556);
                case 212:
                    return parse_braces(context, T_LBRACE.singleton, set_constructor57);
                case 300:
                    return parse_hold(context, null);
                case 310:
                    return parse_axiom_result(context);
                default:
                    // Tags in 0..316 with no case of their own become a literal parser through
                    // pempty; for example tag 0 lands here, while tag 400 falls through to
                    // parse_parens below.
                    if (tag >= 0 && tag <= 316)
                    {
                        return pempty(new Literal(token));
                    }

                    return parse_parens(context, T_LPAREN.singleton);
            }
        }

        public static object parseString(object context, object text)
        {
            return parseAnyTokens(context, DorroNia.values.lexAnyString(context, text));
        }

        public static object parseWith(object context, object parser, object tokens)
        {
            // pushCode pairs the parser with the tokens before runParser executes them.
            ParserState state = (ParserState) runParser(context, pushCode(parser, tokens));

            // The parse succeeds only when Field1 and Field2 are null and Field3 is set; any other
            // state raises bad_syntax.
            if (state.Field1 == null && state.Field2 == null && state.Field3 != null)
            {
                // Only the head of the Field3 cons list is returned.
                Mpl.Run.Cons results = (Mpl.Run.Cons) state.Field3;

                return results.Field1;
            }

            return Mpl.Run.AppException.Raise("bad_syntax");
        }

        public static object parseAnyTokens(object context, object tokens)
        {
            // The argument is 0 - 1 = -1.
            return parseWith(context,
                parse(context, MplPrelude.values.SubtractInts(0, 1)),
                new ParserState(tokens, null, null, null));
        }

        public static object parse_axiom_result(object context)
        {
            return pAlt(pBind(pUntil(pBind(pMatchTok(T_LPAREN.singleton), ar)), at), pFail);
        }

        public static object anonymous55(object items)
        {
            return new SList(items);
        }

        public static object ct(object token)
        {
            // Only tag 0 passes this check; every other tag yields null.
            if (((Mpl.Run.Tag) token).m_tag != 0)
            {
                return null;
            }

            DorroNia.STok symbolToken = (DorroNia.STok) token;
            return Mpl.Run.True.singleton;
        }
    }
}
