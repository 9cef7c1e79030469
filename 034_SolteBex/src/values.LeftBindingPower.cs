/*
 * Parser-combinator helpers and the binding-power table for a precedence-driven expression parser:
 * lbp maps a token's tag (with the left-hand context's tag for two cases) to a number, and bp
 * turns that number into a nested parse request one level tighter. pMatchTok, pbuild and bo wrap
 * pMatchIf, pBind and pempty, and parse_progn chains them over a repeated, delimited token
 * sequence.
 */
namespace SolteBex;

public partial class values
{
    public static object pMatchTok(object @as)
    {
        return pMatchIf(((Mpl.Run.Function)tok_eq10).Call_1<object, object>(@as));
    }
    public static object pbuild(object @as, object by)
    {
        object dk = by;
        return pBind(@as, Mpl.Run.Function.closure<object>(k, dk, 2));
    }
    public static object bo(object @as, object by)
    {
        // `@as` must be a callable Mpl.Run.Function, otherwise the cast throws.
        object dk = @as;
        return pempty(((Mpl.Run.Function)dk).Call_1<object, object>(by));
    }
    public static object parse(object @as, object by)
    {
        return pusher(new OP_PARSE(by));
    }
    public static object default_lbp(object @as)
    {
        return 1000;
    }
    public static object lbp(object @as, object by)
    {
        object dk = by;
        // The token's tag picks the power. Negative tags and tags above 316 fall into the same arm
        // as 296 and give 180.
        switch (((Mpl.Run.Tag)by).m_tag)
        {
        case < 0:
        case > 316:
        case 296:
            return 180;
        case 215:
        case 216:
            return 160;
        case 119:
            return 140;
        case 117:
        case 118:
            return 110;
        case 132:
            // For tag 132 the left context decides: context tags 0, 1, 3 or 4 give the default
            // 1000, and any other tag gives 108.
            switch (((Mpl.Run.Tag)@as).m_tag)
            {
            case 0:
            case 1:
            case 3:
            case 4:
                return default_lbp(@as);
            default:
                return 108;
            }
        case 115:
        case 116:
            return 100;
        case 283:
        case 284:
            return 98;
        case 288:
            return 96;
        case 157:
            return 94;
        case 158:
            return 92;
        case 156:
            return 90;
        case 27:
            return 85;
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
        case 159:
            return 80;
        case 285:
            return 68;
        case 145:
            return 64;
        case 147:
            return 62;
        case 146:
        case 290:
            return 60;
        case 292:
            return 50;
        case 294:
            return 40;
        case 214:
            return 30;
        case 306:
            return 10;
        case 206:
        case 208:
        case 210:
        case 211:
        case 304:
        case 305:
        case 307:
        case 308:
            return 0;
        case 311:
            // Tag 311 follows the same pattern with context tags 1 to 4, and any other context tag
            // gives 200.
            switch (((Mpl.Run.Tag)@as).m_tag)
            {
            case 1:
            case 2:
            case 3:
            case 4:
                return default_lbp(@as);
            default:
                return 200;
            }
        default:
            return default_lbp(@as);
        }
    }
    public static object parse_progn(object @as, object by, object dk)
    {
        // One matcher for the token dk serves both the repeated element and the delimiter.
        object dl = pMatchTok(dk);
        object[] dm = new object[] {@as, dk};
        return pbuild(pDelimited(pBind(pZeroOrMore(dl), Mpl.Run.Function.closure<object[]>(l, dm, 2)), by, dl), anonymous1314);
    }
    public static object bp(object[] @as, object by)
    {
        // The request is one above the token's power, e.g. tag 119 has power 140, so 141 is
        // passed.
        return parse(@as[0], MplPrelude.values.AddInts(lbp(@as[0], @as[1]), 1));
    }
    public static object anonymous13(object @as)
    {
        return new Progn(@as);
    }
}
