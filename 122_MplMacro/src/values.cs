/*
 * Implements three source-level macros for the Mpl language: symbol_macrolet, backquote and
 * defmacro. Each macro is a plain method from (env, form) to a new form, wrapped as a runtime
 * function by the static constructor and registered through MplFunctionMacro.make in Update. The
 * static constructor must build every *_fn wrapper before it calls Update, because Update casts
 * symbol_macrolet_fn, backquote_fn and defmacro_fn. Backquote runs in three stages: bq turns a
 * template into SAppend, SList and Qt nodes, bq_simplify merges and constant-folds those nodes,
 * and bq_remove_tokens rewrites them into ordinary sappend, slist and slist# call forms.
 */
namespace MplMacro {
using System;
public class values {
public static object exprs;
public static object var;
public static object tok_lambda;
public static object scons_fn;
public static object form1;
public static object tok_if;
public static object tok_locally;
public static object tok_let;
public static object tok_defun;
/// <summary>
/// Stored as a raw delegate rather than a runtime function, because maps passes it to
/// Function.closure together with the user's function.
/// </summary>
public static Delegate maps_step;
public static object mapstree_fn;
public static object tok_cons;
public static object tok_declare;
public static object sym_macro;
public static object declare_sym_macro_fn;
public static object symbol_macrolet_fn;
public static object symbol_macrolet;
public static object tok_quote;
public static object all_fn;
public static object null_or_quoted_fn;
public static object cons_unquoted_fn;
public static object any_fn;
public static object splicing_frob_fn;
public static object bq_simplify_fn;
public static object tok_sappend;
public static object tok_list;
public static object tok_slist_tail;
public static object tok_slist;
public static object bq_remove_tokens_fn;
public static object backquote_fn;
public static object backquote;
public static object tok_define;
public static object defmacro_fn;
public static object defmacro;
/// <summary>
/// Builds the shared token and symbol objects and registers the three macros, so it needs the *_fn
/// wrappers to exist already; exprs and var are built before form1, which embeds them.
/// </summary>
public static void Update() {
  exprs = sym("exprs");
  var = sym("var");
  tok_lambda = new Mpl.Run.Tok(Mpl.Run.lambda_keyword.singleton, 0);
  form1 = slist(new Mpl.Run.Cons(tok_lambda, new Mpl.Run.Cons(slist(new Mpl.Run.Cons(new Mpl.Run.Cm(var), null)), new Mpl.Run.Cons(new Mpl.Run.Cm(exprs), null))));
  tok_if = new Mpl.Run.Tok(Mpl.Run.if_keyword.singleton, 0);
  tok_locally = new Mpl.Run.Tok(Mpl.Run.locally_keyword.singleton, 0);
  tok_let = new Mpl.Run.Tok(Mpl.Run.let_keyword.singleton, 0);
  tok_defun = new Mpl.Run.Tok(Mpl.Run.defun_keyword.singleton, 0);
  tok_cons = sym("Cons");
  tok_declare = new Mpl.Run.Tok(Mpl.Run.declare_keyword.singleton, 0);
  sym_macro = Mpl.Run.Sym.MakeSym("SymMacro");
  symbol_macrolet = Mpl.Run.MplFunctionMacro.make("symbol_macrolet", (Mpl.Run.Function)symbol_macrolet_fn);
  tok_quote = sym("quote");
  tok_sappend = Mpl.Run.Sym.MakeSym("sappend");
  tok_list = new Mpl.Run.Tok(Mpl.Run.List_keyword.singleton, 0);
  tok_slist_tail = Mpl.Run.Sym.MakeSym("slist#");
  tok_slist = Mpl.Run.Sym.MakeSym("slist");
  backquote = Mpl.Run.MplFunctionMacro.make("backquote", (Mpl.Run.Function)backquote_fn);
  tok_define = new Mpl.Run.Tok(Mpl.Run.define_keyword.singleton, 0);
  defmacro = Mpl.Run.MplFunctionMacro.make("defmacro", (Mpl.Run.Function)defmacro_fn);
}
/// <summary>
/// Reads the runtime variant number. A value that is not a Mpl.Run.Tag throws InvalidCastException.
/// In this file tag 1 is SCons, 2 Tok, 3 Qt, 4 Bq, 5 Cm, 6 Ca, 7 SAppend, 8 SList, and 0 is the
/// empty source list; a token payload whose tag is 0 is a Sym.
/// </summary>
private static int tag_of(object form) {
  return ((Mpl.Run.Tag)form).m_tag;
}
public static object sym(object name) {
  return new Mpl.Run.Tok(new Mpl.Run.Sym(name), 0);
}
/// <summary>
/// Converts a host Cons list, which ends in null, into a source list that ends in Nul.singleton by
/// folding scons_fn over it, so slist of [a, b] gives SCons(a, SCons(b, Nul)).
/// </summary>
public static object slist(object items) {
  return MplPrelude.values.foldr(scons_fn, Mpl.Run.Nul.singleton, items);
}
public static object make_scons(object head, object tail) {
  return (new Mpl.Run.SCons(head, tail));
}
public static object prepend_list(object items, object tail) {
  return MplPrelude.values.foldr(scons_fn, tail, items);
}
/// <summary>
/// Copies the SCons spine of left and puts right in place of its terminator, so (a b) and (c) give
/// (a b c); right itself is shared, not copied. A left list ending in any tag from 2 to 8 throws.
/// </summary>
public static object sappend2(object left, object right) {
  switch (tag_of(left)) {
    case 1: {
      Mpl.Run.SCons cell = (Mpl.Run.SCons) (left);
      return (new Mpl.Run.SCons(cell.Field1, sappend2(cell.Field2, right)));
    }
    case 2: case 3: case 4: case 5: case 6: case 7: case 8:
      throw new Mpl.Run.AppException("pattern match exception");
    default:
      return right;
  }
}
/// <summary>
/// Takes a host list of source lists. An empty host list gives Nul, and a single list is returned
/// as it is. Otherwise the lists are appended right to left, so only the last one is shared
/// uncopied.
/// </summary>
public static object sappend(object lists) {
  if (lists == null) {
    return Mpl.Run.Nul.singleton;
  }
  Mpl.Run.Cons cell = (Mpl.Run.Cons) (lists);
  if (cell.Field2 == null) {
    return cell.Field1;
  }
  return sappend2(cell.Field1, sappend(cell.Field2));
}
/// <summary>
/// Right fold over a source list. If the list ends in a tag from 2 to 8 rather than Nul, that tail
/// is passed to fn with init as one final step, where a proper list would simply return init.
/// </summary>
public static object foldrs(object fn, object init, object list) {
  switch (tag_of(list)) {
    case 1: {
      Mpl.Run.SCons cell = (Mpl.Run.SCons) (list);
      return ((Mpl.Run.Function)fn).Call_2<object, object, object>(cell.Field1, foldrs(fn, init, cell.Field2));
    }
    case 2: case 3: case 4: case 5: case 6: case 7: case 8:
      return ((Mpl.Run.Function)fn).Call_2<object, object, object>(list, init);
    default:
      return init;
  }
}
/// <summary>
/// Maps fn over a source list through foldrs, with maps_step closed over fn and Nul as the starting
/// tail.
/// </summary>
public static object maps(object fn, object list) {
  return foldrs(Mpl.Run.Function.closure<object>(maps_step, fn, 2), Mpl.Run.Nul.singleton, list);
}
public static object map_step(object fn, object item) {
  return ((Mpl.Run.Function)scons_fn).Call_1<object, object>(((Mpl.Run.Function)fn).Call_1<object, object>(item));
}
/// <summary>
/// Applies fn to every leaf of a nested source list. Non-SCons values are leaves, and SCons values
/// are walked element by element with mapstree partly applied to fn.
/// </summary>
public static object mapstree(object fn, object tree) {
  switch (tag_of(tree)) {
    case 0: case 2: case 3: case 4: case 5: case 6: case 7: case 8:
      return ((Mpl.Run.Function)fn).Call_1<object, object>(tree);
    default:
      return maps(((Mpl.Run.Function)mapstree_fn).Call_1<object, object>(fn), tree);
  }
}
/// <summary>
/// Rewrites a binding (name . expansion) into (declare name SymMacro . expansion), so the binding
/// (x y) becomes (declare x SymMacro y).
/// </summary>
public static object declare_sym_macro(object binding) {
  if (tag_of(binding) != 1) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.SCons cell = (Mpl.Run.SCons) (binding);
  return (new Mpl.Run.SCons(tok_declare, new Mpl.Run.SCons(cell.Field1, new Mpl.Run.SCons(sym_macro, cell.Field2))));
}
/// <summary>
/// Expects (head bindings . body) with a token head, and returns (locally decls . body), turning
/// each binding into a declare form. The new locally token copies the second field of head's token;
/// env is not used.
/// </summary>
public static object expand_symbol_macrolet(object env, object form) {
  if (tag_of(form) != 1) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.SCons cell = (Mpl.Run.SCons) (form);
  if (tag_of(cell.Field1) != 2) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.Tok head = (Mpl.Run.Tok) (cell.Field1);
  if (tag_of(cell.Field2) != 1) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.SCons rest = (Mpl.Run.SCons) (cell.Field2);
  return (new Mpl.Run.SCons(new Mpl.Run.Tok(Mpl.Run.locally_keyword.singleton, (int)head.Field2), new Mpl.Run.SCons(maps(declare_sym_macro_fn, rest.Field1), rest.Field2)));
}
/// <summary>
/// Walks the tail chain and returns true when it ends in Nul, or in a tag outside 1 to 8. It
/// returns null when the chain ends in a tag from 2 to 8.
/// </summary>
public static object bq_list(object form) {
  switch (tag_of(form)) {
    case 1:
      return bq_list(((Mpl.Run.SCons) (form)).Field2);
    case 2: case 3: case 4: case 5: case 6: case 7: case 8:
      return null;
    default:
      return Mpl.Run.True.singleton;
  }
}
public static object inttok(int value) {
  return new Mpl.Run.Tok(new Mpl.Run.int_constant(value), 0);
}
/// <summary>
/// Only the message reaches the raised exception; form is ignored.
/// </summary>
public static object bq_error(object message, object form) {
  return Mpl.Run.AppException.Raise((string)(message));
}
public static object unquote(object form) {
  if (tag_of(form) == 3) {
    return ((Mpl.Run.Qt) (form)).Field1;
  }
  return form;
}
/// <summary>
/// Only token payload tags 1 to 5 count as self-evaluating, so a symbol payload (tag 0) does not.
/// </summary>
public static object self_evaluating(object atom) {
  switch (tag_of(atom)) {
    case 1: case 2: case 3: case 4: case 5:
      return Mpl.Run.True.singleton;
    default:
      return null;
  }
}
/// <summary>
/// Treats Nul, any Qt, and a token with a self-evaluating payload as constant. This decides whether
/// attach_list may fold its parts into one quoted list.
/// </summary>
public static object null_or_quoted(object form) {
  switch (tag_of(form)) {
    case 2:
      return self_evaluating(((Mpl.Run.Tok) (form)).Field1);
    case 1: case 4: case 5: case 6: case 7: case 8:
      return null;
    default:
      return Mpl.Run.True.singleton;
  }
}
/// <summary>
/// Prepends host-list items to an intermediate tail. An SList tail absorbs the items in front of
/// its own. If every item and the tail are constant, they fold into one Qt, so items [Qt a, Qt b]
/// with tail Qt Nul give Qt (a b). Otherwise a new SList is made.
/// </summary>
public static object attach_list(object items, object tail) {
  if (tag_of(tail) == 8) {
    Mpl.Run.SList list = (Mpl.Run.SList) (tail);
    return new Mpl.Run.SList(MplPrelude.values.Append(items, list.Field1), list.Field2);
  }
  // The conditional expression acts as a short-circuit "and": null_or_quoted(tail) is only checked
  // when all items are constant.
  if ((((Mpl.Run.Function)all_fn).Call_2<object, object, object>(null_or_quoted_fn, items) == null ? null : null_or_quoted(tail)) != null) {
    return new Mpl.Run.Qt(MplPrelude.values.foldr(cons_unquoted_fn, unquote(tail), items));
  }
  return new Mpl.Run.SList(items, tail);
}
public static object cons_unquoted(object item, object rest) {
  return new Mpl.Run.SCons(unquote(item), rest);
}
/// <summary>
/// True only for Nul or a tag outside 1 to 8. Every real node, including an empty Qt, counts as
/// non-empty.
/// </summary>
public static object bq_null(object form) {
  switch (tag_of(form)) {
    case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8:
      return null;
    default:
      return Mpl.Run.True.singleton;
  }
}
public static object splicing_frob(object form) {
  if (tag_of(form) == 6) {
    return Mpl.Run.True.singleton;
  }
  return null;
}
/// <summary>
/// A Nul right side is dropped, except that a lone splice stays wrapped in SAppend(splice, Nul) so
/// it is still spliced as a list. Two quoted lists are joined at expansion time with sappend2, so
/// Qt (a) and Qt (b) give Qt (b) appended to a, that is Qt (a b).
/// </summary>
public static object attach_append(object left, object right) {
  if (tag_of(right) == 0) {
    if (splicing_frob(left) != null) {
      return new Mpl.Run.SAppend(left, Mpl.Run.Nul.singleton);
    }
    return left;
  }
  if (tag_of(left) == 3 && tag_of(right) == 3) {
    Mpl.Run.Qt quoted_left = (Mpl.Run.Qt) (left);
    Mpl.Run.Qt quoted_right = (Mpl.Run.Qt) (right);
    return new Mpl.Run.Qt(sappend2(quoted_left.Field1, quoted_right.Field1));
  }
  return new Mpl.Run.SAppend(left, right);
}
/// <summary>
/// A quoted one-element list (x) becomes a one-item attach_list, which can merge with a following
/// SList or fold into constants. An SList left side is flattened into its neighbour unless a splice
/// appears in its items or as the right side, since a splice must stay a separate append part.
/// </summary>
public static object simplify_append(object left, object right) {
  switch (tag_of(left)) {
    case 3: {
      Mpl.Run.Qt quoted = (Mpl.Run.Qt) (left);
      if (tag_of(quoted.Field1) == 1) {
        Mpl.Run.SCons cell = (Mpl.Run.SCons) (quoted.Field1);
        if (tag_of(cell.Field2) == 0) {
          return attach_list(new Mpl.Run.Cons(new Mpl.Run.Qt(cell.Field1), null), right);
        }
      }
      return attach_append(left, right);
    }
    case 8: {
      Mpl.Run.SList list = (Mpl.Run.SList) (left);
      if (((Mpl.Run.Function)any_fn).Call_2<object, object, object>(splicing_frob_fn, list.Field1) != null) {
        return attach_append(left, right);
      }
      if (splicing_frob(right) != null) {
        return attach_append(left, right);
      }
      if (bq_null(list.Field2) != null) {
        return attach_list(list.Field1, right);
      }
      return attach_list(list.Field1, attach_append(list.Field2, right));
    }
    default:
      return attach_append(left, right);
  }
}
/// <summary>
/// Works bottom-up: children are simplified before simplify_append combines an SAppend's halves. A
/// quote is dropped from a token whose payload tag is 1 to 4, and a quoted Nul becomes plain Nul.
/// </summary>
public static object bq_simplify(object form) {
  switch (tag_of(form)) {
    case 1: {
      Mpl.Run.SCons cell = (Mpl.Run.SCons) (form);
      return (new Mpl.Run.SCons(bq_simplify(cell.Field1), bq_simplify(cell.Field2)));
    }
    case 2: case 4:
      return form;
    case 3: {
      Mpl.Run.Qt quoted = (Mpl.Run.Qt) (form);
      switch (tag_of(quoted.Field1)) {
        case 2: {
          Mpl.Run.Tok token = (Mpl.Run.Tok) (quoted.Field1);
          switch (tag_of(token.Field1)) {
            case 1: case 2: case 3: case 4:
              return (quoted.Field1);
            default:
              return form;
          }
        }
        case 1: case 3: case 4: case 5: case 6: case 7: case 8:
          return form;
        default:
          return Mpl.Run.Nul.singleton;
      }
    }
    case 5: {
      Mpl.Run.Cm comma = (Mpl.Run.Cm) (form);
      return (new Mpl.Run.Cm(bq_simplify(comma.Field1)));
    }
    case 6: {
      Mpl.Run.Ca splice = (Mpl.Run.Ca) (form);
      return (new Mpl.Run.Ca(bq_simplify(splice.Field1)));
    }
    case 7: {
      Mpl.Run.SAppend app = (Mpl.Run.SAppend) (form);
      return simplify_append(bq_simplify(app.Field1), bq_simplify(app.Field2));
    }
    case 8: {
      Mpl.Run.SList list = (Mpl.Run.SList) (form);
      return (new Mpl.Run.SList(MplPrelude.values.map(bq_simplify_fn, list.Field1), bq_simplify(list.Field2)));
    }
    default:
      return Mpl.Run.Nul.singleton;
  }
}
/// <summary>
/// Builds the source form (sappend (List p1 p2 ...)), so that all parts are passed as a single List
/// argument.
/// </summary>
public static object make_sappend(object items) {
  return slist(new Mpl.Run.Cons(tok_sappend, new Mpl.Run.Cons(new Mpl.Run.SCons(tok_list, MplPrelude.values.foldr(scons_fn, Mpl.Run.Nul.singleton, items)), null)));
}
/// <summary>
/// A tail that is not Nul gives (slist# (List items...) tail); a Nul tail gives (slist (List
/// items...)).
/// </summary>
public static object make_slist(object items, object tail) {
  switch (tag_of(tail)) {
    case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8:
      return slist(new Mpl.Run.Cons(tok_slist_tail, new Mpl.Run.Cons(new Mpl.Run.SCons(tok_list, MplPrelude.values.foldr(scons_fn, Mpl.Run.Nul.singleton, items)), new Mpl.Run.Cons(tail, null))));
    default:
      return slist(new Mpl.Run.Cons(tok_slist, new Mpl.Run.Cons(new Mpl.Run.SCons(tok_list, MplPrelude.values.foldr(scons_fn, Mpl.Run.Nul.singleton, items)), null)));
  }
}
/// <summary>
/// Turns the intermediate nodes back into plain source. An SAppend chain is flattened into one
/// sappend call, and an SList, or any unlisted tag, becomes an slist or slist# call. Tokens and
/// nested Bq nodes are left unchanged.
/// </summary>
public static object bq_remove_tokens(object form) {
  switch (tag_of(form)) {
    case 0:
      return Mpl.Run.Nul.singleton;
    case 1: {
      Mpl.Run.SCons cell = (Mpl.Run.SCons) (form);
      return (new Mpl.Run.SCons(bq_remove_tokens(cell.Field1), bq_remove_tokens(cell.Field2)));
    }
    case 2: case 4:
      return form;
    case 3: {
      Mpl.Run.Qt quoted = (Mpl.Run.Qt) (form);
      return (new Mpl.Run.Qt(bq_remove_tokens(quoted.Field1)));
    }
    case 5: {
      Mpl.Run.Cm comma = (Mpl.Run.Cm) (form);
      return (new Mpl.Run.Cm(bq_remove_tokens(comma.Field1)));
    }
    case 6: {
      Mpl.Run.Ca splice = (Mpl.Run.Ca) (form);
      return (new Mpl.Run.Ca(bq_remove_tokens(splice.Field1)));
    }
    // The whole right-nested SAppend chain is handed to bq_append, so a run of appends becomes one
    // sappend call rather than nested ones.
    case 7:
      return make_sappend(bq_append(form));
    case 8:
    default: {
      Mpl.Run.SList list = (Mpl.Run.SList) (form);
      return make_slist(MplPrelude.values.map(bq_remove_tokens_fn, list.Field1), bq_remove_tokens(list.Field2));
    }
  }
}
/// <summary>
/// Flattens a right-nested SAppend chain into a host list of converted parts. A terminating Nul or
/// quoted Nul adds nothing, and any other terminator becomes the last part, so SAppend(A,
/// SAppend(B, Qt Nul)) gives [A', B'].
/// </summary>
public static object bq_append(object form) {
  switch (tag_of(form)) {
    case 0:
      return null;
    case 3:
      if (tag_of(((Mpl.Run.Qt) (form)).Field1) == 0) {
        return null;
      }
      return new Mpl.Run.Cons(bq_remove_tokens(form), null);
    case 1: case 2: case 4: case 5: case 6: case 8:
      return new Mpl.Run.Cons(bq_remove_tokens(form), null);
    case 7:
    default: {
      Mpl.Run.SAppend app = (Mpl.Run.SAppend) (form);
      return (new Mpl.Run.Cons(bq_remove_tokens(app.Field1), bq_append(app.Field2)));
    }
  }
}
/// <summary>
/// Example: the template (a ,b) becomes SAppend(SList([Qt a]), SAppend(SList([b]), Nul)).
/// Simplifying merges this into SList([Qt a, b], Nul), which then becomes (slist (List (quote a)
/// b)).
/// </summary>
public static object bq_expand(object form) {
  return bq_remove_tokens(bq_simplify(bq(form)));
}
/// <summary>
/// Turns one template into an intermediate node. Each list element is bracketed and appended to the
/// rest, and tokens are quoted. A quoted form is rebuilt as the list (quote x). A comma yields its
/// expression unchanged, a bare ,@ outside a list raises an error, and a nested backquote is
/// expanded first and its result is backquoted again.
/// </summary>
public static object bq(object form) {
  switch (tag_of(form)) {
    case 0:
      return Mpl.Run.Nul.singleton;
    case 1: {
      Mpl.Run.SCons cell = (Mpl.Run.SCons) (form);
      return new Mpl.Run.SAppend(bracket(cell.Field1), bq(cell.Field2));
    }
    case 2:
      return new Mpl.Run.Qt(form);
    case 3: {
      Mpl.Run.Qt quoted = (Mpl.Run.Qt) (form);
      return new Mpl.Run.SAppend(bracket(tok_quote), new Mpl.Run.SAppend(bracket(quoted.Field1), new Mpl.Run.Qt(Mpl.Run.Nul.singleton)));
    }
    case 5:
      return (((Mpl.Run.Cm) (form)).Field1);
    case 6:
      return bq_error("illegal ,@", ((Mpl.Run.Ca) (form)).Field1);
    case 7: case 8:
      return bq_error("implementation error", form);
    case 4:
    default: {
      Mpl.Run.Bq nested = (Mpl.Run.Bq) (form);
      return bq(bq_expand(nested.Field1));
    }
  }
}
/// <summary>
/// Gives each list element as a list to append. A splice yields its expression itself, so its
/// elements are spliced in. A comma yields a one-element list of the evaluated expression, and
/// anything else yields a one-element list of its backquoted form.
/// </summary>
public static object bracket(object form) {
  switch (tag_of(form)) {
    case 6:
      return ((Mpl.Run.Ca) (form)).Field1;
    case 0: case 1: case 2: case 3: case 4: case 7: case 8:
      return new Mpl.Run.SList(new Mpl.Run.Cons(bq(form), null), Mpl.Run.Nul.singleton);
    case 5:
    default: {
      Mpl.Run.Cm comma = (Mpl.Run.Cm) (form);
      return new Mpl.Run.SList(new Mpl.Run.Cons(comma.Field1, null), Mpl.Run.Nul.singleton);
    }
  }
}
/// <summary>
/// The form must itself be a Bq node; env is not used.
/// </summary>
public static object expand_backquote(object env, object form) {
  if (tag_of(form) != 4) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.Bq template = (Mpl.Run.Bq) (form);
  return bq_expand(template.Field1);
}
/// <summary>
/// Accepts exactly (defmacro name params body) with a symbol name and a single body form, and
/// throws on any other shape. It yields (define name (make_function_macro "name" (lambda (_env_
/// _p_) (destructuring_bind (_name_ . params) _p_ body)))). The leading _name_ takes the macro's
/// own name, which is the first element of the call form.
/// </summary>
public static object expand_defmacro(object env, object form) {
  if (tag_of(form) != 1) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.SCons head_cell = (Mpl.Run.SCons) (form);
  if (tag_of(head_cell.Field2) != 1) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.SCons name_cell = (Mpl.Run.SCons) (head_cell.Field2);
  if (tag_of(name_cell.Field1) != 2) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.Tok name_tok = (Mpl.Run.Tok) (name_cell.Field1);
  if (tag_of(name_tok.Field1) != 0) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.Sym name = (Mpl.Run.Sym) (name_tok.Field1);
  if (tag_of(name_cell.Field2) != 1) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.SCons params_cell = (Mpl.Run.SCons) (name_cell.Field2);
  if (tag_of(params_cell.Field2) != 1) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  Mpl.Run.SCons body_cell = (Mpl.Run.SCons) (params_cell.Field2);
  if (tag_of(body_cell.Field2) != 0) {
    throw new Mpl.Run.AppException("pattern match exception");
  }
  object args = sym("_p_");
  return slist(new Mpl.Run.Cons(tok_define, new Mpl.Run.Cons(name_cell.Field1, new Mpl.Run.Cons(slist(new Mpl.Run.Cons(Mpl.Run.Sym.MakeSym("make_function_macro"), new Mpl.Run.Cons(new Mpl.Run.Tok(new Mpl.Run.str_constant(name.Field1), 0), new Mpl.Run.Cons(slist(new Mpl.Run.Cons(tok_lambda, new Mpl.Run.Cons(slist(new Mpl.Run.Cons(sym("_env_"), new Mpl.Run.Cons(args, null))), new Mpl.Run.Cons(slist(new Mpl.Run.Cons(Mpl.Run.Sym.MakeSym("destructuring_bind"), new Mpl.Run.Cons(new Mpl.Run.SCons(sym("_name_"), params_cell.Field1), new Mpl.Run.Cons(args, new Mpl.Run.Cons(body_cell.Field1, null))))), null)))), null)))), null))));
}
/// <summary>
/// Builds the runtime function wrappers with their arities before calling Update, which reads
/// several of them.
/// </summary>
static values() {
  scons_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object, System.Object>(make_scons), 2);
  maps_step = new Mpl.Run.F<System.Object, System.Object, System.Object>(map_step);
  mapstree_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object, System.Object>(mapstree), 2);
  declare_sym_macro_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object>(declare_sym_macro), 1);
  symbol_macrolet_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object, System.Object>(expand_symbol_macrolet), 2);
  all_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object>(MplPrelude.values.all), 1);
  null_or_quoted_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object>(null_or_quoted), 1);
  cons_unquoted_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object, System.Object>(cons_unquoted), 2);
  any_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object>(MplPrelude.values.any), 1);
  splicing_frob_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object>(splicing_frob), 1);
  bq_simplify_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object>(bq_simplify), 1);
  bq_remove_tokens_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object>(bq_remove_tokens), 1);
  backquote_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object, System.Object>(expand_backquote), 2);
  defmacro_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<System.Object, System.Object, System.Object>(expand_defmacro), 2);
  Update();
}
}
}
