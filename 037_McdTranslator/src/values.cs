/*
 * Holds the runtime helpers a translated worksheet calls for matrices, lists, symbolic expressions
 * and host messages. The static constructor first wraps several of these methods and library
 * functions as delegates in the static fields, then runs Update to build the constant values and
 * interned operator symbols. Numeric element and column operators turn index values into plain
 * integers and subtract the array origin before calling the matrix library. The symbolic
 * counterparts build SolteBex.App nodes around the symbols made in Update. The callback methods
 * send host messages through notify, and the result methods format evaluated values through
 * result.
 */
using System;
using Mpl.Run;

namespace McdTranslator
{
    public class values
    {
        /// <summary>
        /// Function values set once in the static constructor: matrix0, snd4, getrow6, getcol7 and
        /// e are DelegateFunction wrappers with fixed arities, while a, b, c and d are raw
        /// delegates that later get partially applied with Function.closure.
        /// </summary>
        public static object matrix0;
        public static Delegate a;
        public static Delegate b;
        public static Delegate c;
        public static object snd4;
        public static Delegate d;
        public static object one_;
        /// <summary>
        /// Set by Update to Lorrevex.NumVal.ZeroPoly.
        /// </summary>
        public static object uninitialized_;
        /// <summary>
        /// Set by Update to an empty matrix that has had Fix applied.
        /// </summary>
        public static object default_;
        public static object getrow6;
        /// <summary>
        /// Copied from getrow6 in Update, so it stays null until the static constructor has
        /// assigned getrow6.
        /// </summary>
        public static object op_matrow;
        public static object getcol7;
        public static object op_matcol;
        public static object e;
        /// <summary>
        /// Interned operator symbols that head the App nodes built by the sym_op_* methods. The
        /// Tagged variants are kept apart from the plain ones.
        /// </summary>
        public static object symbol_applyT;
        public static object symbol_divT;
        public static object symbol_multT;
        public static object symbol_subT;
        public static object symbol_addT;
        public static object symbol_negateT;
        public static object symbol_div;
        public static object symbol_mult;
        public static object symbol_sub;
        public static object symbol_add;
        public static object symbol_negate;
        /// <summary>
        /// Symbolic forms of the digits 0 to 9, made by make_sym_real from one-character strings.
        /// </summary>
        public static object sym_9;
        public static object sym_8;
        public static object sym_7;
        public static object sym_6;
        public static object sym_5;
        public static object sym_4;
        public static object sym_3;
        public static object sym_2;
        public static object sym_1;
        public static object sym_0;
        /// <summary>
        /// Can be called again to rebuild these values. The two copies from getrow6 and getcol7
        /// depend on the static constructor having assigned those fields before its own call to
        /// Update.
        /// </summary>
        public static void Update()
        {
            one_ = Lorrevex.NumVal.One;
            uninitialized_ = Lorrevex.NumVal.ZeroPoly;
            // Fix is applied to the empty matrix before it is stored, as fix and init_matrix_*
            // also do before they hand on an existing matrix.
            default_ = new Lorrevex.MatVal(0).Fix();
            op_matrow = getrow6;
            op_matcol = getcol7;
            symbol_applyT = WeldeMex.values.make_sym("mcad_applyTagged");
            symbol_divT = WeldeMex.values.make_sym("op_divTagged");
            symbol_multT = WeldeMex.values.make_sym("op_multTagged");
            symbol_subT = WeldeMex.values.make_sym("op_subTagged");
            symbol_addT = WeldeMex.values.make_sym("op_addTagged");
            symbol_negateT = WeldeMex.values.make_sym("op_negateTagged");

            symbol_div = WeldeMex.values.make_sym("op_div");
            symbol_mult = WeldeMex.values.make_sym("op_mult");
            symbol_sub = WeldeMex.values.make_sym("op_sub");
            symbol_add = WeldeMex.values.make_sym("op_add");
            symbol_negate = WeldeMex.values.make_sym("op_negate");
            // make_sym_real is held as an object, so it is cast to Function and called with one
            // argument for each digit string.
            sym_9 = ((Function)WeldeMex.values.make_sym_real).Call_1<object, object>("9");
            sym_8 = ((Function)WeldeMex.values.make_sym_real).Call_1<object, object>("8");
            sym_7 = ((Function)WeldeMex.values.make_sym_real).Call_1<object, object>("7");
            sym_6 = ((Function)WeldeMex.values.make_sym_real).Call_1<object, object>("6");
            sym_5 = ((Function)WeldeMex.values.make_sym_real).Call_1<object, object>("5");
            sym_4 = ((Function)WeldeMex.values.make_sym_real).Call_1<object, object>("4");
            sym_3 = ((Function)WeldeMex.values.make_sym_real).Call_1<object, object>("3");
            sym_2 = ((Function)WeldeMex.values.make_sym_real).Call_1<object, object>("2");
            sym_1 = ((Function)WeldeMex.values.make_sym_real).Call_1<object, object>("1");
            sym_0 = ((Function)WeldeMex.values.make_sym_real).Call_1<object, object>("0");
            return;
        }
        
