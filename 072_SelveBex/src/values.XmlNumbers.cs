/*
 * Emits numeric literal expressions by passing as_, null and an emitted number payload to
 * emitTaggedInl. emitXMLNum accepts three shapes: a bare literal, a parenthesised literal, or a
 * parenthesised application of a literal with tag 120 to one literal argument. In the last shape
 * the argument's token goes through negToken first. emitXMLNum then hands every token to
 * emitXMLNumToken, which picks the payload encoding by token type. Any other shape or token type
 * raises AppException("pattern match exception").
 */
namespace SelveBex
{
    using Mpl.Run;
    using SolteBex;
    using DorroNia;
    using ObriDex;
    
    public partial class values
    {
        /// <summary>
        /// Turns as_ into a string with ObriDex int_to_str, called as a one-argument Function
        /// value, and hands that string to emitString.
        /// </summary>
        public static object fs(object as_)
        {
            return 
                emitString(
                    ((Function)(ObriDex.values.int_to_str))
                        .Call_1<object, object>(as_));
        }
        
        /// <summary>
        /// Chooses the payload by the token's runtime type; every accepted branch passes it to
        /// emitTaggedInl with as_ and a null second argument.
        /// </summary>
        public static object emitXMLNumToken(object as_, object by_)
        {
            object token = by_;
            if (token is ITok)
            {
                // ITok payloads go through emitInt, invoked as a Function value with Field1 as its
                // only argument.
                ITok I=((ITok)(token));
                return 
                    emitTaggedInl(
                        as_, 
                        null, 
                        ((Function)(emitInt)).Call_1<object, object>(I.Field1));
            }
            else if (token is BigITok)
            {
                // BigITok and Float give their Field1 to emitString instead of emitInt.
                BigITok I=((BigITok)(token));
                return emitTaggedInl(as_, null, emitString(I.Field1));
            }
            else if (token is Float)
            {
                Float F=((Float)(token));
                return emitTaggedInl(as_, null, emitString(F.Field1));
            }
            else
            {
                // Any other token type, including null, fails here because every is-check is
                // false.
                throw new AppException("pattern match exception");
            }
            
        }
        
        public static object emitXMLNum(object as_, object by_)
        {
            object expr = by_;
            if (expr is Literal)
            {
                Literal L=((Literal)(expr));
                // A bare literal's token is emitted unchanged.
                return emitXMLNumToken(as_, L.Field1);
            }
            else if (expr is Parens)
            {
                Parens P=((Parens)(expr));
                object inner = P.Field1;
                if (inner is App)
                {
                    App A=((App)(inner));
                    object head = A.Field1;
                    if (head is Literal)
                    {
                        Literal L=((Literal)(head));
                        // Only a head literal whose Tag has m_tag 120 is accepted. The cast throws
                        // InvalidCastException, not AppException, when Field1 is not a Tag.
                        if (((Tag)L.Field1).m_tag == 120)
                        {
                            object args = A.Field2;
                            if (args is Cons)
                            {
                                Cons T=((Cons)(args));
                                // A null Field2 means the argument list has exactly one element.
                                // For example, Parens(App(Literal tagged 120, [Literal t])) emits
                                // negToken(t).
                                if (T.Field2 == null)
                                {
                                    object arg = T.Field1;
                                    if (arg is Literal)
                                    {
                                        Literal L2=((Literal)(arg));
                                        return(
                                            emitXMLNumToken(
                                                as_, 
                                                SolteBex.values.negToken(L2.Field1)));
                                    }
                                    else
                                    {
                                        throw new AppException("pattern match exception");
                                    }
                                    
                                }
                                else
                                {
                                    throw new AppException("pattern match exception");
                                }
                                
                            }
                            else
                            {
                                throw new AppException("pattern match exception");
                            }
                            
                        }
                        else
                        {
                            throw new AppException("pattern match exception");
                        }
                        
                    }
                    else
                    {
                        throw new AppException("pattern match exception");
                    }
                    
                }
                else if (inner is Literal)
                {
                    // A parenthesised plain literal is emitted exactly like a bare one, with no
                    // negation.
                    Literal L2=((Literal)(inner));
                    return emitXMLNumToken(as_, L2.Field1);
                }
                else
                {
                    throw new AppException("pattern match exception");
                }
                
            }
            else
            {
                // Expressions other than Literal or Parens, including null, are rejected.
                throw new AppException("pattern match exception");
            }
            
        }
    }
}
