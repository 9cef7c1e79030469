/*
 * Defines a set of node classes, each a subclass of Mpl.Run.Tag that keeps its fields public and
 * passes a fixed integer to the Tag constructor. The first group, Nil through SList, passes 0 to
 * 8. The second group, Sym through Key, starts again at 0 and passes 0 to 5, so Nil and Sym share
 * 0, Cons and IntCon share 1, and so on. Every ToString builds a parenthesized label followed by
 * its fields through DynamicType.MplConcat3. The values class only runs an empty Update from its
 * static constructor.
 */
using Mpl.Run;
namespace MplSexpr
{
    public class values
    {
        public static void Update()
        {
        }
        /// <summary>
        /// Runs Update once, before the first use of a static member of values or its first
        /// instance; Update has an empty body, so nothing else happens here.
        /// </summary>
        static values()
        {
            Update();
        }
    }
    public class Nil : Mpl.Run.Tag
    {
        /// <summary>
        /// Filled once by the static constructor; the public constructor still lets callers create
        /// further Nil objects, so a reference check against singleton matches only this one.
        /// </summary>
        public static global::MplSexpr.Nil singleton;
        public Nil()
            : base(0)
        {
        }
        public override string ToString()
        {
            // Returns the same fixed text for every Nil, since Nil has no fields to show.
            return "Nul";
        }
        static Nil()
        {
            singleton = new Nil();
        }
    }
    public class Cons : Mpl.Run.Tag
    {
        /// <summary>
        /// Car and Cdr are typed object, so either can hold any value, including another Cons or
        /// Nil.singleton.
        /// </summary>
        public object Car;
        public object Cdr;
        public Cons(object a, object b)
            : base(1)
        {
            this.Car = a;
            this.Cdr = b;
        }
        public override string ToString()
        {
            // The inner MplConcat3 takes the label, Car and a space, and the outer one adds Cdr
            // and the closing parenthesis; Token, SAppend and SList use the same two-call nesting.
            return DynamicType.MplConcat3(DynamicType.MplConcat3("(Cons ", Car, " "), Cdr, ")");
        }
    }
    public class Token : Mpl.Run.Tag
    {
        public object Text;
        public int Position;
        public Token(object a, int b)
            : base(2)
        {
            this.Text = a;
            this.Position = b;
        }
        public override string ToString()
        {
            // Position is an int, so adding "$" turns it into text first, e.g. 12 becomes "12$".
            return DynamicType.MplConcat3(DynamicType.MplConcat3("(Tok ", Text, " "), (Position + "$"), ")");
        }
    }
    public class Quote : Mpl.Run.Tag
    {
        public object Value;
        public Quote(object a)
            : base(3)
        {
            this.Value = a;
        }
        public override string ToString()
        {
            return DynamicType.MplConcat3("(Qt ", Value, ")");
        }
    }
    public class Backquote : Mpl.Run.Tag
    {
        public object Value;
        public Backquote(object a)
            : base(4)
        {
            this.Value = a;
        }
        public override string ToString()
        {
            return DynamicType.MplConcat3("(Bq ", Value, ")");
        }
    }
    public class Comma : Mpl.Run.Tag
    {
        public object Value;
        public Comma(object a)
            : base(5)
        {
            this.Value = a;
        }
        public override string ToString()
        {
            return DynamicType.MplConcat3("(Cm ", Value, ")");
        }
    }
    public class CommaAt : Mpl.Run.Tag
    {
        public object Value;
        public CommaAt(object a)
            : base(6)
        {
            this.Value = a;
        }
        public override string ToString()
        {
            return DynamicType.MplConcat3("(Ca ", Value, ")");
        }
    }
    public class SAppend : Mpl.Run.Tag
    {
        public object Left;
        public object Right;
        public SAppend(object a, object b)
            : base(7)
        {
            this.Left = a;
            this.Right = b;
        }
        public override string ToString()
        {
            return DynamicType.MplConcat3(DynamicType.MplConcat3("(SAppend ", Left, " "), Right, ")");
        }
    }
    public class SList : Mpl.Run.Tag
    {
        public object First;
        public object Rest;
        public SList(object a, object b)
            : base(8)
        {
            this.First = a;
            this.Rest = b;
        }
        public override string ToString()
        {
            return DynamicType.MplConcat3(DynamicType.MplConcat3("(SList ", First, " "), Rest, ")");
        }
    }
    public class Sym : Mpl.Run.Tag
    {
        public object Name;
        /// <summary>
        /// Passes 0 to Tag again, the same number Nil passes; the integers from here to Key run 0
        /// to 5 apart from the first group.
        /// </summary>
        public Sym(object a)
            : base(0)
        {
            this.Name = a;
        }
        public override string ToString()
        {
            return DynamicType.MplConcat3("(Sym ", Name, ")");
        }
    }
    public class IntCon : Mpl.Run.Tag
    {
        public int Value;
        public IntCon(int a)
            : base(1)
        {
            this.Value = a;
        }
        public override string ToString()
        {
            // As in Token, the int is turned into text with "$" appended, e.g. -3 gives "-3$".
            return DynamicType.MplConcat3("(IntCon ", (Value + "$"), ")");
        }
    }
    public class StrCon : Mpl.Run.Tag
    {
        public object Value;
        public StrCon(object a)
            : base(2)
        {
            this.Value = a;
        }
        public override string ToString()
        {
            return DynamicType.MplConcat3("(StrCon ", Value, ")");
        }
    }
    public class RealCon : Mpl.Run.Tag
    {
        public double Value;
        public RealCon(double a)
            : base(3)
        {
            this.Value = a;
        }
        public override string ToString()
        {
            // Adding a string to a double formats it with the current culture, so 2.5 may show as
            // "2.5$" or "2,5$" depending on that culture.
            return DynamicType.MplConcat3("(RealCon ", (Value + "$"), ")");
        }
    }
    public class CharCon : Mpl.Run.Tag
    {
        public object Value;
        public CharCon(object a)
            : base(4)
        {
            this.Value = a;
        }
        public override string ToString()
        {
            return DynamicType.MplConcat3("(CharCon ", Value, ")");
        }
    }
    public class Key : Mpl.Run.Tag
    {
        public int Code;
        public Key(int a)
            : base(5)
        {
            this.Code = a;
        }
        public override string ToString()
        {
            // Code is an int, so it is shown with "$" appended in the same way, e.g. 65 gives
            // "65$".
            return DynamicType.MplConcat3("(Key ", (Code + "$"), ")");
        }
    }
}
