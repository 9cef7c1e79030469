/*
 * Emits function and operator applications in a target syntax chosen by the tag of the mode
 * argument `_as`. emitApply is the entry point. An operator literal with exactly one argument goes
 * to emitUnaryApply, and one with any other argument list goes to emitInfixApply. Every other head
 * goes to emitAnyApply. In RL mode and in unlisted modes, the operator paths hand off to
 * emitAnyApply with the RL or XML singleton. Argument lists are Cons chains: Field1 holds the
 * element, Field2 holds the tail, and null ends the list.
 */
using Mpl.Run;

namespace SelveBex
{
    public partial class values
    {
        /// <summary>
        /// These constants are matched against the mode's m_tag. A tag not listed here falls to the
        /// default branches, which emit XML.
        /// </summary>
        private const int ModeAxiomTag = 0;
        private const int ModeMuPadTag = 1;
        private const int ModeXMLTag = 2;
        private const int ModeRLTag = 3;
        private const int ModeOtherTag = 4;
        private const int ExprLiteralTag = 0;

        public static object emitUnaryApply(object _as,object by,object _do)
        {
        switch (((Mpl.Run.Tag)(_as)).m_tag){
        case ModeAxiomTag:
        case ModeMuPadTag:
        case ModeOtherTag:
        {
        switch (((Mpl.Run.Tag)(by)).m_tag){
        case ExprLiteralTag:
        {
        SolteBex.Literal ccglt = (SolteBex.Literal)(by);
        // A non-null result from takes_right_operand means the operator is prefix, so it is
        // emitted before the operand.
        if(SolteBex.values.takes_right_operand((_as),(ccglt.Field1)) != null)
        {
        return eTwo(emitExpr((_as),by),emitExpr((_as),(_do)));
        }
        else 
        if(SolteBex.values.takes_left_operand((_as),(ccglt.Field1)) != null)
        {
        // Otherwise the operator is postfix when it takes a left operand, so the operand is
        // emitted first. An operator that takes neither operand raises.
        return eTwo(emitExpr((_as),(_do)),emitExpr((_as),by));
        }
        else 
        {
        throw new Mpl.Run.AppException("pattern match exception");
        }
        }
        default:
        {
        throw new Mpl.Run.AppException("pattern match exception");
        }
        }
        }
        case ModeRLTag:
        {
        // The single operand is wrapped in a one-element Cons because emitAnyApply expects an
        // argument list.
        return emitAnyApply(DorroNia.RL.singleton,(by),new Cons((_do),null));
        }
        default:
        {
        return emitAnyApply(DorroNia.XML.singleton,(by),new Cons((_do),null));
        }
        }
        }
        public static object emitInfixApply(object _as,object by,object _do)
        {
        switch (((Mpl.Run.Tag)(_as)).m_tag){
        case ModeAxiomTag:
        case ModeMuPadTag:
        case ModeOtherTag:
        {
        // Each argument is emitted through emitExpr98 bound to the mode, and the emitted operator
        // is used as the delimiter between them.
        return eDelimited(MplPrelude.values.map(((Mpl.Run.Function)(emitExpr98)).Call_1<object, object>((_as)),(_do)),emitExpr((_as),(by)));
        }
        case ModeRLTag:
        {
        return emitAnyApply(DorroNia.RL.singleton,(by),(_do));
        }
        default:
        {
        return emitAnyApply(DorroNia.XML.singleton,(by),(_do));
        }
        }
    }
    public static object emitGenericFunctionCall(object _as,object by,object _do)
    {
        // The head is emitted, then the comma-separated arguments in parentheses, for example
        // f(a,b).
        return eTwo(emitExpr((_as),(by)),emitParenthesized(emitExprsDelimited((_as),(_do),",")));
    }
    public static object emitExprsDelimited(object _as,object by,object _do)
    {
        switch (((Mpl.Run.Tag)(_as)).m_tag){
        case ModeAxiomTag:
        case ModeMuPadTag:
        case ModeRLTag:
        case ModeOtherTag:
        {
        return eDelimited(MplPrelude.values.map(((Mpl.Run.Function)(emitExpr98)).Call_1<object, object>((_as)),(by)),emitString((_do)));
        }
        default:
        {
        // Only the four text modes can emit a delimited list; any other tag raises.
        return Mpl.Run.AppException.Raise("symbolics: XML emission error");
        }
        }
    }
    /// <summary>
    /// Emits an application: an operator literal of the target's syntax is written in operator
    /// form (one operand as prefix or postfix, more as infix); any other head goes through
    /// emitAnyApply.
    /// </summary>
    public static object emitApply(object _as,object by,object _do)
    {
        SolteBex.Literal op = by as SolteBex.Literal;
        if (op != null && SolteBex.values.is_op(_as, op.Field1) != null)
        {
            Cons args = _do as Cons;
            // A null tail means exactly one argument. Both an empty list (null) and longer lists
            // take the infix path.
            if (args != null && args.Field2 == null)
            {
                return emitUnaryApply(_as, by, args.Field1);
            }
            return emitInfixApply(_as, by, _do);
        }
        return emitAnyApply(_as, by, _do);
    }
    public static object emitAnyDefaultApply(object _as,object by,object _do)
    {
        switch (((Mpl.Run.Tag)(_as)).m_tag){
        case ModeRLTag:
        {
        return emitRLDefaultApply((by),(_do));
        }
        case ModeMuPadTag:
        {
        return emitMuPadApply((by),(_do));
        }
        case ModeAxiomTag:
        {
        return emitAxiomApply((by),(_do));
        }
        case ModeOtherTag:
        {
        // ModeOtherTag has no default application form.
        throw new Mpl.Run.AppException("pattern match exception");
        }
        default:
        {
        return emitXMLDefaultApply((by),(_do));
        }
        }
    }
    public static object emitXDN(object _as,object by,object _do)
    {
        // At least one argument is required. The first element and the tail are passed separately
        // to gz, and the result of gx is emitted in the same mode.
        if(_do != null)
        {
        Cons cd = (Cons)(_do);
        {
        return emitExpr((_as),gx((by),gz(cd.Field1,1,null,cd.Field2)));
        }
        }
        throw new Mpl.Run.AppException("pattern match exception");
    }
    }
}
