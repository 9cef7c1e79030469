using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

using alnerex;
using utl_mgd;

namespace Engine
{

public class Scan
{

/// <summary>
/// A processor returns true when it has handled the node and pushed any replacement onto output.
/// Returning false lets the default handling run.
/// </summary>
public delegate bool ListProcessor(PCons c, int depth, Stack output);
public delegate bool AtomProcessor(Object x, int depth, Stack output);
public delegate bool EPredicate(Object _0); // aka Expression Predicate

// data
private static BlockTerms s_block_terminators = new BlockTerms();
/// <summary>
/// These markers are matched by reference, so only these instances act as markers. They sit in
/// trees between ScanEmbeddedOrAgg and SubstituteEmbeddedOrAgg.
/// </summary>
private static Object s_embed_marker = "embed marker";
private static Object s_splice_marker = "splice marker";
private static Object s_list_marker = "list marker";
// These need external access via Dig
public static int HAS_SOLVE_BLOCK  = 1;
/// <summary>
/// Each flag must stay a distinct bit, because DoScan ORs them together and HasFlag tests them with
/// a mask.
/// </summary>
public static int HAS_SYM          = 1<<1;
public static int HAS_EMBEDDED_OR_AGG  = 1<<2;
public static int HAS_CHILD_AGG        = 1<<3;
public static int HAS_SIBLING_AGG      = 1<<4;
public static int NEEDS_PREPROCESSING  = 1<<5;

private Symbol m_symbolic;
private Symbol m_solveblock;
private Symbol m_placeholder;
private Symbol m_define_symeval;
private Symbol m_define1_symbolic;
private Symbol m_define_only_symbolic;
private Symbol m_mc_solve;
private Symbol m_unquote;
private Symbol m_comma;
private Symbol m_bindings_symbol;
private Symbol m_bindings_looped_symbol;
private Symbol m_undefine_subscripts;

// Utilities

#region FindSub

public static Object FindSub(EPredicate p, Object expr)
{
    // Depth-first search with an explicit stack, so deep trees do not grow the call stack. The
    // predicate sees every node, each list before its elements. Elements are pushed left to right
    // and so tested right to left. Returns the first match in that order, or null when nothing
    // matches.
    Stack input = new Stack();
    input.Push(expr);
    while (input.Count > 0) {
        Object x = input.Pop();
        if (p(x))
            return x;
        PCons c = x as PCons;
        if (c != null)
            while (c != null){
                input.Push(c.hd);
                c = c.tl;
            }
    }
    return null;
}

// FindIf performs Find-If, which is similar to FindSub, but only examines the elements of
// list c, unlike FindSub, which would traverse the whole tree. Uses C# delegate for p.
//
public static Object FindIf(EPredicate p, PCons c)
{
    // Unlike FindSub, an element that is itself a list is tested as a whole and never entered. A
    // null list returns null.
    while (c != null)
    {
        if (p(c.hd))
            return c.hd;
        c = c.tl;
    }
    return null;
}

public class Is
{
    public Object x;
    public Is(Object _x) { x = _x; }
    // EPredicate handler
    public bool IsEqual(Object y)
    {
        Symbol sym = y as Symbol;
        if (sym != null)
            y = sym;
        // This is a reference comparison, so only the very instance held in x matches.
        return x == y;
    }
}

#endregion

#region Process Recursive

// DESCRIPTION:
// This recursively visits the expression tree (that is, a tree made out of PCons objects),
// and performs useful processing. Both lists and atoms are handled. Lists are handled using
// C# delegate ListProcessor, and atoms are handled using C# delegate AtomProcessor.
//
// ListProcessor processes lists. It performs processing that should occur on-the-way-
// down the tree. ListProcessor works as follows:
// -- d is the delegate object for ListProcessor
// -- c is a PCons, ie a Lisp list that represents an expression
// -- 'nesting_level' is an integer value that begins at zero
// -- 'output' is a stack of objects representing output that will be exported back to
//     whoever called d. d should not modify a node.
//
// AtomProcessor processes atoms. It performs processing after the processing performed
// by ListProcessor. The processing occurs on-the-way-up the tree. AtomProcessor works
// as follows:
// -- a is the delegate object for AtomProcessor
// -- x is an object, typically a lisp object: symbol, string, number, operator, etc.
// -- 'nesting_level' is an integer value that begins at zero
// -- 'output' is same as it is for ListProcessor.
//
// RETURNS:
// The top of output is popped and returned, ie the result of the recursive calls, after
// all recursive calls returned.
//
public static Object ProcessRecursive(Object expr, AtomProcessor ap, ListProcessor lp)
{
    // This is basically a stack algorithm using "objects" and continuations to
    // represent and contain stacks of "process this expression".
    //
    Stack input = new Stack();
    // Children are visited last to first. A processor that returns true must push the replacement
    // itself: pushing nothing drops the node, and pushing several inserts them all in its place.
    input.Push(expr);
    Stack output = new Stack();
    int nesting_level = 0; // starting level is zero
    while (input.Count > 0) {
        Object x = input.Pop();
        PCons c = x as PCons;
        if (c == null) {
            if (HandleListOutput(x, output)) {
                // The list marker closes the list, so later siblings are processed at the parent's
                // depth again. The top-level expression is at depth 0 and its elements at depth 1.
                --nesting_level;
                continue;
            }
            // I don't believe there's really any reason to call lp on atoms, so we don't
            // do that. Instead we only call ap on atoms:
            if (ap != null && ap(x, nesting_level, output))
                continue;
            output.Push(x);
            continue;
        }
        // Process list:
        if (lp != null && lp(c, nesting_level, output))
            continue;
        HandleListInput(c, input, output);
        ++nesting_level;
    }
    // If a processor dropped the top-level node, output is empty and Pop throws
    // InvalidOperationException.
    return output.Pop();
}

// returns true if x is the list marker value.
//
public static bool HandleListOutput(Object x, Stack output)
{
    if (x == s_list_marker) {
        PCons lst = null;
        PCons last = null;
        Object y = output.Pop();
        // A list whose elements were all dropped becomes null, the empty list.
        if (y != s_list_marker) {
            // Build list from output data and push the list onto output stack:
            do {
                PCons temp_cons = new PCons(y, null);
                if (lst == null)
                    lst = temp_cons;
                else
                    last.tl = temp_cons;
                last = temp_cons;
                y = output.Pop();
            } while (y != s_list_marker);
        }
        output.Push(lst);
        return true;
    }
    return false;
}

// Same code as CvpsVisitor.HandleListInput:
public static void HandleListInput(PCons c, Stack input, Stack output)
{
    // Example (f a b): input gets marker, f, a, b. Then b, a, f are popped and pushed to output in
    // that order, so popping output back to its marker yields f, a, b and restores the original
    // order.
    input.Push(s_list_marker);
    output.Push(s_list_marker);
    while (c != null) {
        input.Push(c.hd);
        c = c.tl;
    }
}

public static ListProcessor ListProcessMulti(ListProcessor[] processors)
{
    LPMulti lpm = new LPMulti(processors);
    return new Engine.Scan.ListProcessor(lpm.Process);
}
public class LPMulti
{
    public ListProcessor[] processors;
    public LPMulti(ListProcessor[] p) { processors = p; }
    // ListProcessor handler
    public bool Process(PCons c, int depth, Stack output)
    {
        int i = 0;
        ListProcessor[] procs = processors;
        int n = procs.Length;
        // Processors are tried in array order and the first that returns true wins, so later ones
        // never see that list.
        while(i < n)
        {
            if (procs[i](c, depth, output))
                return true;
            i = i + 1;
        }
        return false;
    }
}
#endregion

// Quick function to reduce repetitiveness of mask maneuvers in the code:
public static bool HasFlag(int flags, int f)
{
    return ((flags & f) != 0);
}

public static Symbol AsSymbol(Object x) // utility
{
    return x as Symbol;
}

// aka is_cvpsblockterm
// We need a case-insensitive hash table because apparently mathscript tolerates
// e.g. mc_MaxImizeget - somewhere in the code this must be accomplished by converting
// to lowercase.
//
[DefaultMember("Item")]
private class BlockTerms : Hashtable {
    public BlockTerms() // constructor
    {
        // Keys are lowercase because IsBT lowercases the name; the Hashtable itself compares
        // case-sensitively.
        this["mc_find"]         = true;
        this["mc_minerr"]       = true;
        this["mc_minimize"]     = true;
        this["mc_maximize"]     = true;
        this["mc_odesolve"]     = true;
        this["mc_pdesolve"]     = true;
    }
}
public static bool IsBT(Object A_0)
{
    Symbol popten = A_0 as Symbol;
    if (popten != null) {
        // convert to lower case:
        String op_name = Tags.StripFontTag(A_0.ToString()).ToLower();
        return s_block_terminators.Contains(op_name);
    }
    return false;
}

// aka naryq
public bool IsAgg(Object A_0)
{
    Symbol popten = A_0 as Symbol;
    if (popten != null) {
        if(IsEmbedded(A_0))
            return false;
        String name = A_0.ToString();
        // Any symbol starting with '%' counts here, numbered or not, e.g. %1, %- and %@. Embedded
        // heads are excluded first.
        bool result = (name.Length > 0 && name[0] == '%');
        GC.KeepAlive(this);
        return result;
    }
    GC.KeepAlive(this);
    return false;
}

public static bool IsNumberedAgg(Object A_0)
{
    Symbol sym = A_0 as Symbol;
    if (sym != null) {
        String name = A_0.ToString();
        if (name.Length > 0 && name[0] == '%') // a numbered aggregate?
        {
            // If all characters after the '%' are digits, then return true:
            // Use InvariantCulture in order to ignore culture-dependent chars that might be digits:
            NumberFormatInfo digits = NumberFormatInfo.InvariantInfo;
            int n;
            // NumberStyles.Integer also accepts surrounding white space and a sign. So "%12" and
            // "%-3" give true, while "%", "%-" and values beyond int range give false.
            if (int.TryParse(name.Substring(1), System.Globalization.NumberStyles.Integer, digits, out n)) // skip the '%'
                return true;
        }
    }
    return false;
}

/// <param name="children"> should be an object[] which will be indexed to get the
/// resulting PCons, if an index is derived from the name of the symbol
/// x. If any one of these requirements is violated, then null is
/// returned.</param>
public static Object GetNumberedAgg(Object x, Object children)
{
    Symbol sym = x as Symbol;
    if (sym != null) {
        String name = x.ToString();
        if (name.Length > 0 && name[0] == '%') // a numbered aggregate?
        {
            // If all characters after the '%' are digits, then return non-null:
            // Use InvariantCulture in order to ignore culture-dependent chars that might be digits:
            NumberFormatInfo digits = NumberFormatInfo.InvariantInfo;
            int n;
            if (int.TryParse(name.Substring(1), System.Globalization.NumberStyles.Integer, digits, out n)) // skip the '%'
            {
                // Example: "%2" with a three-element array returns its last entry. "%3", "%-1" or
                // a children value that is not an array returns null.
                object[] arr = children as Object[];
                if (arr != null)
                    return (n >= 0 && n < arr.Length) ? arr[n] : null;
            }
        }
    }
    return null;
}

// aka is_embedded
//
public bool IsEmbedded(Object A_0)
{
    // Tags and labels are stripped first, so a decorated head still matches. The head is then
    // compared by reference with six of the constructor's symbols.
    A_0 = StandardBuiltins.no_tag_or_labels(A_0);
    GC.KeepAlive(this);
    return (A_0 == m_define_symeval ||
            A_0 == m_unquote ||
            A_0 == m_comma ||
            A_0 == m_bindings_symbol ||
            A_0 == m_bindings_looped_symbol ||
            A_0 == m_undefine_subscripts);
}

// RETURNS TRUE if x matches %- or something that starts with ui_result
//
public static bool IsUIResult(Object A_0)
{
    Symbol popten = A_0 as Symbol;
    if (popten != null) {
        String op_name = A_0.ToString();
        return (op_name.Equals("%-") || op_name.StartsWith("ui_result"));
    }
    return false;
}

////////////////////
// ScanEmbedded

// DESCRIPTION:
// Scan the lisp list and look for expressions that require embedding the expression to add
// it to that list for VCL mathscript evaluation in VCL (defer the evaluation), or expressions
// that must be termed "children aggregates," which is implemented by declaring them as
// embedded expressions. Normal VCL expressions such as aggregates, whether they are
// numbered or sibling, are usually concatenated in such a way as to treat the aggregate as
// a single expression term (but not so in the case of sibling aggregates.)
//
// An aggregate that is numbered, such as %1, has the added property of indexing. This
// indexing property is supported by mathscript source as follows:
// 1. declare explicitly, that the numbered aggregate can index its elements, e.g.
//    declare aggregate zk[*];
// 2. Then index into the aggregate:
//    zk[k] ... // where k is a number, or an expression that is convertible to a number
//
// In order to support this explicit declaration of an element of a numbered aggregate
// as a child in a (pre-)evaluation, embedded statement (cause pre-evaluation to occur)
// the grammar allows dereferencings of aggregate element indexing in the case where they
// are embedded. This allows evaluation of the element in position k in the aggregate
// which must be a numbered aggregate, prior to computation of the solve or solveblock
// statement. Once the child element is declared, then the solve statement can reference
// that element directly.
//
public class ScanEmbedded
{
    public Scan m_scan;
    public PCons m_embedded;
    public ScanEmbedded(Scan s) { m_scan = s; }
    public bool ScanAtom(Object x, int depth, Stack output)
    {
        // Process an atom
        if (m_scan.IsAgg(x)) {
            x = StandardBuiltins.no_tag_or_labels(x);
            String y = x.ToString();
            // %@ leaves a splice marker, so on substitution its entry is spread into the parent
            // list instead of taking one slot.
            if (y.Equals("%@")) {
                // Append s_splice_marker, which appends the following embedded element.
                output.Push(s_splice_marker);
            }
            else {
                output.Push(s_embed_marker);
            }
            // The entry is the stripped symbol, prepended in visiting order.
            m_embedded = new PCons(x, m_embedded);
            return true;
        }
        return false;
    }

