 /*
  * Builds macro expanders over a Lisp-style syntax tree of SCons cells and Tok tokens, plus a few
  * boolean and string helpers. The static constructor wraps each expander and step method as a
  * function object or delegate, then calls Update, which registers i4_in, lexmonad_alts,
  * lexmonad_do, list, cond and mcase as named macros and builds int_to_str. Every expander but
  * mcase checks the form's shape with RequireTag, then folds the argument list with a step method
  * that receives each element and the expansion of the elements after it. Helpers signal truth
  * with True.singleton and falsehood with null.
  */
 using System;
 
 using Mpl;
 using Mpl.Run;
 
 namespace ObriDex {
     
     public class values {
         
         /// <summary>
         /// Fold step for i4_in; it wraps OrEquals and is assigned in the static constructor, like
         /// every step and expander field below.
         /// </summary>
         public static object OrEqualsStep;
         
         public static object I4InExpander;
         
         public static object i4_in;
         
         /// <summary>
         /// Left as a raw delegate rather than a DelegateFunction so process_alts can bind the
         /// operator token into it with Function.closure; BindStep and MonadicStep are handled the
         /// same way.
         /// </summary>
         public static System.Delegate AltStep;
         
         public static object LexmonadAltsExpander;
         
         public static object lexmonad_alts;
         
         public static System.Delegate BindStep;
         
         public static System.Delegate MonadicStep;
         
         public static object LexmonadDoExpander;
         
         public static object lexmonad_do;
         
         public static object ConsStep;
         
         public static object ListExpander;
         
         public static object list;
         
         public static object CondClauseStep;
         
         public static object CondExpander;
         
         public static object cond;
         
         public static object MatchClauseStep;
         
         public static object McaseExpander;
         
         public static object mcase;
         
         public static object FormatFunction;
         
         public static object int_to_str;
         
         public static object ConcatFunction;
         
         /// <summary>
         /// Reads the expander fields, so the static constructor calls it last; calling it again
         /// rebuilds every macro object from the current field values.
         /// </summary>
         public static void Update() {
             i4_in = Mpl.Run.MplFunctionMacro.make("i4_in", ((Function)(I4InExpander)));
             lexmonad_alts = Mpl.Run.MplFunctionMacro.make("lexmonad_alts", ((Function)(LexmonadAltsExpander)));
             lexmonad_do = Mpl.Run.MplFunctionMacro.make("lexmonad_do", ((Function)(LexmonadDoExpander)));
             list = Mpl.Run.MplFunctionMacro.make("list", ((Function)(ListExpander)));
             cond = Mpl.Run.MplFunctionMacro.make("cond", ((Function)(CondExpander)));
             mcase = Mpl.Run.MplFunctionMacro.make("mcase", ((Function)(McaseExpander)));
             // Supplies only the format string "{0:d}" to the two-argument String.Format wrapper.
             int_to_str = ((Function)(FormatFunction)).Call_1<object,object>("{0:d}");
         }
         
         /// <summary>
         /// Throws AppException whenever the node's tag differs from the expected one. Throughout
         /// this class, tag 1 nodes are cast to SCons, and tag 0 marks the end of a list, as nullp
         /// shows.
         /// </summary>
         private static void RequireTag(object value, int tag) {
             if ((((Tag)(value)).m_tag != tag)) {
                 throw new AppException("pattern match exception");
             }
         }
         
         /// <summary>
         /// Accepts exactly (head value cases), where the head is never read. For the cases (1 2)
         /// it yields (keyword7 ((__v__ value)) (|| (ib (ceq_i4 __v__ 1)) (|| (ib (ceq_i4 __v__ 2))
         /// False))), so an empty case list reduces to False.
         /// </summary>
         public static object ExpandI4In(object context, object form) {
             RequireTag(form, 1);
             SCons head=((SCons)(form));
             Sexpr rest=head.Field2;
             RequireTag(rest, 1);
             SCons valueCell=((SCons)(rest));
             Sexpr tail=valueCell.Field2;
             RequireTag(tail, 1);
             SCons casesCell=((SCons)(tail));
             RequireTag(casesCell.Field2, 0);
             return MplMacro.values.slist(new Cons(new Tok(Keyword.key(7), 0), new Cons(MplMacro.values.slist(new Cons(MplMacro.values.slist(new Cons(new Tok(new Sym("__v__"), 0), new Cons(valueCell.Field1, null))), null)), new Cons(MplMacro.values.foldrs(OrEqualsStep, new Tok(new Sym("False"), 0), casesCell.Field1), null))));
         }
         
         /// <summary>
         /// Emits the test for a single case, chained in front of the expansion of the remaining
         /// cases.
         /// </summary>
         public static object OrEquals(object value, object rest) {
             return MplMacro.values.slist(new Cons(new Tok(new Sym("||"), 0), new Cons(MplMacro.values.slist(new Cons(new Tok(new Sym("ib"), 0), new Cons(MplMacro.values.slist(new Cons(new Tok(new Sym("ceq_i4"), 0), new Cons(new Tok(new Sym("__v__"), 0), new Cons(value, null)))), null))), new Cons(rest, null))));
         }
         
         /// <summary>
         /// Binds the operator as CombineAlt's first argument and folds the alternatives with the
         /// empty list as seed, so no alternatives yield that empty list.
         /// </summary>
         public static object process_alts(object aa, object ab) {
             object op=aa;
             return MplMacro.values.foldrs(Function.closure<object>(AltStep, op, 3), Nul.singleton, ab);
         }
         
         /// <summary>
         /// Only the last alternative sees a tag 0 rest and is returned bare. Thus a b c become (op
         /// a (op b c)), and a single alternative stays unwrapped.
         /// </summary>
         public static object CombineAlt(object op, object alternative, object rest) {
             if ((((Tag)(rest)).m_tag != 0)) {
                 return MplMacro.values.slist(new Cons(op, new Cons(alternative, new Cons(rest, null))));
             }
             return alternative;
         }
         
         public static object ExpandLexmonadAlts(object context, object form) {
             RequireTag(form, 1);
             SCons head=((SCons)(form));
             return process_alts(new Tok(new Sym("lAlt"), 0), head.Field2);
         }
         
         /// <summary>
         /// Returns True only for tag 0 and null for everything else.
         /// </summary>
         public static object nullp(object aa) {
             if ((((Tag)(aa)).m_tag == 0)) {
                 return True.singleton;
             }
             return null;
         }
         
         /// <summary>
         /// Succeeds only for a Tok (tag 2) whose atom is a Sym (tag 0) and whose name Equals ab;
         /// every other shape returns null without throwing.
         /// </summary>
         public static object symbol_is(object aa, object ab) {
             if ((((Tag)(aa)).m_tag != 2)) {
                 return null;
             }
             Tok token=((Tok)(aa));
             Atom atom=token.Field1;
             if ((atom.m_tag != 0)) {
                 return null;
             }
             Sym symbol=((Sym)(atom));
             if (!symbol.Field1.Equals(ab)) {
                 return null;
             }
             return True.singleton;
         }
         
         /// <summary>
         /// WrapBind is partially applied to the operator, and that closure is in turn bound into
         /// ProcessMonadicItem, so each item gets the bind step plus the expansion of the items
         /// after it.
         /// </summary>
         public static object process_monadic(object aa, object ab) {
             object op=aa;
             object bind=Function.closure<object>(BindStep, op, 3);
             return MplMacro.values.foldrs(Function.closure<object>(MonadicStep, bind, 3), Nul.singleton, ab);
         }
         
         /// <summary>
         /// The binding must be exactly (name value). When rest is empty the value is returned and
         /// the name dropped. Otherwise it nests as (op value (keyword6 (name) rest)); for example
         /// (set x a) followed by b gives (lBind a (keyword6 (x) b)).
         /// </summary>
         public static object WrapBind(object op, object binding, object rest) {
             RequireTag(binding, 1);
             SCons nameCell=((SCons)(binding));
             Sexpr tail=nameCell.Field2;
             RequireTag(tail, 1);
             SCons valueCell=((SCons)(tail));
             RequireTag(valueCell.Field2, 0);
             if ((!((null == nullp(rest))))) {
                 return valueCell.Field1;
             }
             return MplMacro.values.slist(new Cons(op, new Cons(valueCell.Field1, new Cons(MplMacro.values.slist(new Cons(new Tok(Keyword.key(6), 0), new Cons(MplMacro.values.slist(new Cons(nameCell.Field1, null)), new Cons(rest, null)))), null))));
         }
         
         /// <summary>
         /// A non-list item, or a list not headed by the symbol set, is bound to the name __v__.
         /// For (set x a), the tail (x a) serves as the binding directly.
         /// </summary>
         public static object ProcessMonadicItem(object bind, object item, object rest) {
             if ((((Tag)(item)).m_tag != 1)) {
                 return ((Function)(bind)).Call_2<object,object,object>(MplMacro.values.slist(new Cons(new Tok(new Sym("__v__"), 0), new Cons(item, null))), rest);
             }
             SCons cell=((SCons)(item));
             if ((!((null == symbol_is(cell.Field1, "set"))))) {
                 return ((Function)(bind)).Call_2<object,object,object>(cell.Field2, rest);
             }
             // A new SCons is built from the same head and tail and wrapped as the value of the
             // binding.
             return ((Function)(bind)).Call_2<object,object,object>(MplMacro.values.slist(new Cons(new Tok(new Sym("__v__"), 0), new Cons(new SCons(cell.Field1, cell.Field2), null))), rest);
         }
         
         public static object ExpandLexmonadDo(object context, object form) {
             RequireTag(form, 1);
             SCons head=((SCons)(form));
             return process_monadic(new Tok(new Sym("lBind"), 0), head.Field2);
         }
         
         /// <summary>
         /// Elements become right-nested ":" forms ending in Nil, so (list a b) gives (: a (: b
         /// Nil)), and an empty list gives just Nil.
         /// </summary>
         public static object ExpandList(object context, object form) {
             RequireTag(form, 1);
             SCons head=((SCons)(form));
             return MplMacro.values.foldrs(ConsStep, new Tok(new Sym("Nil"), 0), head.Field2);
         }
         
         public static object MakeCons(object element, object rest) {
             return MplMacro.values.slist(new Cons(new Tok(new Sym(":"), 0), new Cons(element, new Cons(rest, null))));
         }
         
         /// <summary>
         /// The fallback (error "no match") is the innermost else branch. Each clause (test result)
         /// wraps it as (keyword9 test result rest), so the first clause's test is on the outside.
         /// </summary>
         public static object ExpandCond(object context, object form) {
             RequireTag(form, 1);
             SCons head=((SCons)(form));
             return MplMacro.values.foldrs(CondClauseStep, new SCons(new Tok(new Sym("error"), 0), new SCons(new Tok(new str_constant("no match"), 0), Nul.singleton)), head.Field2);
         }
         
         public static object ExpandCondClause(object clause, object rest) {
             RequireTag(clause, 1);
             SCons testCell=((SCons)(clause));
             Sexpr tail=testCell.Field2;
             RequireTag(tail, 1);
             SCons resultCell=((SCons)(tail));
             RequireTag(resultCell.Field2, 0);
             return MplMacro.values.slist(new Cons(new Tok(Keyword.key(9), 0), new Cons(testCell.Field1, new Cons(resultCell.Field1, new Cons(rest, null)))));
         }
         
         /// <summary>
         /// Requires at least a subject after the head, but leaves the clauses unchecked here. The
         /// output is (keyword8 clauses (match subject)), with each clause rewritten by
         /// ExpandMatchClause through maps.
         /// </summary>
         public static object ExpandMcase(object context, object form) {
             RequireTag(form, 1);
             SCons head=((SCons)(form));
             Sexpr tail=head.Field2;
             RequireTag(tail, 1);
             SCons subjectCell=((SCons)(tail));
             return MplMacro.values.slist(new Cons(new Tok(Keyword.key(8), 0), new Cons(MplMacro.values.maps(MatchClauseStep, subjectCell.Field2), new Cons(MplMacro.values.slist(new Cons(new Tok(new Sym("match"), 0), new Cons(subjectCell.Field1, null))), null))));
         }
         
         /// <summary>
         /// The clause must be exactly (pattern body). It becomes (keyword0 match (pattern) body),
         /// which reuses the name match that ExpandMcase applies to the subject.
         /// </summary>
         public static object ExpandMatchClause(object clause) {
             RequireTag(clause, 1);
             SCons patternCell=((SCons)(clause));
             Sexpr tail=patternCell.Field2;
             RequireTag(tail, 1);
             SCons bodyCell=((SCons)(tail));
             RequireTag(bodyCell.Field2, 0);
             return MplMacro.values.slist(new Cons(new Tok(Keyword.key(0), 0), new Cons(new Tok(new Sym("match"), 0), new Cons(MplMacro.values.slist(new Cons(patternCell.Field1, null)), new Cons(bodyCell.Field1, null)))));
         }
         
         /// <summary>
         /// The unboxing cast throws InvalidCastException unless the argument is a boxed int. A
         /// zero result from Efi.Symbolics maps to null, and any other result maps to True.
         /// </summary>
         public static object using_labels_in_symbolics(object aa) {
             int value=((int)(aa));
             if ((0 == Efi.Symbolics.using_labels_in_symbolics(value))) {
                 return null;
             }
             return True.singleton;
         }
         
         /// <summary>
         /// Same zero-to-null mapping as the previous method. The first argument must be a string
         /// or null, otherwise the cast throws.
         /// </summary>
         public static object bool_from_registry(object aa, object ab) {
             if ((0 == Efi.Symbolics.bool_from_registry(((string)(aa)), McdRun.values.bi(ab)))) {
                 return null;
             }
             return True.singleton;
         }
         
         /// <summary>
         /// Left fold starting from the empty string. String.Concat(object, object) treats null
         /// elements as empty, so the list ("a", 1) gives "a1".
         /// </summary>
         public static object strcat_l(object aa) {
             return MplPrelude.values.foldl(ConcatFunction, "", aa);
         }
         
         /// <summary>
         /// Every field is set before Update runs, because Update casts the expander fields to
         /// Function. The trailing integers give each wrapped delegate's argument count.
         /// </summary>
         static values() {
             OrEqualsStep = DelegateFunction.make(new F<object,object,object>(OrEquals), 2);
             I4InExpander = DelegateFunction.make(new F<object,object,object>(ExpandI4In), 2);
             AltStep = new F<object,object,object,object>(CombineAlt);
             LexmonadAltsExpander = DelegateFunction.make(new F<object,object,object>(ExpandLexmonadAlts), 2);
             BindStep = new F<object,object,object,object>(WrapBind);
             MonadicStep = new F<object,object,object,object>(ProcessMonadicItem);
             LexmonadDoExpander = DelegateFunction.make(new F<object,object,object>(ExpandLexmonadDo), 2);
             ConsStep = DelegateFunction.make(new F<object,object,object>(MakeCons), 2);
             ListExpander = DelegateFunction.make(new F<object,object,object>(ExpandList), 2);
             CondClauseStep = DelegateFunction.make(new F<object,object,object>(ExpandCondClause), 2);
             CondExpander = DelegateFunction.make(new F<object,object,object>(ExpandCond), 2);
             MatchClauseStep = DelegateFunction.make(new F<object,object>(ExpandMatchClause), 1);
             McaseExpander = DelegateFunction.make(new F<object,object,object>(ExpandMcase), 2);
             // The type arguments put the return type first, so this wraps String.Format(string,
             // object), and the next line wraps String.Concat(object, object).
             FormatFunction = DelegateFunction.make(new F<string,string,object>(String.Format), 2);
             ConcatFunction = DelegateFunction.make(new F<string,object,object>(String.Concat), 2);
             values.Update();
         }
     }
 }
