/*
 * Classifies tokens and builds parser pieces for an expression parser, and provides list and tree
 * helpers for parsed expressions. Truth values follow one convention throughout: any non-null
 * result (usually Mpl.Run.True.singleton) means true, and null means false. So predicates are
 * tested with "!= null" and combined by short-circuiting on null. The operator tests are derived
 * from binding powers compared with each mode's defaults, while the parser helpers are built only
 * from pBind, pAlt, pempty and pFail. The fold at the end walks an expression tree by tag and
 * feeds each leaf token to a caller-supplied folder.
 */
namespace SolteBex {
public partial class values {
/// <summary>
/// Gives true only for tokens whose tag is 139 through 144 inclusive, and null for every other tag.
/// The token must be an Mpl.Run.Tag, because the cast throws otherwise.
/// </summary>
public static object is_mc_relation(object token){
                                        switch (((Mpl.Run.Tag)(token)).m_tag) {
                                        case 139:
                                        case 140:
                                        case 141:
                                        case 142:
                                        case 143:
                                        case 144:
                                          return Mpl.Run.True.singleton;
                                        }
                                        return null;
                                        }
/// <summary>
/// A token counts as taking a right operand exactly when its right binding power in this mode
/// differs from the mode's default. IsEqual's result is negated with the runtime's own not, so the
/// null/non-null convention carries through.
/// </summary>
public static object takes_right_operand(object mode,object token){
                                                  return MplPrelude.values.@not((MplPrelude.values.IsEqual(rbp(mode, token), default_rbp(mode))));
                                                  }
/// <summary>
/// Mirrors takes_right_operand using left binding powers. Infix and postfix tokens are expected to
/// have a non-default lbp.
/// </summary>
public static object takes_left_operand(object mode,object token){
                                                 return MplPrelude.values.@not((MplPrelude.values.IsEqual(lbp(mode, token), default_lbp(mode))));
                                                 }
public static object is_op(object mode,object token){
                                    int modeTag= ((Mpl.Run.Tag)(mode)).m_tag;
                                    // Only mode tags 1 through 4 are considered here. Any other
                                    // mode makes every token a non-operator without consulting
                                    // binding powers.
                                    if (modeTag < 1 || modeTag > 4) {
                                    return null;
                                    }
                                    // The conditional is a short-circuit AND. In modes that treat
                                    // these relations as functions, a relation token is rejected
                                    // before its binding powers are checked, even when those
                                    // powers are non-default.
                                    if ((treat_mc_relations_as_functions(mode) != null ? is_mc_relation(token) : null) != null) {
                                    return null;
                                    }
                                    if (takes_left_operand(mode,token) != null) {
                                    return Mpl.Run.True.singleton;
                                    }
                                    // Reached only when the left test failed, so a prefix-only
                                    // operator is still recognised through its right binding
                                    // power.
                                    return takes_right_operand(mode,token);
                                    }
public static object parseAxiomTop(object text){
                                                 // Lexes the whole text in Axiom mode and places a
                                                 // T_AXIOM_RESULT token in front of the token list,
                                                 // then parses the combined list in the same mode.
                                                 return parseAnyTokens((DorroNia.Axiom.singleton),new Mpl.Run.Cons((DorroNia.T_AXIOM_RESULT.singleton),(DorroNia.values.lexAnyString((DorroNia.Axiom.singleton),text))));
                                                 }
/// <summary>
/// Removes up to count elements equal to expr under expr_eq, scanning from the front and keeping
/// the order of the rest. Cells before the last removal are rebuilt, and the tail after it is
/// returned shared. For example, with count 1, a list [a, x, x] gives [a, x]. If there are fewer
/// matches than count, all of them are removed. The count must be a boxed int.
/// </summary>
public static object remove_n_exprs(object count,object expr,object exprs){
                                                          if ((int)count == 0) {
                                                          return exprs;
                                                          }
                                                          // When the list runs out before count reaches zero,
                                                          // the result simply ends here rather than failing.
                                                          if (exprs == null) {
                                                          return null;
                                                          }
                                                          Mpl.Run.Cons cell= ((Mpl.Run.Cons)(exprs));
                                                          if (expr_eq(expr,(cell.Field1)) != null) {
                                                          return remove_n_exprs((MplPrelude.values.SubtractInts(count,1)),expr,(cell.Field2));
                                                          }
                                                          return new Mpl.Run.Cons((cell.Field1),remove_n_exprs(count,expr,(cell.Field2)));
                                                          }
/// <summary>
/// Linear recursive search with expr_eq. An empty list gives null.
/// </summary>
public static object expr_in(object expr,object exprs){
                                               if (exprs != null) {
                                               Mpl.Run.Cons cell= ((Mpl.Run.Cons)(exprs));
                                               if (expr_eq(expr,(cell.Field1)) != null) {
                                               return Mpl.Run.True.singleton;
                                               }
                                               return expr_in(expr,(cell.Field2));
                                               }
                                               return null;
                                               }
/// <summary>
/// Multiplies expr by the imaginary unit while keeping at most one factor of it. If expr is a
/// product whose operand list already holds the unit, one unit is removed and the remaining product
/// is negated, since i·i = −1. So a product of [i, y] becomes negative(multiplyx([y])). Otherwise
/// the unit is prepended to the operands.
/// </summary>
public static object timesI(object expr){
                                    if (((Mpl.Run.Tag)(expr)).m_tag == 4) {
                                    App app= ((App)(expr));
                                    // Matches only an App whose function is a Literal (tag 0)
                                    // carrying a token of tag 117. Any other App, and every
                                    // non-App, falls through to the wrapping step below.
                                    if (((Mpl.Run.Tag)(app.Field1)).m_tag == 0 && ((Mpl.Run.Tag)(((Literal)(app.Field1)).Field1)).m_tag == 117) {
                                    object imaginaryUnit= new Literal((DorroNia.TImagUnit.singleton));
                                    if (expr_in(imaginaryUnit,(app.Field2)) != null) {
                                    return negative(multiplyx(remove_n_exprs(1,imaginaryUnit,(app.Field2))));
                                    }
                                    return multiplyx(new Mpl.Run.Cons(imaginaryUnit,(app.Field2)));
                                    }
                                    }
                                    // Any expression not recognised above is wrapped as a
                                    // one-operand T_MULT application and run through again, so the
                                    // product rules handle it.
                                    return timesI(new App(new Literal(DorroNia.T_MULT.singleton),new Mpl.Run.Cons(expr,null)));
                                    }
public static object successor(object expr){
                                         // Builds expr + 1 through @add, with the constant as an
                                         // integer-token literal.
                                         return @add(expr,new Literal(new DorroNia.ITok(1)));
                                         }
public static object parse_nary(object mode,object delimiterOption,object op){
                                                      // Parses operands at op's own right binding power,
                                                      // separated by tokens equal to op, with
                                                      // delimiterOption passed to pDelimited. The operand
                                                      // list is then passed to the builder that
                                                      // anonymous1920 returns for the operator literal.
                                                      return pbuild(pDelimited(parse(mode,rbp(mode,op)),delimiterOption,pMatchTok(op)),((Mpl.Run.Function)anonymous1920).Call_1<object,object>(new Literal(op)));
                                                      }
public static object pOneOrMore(object parser){
                                           // Runs parser once, then hands its result to a
                                           // continuation closure that captures parser, so any
                                           // later repetitions use the same parser.
                                           return pBind(parser,Mpl.Run.Function.closure<object>(av, parser, 2));
                                           }
public static object da(object parser,object first){
                                                // Runs pZeroOrMore(parser) after an already-parsed
                                                // first value, continuing with a closure that
                                                // captures that first value.
                                                return pBind(pZeroOrMore(parser),Mpl.Run.Function.closure<object>(au, first, 2));
                                                }
public static object db(object first,object rest){
                                                // Succeeds without consuming input, yielding first
                                                // consed onto the rest.
                                                return pempty(new Mpl.Run.Cons(first,rest));
                                                }
public static object pMaybe(object parser){
                                      // pAlt tries the bound parser first. If it fails, the
                                      // pempty(null) branch succeeds with null, so pMaybe itself
                                      // never fails and null stands for "nothing parsed".
                                      return pAlt(pBind(parser,aw),pempty((null)));
                                      }
public static object dc(object value){
                                  // Wraps a parsed value in Just and returns it without consuming
                                  // input, which separates a successful match from the null
                                  // alternative in pMaybe.
                                  return pempty(new MplPrelude.Just(value));
                                  }
public static object pMatchIfNot(object predicate){
                                           // Consumes one token via getToken and passes it to a
                                           // continuation capturing the predicate, so the token is
                                           // read before it is tested.
                                           return pBind(getToken,Mpl.Run.Function.closure<object>(ax, predicate, 2));
                                           }
public static object dd(object predicate,object token){
                                                // The token is accepted only when the predicate
                                                // yields null. Otherwise the parser fails with
                                                // pFail.
                                                if (MplPrelude.values.@not(((Mpl.Run.Function)predicate).Call_1<object,object>(token)) != null) {
                                                return pempty(token);
                                                }
                                                return pFail;
                                                }
public static object pMatchNotTok(object token){
                                            // The predicate is whatever tok_eq10 returns when
                                            // called with the target token. pMatchIfNot then
                                            // accepts any token for which that predicate is false.
                                            return pMatchIfNot(((Mpl.Run.Function)tok_eq10).Call_1<object,object>(token));
                                            }
/// <summary>
/// Same recursive membership test as expr_in, but compares with tok_eq. An empty list gives null.
/// </summary>
public static object tok_in(object token,object tokens){
                                              if (tokens != null) {
                                              Mpl.Run.Cons cell= ((Mpl.Run.Cons)(tokens));
                                              if (tok_eq(token,(cell.Field1)) != null) {
                                              return Mpl.Run.True.singleton;
                                              }
                                              return tok_in(token,(cell.Field2));
                                              }
                                              return null;
                                              }
public static object putBack(object token){
                                       // Wraps the token in an OP_PUTBACK_TOKEN value and passes
                                       // it to pusher.
                                       return pusher(new OP_PUTBACK_TOKEN(token));
                                       }
public static object parseLiteralToken(object mode,object text){
                                                     // Lexes the entire string in the given mode and
                                                     // wraps whatever lexAllFromString returns in a
                                                     // single Literal node.
                                                     return new Literal(DorroNia.values.lexAllFromString(mode,text));
                                                     }
public static object anyMatrixElemTrue(object predicate,object value){
                                                     // Non-matrix values go through as_matrix first, so
                                                     // the scan below always works on a matrix. An empty
                                                     // matrix skips both loops and gives null.
                                                     object matrix= McdRun.values.as_matrix(value);
                                                     int cols= (int)McdRun.values.cols(matrix);
                                                     int rows= (int)McdRun.values.rows(matrix);
                                                     // Scans row by row and returns on the first element
                                                     // that satisfies the predicate, so later elements
                                                     // are never evaluated.
                                                     for (int row= 0; row < rows; row++) {
                                                     for (int col= 0; col < cols; col++) {
                                                     if (((Mpl.Run.Function)predicate).Call_1<object,object>(((Lorrevex.MatVal)matrix).mcd_get_2((uint)row,(uint)col)) != null) {
                                                     return Mpl.Run.True.singleton;
                                                     }
                                                     }
                                                     }
                                                     return null;
                                                     }
public static object anyTrue(object predicate,object items){
                                               // Recursive any over a cons list that stops at the
                                               // first non-null predicate result. An empty list
                                               // gives null.
                                               if (items != null) {
                                               Mpl.Run.Cons cell= ((Mpl.Run.Cons)(items));
                                               if (((Mpl.Run.Function)predicate).Call_1<object,object>((cell.Field1)) != null) {
                                               return Mpl.Run.True.singleton;
                                               }
                                               return anyTrue(predicate,(cell.Field2));
                                               }
                                               return null;
                                               }
public static object foldTokens(object folder,object seed,object expr){
                                                      // Entry point for folding over every leaf token of
                                                      // an expression. It starts df with the given seed.
                                                      return df(folder,seed,expr);
                                                      }
public static object de(object folder,object acc,object exprs){
                                                // Folds left over a list of sub-expressions. Each
                                                // element goes through a closure that captures
                                                // folder, so nested nodes are walked recursively in
                                                // list order.
                                                return MplPrelude.values.foldl(Mpl.Run.Function.closure<object>(ay, folder, 3),acc,exprs);
                                                }
public static object df(object folder,object acc,object expr){
                                                // Dispatches on the node tag. Leaves (tag 0) call
                                                // folder with the token first and the accumulator
                                                // second. Container nodes thread the accumulator
                                                // through their children from left to right.
                                                switch (((Mpl.Run.Tag)(expr)).m_tag) {
                                                case 0:
                                                  return ((Mpl.Run.Function)folder).Call_2<object,object,object>((((Literal)(expr)).Field1),acc);
                                                case 1:
                                                  return de(folder,acc,(((Seq)(expr)).Field1));
                                                case 2:
                                                  return df(folder,acc,(((Parens)(expr)).Field1));
                                                case 3:
                                                  return de(folder,acc,MplPrelude.values.VectorFromList(((Lorrevex.MatVal)(((SMat)(expr)).Field1)).PackObjects()));
                                                case 4:
                                                  App app= ((App)(expr));
                                                  // The function part is folded before the arguments,
                                                  // by consing it onto the argument list.
                                                  return de(folder,acc,new Mpl.Run.Cons((app.Field1),(app.Field2)));
                                                case 5:
                                                  SLam lambda= ((SLam)(expr));
                                                  // The lambda's Field1 list is folded first, and its
                                                  // result is the starting accumulator for the body in
                                                  // Field2.
                                                  return df(folder,de(folder,acc,(lambda.Field1)),(lambda.Field2));
                                                case 6:
                                                  return df(folder,acc,(((SThunk)(expr)).Field1));
                                                case 7:
                                                  return de(folder,acc,(((SList)(expr)).Field1));
                                                case 8:
                                                  // Unzipping the piecewise pairs gives two lists.
                                                  // Every first component is folded before any second
                                                  // component, not pair by pair.
                                                  object[] pieces= ((object[])(((Mpl.Run.Function)MplPrelude.values.UnzipPairsResult).Call_1<object,object>((((SPiecewise)(expr)).Field1))));
                                                  return de(folder,de(folder,acc,(pieces[ 0 ])),(pieces[ 1 ]));
                                                case 9:
                                                  return de(folder,acc,(((Progn)(expr)).Field1));
                                                case 11:
                                                  // Only Field1 of the pair is visited. Field2
                                                  // contributes no tokens.
                                                  return df(folder,acc,(((SNPair)(expr)).Field1));
                                                case 12:
                                                  SVec vector= ((SVec)(expr));
                                                  return de(folder,acc,new Mpl.Run.Cons((vector.Field1),(vector.Field2)));
                                                // Tag 10 and any unlisted tag return the accumulator
                                                // unchanged, so such nodes contribute no tokens.
                                                default:
                                                  return acc;
                                                }
                                                }
}
}
