/*
 * Turns a two-item argument list for a complex number into an ml:complex element built from
 * ml:real and ml:imag number elements. emitFullComplex walks the Mpl.Run.Cons cells by hand,
 * switching on each node's m_tag, and every mismatch throws the same AppException, so a caller
 * cannot tell which part was wrong. Parentheses around the real part are removed by rebuilding the
 * list and calling the method again. Once the shape matches, the real literal's token decides
 * whether an ml:real child is written.
 */
using System;
namespace SelveBex {
  public partial class values {
    /// <summary>
    /// Expects a two-element list: a real part (a literal, or parentheses around one) and an
    /// imaginary part, which must be an application of a function literal with tag 117 to exactly
    /// two arguments, the last a literal with tag 10. Any other shape throws AppException "pattern
    /// match exception".
    /// </summary>
    public static System.Object emitFullComplex(System.Object @as) {
      // args and @as refer to the same list; an empty (null) list falls through to the throw at
      // the end.
      System.Object args = @as;
      if(@as != null) {
        // Field1 of a cell is its element and Field2 is the rest of the list, with null ending the
        // list.
        Mpl.Run.Cons argsCell = ((Mpl.Run.Cons)(args));
        System.Object first = argsCell.Field1;
        // Only two shapes of real part are accepted: tag 0 (a Literal) and tag 2 (Parens). Every
        // other tag reaches the default throw.
        switch(((Mpl.Run.Tag)(first)).m_tag) {
          case 0:{
            SolteBex.Literal realLiteral = ((SolteBex.Literal)(first));
            System.Object rest = argsCell.Field2;
            if(rest != null) {
              Mpl.Run.Cons restCell = ((Mpl.Run.Cons)(rest));
              // The outer list must end right after the second item, so a list of three or more
              // items throws here.
              if(restCell.Field2 == null) {
                System.Object second = restCell.Field1;
                switch(((Mpl.Run.Tag)(second)).m_tag) {
                  case 4:{
                    SolteBex.App app = ((SolteBex.App)(second));
                    System.Object function = app.Field1;
                    // The applied function must itself be a Literal, and the token inside that
                    // Literal must carry tag 117.
                    switch(((Mpl.Run.Tag)(function)).m_tag) {
                      case 0:{
                        SolteBex.Literal functionLiteral = ((SolteBex.Literal)(function));
                        switch(((Mpl.Run.Tag)(functionLiteral.Field1)).m_tag) {
                          case 117:{
                            // appArgsCell.Field1 is kept for later, because the first argument of
                            // the application becomes the ml:imag value in both outputs.
                            System.Object appArgs = app.Field2;
                            if(appArgs != null) {
                              Mpl.Run.Cons appArgsCell = ((Mpl.Run.Cons)(appArgs));
                              System.Object appRest = appArgsCell.Field2;
                              if(appRest != null) {
                                Mpl.Run.Cons appRestCell = ((Mpl.Run.Cons)(appRest));
                                // The application must take exactly two arguments; the first
                                // becomes the imaginary value and the second is only checked for
                                // tag 10.
                                if(appRestCell.Field2 == null) {
                                  System.Object lastArg = appRestCell.Field1;
                                  // The last argument is only tested, never emitted. It must be a
                                  // Literal whose token has tag 10.
                                  switch(((Mpl.Run.Tag)(lastArg)).m_tag) {
                                    case 0:{
                                      SolteBex.Literal lastLiteral = ((SolteBex.Literal)(lastArg));
                                      switch(((Mpl.Run.Tag)(lastLiteral.Field1)).m_tag) {
                                        case 10:{
                                          // realIsZero holds whatever the comparison helper
                                          // returns; only its nullness is tested below, not its
                                          // value.
                                          System.Object realIsZero;
                                          switch(((Mpl.Run.Tag)(realLiteral.Field1)).m_tag) {
                                            case 3:{
                                              DorroNia.ITok intToken = ((DorroNia.ITok)(realLiteral.Field1));
                                              // Tag 3 tokens are compared with the integer 0
                                              // through the prelude's IsEqual.
                                              realIsZero = MplPrelude.values.IsEqual(intToken.Field1, 0);
                                              break;
                                              }
                                            case 5:{
                                              DorroNia.Float floatToken = ((DorroNia.Float)(realLiteral.Field1));
                                              // Tag 5 tokens are compared as text with "0.0", not
                                              // as numbers, so the result depends only on how the
                                              // token's text matches that string.
                                              realIsZero = DorroNia.values.stringEqual(floatToken.Field1, "0.0");
                                              break;
                                              }
                                            // A real token of any other tag sets realIsZero to
                                            // null, so the else branch always writes both the real
                                            // and the imaginary parts.
                                            default:{
                                              realIsZero = null;
                                              break;
                                              }
                                            }
                                          // A non-null comparison result leaves out ml:real, and
                                          // the element then carries only the imaginary number.
                                          if(realIsZero != null) {
                                            return emitTagged("ml:complex", null, emitXMLNum("ml:imag", appArgsCell.Field1));
                                            }
                                          else {
                                            // argsCell.Field1 is the same object as realLiteral,
                                            // so the real part is emitted from the original
                                            // literal. eTwo joins the two number elements into the
                                            // single content argument.
                                            return emitTagged("ml:complex", null, eTwo(emitXMLNum("ml:real", argsCell.Field1), emitXMLNum("ml:imag", appArgsCell.Field1)));
                                            }
                                          }
                                        default:{
                                          throw new Mpl.Run.AppException("pattern match exception");
                                          }
                                        }
                                      }
                                    default:{
                                      throw new Mpl.Run.AppException("pattern match exception");
                                      }
                                    }
                                  }
                                else {
                                  throw new Mpl.Run.AppException("pattern match exception");
                                  }
                                }
                              else {
                                throw new Mpl.Run.AppException("pattern match exception");
                                }
                              }
                            else {
                              throw new Mpl.Run.AppException("pattern match exception");
                              }
                            }
                          default:{
                            throw new Mpl.Run.AppException("pattern match exception");
                            }
                          }
                        }
                      default:{
                        throw new Mpl.Run.AppException("pattern match exception");
                        }
                      }
                    }
                  default:{
                    throw new Mpl.Run.AppException("pattern match exception");
                    }
                  }
                }
              else {
                throw new Mpl.Run.AppException("pattern match exception");
                }
              }
            else {
              throw new Mpl.Run.AppException("pattern match exception");
              }
            }
          // Parens holds its inner expression in Field1; the second list item must still be the
          // last one.
          case 2:{
            SolteBex.Parens parens = ((SolteBex.Parens)(first));
            System.Object rest = argsCell.Field2;
            if(rest != null) {
              Mpl.Run.Cons restCell = ((Mpl.Run.Cons)(rest));
              if(restCell.Field2 == null) {
                // This rebuilds the two-item list as (inner expression, second item) and matches
                // it again. For example, ((5)) loses one Parens on each call until a Literal is
                // reached, and any other inner shape throws on the recursive call.
                return emitFullComplex(new Mpl.Run.Cons(parens.Field1, new Mpl.Run.Cons(restCell.Field1, null)));
                }
              else {
                throw new Mpl.Run.AppException("pattern match exception");
                }
              }
            else {
              throw new Mpl.Run.AppException("pattern match exception");
              }
            }
          default:{
            throw new Mpl.Run.AppException("pattern match exception");
            }
          }
        }
      else {
        // A null argument list cannot be matched, so the method throws instead of returning an
        // empty element.
        throw new Mpl.Run.AppException("pattern match exception");
        }
      }
    }
  }
