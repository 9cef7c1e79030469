/*
 * Negates comparison expressions and drives a precedence-climbing parser as a small stack machine.
 * runParser reads a ParserState whose Field1 holds pending tokens, Field2 a list of op codes,
 * Field3 a value stack of parsed nodes and Field4 a stack of saved handler states. Each step pops
 * one op code, builds a fresh state and recurses, until the code list is empty and that state is
 * returned. Code made by parse_nud, parse_led and binders is merged into the code list through
 * pushCode.
 */
using Mpl.Run;
using DorroNia;
using VelriNix;

namespace SolteBex {
public partial class values {

// precedence climbing

// internal notation
// OP_LED(:PREC) <- binary operator at :LBP
// OP_RESULT(<AST>) <- push parsed node onto value stack
// OP_PARSE(:PREC) <- parse a expr node, precedence is current token precedence

// negates a comparison or boolean expression
public static object cq(object @as)
{
    // A node with tag 0 gets T_NOT without parentheses, tag 4 (an App) is examined further, and
    // every other node is wrapped in Parens under T_NOT.
    switch (((Tag)@as).m_tag) {
    case 0:
        return new App(new Literal(T_NOT.singleton), new Cons(@as, null));
    case 4:
        break;
    default:
        return new App(new Literal(T_NOT.singleton), new Cons(new Parens(@as), null));
    }
    var app = (App)@as;
    // Only an App whose head is itself tag 0 (a Literal) can be rewritten into its opposite
    // operator.
    if (((Tag)app.Field1).m_tag != 0) {
        return new App(new Literal(T_NOT.singleton), new Cons(new Parens(@as), null));
    }
    var op = (Literal)app.Field1;
    var args = app.Field2;
    object negated;
    // Each comparison tag maps to the singleton for its opposite operator, for example tag 135
    // becomes T_NEQ and tag 138 becomes T_EQ.
    switch (((Tag)op.Field1).m_tag) {
    case 135:
        negated = T_NEQ.singleton;
        break;
    case 138:
        negated = T_EQ.singleton;
        break;
    case 133:
        negated = T_GTEQ.singleton;
        break;
    case 134:
        negated = T_LTEQ.singleton;
        break;
    case 136:
        negated = T_GT.singleton;
        break;
    case 137:
        negated = T_LT.singleton;
        break;
    case 141:
        negated = T_MC_NEQ.singleton;
        break;
    case 144:
        negated = T_MC_EQ.singleton;
        break;
    case 139:
        negated = T_MC_GTEQ.singleton;
        break;
    case 140:
        negated = T_MC_LTEQ.singleton;
        break;
    case 142:
        negated = T_MC_GT.singleton;
        break;
    case 143:
        negated = T_MC_LT.singleton;
        break;
    case 148:
        // Tag 148 with exactly one argument is turned into T_NOT applied to cp of that argument.
        if (args != null) {
            var operand = (Cons)args;
            if (operand.Field2 == null) {
                return new App(new Literal(T_NOT.singleton), new Cons(cp(operand.Field1), null));
            }
        }
        return new App(new Literal(T_NOT.singleton), new Cons(new Parens(@as), null));
    default:
        return new App(new Literal(T_NOT.singleton), new Cons(new Parens(@as), null));
    }
    // The swapped operator keeps the same two operands; any other argument count falls back to
    // T_NOT over the parenthesised node.
    if (args != null) {
        var first = (Cons)args;
        if (first.Field2 != null) {
            var second = (Cons)first.Field2;
            if (second.Field2 == null) {
                return new App(new Literal(negated), new Cons(first.Field1, new Cons(second.Field1, null)));
            }
        }
    }
    return new App(new Literal(T_NOT.singleton), new Cons(new Parens(@as), null));
}

public static object cr(object @as)
{
return pempty(cp(@as));
}

public static object parse_unary(object @as, object by)
{
var captured = by;
return pBind(parse(@as, rbp(@as, by)), Function.closure<object>(al, captured, 2));
}

public static object cs(object @as, object by)
{
return pempty(new App(new Literal(@as), new Cons(by, null)));
}

public static object parse_parens(object @as, object by)
{
// The inner expression is parsed at one above the matching token's lbp and then that matching
// token is required; anonymous5253 builds the result.
return pbuild(pKeep1(parse(@as, MplPrelude.values.AddInts(lbp(@as, match(@as, by)), 1)), pMatchTok(match(@as, by))), anonymous5253);
}

public static object anonymous52(object @as)
{
return new Parens(@as);
}

public static object pushCode(object @as, object by)
{
var state = (ParserState)by;
// Only the code list changes, merged with the new code through pfunc54; tokens, values and
// handlers pass through unchanged.
return new ParserState(state.Field1, ((Function)pfunc54).Call_2<object, object, object>(@as, state.Field2), state.Field3, state.Field4);
}

public static object runParser(object @as, object by)
{
var state = (ParserState)by;
var code = state.Field2;
// An empty code list ends the machine and the state is returned as the result.
if (code == null) {
    return by;
}
var codeCell = (Cons)code;
var op = codeCell.Field1;
object next;
switch (((Tag)op).m_tag) {
case 1: {
    var led = (OP_LED)op;
    if (state.Field1 != null) {
        // When IsNonPositive gives null, the head token and top value go to parse_led, both are
        // popped, and the same OP_LED is queued again to keep climbing; otherwise the OP_LED is
        // dropped.
        next = MplPrelude.values.IsNonPositive(lbp(@as, MplPrelude.values.head(state.Field1)), led.Field1) == null
            ? pushCode(parse_led(@as, MplPrelude.values.head(state.Field3), MplPrelude.values.head(state.Field1)), new ParserState(MplPrelude.values.tail(state.Field1), new Cons(new OP_LED(led.Field1), codeCell.Field2), MplPrelude.values.tail(state.Field3), state.Field4))
            : new ParserState(state.Field1, codeCell.Field2, state.Field3, state.Field4);
    } else {
        next = new ParserState(state.Field1, codeCell.Field2, state.Field3, state.Field4);
    }
    break;
}
case 2: {
    var noLed = (NO_LED)op;
    // NO_LED puts its token back and its node on the value stack, and also drops the op code after
    // it.
    next = new ParserState(new Cons(noLed.Field1, state.Field1), MplPrelude.values.tail(codeCell.Field2), new Cons(noLed.Field2, state.Field3), state.Field4);
    break;
}
case 3: {
    var bind = (OP_BIND)op;
    var binder = bind.Field1;
    // The binder receives the popped top value and the remaining code, and returns the code to run
    // next.
    next = new ParserState(state.Field1, ((Function)binder).Call_2<object, object, object>(MplPrelude.values.head(state.Field3), codeCell.Field2), MplPrelude.values.tail(state.Field3), state.Field4);
    break;
}
case 4: {
    var result = (OP_RESULT)op;
    next = new ParserState(state.Field1, codeCell.Field2, new Cons(result.Field1, state.Field3), state.Field4);
    break;
}
case 5:
    if (state.Field1 != null) {
        // The next token itself is moved onto the value stack; with no tokens left, OP_ERROR is
        // queued instead.
        next = new ParserState(MplPrelude.values.tail(state.Field1), codeCell.Field2, new Cons(MplPrelude.values.head(state.Field1), state.Field3), state.Field4);
    } else {
        next = new ParserState(state.Field1, new Cons(OP_ERROR.singleton, codeCell.Field2), state.Field3, state.Field4);
    }
    break;
case 6: {
    var putback = (OP_PUTBACK_TOKEN)op;
    next = new ParserState(new Cons(putback.Field1, state.Field1), codeCell.Field2, state.Field3, state.Field4);
    break;
}
case 7: {
    var onError = (OP_ON_ERROR)op;
    // The saved handler state snapshots the current tokens and values with the handler's code, and
    // stores the handler stack as it was before this push.
    next = new ParserState(state.Field1, codeCell.Field2, state.Field3, new Cons(new ParserState(state.Field1, onError.Field1, state.Field3, state.Field4), state.Field4));
    break;
}
case 8:
    if (state.Field4 != null) {
        // Resuming the top handler state also drops that handler, since its own Field4 was
        // captured before it was pushed.
        next = ((Cons)state.Field4).Field1;
    } else {
        next = AppException.Raise("no handler");
    }
    break;
case 9:
    // Removes the innermost handler once its protected code has finished.
    next = new ParserState(state.Field1, codeCell.Field2, state.Field3, MplPrelude.values.tail(state.Field4));
    break;
case 0:
default: {
    var parseOp = (OP_PARSE)op;
    if (state.Field1 != null) {
        // The nud code for the head token runs first, followed by an OP_LED at this OP_PARSE's
        // precedence to absorb any operators that follow.
        next = pushCode(parse_nud(@as, MplPrelude.values.head(state.Field1)), new ParserState(MplPrelude.values.tail(state.Field1), new Cons(new OP_LED(parseOp.Field1), codeCell.Field2), state.Field3, state.Field4));
    } else {
        next = new ParserState(state.Field1, codeCell.Field2, state.Field3, state.Field4);
    }
    break;
}
}
// Each step recurses on the new state instead of looping.
return runParser(@as, next);
}
}

}
