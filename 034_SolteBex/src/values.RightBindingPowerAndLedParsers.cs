/*
 * Pratt-style operator table and infix ("led") parsers for the expression grammar, built from
 * parser combinators such as pBind, pbuild, pDelimited and pMatchTok. rbp gives each token tag a
 * right binding power, which sometimes depends on the tag of the parser state passed as the first
 * argument. parse_led picks a handler for the token that follows an already parsed left operand;
 * its fallback treats any token with positive rbp as a binary operator. The bracketed forms
 * (piecewise, matrix, hold) nest parse_bracketed around comma-delimited sub-parsers and turn the
 * collected lists into tree nodes.
 */
using System;
using System.Numerics;
using Mpl.Run;
using Efi;
using DorroNia;

namespace SolteBex
{
    public partial class values
    {
        public static object rbp(object @as, object by)
        {
            switch (((Tag)by).m_tag)
            {
                case 119:
                    {
                        switch (((Tag)@as).m_tag)
                        {
                            case 0:
                                {
                                    return 139;
                                }
                            case 1:
                            case 3:
                            case 4:
                                {
                                    return 141;
                                }
                        }
                        return 140;
                    }

                case 118:
                case 117:
                    {
                        return 111;
                    }

                case 132:
                    {
                        switch (((Tag)@as).m_tag)
                        {
                            case 0:
                            case 1:
                            case 3:
                            case 4:
                                {
                                    return default_rbp(@as);
                                }
                        }
                        return 109;
                    }

                case 120:
                    {
                        return 105;
                    }

                case 115:
                case 116:
                    {
                        return 101;
                    }

                case 283:
                case 284:
                    {
                        return 99;
                    }

                case 288:
                    {
                        return 97;
                    }

                case 156:
                    {
                        return 91;
                    }

                case 158:
                    {
                        return 93;
                    }

                case 157:
                    {
                        return 95;
                    }

                case 27:
                    {
                        return 86;
                    }

                case 133:
                case 134:
                case 135:
                case 136:
                case 137:
                case 138:
                case 139:
                case 140:
                case 141:
                case 142:
                case 143:
                case 144:
                case 155:
                    {
                        return 81;
                    }

                case 159:
                    {
                        return 80;
                    }

                case 285:
                    {
                        return 69;
                    }

                case 148:
                    {
                        switch (((Tag)@as).m_tag)
                        {
                            case 0:
                            case 1:
                            case 3:
                            case 4:
                                {
                                    return 69;
                                }
                        }
                        return 101;
                    }

                case 145:
                    {
                        return 65;
                    }

                case 147:
                    {
                        return 63;
                    }

                case 146:
                case 290:
                    {
                        return 61;
                    }

                case 292:
                    {
                        return 51;
                    }

                case 294:
                    {
                        return 41;
                    }

                case 214:
                    {
                        return 31;
                    }

                case 311:
                    {
                        switch (((Tag)@as).m_tag)
                        {
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                                {
                                    return default_rbp(@as);
                                }
                        }
                        return 201;
                    }

                case 296:
                    {
                        return 180;
                    }

                default:
                    {
                        return default_rbp(@as);
                    }
            }
        }
        /// <summary>
        /// Wraps the collected elements as an application of the T_SET literal, so a set is
        /// represented like any other call node.
        /// </summary>
        public static object set_constructor(object @as)
        {
            return new App(new Literal(T_SET.singleton), @as);
        }
        public static object parse_binary(object @as, object by, object dk)
        {
            object dn = by;
            if (by != null)
            {
                Cons dl = (Cons)dn;
                if (dl.Field2 == null)
                {
                    object[] dm;
                    dm = new object[] { dl.Field1, dk };
                    return pBind(parse(@as, rbp(@as, dk)), Function.closure<object[]>(p, dm, 2));
                }
                throw new AppException("pattern match exception");
            }
            else
            {
                throw new AppException("pattern match exception");
            }
        }
        /// <summary>
        /// Builds App(token literal, [left, right]) from a captured [left, token] pair and the
        /// parsed right operand, and wraps it with pempty.
        /// </summary>
        public static object bt(object[] @as, object by)
        {
            return pempty
              (new App(new Literal(@as[1]), new Cons(@as[0], new Cons(by, null))));
        }
        /// <summary>
        /// Elements are parsed at one more than the delimiter's left binding power, so the
        /// delimiter itself never binds as an infix operator inside an element and is left for
        /// pMatchTok to consume. `by` is passed to pDelimited as the list it starts from.
        /// </summary>
        public static object parse_delimited(object @as, object by, object dk)
        {
            return pDelimited
            (parse
             (@as, MplPrelude.values.AddInts(lbp(@as, dk), 1))
             , by, pMatchTok(dk));
        }
        public static object parse_seq(object @as, object by, object dk)
        {
            return pbuild(parse_delimited(@as, by, dk), anonymous2223);
        }
        public static object anonymous22(object @as)
        {
            return new Seq(@as);
        }
        /// <summary>
        /// `by` is the already parsed left operand and dk the lookahead token. Comma and semicolon
        /// start a sequence or progn that takes the left operand as its first element.
        /// </summary>
        public static object parse_led(object @as, object by, object dk)
        {
            switch (((Tag)dk).m_tag)
            {
                case 205:
                    {
                        return parse_call(@as, by, T_LPAREN.singleton);
                    }

                case 210:
                    {
                        return parse_seq(@as, new Cons(by, null), T_COMMA.singleton);
                    }

                case 211:
                    {
                        return parse_progn(@as, new Cons(by, null), T_SEMI.singleton);
                    }

                case 215:
                    {
                        return parse_unary_led(@as, by, T_FACTORIAL.singleton);
                    }

                case 216:
                    {
                        return parse_unary_led(@as, by, T_FACTORIAL2.singleton);
                    }

                case 186:
                    {
                        return parse_unary_led(@as, by, T_D.singleton);
                    }

                case 207:
                    {
                        return parse_subscript(@as, by, T_LBRACKET.singleton);
                    }

                case 307:
                    {
                        return parse_binary(@as, new Cons(by, null), T_MC_DEFINE.singleton);
                    }

                case 308:
                    {
                        return parse_binary(@as, new Cons(by, null), T_MC_GLOBAL.singleton);
                    }

                case 306:
                    {
                        return parse_binary(@as, new Cons(by, null), T_MC_ASSIGN.singleton);
                    }

                case 304:
                    {
                        return parse_unary_led(@as, by, T_MC_DISP_NUM.singleton);
                    }

                case 305:
                    {
                        return parse_unary_led(@as, by, T_MC_DISP_SYM.singleton);
                    }

                default:
                    {
                        {
                            // IsGreater yields null for false. A token with no positive right
                            // binding power has no infix meaning, so a NO_LED value carrying the
                            // token and left operand goes to pusher instead of raising an error.
                            if (MplPrelude.values.IsGreater(rbp(@as, dk), 0) != null)
                            {
                                return parse_binary(@as, new Cons(by, null), dk);
                            }
                            return pusher(new NO_LED(dk, by));
                        }
                    }
            }
        }
        /// <summary>
        /// The separator and closing token are looked up from the opening token `by`; pKeep1 keeps
        /// the delimited list and discards the closer, and dk is applied to the list through
        /// pbuild.
        /// </summary>
        public static object parse_braces(object @as, object by, object dk)
        {
            return pbuild
            (pKeep1(parse_delimited(@as, null, separator(@as, by)), pMatchTok(match(@as, by)))
            , dk);
        }
        public static object pBracketed(object @as, object by, object dk)
        {
            object[] dl = new object[] { by, dk };
            return pBind(@as, Function.closure<object[]>(q, dl, 2));
        }
        /// <summary>
        /// Keeps the result of the first captured parser and requires the second to follow.
        /// </summary>
        public static object bu(object[] @as, object by)
        {
            return pKeep1(@as[0], @as[1]);
        }
        /// <summary>
        /// Matches opening token `by`, runs dk, then requires the closing token that match gives
        /// for `by`.
        /// </summary>
        public static object parse_bracketed(object @as, object by, object dk)
        {
            return pBracketed(pMatchTok(by), dk, pMatchTok(match(@as, by)));
        }
        /// <summary>
        /// Accepts an outer pair of parentheses around comma-separated bracketed pieces. Each piece
        /// starts with an expression parsed above comma precedence, and the rest of the piece is
        /// parsed by closure t, which captures the parser state.
        /// </summary>
        public static object parse_piecewise(object @as, object by)
        {
            object dk = @as;
            return
            pbuild
            (parse_bracketed
             (@as, T_LPAREN.singleton,
              pDelimited
              (parse_bracketed
               (@as, T_LBRACKET.singleton,
                pBind
                (parse
                 (@as,
                  MplPrelude.values.AddInts
                   (lbp(@as, T_COMMA.singleton), 1)), Function.closure<object>(t, dk, 2)))
               , null, pMatchTok(T_COMMA.singleton))), anonymous2829);
        }
        /// <summary>
        /// Requires a comma after the first part of a piece; closure s captures [first part, state]
        /// for parsing what comes next.
        /// </summary>
        public static object bv(object @as, object by)
        {
            object[] dk = new object[] { by, @as };
            return pBind(pMatchTok(T_COMMA.singleton), Function.closure<object[]>(s, dk, 2));
        }
        public static object bw(object[] @as, object by)
        {
            object dk = @as[0];
            return
            pBind
            (parse
             (@as[1],
              MplPrelude.values.AddInts
               (lbp(@as[1], match(@as[1], T_LBRACKET.singleton)), 1)), Function.closure<object>(r, dk, 2));
        }
        /// <summary>
        /// Pairs the two parts of a piece as a two-element array.
        /// </summary>
        public static object bx(object @as, object by)
        {
            return pempty(new object[] { @as, by });
        }
        public static object anonymous28(object @as)
        {
            return new SPiecewise(@as);
        }
        public static object build_matrix(object @as)
        {
            object dm = @as;
            if (@as != null)
            {
                Cons by;
                by = (Cons)dm;
                int dk;
                dk = ((int)MplPrelude.values.length(by.Field1));
                int dl;
                dl = ((int)MplPrelude.values.length(@as));
                return
                (new SMat
                 (Matrix.transpose
                  (McdRun.values.init_array(dk, dl, MplPrelude.values.concat(@as)))));
            }
            else
            {
                return AppException.Raise("soltebex: bad matrix");
            }
        }
        /// <summary>
        /// Grammar is ( [ [e, e, ...], [e, ...], ... ] ): parentheses around a bracket that holds
        /// comma-separated bracketed rows, each a comma-delimited element list.
        /// </summary>
        public static object parse_matrix(object @as, object by)
        {
            return pbuild
            (parse_bracketed
             (@as, T_LPAREN.singleton,
              parse_bracketed
              (@as, T_LBRACKET.singleton,
               pDelimited
               (parse_bracketed
                (@as, T_LBRACKET.singleton, parse_delimited(@as, null, T_COMMA.singleton)), null,
                pMatchTok(T_COMMA.singleton)))), build_matrix30);
        }
        /// <summary>
        /// Succeeds only on a one-element list and returns that element unwrapped; zero or several
        /// arguments raise "ill-formed hold".
        /// </summary>
        public static object build_hold(object @as)
        {
            if (@as != null)
            {
                Cons dl;
                dl = (Cons)@as;
                if (dl.Field2 == null)
                {
                    return dl.Field1;
                }
            }
            return AppException.Raise("soltebex: ill-formed hold");
        }
        /// <summary>
        /// Parses a parenthesized comma-separated argument list; the result is handed to
        /// build_hold31.
        /// </summary>
        public static object parse_hold(object @as, object by)
        {
            return
            pbuild
            (parse_bracketed
             (@as, T_LPAREN.singleton, parse_delimited(@as, null, T_COMMA.singleton)), build_hold31);
        }
        /// <summary>
        /// Builds the tree for a + b·i, namely PLUS applied to [a, MULT applied to [b, imaginary
        /// unit]].
        /// </summary>
        public static object make_full_complex(object @as, object by)
        {
            return
            (new App
             (new Literal(T_PLUS.singleton),
              new Cons(@as, new Cons(new App(new Literal(T_MULT.singleton),
                                                             new Cons(by, new Cons(new Literal(TImagUnit.singleton), null))),
                                             null))));
        }
        /// <summary>
        /// Returns True.singleton for equal values and null otherwise, the same null-as-false
        /// convention IsGreater follows.
        /// </summary>
        public static object str_eq(object @as, object by)
        {
            if (!@as.Equals(by))
            {
                return null;
            }
            return True.singleton;
        }
    }
}