        /// <summary>
        /// Every tuple_to_matrixN from 2 to 30 does the same thing. It casts the tuple to object[]
        /// and wraps it in a MatVal, so a value that is not object[] throws InvalidCastException.
        /// </summary>
        public static object tuple_to_matrix30(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix29(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix28(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix27(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix26(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix25(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix24(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix23(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix22(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix21(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix20(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix19(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix18(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix17(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix16(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix15(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix14(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix13(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix12(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix11(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix10(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix9(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix8(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix7(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix6(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix5(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix4(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix3(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        public static object tuple_to_matrix2(object k)
        {
            return new Lorrevex.MatVal((object[])k);
        }          
        
        /// <summary>
        /// A one-element tuple is returned as it is, and no matrix is built for it.
        /// </summary>
        public static object tuple_to_matrix1(object k)
        {
            return k;
        }          
        
        /// <summary>
        /// Changes the matrix passed in by setting its IsRange flag, then returns that same object.
        /// The flag's value comes from comparing McdRun.values.bi(True.singleton) with 0.
        /// </summary>
        public static object set_IsRange(object k)
        {
            ((Lorrevex.MatVal)k).IsRange = !(McdRun.values.bi(True.singleton) == 0);
            return k;
        }          
        
        /// <summary>
        /// Never returns normally. The message text is k.ToString(), so a null k throws
        /// NullReferenceException before the AppException exists. The two integer arguments are
        /// cast to uint and passed to AppException in the order m, l.
        /// </summary>
        public static object error2(object k, int l, int m)
        {
            throw new AppException(k.ToString(), (uint)(m), (uint)(l));
        }          
        
        /// <summary>
        /// Raises an error with both position values set to 0.
        /// </summary>
        public static object error0(object k)
        {
            return error2(k, 0, 0);
        }          
        
        /// <summary>
        /// Builds the message payload as an array from a list whose head is m and whose tail is n.
        /// For example, m = 5 and n = (x) give the array [5, x], which is sent to the host with
        /// target k and code l.
        /// </summary>
        public static object notify(int k, int l, int m, object n)
        {
            return Mathcad.Components.Efi.SendMessage(k, l, (object[])MplPrelude.values.vector(new Cons(m, n)));
        }          
        
        public static object result(object k, object l)
        {
            return Mathcad.Automation.ValueFactory.ToAutomation(Lorrevex.NumVal.NotNoValue(k), (string)(l));
        }          
        
        public static object op_result(object k)
        {
            return result(k, "V{}");
        }          
        
        /// <summary>
        /// Sends code 8 with the value formatted by op_result, then returns the original m rather
        /// than the result of the send.
        /// </summary>
        public static object numericcb(int k, int l, object m)
        {
            notify(k, 8, l, new Cons(op_result(m), null));
            return m;
        }          
        
        /// <summary>
        /// Like tracecb and solvecb, this sends m unformatted under its own fixed code and returns
        /// whatever SendMessage returns.
        /// </summary>
        public static object pausecb(int k, int l, object m)
        {
            return notify(k, 7, l, new Cons(m, null));
        }          
        
        public static object tracecb(int k, int l, object m)
        {
            return notify(k, 6, l, new Cons(m, null));
        }          
        
        /// <summary>
        /// Here the payload is an int, which is boxed into the list.
        /// </summary>
        public static object solvecb(int k, int l, int m)
        {
            return notify(k, 4, l, new Cons(m, null));
        }          
        
        /// <summary>
        /// Unlike numericcb, this returns the result of the send, not the value.
        /// </summary>
        public static object integralcb(int k, int l, object m)
        {
            return notify(k, 3, l, new Cons(op_result(m), null));
        }          
        
        /// <summary>
        /// Sends m without formatting it and returns m, the same pattern numericcb uses.
        /// </summary>
        public static object symboliccb(int k, int l, object m)
        {
            notify(k, 2, l, new Cons(m, null));
            return m;
        }          
        
        /// <summary>
        /// The raw inputs n are first passed through Efi.Graphics.ProcessInputs together with m,
        /// and the processed array is what EvalComponent receives for component k.
        /// </summary>
        public static object mc_eval_3dplot_(object k, int l, int m, object n)
        {
            return Mathcad.Components.Efi.EvalComponent((string)(k), l, m, (object[])(Efi.Graphics.ProcessInputs(m, (object[])(n))));
        }          
        
        /// <summary>
        /// Builds a 1-by-2 matrix that pairs the value with the text of its dimension. The value
        /// goes in the first cell and a StrVal of DimOf(value).ToString() in the second, and
        /// SetShape finishes the reserved matrix.
        /// </summary>
        public static object dvprint(object k)
        {
            var l = k;
            return Lorrevex.MatVal.reserve(1, 2).PushRaw(l).PushRaw(new Lorrevex.StrVal(Lorrevex.DimVal.DimOf(l).ToString())).SetShape();
        }          
        
        public static object vprint(object k)
        {
            return dvprint(k);
        }          
        
        /// <summary>
        /// Non-matrix values and matrices for which is_uniform gives a non-null result go straight
        /// to vprint. Other matrices are rebuilt cell by cell through matrix0, which gives a matrix
        /// of value and dimension pairs, recursing into nested matrices.
        /// </summary>
        public static object dvpr(object k)
        {
            var _match_expr_34 = k;
            switch (0)
            {
                case 0:
                    if (_match_expr_34 is Lorrevex.MatVal)
                    {
                        var l = (Lorrevex.MatVal)(_match_expr_34);
                        var _match_expr_36 = McdRun.values.is_uniform(l);
                        switch (0)
                        {
                            case 0:
                                if (_match_expr_36 is object)
                                {
                                    return vprint(l);
                                }
                                else
                                {
                                    // matrix0 is called with the row count, the column count and a
                                    // closure of a (method f) bound to this matrix. The closure
                                    // receives each row and column index and returns dvpr of that
                                    // element.
                                    var m = (object)(l);
                                    return ((Lorrevex.DimVal)(matrix0)).DynCall(Lorrevex.NumVal.IntDv(l.Rows), Lorrevex.NumVal.IntDv(l.Cols), Function.closure<object>(a, m, 3));
                                }
                        }
                    }
                    else
                    {
                        return vprint(k);
                    }
            }
        }          

        /// <summary>
        /// Called through closure a with k bound to the matrix being printed. It reads element (l,
        /// m) with mcd_get_2 after turning both indices into plain integers, then runs dvpr on that
        /// element, so nested matrices are expanded too.
        /// </summary>
        public static object f(object k, object l, object m)
        {
            return dvpr(((Lorrevex.MatVal)(k)).mcd_get_2((uint)(((Lorrevex.DimVal)(l)).asDimlessInt()), (uint)(((Lorrevex.DimVal)(m)).asDimlessInt())));
        }          
        
        public static object dpr(object k)
        {
            return dvpr(k);
        }          
        
        public static object cons(object k, object l)
        {
            return new Cons(k, l);
        }          
        
        /// <summary>
        /// Keeps the first element and lets g drop each later element equal to the one kept just
        /// before it, so only adjacent repeats are removed. For example, (1 1 2 1) becomes (1 2 1),
        /// because the last 1 follows a 2.
        /// </summary>
        public static object remove_duplicates(object k)
        {
            var _match_expr_37 = k;
            switch (0)
            {
                case 0:
                    if (_match_expr_37 == null)
                    {
                        return null;
                    }
                    else
                    {
                        var l = (Cons)(_match_expr_37);
                        return new Cons(l.Field1, g(l.Field1, l.Field2));
                    }
            }
        }          
        
        /// <summary>
        /// k is the last element kept. A match skips the head of the list and keeps comparing with
        /// k. Anything else is kept and becomes the new k. The check treats a non-null result from
        /// Primitive.with_bool(op_eq) as equal.
        /// </summary>
        public static object g(object k, object l)
        {
            var _match_expr_38 = l;
            switch (0)
            {
                case 0:
                    if (_match_expr_38 == null)
                    {
                        return null;
                    }
                    else
                    {
                        var m = (Cons)(_match_expr_38);
                        var _match_expr_39 = Primitive.with_bool(McdRun.values.op_eq(k, m.Field1));
                        switch (0)
                        {
                            case 0:
                                if (_match_expr_39 is object)
                                {
                                    return g(k, m.Field2);
                                }
                                else
                                {
                                    return new Cons(m.Field1, g(m.Field1, m.Field2));
                                }
                        }
                    }
            }
        }          
        
        /// <summary>
        /// ttrd, tsnd and tfst read slots 2, 1 and 0 of an object[] tuple. A shorter array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static object ttrd(object k)
        {
            var l = (object[])(k);
            return l[2];
        }          
        
        public static object tsnd(object k)
        {
            var l = (object[])(k);
            return l[1];
        }          
        
        public static object tfst(object k)
        {
            var l = (object[])(k);
            return l[0];
        }          
        
        /// <summary>
        /// Only a boxed int unboxes. Any other boxed type, or null, throws at the cast.
        /// </summary>
        public static int unbox(object k)
        {
            var l = (int)(k);
            return l;
        }          
        
        /// <summary>
        /// Zero-based walk down a cons list, for example nth(2, (a b c)) gives c. An index past the
        /// end, or a negative index (which never reaches 0), runs off the list and throws "pattern
        /// match exception".
        /// </summary>
        public static object nth(int k, object l)
        {
            var _match_expr_40 = k;
            switch (0)
            {
                case 0:
                    if (_match_expr_40 == 0)
                    {
                        var _match_expr_41 = l;
                        switch (0)
                        {
                            case 0:
                                if (_match_expr_41 == null)
                                {
                                    throw new AppException("pattern match exception");
                                }
                                else
                                {
                                    var m = (Cons)(_match_expr_41);
                                    return m.Field1;
                                }
                        }
                    }
                    else
                    {
                        var _match_expr_42 = l;
                        switch (0)
                        {
                            case 0:
                                if (_match_expr_42 == null)
                                {
                                    throw new AppException("pattern match exception");
                                }
                                else
                                {
                                    var n = (Cons)(_match_expr_42);
                                    return nth(k - 1, n.Field2);
                                }
                        }
                    }
            }
        }          
        
        /// <summary>
        /// Counts the list once with length, then gives init_vector that size together with the
        /// list.
        /// </summary>
        public static object list2vec(object k)
        {
            var l = (int)(MplPrelude.values.length(k));
            return McdRun.values.init_vector(l, k);
        }          
        
        /// <summary>
        /// Quicksort on a cons list with comparator k and the head as pivot. Elements x for which
        /// k(x, pivot) holds (closure b, method h) are sorted into the left part, and the rest
        /// (closure c, method i) go right, after the pivot. With "less than" and (3 1 2), the pivot
        /// is 3, the left part is (1 2), the right part is empty, and the result is (1 2 3). The
        /// empty list gives null.
        /// </summary>
        public static object sort_list(object k, object l)
        {
            var _match_expr_43 = l;
            switch (0)
            {
                case 0:
                    if (_match_expr_43 != null)
                    {
                        var m = (Cons)(_match_expr_43);
                        // Each filter gets its own two-slot array [comparator, pivot], which h or
                        // i later reads through k[0] and k[1].
                        var _match_expr_44 = new object[] { k, m.Field1 };
                        var _match_expr_45 = new object[] { k, m.Field1 };
                        return MplPrelude.values.Append(sort_list(k, MplPrelude.values.filter(Function.closure<object[]>(b, (_match_expr_44), 2), m.Field2)), new Cons(m.Field1, sort_list(k, MplPrelude.values.filter(Function.closure<object[]>(c, (_match_expr_45), 2), m.Field2))));
                    }
                    else
                    {
                        return null;
                    }
            }
        }          
        
        /// <summary>
        /// Filter test for the left part of sort_list: it applies the comparator in k[0] to the
        /// element l and the pivot in k[1].
        /// </summary>
        public static object h(object[] k, object l)
        {
            var _match_expr_46 = k[0];
            var m = (Function)(_match_expr_46);
            return m.Call_2<object, object, object>(l, k[1]);
        }          
        
        /// <summary>
        /// Complement of h. It negates the same comparator call, so each element goes into exactly
        /// one part.
        /// </summary>
        public static object i(object[] k, object l)
        {
            var _match_expr_47 = k[0];
            var m = (Function)(_match_expr_47);
            return MplPrelude.values.@not(m.Call_2<object, object, object>(l, k[1]));
        }          
        
        /// <summary>
        /// Zips keys l with values m into pairs, sorts the pairs with comparator k applied to their
        /// keys only (closure d, method j), then keeps each pair's second item through snd4. For
        /// example, keys (2 1) with values (x y) under "less than" give (y x).
        /// </summary>
        public static object sort_by_indices(object k, object l, object m)
        {
            var n = k;
            return MplPrelude.values.map(snd4, sort_list(Function.closure<object>(d, n, 3), ((Function)MplPrelude.values.zip).Call_2<object, object, object>(l, m)));
        }          
        
        /// <summary>
        /// Compares two zipped pairs by their first slot only, using comparator k bound through the
        /// closure.
        /// </summary>
        public static object j(object k, object l, object m)
        {
            var n = (object[])(l);
            var o = (object[])(m);
            var _match_expr_50 = k;
            var p = (Function)(_match_expr_50);
            return p.Call_2<object, object, object>(n[0], o[0]);
        }          
        
        /// <summary>
        /// Non-matrix values pass through unchanged.
        /// </summary>
        public static object fix(object k)
        {
            var _match_expr_51 = k;
            switch (0)
            {
                case 0:
                    if (_match_expr_51 is Lorrevex.MatVal)
                    {
                        var l = (Lorrevex.MatVal)(_match_expr_51);
                        return l.Fix();
                    }
                    else
                    {
                        return k;
                    }
            }
        }          
        
        /// <summary>
        /// Turns the index value into a plain integer and adds l to it.
        /// </summary>
        public static int inc(object k, int l)
        {
            return ((Lorrevex.DimVal)(k)).asDimlessInt() + l;
        }          
        
        /// <summary>
        /// Sets element (l, m) to n. An existing matrix is passed through Fix first. For any other
        /// k a new matrix is sized one larger than each index, so indices 2 and 3 give a 3-by-4
        /// matrix.
        /// </summary>
        public static object init_matrix_2(object k, object l, object m, object n)
        {
            var _match_expr_54 = k;
            switch (0)
            {
                case 0:
                    if (_match_expr_54 is Lorrevex.MatVal)
                    {
                        var o = (Lorrevex.MatVal)(_match_expr_54);
                        var p = (object)(o.Fix());
                        return McdRun.values.set_2(p, l, m, n);
                    }
                    else
                    {
                        var q = (object)(new Lorrevex.MatVal(inc(l, 1), inc(m, 1)));
                        return McdRun.values.set_2(q, l, m, n);
                    }
            }
        }          
        
        /// <summary>
        /// One-index form of init_matrix_2: a new vector gets inc(l, 1) elements, so index 4 gives
        /// 5.
        /// </summary>
        public static object init_matrix_1(object k, object l, object m)
        {
            var _match_expr_55 = k;
            switch (0)
            {
                case 0:
                    if (_match_expr_55 is Lorrevex.MatVal)
                    {
                        var n = (Lorrevex.MatVal)(_match_expr_55);
                        var o = (object)(n.Fix());
                        return McdRun.values.set_1(o, l, m);
                    }
                    else
                    {
                        var p = (object)(new Lorrevex.MatVal(inc(l, 1)));
                        return McdRun.values.set_1(p, l, m);
                    }
            }
        }          
        
        /// <summary>
        /// In the column operators m is the array origin and n the column index. The origin is
        /// subtracted before the call, so origin 1 and column 3 give column 2.
        /// </summary>
        public static object sym_op_upd_col(object k, object l, object m, object n)
        {
            return ((Lorrevex.MatVal)(l)).setcolumn(((Lorrevex.DimVal)(n)).asDimlessInt() - ((Lorrevex.DimVal)(m)).asDimlessInt(), k);
        }          
        
        public static object sym_op_set_col(object k, object l, object m, object n)
        {
            return Lorrevex.MatVal.mcd_setcolumn(l, ((Lorrevex.DimVal)(n)).asDimlessInt() - ((Lorrevex.DimVal)(m)).asDimlessInt(), k);
        }          
        
        /// <summary>
        /// Passes the origin m and the column l on to symgetm_col in that order, without
        /// subtracting anything here.
        /// </summary>
        public static object sym_op_col(object k, object l, object m)
        {
            return WeldeMex.values.symgetm_col(k, m, l);
        }          
        
        /// <summary>
        /// Passes the two sizes on as plain integers. The origin n is not subtracted here, unlike
        /// op_realloc.
        /// </summary>
        public static object sym_op_realloc(object k, object l, object m, object n)
        {
            return WeldeMex.values.sym_realloc(k, ((Lorrevex.DimVal)(l)).asDimlessInt(), ((Lorrevex.DimVal)(m)).asDimlessInt());
        }          
        
        /// <summary>
        /// Symbolic element set goes through function e with matrix, row, column and the new value
        /// k, as the one-index form does; the origin m is not passed.
        /// </summary>
        public static object sym_op_set_elem_2(object k, object l, object m, object n, object o)
        {
            return ((Function)(e)).Call_4<object, object, object, object, object>(l, n, o, k);
        }          
        
        /// <summary>
        /// One-index symbolic set, given the matrix l, the index n and the value k.
        /// </summary>
        public static object sym_op_set_elem_1(object k, object l, object m, object n)
        {
            return WeldeMex.values.sym_upd_elem1(l, n, k);
        }          
        
        /// <summary>
        /// Makes the same call through e as sym_op_set_elem_2.
        /// </summary>
        public static object sym_op_upd_elem_2(object k, object l, object m, object n, object o)
        {
            return ((Function)(e)).Call_4<object, object, object, object, object>(l, n, o, k);
        }          
        
        public static object sym_op_upd_elem_1(object k, object l, object m, object n)
        {
            return WeldeMex.values.sym_upd_elem1(l, n, k);
        }          
        
        /// <summary>
        /// Hands the matrix k, both indices and the origin l to symsubscript2, which receives the
        /// origin last.
        /// </summary>
        public static object sym_op_elem_2(object k, object l, object m, object n)
        {
            return WeldeMex.values.symsubscript2(k, m, n, l);
        }          

        public static object sym_op_elem_1(object k, object l, object m)
        {
            return WeldeMex.values.symsubscript1(k, m, l);
        }          
        
        /// <summary>
        /// Numeric update of column n - m in matrix l with the value k. It calls the instance
        /// setcolumn, while op_set_col calls the static mcd_setcolumn.
        /// </summary>
        public static object op_upd_col(object k, object l, object m, object n)
        {
            return ((Lorrevex.MatVal)(l)).setcolumn(((Lorrevex.DimVal)(n)).asDimlessInt() - ((Lorrevex.DimVal)(m)).asDimlessInt(), k);
        }          
        
        public static object op_set_col(object k, object l, object m, object n)
        {
            return Lorrevex.MatVal.mcd_setcolumn(l, ((Lorrevex.DimVal)(n)).asDimlessInt() - ((Lorrevex.DimVal)(m)).asDimlessInt(), k);
        }          
        
        /// <summary>
        /// Argument order differs from op_set_col: l is the origin and m the column, so the index
        /// is m - l.
        /// </summary>
        public static object op_col(object k, object l, object m)
        {
            return Lorrevex.MatVal.mcd_column(k, ((Lorrevex.DimVal)(m)).asDimlessInt() - ((Lorrevex.DimVal)(l)).asDimlessInt());
        }          
        
        /// <summary>
        /// Subtracts the origin n from both sizes, so sizes 3 and 4 with origin 1 become 2 and 3.
        /// </summary>
        public static object op_realloc(object k, object l, object m, object n)
        {
            var o = ((Lorrevex.DimVal)(n)).asDimlessInt();
            return Lorrevex.MatVal.realloc(k, ((Lorrevex.DimVal)(l)).asDimlessInt() - o, ((Lorrevex.DimVal)(m)).asDimlessInt() - o);
        }          
        
        /// <summary>
        /// Here m is the origin and n, o are the row and column. Origin 1 with indices 2 and 3
        /// writes cell (1, 2) of l with the value k.
        /// </summary>
        public static object op_set_elem_2(object k, object l, object m, object n, object o)
        {
            var p = ((Lorrevex.DimVal)(m)).asDimlessInt();
            return Lorrevex.MatVal.mcd_setm_2(l, ((Lorrevex.DimVal)(n)).asDimlessInt() - p, ((Lorrevex.DimVal)(o)).asDimlessInt() - p, k);
        }          
        
        public static object op_set_elem_1(object k, object l, object m, object n)
        {
            return Lorrevex.MatVal.mcd_setm_1(l, ((Lorrevex.DimVal)(n)).asDimlessInt() - ((Lorrevex.DimVal)(m)).asDimlessInt(), k);
        }          
        
        /// <summary>
        /// Same index arithmetic as op_set_elem_2, but it uses the matrix's own UpdateMatrixElement
        /// method instead of the static mcd_setm_2.
        /// </summary>
        public static object op_upd_elem_2(object k, object l, object m, object n, object o)
        {
            var p = ((Lorrevex.DimVal)(m)).asDimlessInt();
            return ((Lorrevex.MatVal)(l)).UpdateMatrixElement(((Lorrevex.DimVal)(n)).asDimlessInt() - p, ((Lorrevex.DimVal)(o)).asDimlessInt() - p, k);
        }          
        
        public static object op_upd_elem_1(object k, object l, object m, object n)
        {
            return ((Lorrevex.MatVal)(l)).UpdateVectorElement(((Lorrevex.DimVal)(n)).asDimlessInt() - ((Lorrevex.DimVal)(m)).asDimlessInt(), k);
        }          
        
        /// <summary>
        /// For reads, l is the origin and m, n the indices. Origin 0 with (2, 3) reads (2, 3) as
        /// given, and origin 1 reads (1, 2).
        /// </summary>
        public static object op_elem_2(object k, object l, object m, object n)
        {
            var o = ((Lorrevex.DimVal)(l)).asDimlessInt();
            return ((Lorrevex.DimVal)(k)).matrix_get_2(((Lorrevex.DimVal)(m)).asDimlessInt() - o, ((Lorrevex.DimVal)(n)).asDimlessInt() - o);
        }          
        
        /// <summary>
        /// One-index read: index m minus origin l.
        /// </summary>
        public static object op_elem_1(object k, object l, object m)
        {
            return ((Lorrevex.DimVal)(k)).matrix_get_1(((Lorrevex.DimVal)(m)).asDimlessInt() - ((Lorrevex.DimVal)(l)).asDimlessInt());
        }          
        
        /// <summary>
        /// Adds or subtracts the fraction l/m depending on the sign of the whole part k, so the
        /// fraction moves the value away from zero. For example, k = -2, l = 1, m = 4 gives -2.25,
        /// and k = 2 gives 2.25. A non-null result from lt_b selects the negative branch.
        /// </summary>
        public static object op_mixednum(object k, object l, object m)
        {
            var _match_expr_85 = McdRun.values.lt_b(k, Lorrevex.NumVal.ZeroPoly);
            switch (0)
            {
                case 0:
                    if (_match_expr_85 is object)
                    {
                        return Efi.Core.sub(k, Efi.Matrix.div(l, m));
                    }
                    else
                    {
                        return Efi.Core.@add(k, Efi.Matrix.div(l, m));
                    }
            }
        }          
        
        public static object unify(object k, object l)
        {
            return MplPrelude.values.as_type_of(k, l);
        }          
        
        /// <summary>
        /// Wraps k in a symbolic matrix value.
        /// </summary>
        public static object to_symbolic_vector(object k)
        {
            return new SolteBex.SMat(k);
        }          
        
        /// <summary>
        /// Evaluates function k over l with Efi.Plot.range_eval and wraps the result as a symbolic
        /// matrix.
        /// </summary>
        public static object sym_op_range_eval(object k, object l)
        {
            return new SolteBex.SMat(Efi.Plot.range_eval((Function)(k), l));
        }          
        
        /// <summary>
        /// l is used directly as the tail of the argument list, so the node's arguments are k
        /// followed by all elements of l.
        /// </summary>
        public static object sym_applyTagged(object k, object l)
        {
            return new SolteBex.App(symbol_applyT, new Cons(k, l));
        }          
        
        /// <summary>
        /// The Tagged builders keep their operands in the order given, all three of them after the
        /// operator symbol.
        /// </summary>
        public static object sym_op_divTagged(object k, object l, object m)
        {
            return new SolteBex.App(symbol_divT, new Cons(k, new Cons(l, new Cons(m, null))));
        }          
        
        public static object sym_op_multTagged(object k, object l, object m)
        {
            return new SolteBex.App(symbol_multT, new Cons(k, new Cons(l, new Cons(m, null))));
        }          
        
        public static object sym_op_subTagged(object k, object l, object m)
        {
            return new SolteBex.App(symbol_subT, new Cons(k, new Cons(l, new Cons(m, null))));
        }          
        
        public static object sym_op_addTagged(object k, object l, object m)
        {
            return new SolteBex.App(symbol_addT, new Cons(k, new Cons(l, new Cons(m, null))));
        }          
        
        public static object sym_op_negateTagged(object k, object l)
        {
            return new SolteBex.App(symbol_negateT, new Cons(k, new Cons(l, null)));
        }          
        
        /// <summary>
        /// The plain operator builders put their operands in order behind the matching symbol, for
        /// example sym_op_sub(x, y) gives App(symbol_sub, (x y)).
        /// </summary>
        public static object sym_op_div(object k, object l)
        {
            return new SolteBex.App(symbol_div, new Cons(k, new Cons(l, null)));
        }          
        
        public static object sym_op_mult(object k, object l)
        {
            return new SolteBex.App(symbol_mult, new Cons(k, new Cons(l, null)));
        }          
        
        public static object sym_op_sub(object k, object l)
        {
            return new SolteBex.App(symbol_sub, new Cons(k, new Cons(l, null)));
        }          
        
        public static object sym_op_add(object k, object l)
        {
            return new SolteBex.App(symbol_add, new Cons(k, new Cons(l, null)));
        }          
        
        public static object sym_op_negate(object k)
        {
            return new SolteBex.App(symbol_negate, new Cons(k, null));
        }          
        
        /// <summary>
        /// The head of the list becomes the function and the tail its arguments. An empty list
        /// throws "pattern match exception", and sym_op_apply behaves the same way.
        /// </summary>
        public static object sym_exp_op_apply(object k)
        {
            var _match_expr_97 = k;
            switch (0)
            {
                case 0:
                    if (_match_expr_97 == null)
                    {
                        throw new AppException("pattern match exception");
                    }
                    else
                    {
                        var l = (Cons)(_match_expr_97);
                        return new SolteBex.App(l.Field1, l.Field2);
                    }
            }
        }          
        
        public static object sym_op_apply(object k)
        {
            var _match_expr_99 = k;
            switch (0)
            {
                case 0:
                    if (_match_expr_99 == null)
                    {
                        throw new AppException("pattern match exception");
                    }
                    else
                    {
                        var l = (Cons)(_match_expr_99);
                        return new SolteBex.App(l.Field1, l.Field2);
                    }
            }
        }          
        
        /// <summary>
        /// sym_op_apply1 to sym_op_apply4 build an App of k over exactly that many arguments, in
        /// order.
        /// </summary>
        public static object sym_op_apply4(object k, object l, object m, object n, object o)
        {
            return new SolteBex.App(k, new Cons(l, new Cons(m, new Cons(n, new Cons(o, null)))));
        }          
        
        public static object sym_op_apply3(object k, object l, object m, object n)
        {
            return new SolteBex.App(k, new Cons(l, new Cons(m, new Cons(n, null))));
        }          
        
        public static object sym_op_apply2(object k, object l, object m)
        {
            return new SolteBex.App(k, new Cons(l, new Cons(m, null)));
        }          
        
        public static object sym_op_apply1(object k, object l)
        {
            return new SolteBex.App(k, new Cons(l, null));
        }          
        
        /// <summary>
        /// The value arrives as a function of one argument. It is called with null and the result
        /// is normalised with DimVal.as_result.
        /// </summary>
        public static object op_eval(object k)
        {
            var l = k;
            return Lorrevex.DimVal.as_result(((Function)(l)).Call_1<object, object>(null));
        }          
        
        /// <summary>
        /// Applies the function k to l and returns what it gives.
        /// </summary>
        public static object macro(object k, object l)
        {
            var m = k;
            return ((Function)(m)).Call_1<object, object>(l);
        }          
        
        /// <summary>
        /// Evaluates k, applies the unit l through apply_affine_unit, and formats the result with
        /// its own format string.
        /// </summary>
        public static object op_result_affine(object k, object l)
        {
            return result(McdRun.values.apply_affine_unit(op_eval(k), l), "Value {}");
        }          
        
        public static object divide_by_unit(object k, object l)
        {
            return Efi.Matrix.div(k, l);
        }          
        
        /// <summary>
        /// Evaluates k and divides the result by the unit l with Efi.Matrix.div before formatting
        /// it.
        /// </summary>
        public static object op_result_unit(object k, object l)
        {
            return result(divide_by_unit(op_eval(k), l), "Value {a b-1}");
        }          
        
        public static object op_result_eval(object k)
        {
            return result(op_eval(k), "a");
        }          
        
        /// <summary>
        /// Builds every delegate field before calling Update, because Update copies getrow6 and
        /// getcol7. Calling Update first would store null in op_matrow and op_matcol. The arity
        /// given to each DelegateFunction.make matches its delegate's parameter count.
        /// </summary>
        static values()
        {
            matrix0 = DelegateFunction.make(new F<object, object, object, object>(Efi.Matrix.matrix), 3);
            // a, b, c and d are raw delegates, not DelegateFunction wrappers, because dvpr,
            // sort_list and sort_by_indices bind their first argument through Function.closure.
            a = new F<object, object, object, object>(f);
            b = new F<object, object[], object>(h);
            c = new F<object, object[], object>(i);
            snd4 = DelegateFunction.make(new F<object, object>(MplPrelude.values.snd), 1);
            d = new F<object, object, object, object>(j);
            getrow6 = DelegateFunction.make(new F<object, object, object>(McdRun.values.getrow), 2);
            getcol7 = DelegateFunction.make(new F<object, object, object>(McdRun.values.getcol), 2);
            // e wraps sym_upd_elem2 with arity 4, and the two-index symbolic set and update
            // methods call it through Call_4.
            e = DelegateFunction.make(new F<object, object, object, object, object>(WeldeMex.values.sym_upd_elem2), 4);
            Update();
        }
    }
}