    // This is called when c should be embedded in the lisp list and its sub-expressions
    // should not be visited. Skipping them is important to prevent evaluating an
    // expression such as (xxx, placeholder::$vdisplay) which is part of the dynamic display
    // mechanism. Continuing after an embedded list would cause the system to evaluate the
    // placeholder::$vdisplay expression, which should only happen when the embedded list is
    // evaluated during a solve or solveblock in vcl.
    //
    public bool ScanList(PCons c, int depth, Stack output)
    {
        // Return true iff c is a list that should be treated as an embedded expression.
        // Such expressions usually start with define_symeval or comma.
        if (depth > 0 && m_scan.IsEmbedded(c.hd)) {
            // depth > 0 keeps the top-level expression itself from being embedded, even when its
            // head is an embedded symbol. Returning true skips the children, so the whole list
            // goes into m_embedded and one marker stands in its place.
            output.Push(s_embed_marker);
            m_embedded = new PCons(c, m_embedded);
            return true;
        }
        return false;
    }
}

public Object ScanEmbeddedOrAgg(Object expr)
{
    ScanEmbedded se = new ScanEmbedded(this);
    ListProcessor lp = new Engine.Scan.ListProcessor(se.ScanList);
    AtomProcessor ap = new Engine.Scan.AtomProcessor(se.ScanAtom);
    Object scanned = ProcessRecursive(expr, ap, lp);
    // The result is (entries scanned), with entries in visiting order, last child first. For (f %1
    // %2) it is ((%2 %1) (f M M)). Substitute walks the same shape in the same order, so each
    // marker receives its own entry.
    PCons result = new PCons(PCons.nreverse(se.m_embedded), new PCons(scanned, null));
    GC.KeepAlive(this);
    return result;
}

////////////
// Substitute

public class Substitute
{
    public PCons m_subexprs;
    public Substitute(PCons s) { m_subexprs = s; }
    // AtomProcessor handler
    public bool SubsAtom(Object x, int depth, Stack output)
    {
        if (x == s_embed_marker) {
            // Markers and entries pair up one for one; with more markers than entries, m_subexprs
            // becomes null here.
            output.Push(m_subexprs.hd);
            m_subexprs = m_subexprs.tl;
            return true;
        }
        if (x == s_splice_marker) {
            // The next in line to substitute should be substituted via an unquote at (prefix) trans;
            // Splice the stuff from the list:
            PCons subexpr = m_subexprs.hd as PCons;
            // The entry is pushed reversed so that HandleListOutput, which pops the last pushed
            // first, rebuilds it in its own order. A null or non-list entry splices nothing.
            subexpr = PCons.reverse(subexpr);
            while (subexpr != null) {
                output.Push(subexpr.hd);
                subexpr = subexpr.tl;
            }
            m_subexprs = m_subexprs.tl;
            return true;
        }
        return false;
    }
}

public Object SubstituteEmbeddedOrAgg(PCons subexprs, Object expr)
{
    Substitute subs = new Substitute(subexprs);
    // With no list processor, every list is rebuilt and only marker atoms are replaced.
    Object result = ProcessRecursive(expr, new Engine.Scan.AtomProcessor(subs.SubsAtom), null);
    GC.KeepAlive(this);
    return result;
}

#region PreprocessToplevels

public class PreprocessBindings
{
    public Symbol m_symbol;
    public Function m_func;
    public PreprocessBindings(Symbol s, Function f) { m_symbol = s; m_func = f; }
    public bool Process(PCons c, int depth, Stack output)
    {
        // The head is compared by reference, without tag stripping, at any depth. The whole list
        // is replaced by the function's result on its second element, so the list needs at least
        // two elements. Its children and later elements are not visited.
        if (c.hd == m_symbol)
        {
            object[] args = new object[1];
            args[0] = c.tl.hd;
            output.Push(m_func.Invoke(args));
            GC.KeepAlive(this);
            return true;
        }
        return false;
    }
}

public bool PreprocessSym1(PCons c, int depth, Stack output)
{
    // Layout is (symbolic find expr) or (head name expr find), so the list needs three or four
    // elements respectively.
    if (c.hd == m_symbolic || c.hd == m_define_symeval || c.hd == m_define1_symbolic || 
        c.hd == m_define_only_symbolic) {
        PCons more = c.tl;
        PCons more2 = more.tl;
        Object expr = more2.hd;
        PCons mc_find_expr = ((c.hd == m_symbolic) ? more.hd : more2.tl.hd) as PCons;
        bool expr_has_result_sym = FindSub(IsUIResult, expr) != null;
        // Rewrites only when expr holds a ui_result or %- symbol anywhere and mc_solve is a direct
        // element of the find list. A find that is not a list yields null from FindIf.
        if (expr_has_result_sym && FindIf(new EPredicate(new Is(m_mc_solve).IsEqual), mc_find_expr) != null) {
            // Wrapping expr in m_comma makes it an embedded form for IsEmbedded, so
            // ScanEmbeddedOrAgg later defers it as one unit. Example: (symbolic F E) becomes
            // (symbolic F (comma E)), and any elements past the expected ones are dropped.
            expr = new PCons(m_comma, new PCons(expr, null));
            PCons symexpr;
            if (c.hd == m_symbolic)
                symexpr = new PCons(m_symbolic, new PCons(mc_find_expr, new PCons(expr, null)));
            else
                symexpr = new PCons(c.hd, new PCons(c.tl.hd, new PCons(expr, new PCons(mc_find_expr, null))));
            output.Push(symexpr);
            GC.KeepAlive(this);
            return true;
        }
    }
    return false;
}

public Object PreprocessToplevel(Object expr, Function s_bindings_toplevel,
     Function s_bindings_looped_for_toplevel, Function s_undefine_subscripts_toplevel)
{
    PreprocessBindings s_PreprocessBindings = new PreprocessBindings(m_bindings_symbol, s_bindings_toplevel);
    PreprocessBindings s_PreprocessBindings2 = new PreprocessBindings(m_bindings_looped_symbol, s_bindings_looped_for_toplevel);
    PreprocessBindings s_PreprocessBindings3 = new PreprocessBindings(m_undefine_subscripts, s_undefine_subscripts_toplevel);
    // PreprocessSym1 is tried first; the first processor to claim a list wins.
    ListProcessor[] processors = new Engine.Scan.ListProcessor[4];
    ListProcessor lp = new Engine.Scan.ListProcessor(this.PreprocessSym1);
    processors[0] = lp;
    ListProcessor lp2 = new Engine.Scan.ListProcessor(s_PreprocessBindings.Process);
    processors[1] = lp2;
    ListProcessor lp3 = new Engine.Scan.ListProcessor(s_PreprocessBindings2.Process);
    processors[2] = lp3;
    ListProcessor lp4 = new Engine.Scan.ListProcessor(s_PreprocessBindings3.Process);
    processors[3] = lp4;
    ListProcessor lp5 = new LPMulti(processors).Process;
    Object result = ProcessRecursive(expr, null, lp5);
    GC.KeepAlive(this);
    return result;
}
#endregion
//////////////////////////////////////////////////
/// PUBLIC SECTION: Scan
public Scan(Symbol s1, Symbol s2, Symbol s3, Symbol s4, Symbol s5, Symbol s6, Symbol s7,
    Symbol s8, Symbol s9, Symbol s10, Symbol s11, Symbol s12)
{
    // Argument order is fixed. All matching is by reference, so a swapped argument silently
    // changes classification.
    m_symbolic = s1;
    m_solveblock = s2;
    m_placeholder = s3;
    m_define_symeval = s4;
    m_define1_symbolic = s5;
    m_define_only_symbolic = s6;
    m_mc_solve = s7;
    m_unquote = s8;
    m_comma = s9;
    m_bindings_symbol = s10;
    m_bindings_looped_symbol = s11;
    m_undefine_subscripts = s12;
}

public Object DoScan(Object expr)
{
    int flags = 0;
    String region_tag = null;
    Stack input = new Stack();
    input.Push(expr);
    while (input.Count > 0) {
        Object x = input.Pop();
        PCons c = x as PCons;
        // Only atoms are classified; lists are just opened. Symbols are reduced to their Base
        // first, so tags never affect the flags.
        if (c == null) {
            Symbol popten = x as Symbol;
            if (popten != null) {
                x = popten.Base;
                if (x == m_placeholder)
                    region_tag = (popten.Tag != null) ? popten.Tag.ToString() : "0x00000000";
            }
            // The checks form a chain: a name matched by IsBT is not tested as an aggregate or an
            // embedded head.
            if (IsBT(x))
                flags |= HAS_SOLVE_BLOCK;
            else if (IsAgg(x)) {
                flags |= HAS_EMBEDDED_OR_AGG;
                // Determine if it's a sibling agg:
                // Just match on the main symbol:
                if (x.ToString().Equals("%-"))
                    flags |= HAS_SIBLING_AGG;
                else
                    flags |= HAS_CHILD_AGG;
                }
            else if (x == m_symbolic) {
                // HAS_SYM always comes with NEEDS_PREPROCESSING, for the PreprocessSym1 rewrite.
                flags |= HAS_SYM;
                flags |= NEEDS_PREPROCESSING;
            }
            else if (x == m_solveblock)
                flags |= HAS_SOLVE_BLOCK;
            else if (IsEmbedded(x)) {
                flags |= HAS_EMBEDDED_OR_AGG;
                // Only these three heads have PreprocessBindings handlers in PreprocessToplevel.
                if (x == m_bindings_symbol || x == m_bindings_looped_symbol || x == m_undefine_subscripts)
                    flags |= NEEDS_PREPROCESSING;
            }
            continue;
        }

        // if _c_ is a list, then
        while (c != null) {
            input.Push(c.hd);
            c = c.tl;
        }
    }
    GC.KeepAlive(this);
    // Returns (flags region_tag), with flags as a boxed int.
    return new PCons(flags, new PCons(region_tag, null));
}

} // class Scan
} // namespace Engine
