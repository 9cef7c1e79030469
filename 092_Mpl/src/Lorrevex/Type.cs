/*
 * Represents type signatures as trees of constants, variables, applications and products of
 * powers, parses signature strings into such trees, and prints them back. Parse creates a Lexer,
 * which turns the string into one-character token classes, and a recursive-descent Parser, which
 * pushes finished subtrees onto a Factory stack; the Factory's New methods pop them back in push
 * order to build applications, tuples and products. Functions, lists and tuples all become
 * Application nodes whose operator is a Constant named ">", "[]" or "()", so most code dispatches
 * on Root, the first character of the operator name. Printer and its subclass Formatter walk the
 * tree through the Visitor: Printer writes reparseable syntax, and Formatter writes a readable
 * form that renames variables and hands the constant part of products to a UnitSystem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Lorrevex
{
    //
    // Representation of a computational type.
    //
    //  CLASS                   CONCRETE SYNTAX
    //  -------------------     -----------------------------------------
    //  Constant                id
    //  Variable                tx
    //  Tuple                   (typ1, typ2, ... typN)
    //  List                    [typ]
    //  Function                typ1->typ2
    //  Application             typ0 typ1 typ2 ... typN
    //  (Unit)                  {}
    //  (Power)                 {t1 ... tN c1 ... cN}
    //
    [Serializable]
    public abstract class Type
    {
        //
        // The visitor pattern: recursive traversal of type structure.
        //
        public abstract void Accept(Visitor v);
        //
        // Abstract operations.
        //
        public abstract string Name { get; }
        //
        // Type structure operations.
        //
        public char Root { get { return Name[0]; } }
        //
        // Static helpers.
        //
        static private Product.Power[] Take(Product.Power[] array, int start, int count)
        {
            // Asking for the whole range returns the same array without copying, so when a Product
            // has no constants its Variables property hands back the live Powers array itself.
            if (start == 0 && count == array.Length)
            {
                return array;
            }
            // Copies count entries beginning at start into a new array; for example, start 2 and
            // count 3 copy array[2], array[3] and array[4].
            Product.Power[] items = new Product.Power[count];
            for (int j1 = 0, j2 = start; j1 < count; ++j1, ++j2)
            {
                items[j1] = array[j2];
            }
            return items;
        }
        //
        // Computed by subclasses and extensions.
        //
        public virtual bool IsImplicitArgument { get { return false; } }
        /// <summary>
        /// Only valid on Application instances, because the cast throws for any other type; index 0
        /// is the operator and indexes 1 through Arity are the operands.
        /// </summary>
        public Type this[int operand]
        {
            get
            {
                Application app = (Application)this;
                //
                // Index zero is application operator,
                // otherwise operand index starts with one.
                //
                return operand == 0 ? app.Operator : app.Operands[operand - 1];
            }
            set
            {
                Application app = (Application)this;
                //
                // Index zero is application operator,
                // otherwise operand index starts with one.
                //
                if (operand == 0)
                {
                    app.Operator = value;
                }
                else
                {
                    app.Operands[operand - 1] = value;
                }
            }
        }
        //
        // Get the primary dimensionality of a type.
        //
        // Walk type structure unwrapping
        // type constructs as we go.
        //
        public Lorrevex.Type.Product GetDimensionTypeProduct()
        {
            // Unwraps applications whose operator begins with F, R or V by one level, and those
            // beginning with M repeatedly, stopping on their first operand. A product is returned
            // as is and a non-product is wrapped as a single power. For example, "V {a}" yields
            // the product {a}, and "F Meter" yields a product holding Meter to the power 1.
            // Anything else, including a bare constant whose name starts with one of those
            // letters, yields null.
            Lorrevex.Type t = this;
            for (; ; )
            {
                switch (t.Root)
                {
                    case 'F':
                    case 'R':
                    case 'V':
                        if (!(t is Application))
                        {
                            return null;
                        }
                        t = t[1];
                        break;
                    case 'M':
                        if (!(t is Application))
                        {
                            return null;
                        }
                        t = t[1];
                        // continue skips the wrapping below, so an M wrapper keeps unwrapping
                        // until it reaches a product or one of the other roots.
                        continue;
                    case '{':
                        return (Lorrevex.Type.Product)t;
                    default:
                        return null;
                }
                if (t is Lorrevex.Type.Product)
                {
                    return (Lorrevex.Type.Product)t;
                }
                Lorrevex.Type.Product.Power[] powers = { new Lorrevex.Type.Product.Power {
                                                        Base = t, Exponent = 1 }
                                                  };
                // The second argument is the variable count, so a lone Variable becomes one
                // variable power, while a constant or application becomes one constant power.
                return new Lorrevex.Type.Product(powers, t is Lorrevex.Type.Variable ? 1 : 0);
            }
        }
        //
        // String conversions.
        //
        public override string ToString()
        {
            // Uses the concrete-syntax Printer, so the result can be fed back to Parse.
            StringBuilder b = new StringBuilder(256);
            Accept(new Printer(b));
            return b.ToString();
        }
        //
        // Concrete to abstract syntax.
        //
        private class Lexer
        {
            //
            // Private state.
            //
            private string m_src;
            private int m_off;
            //
            // Construction.
            //
            public Lexer(string signature)
            {
                // The '$' sentinel marks the end of input. GetToken never advances past it, so
                // further calls keep returning '$', and the letter and digit scans always stop
                // there.
                m_src = signature + '$';
                m_off = 0;
            }
            //
            // Lexical analysis state machine for signature.
            //
            // Tokens are strings that start with letters and end with
            // letters or digits, strings consisting of digits only,
            // or other punctuation, with the following special cases:
            //
            // a   Lowercase identifier (e.g. 't62');
            // C   Capitalized identifier (e.g. 'Dimensionless');
            // i   Integer literal;
            // >   Arrow.
            //
            public char GetToken(out string lexeme)
            {
                char token = m_src[m_off];
                // Leading whitespace is skipped. This relies on the sentinel not being whitespace,
                // so the loop cannot run off the string.
                while (char.IsWhiteSpace(token))
                {
                    token = m_src[++m_off];
                }
                int start = m_off;
                if (true == char.IsLetter(token))
                {
                    // An identifier is a letter followed by letters or digits, and the case of its
                    // first letter picks the token class: "t62" gives 'a' and "Dimensionless"
                    // gives 'C'.
                    while (char.IsLetterOrDigit(m_src[++m_off]))
                        ;
                    token = char.IsUpper(token) ? 'C' : 'a';
                }
                else if (true == char.IsDigit(token))
                {
                    // A run of digits becomes token 'i', and the lexeme holds its text for
                    // int.Parse in ParseExponent.
                    while (char.IsDigit(m_src[++m_off]))
                        ;
                    token = 'i';
                }
                else if ('-' == token)
                {
                    // "->" becomes the '>' token, and advancing start makes its lexeme just ">". A
                    // '-' not followed by '>' has already been consumed and stays a '-' token,
                    // which ParseExponent reads as a negative sign.
                    if ('>' == m_src[++m_off])
                    {
                        ++m_off;
                        ++start;
                        token = '>';
                    }
                }
                else if ('$' != token)
                {
                    // Any other character is a one-character token that stands for itself. At the
                    // sentinel the offset is not advanced, so the lexeme is empty.
                    ++m_off;
                }
                lexeme = m_src.Substring(start, m_off - start);
                return token;
            }
        }
        private class Parser
        {
            //
            // Private state.
            //
            private Lorrevex.Type.Factory m_fac;
            private Lorrevex.Type.Lexer m_lex;
            /// <summary>
            /// m_tok holds the one-token lookahead, and '$' means nothing is buffered; at end of
            /// input the lexer keeps returning '$', so refetching is harmless.
            /// </summary>
            private char m_tok;
            /// <summary>
            /// m_val is the lexeme of the most recently fetched token, and it stays valid after
            /// that token is consumed because consuming does not fetch again.
            /// </summary>
            private string m_val;
            //
            // Construction.
            //
            public Parser(string signature)
            {
                m_fac = new Lorrevex.Type.Factory();
                m_lex = new Lorrevex.Type.Lexer(signature);
                m_tok = '$';
                m_val = null;
            }
            //
            // Recursive descent parse of signature (EBNF).
            //
            // Parse:   ParseApplication [ '->' Parse ]
            //
            public Lorrevex.Type Parse()
            {
                // Because the range is parsed by recursing into Parse, arrows group to the right:
                // "a->b->c" becomes a->(b->c).
                Lorrevex.Type left = ParseApplication();

                if (GetNextTokenIf(">"))
                {
                    return m_fac.NewFunction(left, Parse());
                }
                return left;
            }
            //
            // Parse:   ParseAtomic {ParseAtomic}
            //
            private Lorrevex.Type ParseApplication()
            {
                // The first atomic is the operator, and each following atomic that starts with a
                // name, '{', '[' or '(' is pushed as an operand. For example, "V {a}" gives
                // Application(V, [{a}]).
                Lorrevex.Type func = ParseAtomic();
                int args = 0;

                while (IsNextToken("Ca{[("))
                {
                    m_fac.Push(ParseAtomic());
                    ++args;
                }
                if (0 == args)
                {
                    // With no operands the atom is returned unwrapped, so "Meter" stays a Constant
                    // rather than an application with zero arguments.
                    return func;
                }
                // Pops exactly the args operands pushed above, in their source order.
                return m_fac.NewApplication(func, args);
            }
            //
            // Parse:   cons
            //          var
            //          Tuple
            //          List
            //          Power
            //
            private Lorrevex.Type ParseAtomic()
            {
                switch (GetNextToken())
                {
                    case 'C':
                        return m_fac.NewConstant(m_val);
                    case 'a':
                        return m_fac.NewVariable(m_val);
                    case '{':
                        int variables = 0;
                        int constants = 0;
                        // Lowercase entries are only read before the first capitalized one, which
                        // matches Product's layout of variables first and constants after.
                        while (IsNextToken("a"))
                        {
                            // Each entry pushes its base and then its boxed exponent, taking two
                            // stack slots, which NewProduct pops back in pairs.
                            m_fac.Push(ParseAtomic(), ParseExponent());
                            ++variables;
                        }
                        while (IsNextToken("C"))
                        {
                            m_fac.Push(ParseAtomic(), ParseExponent());
                            ++constants;
                        }
                        SkipToken('}');
                        // For example, "{a -1 Meter 2}" gives variables 1 and constants 1, with
                        // powers [(a, -1), (Meter, 2)].
                        return m_fac.NewProduct(variables, constants);
                    case '[':
                        Lorrevex.Type l = Parse();
                        SkipToken(']');
                        return m_fac.NewList(l);
                    case '(':
                        // "()" is the empty tuple and becomes the constant "()".
                        if (GetNextTokenIf(")"))
                        {
                            return m_fac.NewTuple(0);
                        }
                        // A single parenthesized item comes back unchanged from NewTuple, so
                        // parentheses also serve for grouping, as in "(a->b)->c".
                        int operands = 1;
                        m_fac.Push(Parse());
                        while (GetNextTokenIf(","))
                        {
                            m_fac.Push(Parse());
                            ++operands;
                        }
                        SkipToken(')');
                        return m_fac.NewTuple(operands);
                    default:
                        // Any token that cannot start an atomic, including the end sentinel,
                        // raises a plain Exception.
                        throw new Exception("ParseAtomic: syntax error");
                }
            }
            //
            // Parse:   ['-'] [i]
            //
            private int ParseExponent()
            {
                // The exponent defaults to 1, a '-' negates it, and a following integer multiplies
                // it: "-2" gives -2, "3" gives 3, "-" alone gives -1, and nothing gives 1.
                int exp = 1;

                if (GetNextTokenIf("-"))
                {
                    exp = -exp;
                }
                if (GetNextTokenIf("i"))
                {
                    // m_val still holds the digits fetched as lookahead by IsNextToken, because
                    // GetNextTokenIf only clears m_tok.
                    exp *= int.Parse(m_val);
                }
                return exp;
            }
            //
            // Token match routines:
            //
            // IsNextToken  is the next token one of these?
            // GetNextToken  returns current token and fetches next token.
            // GetNextTokenIf  consumes next token if it is one of these.
            // SkipToken  consumes the next token and doesn't return it.
            //
            private bool IsNextToken(string tokens)
            {
                // The next token is fetched lazily, only when nothing is buffered.
                if ('$' == m_tok)
                {
                    m_tok = m_lex.GetToken(out m_val);
                }
                // Membership in a set of token classes; the end sentinel '$' is in none of the
                // sets used, so the loops that call this stop at end of input.
                return -1 != tokens.IndexOf(m_tok);
            }
            private char GetNextToken()
            {
                // A buffered lookahead is returned and the buffer cleared; otherwise a fresh token
                // is read straight from the lexer.
                if ('$' != m_tok)
                {
                    char result = m_tok;
                    m_tok = '$';
                    return result;
                }
                return m_lex.GetToken(out m_val);
            }
            private bool GetNextTokenIf(string tokens)
            {
                if (IsNextToken(tokens))
                {
                    // Consuming only clears the buffer, leaving m_val for the caller to read.
                    m_tok = '$';
                    return true;
                }
                return false;
            }
            private void SkipToken(char token)
            {
                GetNextToken();
            }
        }
        //
        // Named and numbered types.
        //
        // m_nam  identifier used to bind or reference this type.
        //
        [Serializable]
        public abstract class Named : Lorrevex.Type, IComparable
        {
            //
            // IComparable overrides.
            //
            public override int GetHashCode()
            {
                // The hash and equality both use only the identifier, so a Constant and a Variable
                // with the same name hash and compare as equal.
                return m_nam.GetHashCode();
            }
            public override bool Equals(object o)
            {
                return m_nam.Equals(((Named)o).m_nam);
            }
            public virtual int CompareTo(object o)
            {
                // Orders by string.CompareTo on the identifiers, which is culture-sensitive rather
                // than ordinal.
                return m_nam.CompareTo(((Named)o).m_nam);
            }
            //
            // Exposed as a field in subclasses.
            //
            public string m_nam;
            //
            // Abstract operations.
            //
            public override string Name
            {
                get { return m_nam; }
            }
        }
        /// <summary>
        /// A named constant type. The Factory also uses it for the tuple, function and list
        /// operators "()", "&gt;" and "[]".
        /// </summary>
        [Serializable]
        public class Constant : Named
        {
            //
            // Constructor.
            //
            public Constant(string n)
            {
                m_nam = n;
            }
            public override void Accept(Visitor v)
            {
                v.Visit(this);
            }
            public override bool IsImplicitArgument
            {
                get
                {
                    // True only for a one-character name found in "CUTWOP". The length check stops
                    // multi-letter names such as "UT" from matching as substrings.
                    return 1 == m_nam.Length && -1 != "CUTWOP".IndexOf(m_nam);
                }
            }
        }
        //
        //
        // Bound type variable.
        //
        [Serializable]
        public class Variable : Named
        {
            //
            // Construction.
            //
            public Variable(string n)
            {
                m_nam = n;
            }
            public override void Accept(Visitor v)
            {
                v.Visit(this);
            }
        }
        //
        //  Type.Operator typ ...
        //
        [Serializable]
        public class Application : Lorrevex.Type
        {
            //
            // Exposed properties.
            //
            public Lorrevex.Type Operator;
            /// <summary>
            /// Operands are kept in source order, and Arity is their count; the indexer addresses
            /// them as 1 through Arity.
            /// </summary>
            public Lorrevex.Type[] Operands;
            //
            // Construction
            //
            public Application(Lorrevex.Type o, Lorrevex.Type[] a)
            {
                Operator = o;
                Operands = a;
            }
            public override void Accept(Visitor v)
            {
                v.Visit(this);
            }
            //
            // Abstract operations.
            //
            public override bool IsImplicitArgument
            {
                // An application counts as an implicit argument only when its operator is named
                // exactly "I".
                get { return "I" == Operator.Name; }
            }
            public override string Name
            {
                // An application takes its operator's name, so its Root is '>' for a function, '['
                // for a list and '(' for a tuple.
                get { return Operator.Name; }
            }
            public int Arity
            {
                get { return Operands.Length; }
            }
        }
        [Serializable]
        public class Product : Lorrevex.Type
        {
            /// <summary>
            /// One factor of a product: a base type raised to an integer exponent.
            /// </summary>
            [Serializable]
            [ComVisible(false)]
            public struct Power
            {
                public Lorrevex.Type Base;
                public int Exponent;
            }
            //
            // Private state.
            //
            private int m_var;
            /// <summary>
            /// m_var is the number of leading variable powers in Powers, and m_con is the number of
            /// constant powers after them.
            /// </summary>
            private int m_con;
            public Power[] Powers;
            //
            // Construction.
            //
            public Product(Power[] p, int v)
            {
                // The array is stored, not copied, and v must not exceed p.Length or m_con goes
                // negative.
                Powers = p;
                m_var = v;
                m_con = p.Length - v;
            }
            public override void Accept(Visitor v)
            {
                v.Visit(this);
            }
            //
            // Abstract operations.
            //
            public override string Name
            {
                get { return "{}"; }
            }
            //
            // Computed properties.
            //
            public bool IsMonomorphic
            {
                get { return 0 == m_var; }
            }
            public bool IsPolymorphic
            {
                get { return 0 != m_var; }
            }
            public bool IsDimensionless
            {
                // Dimensionless means there are no powers at all, neither variable nor constant.
                get { return 0 == Powers.Length; }
            }
            public Power[] Variables
            {
                // Variables are the first m_var powers, and Constants the m_con powers that follow
                // them.
                get { return Type.Take(Powers, 0, m_var); }
            }
            public Power[] Constants
            {
                get { return Type.Take(Powers, m_var, m_con); }
            }
        }
        /// <summary>
        /// Builds a fresh parser for each call. A syntax error surfaces as the Exception thrown by
        /// ParseAtomic.
        /// </summary>
        public static Lorrevex.Type Parse(string signature)
        {
            Lorrevex.Type.Parser parser = new Lorrevex.Type.Parser(signature);
            return parser.Parse();
        }
        //
        // Type builder.
        //
        // Takes a stack of constructs emits type tree.
        //
        // Types are pushed onto the stack as they are constructed
        // from lexical and syntactic units.
        //
        public class Factory
        {
            //
            // Factory state and constructors.
            //
            private Stack m_stk = new Stack(32);

            /// <summary>
            /// The stack is untyped, so types and boxed exponents share it, and each pop must match
            /// what was pushed.
            /// </summary>
            public void Push(Lorrevex.Type type)
            {
                m_stk.Push(type);
            }
            public void Push(Lorrevex.Type type, int exponent)
            {
                m_stk.Push(type);
                // The exponent goes on top of its base, and NewProduct relies on that order when
                // popping.
                m_stk.Push(exponent);
            }
            public Lorrevex.Type Pop()
            {
                return (Lorrevex.Type)m_stk.Pop();
            }
            public Lorrevex.Type[] Pop(int types)
            {
                Lorrevex.Type[] array = new Lorrevex.Type[types];

                // Filling from the end restores push order: pushing a, b and c and then calling
                // Pop(3) gives [a, b, c].
                for (int i = types - 1; i >= 0; --i)
                {
                    array[i] = Pop();
                }
                return array;
            }
            //
            // Type constructors.
            //
            public Lorrevex.Type NewConstant(string name)
            {
                return new Lorrevex.Type.Constant(name);
            }
            public Lorrevex.Type NewVariable(string name)
            {
                return new Lorrevex.Type.Variable(name);
            }
            public Lorrevex.Type NewApplication(Lorrevex.Type type, Lorrevex.Type[] operands)
            {
                // A null or empty operand array returns the operator itself, so no application
                // with zero arguments is built.
                if (null == operands || 0 == operands.Length)
                {
                    return type;
                }
                return new Lorrevex.Type.Application(type, operands);
            }
            public Lorrevex.Type NewApplication(int types)
            {
                // Expects the operator pushed before its operands; types counts the operator too,
                // so types 3 pops two operands and then the operator.
                Lorrevex.Type[] operands = Pop(types - 1);
                Lorrevex.Type type = Pop();
                return new Lorrevex.Type.Application(type, operands);
            }
            public Lorrevex.Type NewApplication(Lorrevex.Type type, int operands)
            {
                return NewApplication(type, Pop(operands));
            }
            public Lorrevex.Type NewTuple(int operands)
            {
                // Zero operands give the constant "()", one operand gives that item unchanged, and
                // more give an application of "()" to all of them.
                if (0 == operands)
                {
                    return NewConstant("()");
                }
                else if (1 == operands)
                {
                    return Pop();
                }
                else
                {
                    return NewApplication(NewConstant("()"), operands);
                }
            }
            public Lorrevex.Type NewFunction(Lorrevex.Type domain, Lorrevex.Type range)
            {
                // A function is encoded as the application of ">" to the domain and range, which
                // is why Root returns '>' for functions.
                Lorrevex.Type cons = NewConstant(">");
                Lorrevex.Type[] args = { domain, range };

                return new Lorrevex.Type.Application(cons, args);
            }
            public Lorrevex.Type NewList(Lorrevex.Type element)
            {
                Lorrevex.Type cons = NewConstant("[]");
                Lorrevex.Type[] args = { element };

                return new Lorrevex.Type.Application(cons, args);
            }
            public Lorrevex.Type.Product NewProduct(int variables, int constants)
            {
                int items = variables + constants;
                Lorrevex.Type.Product.Power[] powers = new Lorrevex.Type.Product.Power[items];

                // Pops in reverse, exponent first since it is on top, so powers[0] is the first
                // entry written inside the braces.
                for (int i = items - 1; i >= 0; --i)
                {
                    powers[i].Exponent = (int)m_stk.Pop();
                    powers[i].Base = (Lorrevex.Type)m_stk.Pop();
                }
                //
                // Construct the product.
                //
                return new Lorrevex.Type.Product(powers, variables);
            }
        }
        /// <summary>
        /// Accept performs the type-based dispatch to the right Visit overload. Visiting does not
        /// recurse on its own; each override must call Traverse on the children it wants visited.
        /// </summary>
        public abstract class Visitor
        {
            public void Traverse(Type t)
            {
                t.Accept(this);
            }
            public virtual void Visit(Lorrevex.Type.Constant a)
            {
            }
            public virtual void Visit(Lorrevex.Type.Variable a)
            {
            }
            public virtual void Visit(Lorrevex.Type.Application a)
            {
            }
            public virtual void Visit(Lorrevex.Type.Product a)
            {
            }
        }
        //
        // Concrete syntax printer.
        //
        // Suitable for serialization.
        //
        private class Printer : Type.Visitor
        {
            //
            // Private state.
            //
            protected StringBuilder m_out;
            //
            // Construction.
            //
            public Printer(StringBuilder builder)
            {
                m_out = builder;
            }
            //
            // Type visitors.
            //
            public override void Visit(Type.Constant t)
            {
                m_out.Append(t.Name);
            }
            public override void Visit(Type.Variable t)
            {
                m_out.Append(t.Name);
            }
            public override void Visit(Type.Application t)
            {
                // Dispatches on the operator's first character to choose tuple, function, list or
                // general application syntax.
                switch (t.Root)
                {
                    case '(':
                        // A tuple prints as "(a, b, c)", which Parse rebuilds as the same tuple.
                        bool first = true;
                        m_out.Append('(');

                        foreach (Type operand in t.Operands)
                        {
                            if (first)
                            {
                                first = false;
                            }
                            else
                            {
                                m_out.Append(", ");
                            }
                            Traverse(operand);
                        }
                        m_out.Append(')');
                        break;
                    case '>':
                        bool nested = '>' == t.Operands[0].Root;
                        if (nested)
                        {
                            m_out.Append('(');
                        }
                        Traverse(t.Operands[0]);
                        if (nested)
                        {
                            m_out.Append(')');
                        }
                        // The range is never parenthesized, because Parse groups arrows to the
                        // right: a->(b->c) prints as "a->b->c" and reparses the same way.
                        m_out.Append("->");
                        // A function-typed domain is parenthesized, e.g. "(a->b)->c", so it
                        // reparses as the same left-nested function.
                        Traverse(t.Operands[1]);
                        break;
                    case '[':
                        // A list prints as "[typ]" around its single element.
                        m_out.Append('[');
                        Traverse(t.Operands[0]);
                        m_out.Append(']');
                        break;
                    default:
                        // A general application is wrapped in parentheses, as in "(V {a})", so it
                        // reparses as a single atom when nested as an operand.
                        m_out.Append('(');
                        Traverse(t.Operator);

                        foreach (Type operand in t.Operands)
                        {
                            m_out.Append(' ');
                            Traverse(operand);
                        }
                        m_out.Append(')');
                        break;
                }
            }
            public override void Visit(Type.Product t)
            {
                bool first = true;
                // Prints "{base exponent ...}" with an exponent of 1 omitted: powers (a, 1) and
                // (Meter, -2) give "{a Meter -2}", which the lexer reads back as '-' followed by
                // an integer.
                m_out.Append('{');

                foreach (Type.Product.Power pair in t.Powers)
                {
                    if (true == first)
                    {
                        first = false;
                    }
                    else
                    {
                        m_out.Append(' ');
                    }
                    Traverse(pair.Base);
                    if (1 != pair.Exponent)
                    {
                        m_out.Append(' ');
                        m_out.Append(pair.Exponent);
                    }
                }
                m_out.Append('}');
            }
        }
        public string Format()
        {
            StringBuilder buffer = new StringBuilder(256);
            // Uses the global unit system from RuntimeOptions; the overload below lets a caller
            // supply another.
            Format(buffer, RuntimeOptions.the_unit_system);
            return buffer.ToString();
        }
        public void Format(StringBuilder builder)
        {
            Format(builder, RuntimeOptions.the_unit_system);
        }
        public void Format(StringBuilder builder, UnitSystem system)
        {
            Accept(new Formatter(builder, system));
        }
        private class Formatter : Printer
        {
            private UnitSystem m_sys;
            /// <summary>
            /// m_fac is used only as a stack by OnFunction to collect the domains of curried
            /// functions.
            /// </summary>
            private Factory m_fac;

            public Formatter(StringBuilder builder, UnitSystem system)
              : base(builder)
            {
                m_sys = system;
                m_fac = new Factory();
            }

            public override void Visit(Type.Variable t)
            {
                // A single-letter name is renumbered from its distance to 'a': "a" prints "any1"
                // and "c" prints "any3".
                if (1 == t.Name.Length)
                {
                    m_out.Append("any");
                    m_out.Append(t.Name[0] - 'a' + 1);
                    return;
                }
                if ('t' == t.Name[0] && char.IsDigit(t.Name[1]))
                {
                    // Names of the form t plus a number continue the numbering after the 26
                    // letters, so "t5" prints "any31". A name such as "t6x" makes uint.Parse
                    // throw.
                    uint axis = uint.Parse(t.Name.Substring(1));
                    m_out.Append("any");
                    m_out.Append(axis + 26);
                    return;
                }
                m_out.Append(t.Name);
            }

            public override void Visit(Type.Application t)
            {
                switch (t.Root)
                {
                    case '(':
                        base.Visit(t);
                        break;
                    case 'M':
                        // Applications rooted at M print only their first operand, in square
                        // brackets.
                        m_out.Append('[');
                        Traverse(t.Operands[0]);
                        m_out.Append(']');
                        break;
                    case 'D':
                    case 'N':
                    case 'V':
                        // The D, N and V wrappers are dropped, and only their first operand is
                        // printed.
                        Traverse(t.Operands[0]);
                        break;
                    case '>':
                        // A function whose domain is an implicit argument prints only its range.
                        // The check looks only at the outermost domain.
                        if (true == t.Operands[0].IsImplicitArgument)
                        {
                            Traverse(t.Operands[1]);
                        }
                        else
                        {
                            OnFunction(t, 0);
                        }
                        break;
                    default:
                        // Unlike Printer, general applications are written without surrounding
                        // parentheses.
                        Traverse(t.Operator);
                        foreach (Type argument in t.Operands)
                        {
                            m_out.Append(' ');
                            Traverse(argument);
                        }
                        break;
                }
            }

            /// <summary>
            /// Walks down a chain of curried functions, pushing each domain and counting them in n,
            /// then prints them as one argument list. For example, a-&gt;b-&gt;c pushes a and b and
            /// prints "ƒ(a, b) → c". Pop(n) takes all n domains before any of them is traversed, so
            /// a nested function type inside an argument can reuse the shared stack without
            /// disturbing this call.
            /// </summary>
            private void OnFunction(Lorrevex.Type t, int n)
            {
                if ('>' == t.Root)
                {
                    Lorrevex.Type.Application fun = t as Application;
                    m_fac.Push(fun.Operands[0]);
                    OnFunction(fun.Operands[1], 1 + n);
                    return;
                }
                bool first = true;
                m_out.Append("ƒ(");

                foreach (Type argument in m_fac.Pop(n))
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        m_out.Append(", ");
                    }
                    Traverse(argument);
                }
                m_out.Append(") → ");
                // Here t is the final range, which is not a function, so it is printed through the
                // normal visitor path.
                Traverse(t);
            }

            public override void Visit(Type.Product t)
            {
                // A product with no powers at all prints as "Unitless".
                if (t.IsDimensionless)
                {
                    m_out.Append("Unitless");
                    return;
                }
                bool first = true;
                // Variable powers come first, joined by " · ", with exponents other than 1 shown
                // as "^n".
                foreach (Type.Product.Power pair in t.Variables)
                {
                    if (true == first)
                    {
                        first = false;
                    }
                    else
                    {
                        m_out.Append(" · ");
                    }
                    Traverse(pair.Base);
                    if (1 != pair.Exponent)
                    {
                        m_out.Append('^');
                        m_out.Append(pair.Exponent);
                    }
                }

                // The whole product is passed to the unit system, and only the Units it returns
                // are printed for the constant part. The shared first flag keeps the " · "
                // separators continuous across both loops.
                Units units = m_sys.Simplify(t);

                foreach (Units.Power pair in units.Powers)
                {
                    if (true == first)
                    {
                        first = false;
                    }
                    else
                    {
                        m_out.Append(" · ");
                    }
                    m_out.Append(pair.Base.Quantity);
                    // Units exponents are Rational, so the check compares against the rational 1
                    // and prints the exponent through Rational.ToString.
                    if (pair.Exponent != (Rational)1)
                    {
                        m_out.Append('^');
                        m_out.Append(pair.Exponent.ToString());
                    }
                }
            }
        }
    }
}
