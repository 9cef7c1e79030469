/*
 * Declares a set of Tag subclasses, each passing a fixed integer to the Tag base constructor, in
 * two independently numbered groups: Axiom to Mathcad take 0 to 4, and STok to T__AIRY_AI take 0
 * to 106 in declaration order. Most classes carry no data and expose one shared instance through a
 * static singleton field that their static constructor fills. Six classes (STok, Id, LabeledId,
 * ITok, BigITok and Float) carry object payloads set by their constructors, and they print those
 * payloads through DynamicType.MplConcat3. Because the two groups reuse the same numbers, the
 * integer alone does not tell Axiom from STok; only the runtime type does.
 */
using Mpl.Run;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace DorroNia
{
    /// <summary>
    /// Opens the first group: Axiom, MuPad, XML, RL and Mathcad take 0, 1, 2, 3 and 4, which are
    /// the same numbers as STok through BigITok further down.
    /// </summary>
    public class Axiom : Tag
    {
        /// <summary>
        /// Shared instance for callers that need an Axiom without allocating one; the static
        /// constructor below fills it.
        /// </summary>
        public static Axiom singleton;
        /// <summary>
        /// Public and parameterless, so new Axiom() still yields a separate object alongside
        /// singleton; the 0 is handed to Tag.
        /// </summary>
        public Axiom() : base(0) { }
        /// <summary>
        /// Returns the class name as a constant, since there are no fields to show.
        /// </summary>
        public override string ToString() => "Axiom";
        /// <summary>
        /// Runs once, before singleton is first read or the first Axiom is created elsewhere, so
        /// outside code never sees singleton unassigned.
        /// </summary>
        static Axiom() { singleton = new Axiom(); }
    }

    /// <summary>
    /// Same shape as Axiom with number 1: no fields, a fixed name from ToString, and a singleton
    /// made by the static constructor.
    /// </summary>
    public class MuPad : Tag
    {
        public static MuPad singleton;
        public MuPad() : base(1) { }
        public override string ToString() => "MuPad";
        static MuPad() { singleton = new MuPad(); }
    }

    /// <summary>
    /// Number 2 in the first group; ToString gives the upper-case class name exactly as declared.
    /// </summary>
    public class XML : Tag
    {
        public static XML singleton;
        public XML() : base(2) { }
        public override string ToString() => "XML";
        static XML() { singleton = new XML(); }
    }

    /// <summary>
    /// Number 3 in the first group, built the same way as Axiom.
    /// </summary>
    public class RL : Tag
    {
        public static RL singleton;
        public RL() : base(3) { }
        public override string ToString() => "RL";
        static RL() { singleton = new RL(); }
    }

    /// <summary>
    /// Closes the first group at 4; the next class, STok, restarts the count at 0.
    /// </summary>
    public class Mathcad : Tag
    {
        public static Mathcad singleton;
        public Mathcad() : base(4) { }
        public override string ToString() => "Mathcad";
        static Mathcad() { singleton = new Mathcad(); }
    }

    /// <summary>
    /// Starts the second group at 0. Unlike the classes above it carries a value, so it has no
    /// singleton and each instance is made with new.
    /// </summary>
    public class STok : Tag
    {
        /// <summary>
        /// Payload typed as object, so any value, including null, can be stored; nothing in this
        /// class checks or converts it.
        /// </summary>
        public object Field1;
        /// <summary>
        /// The @ prefix lets the C# keyword as be used as the parameter name; its value goes
        /// straight into Field1.
        /// </summary>
        public STok(object @as) : base(0)
        {
            Field1 = @as;
        }
        /// <summary>
        /// Builds the text from three pieces passed in order: the opening "(STok ", then Field1,
        /// then ")". How Field1 itself becomes text is left to DynamicType.MplConcat3.
        /// </summary>
        public override string ToString() => DynamicType.MplConcat3("(STok ", Field1, ")");
    }

    /// <summary>
    /// Number 1 in the second group, holding one object payload as STok does.
    /// </summary>
    public class Id : Tag
    {
        public object Field1;
        public Id(object @as) : base(1)
        {
            Field1 = @as;
        }
        /// <summary>
        /// Same three-piece form as STok, with "(Id " as the prefix.
        /// </summary>
        public override string ToString() => DynamicType.MplConcat3("(Id ", Field1, ")");
    }

    /// <summary>
    /// Number 2 in the second group. It is the only class here with two payloads, stored in
    /// constructor order as Field1 and Field2.
    /// </summary>
    public class LabeledId : Tag
    {
        public object Field1;
        public object Field2;
        /// <summary>
        /// The parameters as and by map to Field1 and Field2 in that order. Swapping them at a call
        /// site swaps the stored values without any error, because both are typed object.
        /// </summary>
        public LabeledId(object @as, object by) : base(2)
        {
            Field1 = @as;
            Field2 = by;
        }
        /// <summary>
        /// Needs two calls because MplConcat3 takes three pieces. The inner call joins "(LabeledId
        /// ", Field1 and a space, and its result becomes the first piece of the outer call,
        /// followed by Field2 and ")".
        /// </summary>
        public override string ToString() => DynamicType.MplConcat3(DynamicType.MplConcat3("(LabeledId ", Field1, " "), Field2, ")");
    }

    /// <summary>
    /// Number 3 in the second group, with one object payload.
    /// </summary>
    public class ITok : Tag
    {
        public object Field1;
        public ITok(object @as) : base(3)
        {
            Field1 = @as;
        }
        public override string ToString() => DynamicType.MplConcat3("(ITok ", Field1, ")");
    }

    /// <summary>
    /// Number 4. It has the same shape as ITok but is a distinct type with its own number, so the
    /// two can be told apart by either one.
    /// </summary>
    public class BigITok : Tag
    {
        public object Field1;
        public BigITok(object @as) : base(4)
        {
            Field1 = @as;
        }
        public override string ToString() => DynamicType.MplConcat3("(BigITok ", Field1, ")");
    }

    /// <summary>
    /// Number 5 and the last payload-carrying class; every class declared after it has no fields.
    /// </summary>
    public class Float : Tag
    {
        public object Field1;
        public Float(object @as) : base(5)
        {
            Field1 = @as;
        }
        public override string ToString() => DynamicType.MplConcat3("(Float ", Field1, ")");
    }

    /// <summary>
    /// From here on, each class is a payload-free marker that takes the next number, starting at 6,
    /// with a singleton built like Axiom's.
    /// </summary>
    public class TProc : Tag
    {
        public static TProc singleton;
        /// <summary>
        /// Passes 6, one more than Float, so the second group's count continues across the switch
        /// from payload classes to markers.
        /// </summary>
        public TProc() : base(6) { }
        public override string ToString() => "TProc";
        static TProc() { singleton = new TProc(); }
    }

    /// <summary>
    /// Number 7; the digit is part of the name, and ToString returns it unchanged.
    /// </summary>
    public class TXProc1 : Tag
    {
        public static TXProc1 singleton;
        public TXProc1() : base(7) { }
        public override string ToString() => "TXProc1";
        static TXProc1() { singleton = new TXProc1(); }
    }

    /// <summary>
    /// Number 8. It is unrelated by type to Axiom above, whose number 0 belongs to the other group.
    /// </summary>
    public class TProcAxiom : Tag
    {
        public static TProcAxiom singleton;
        public TProcAxiom() : base(8) { }
        public override string ToString() => "TProcAxiom";
        static TProcAxiom() { singleton = new TProcAxiom(); }
    }

    /// <summary>
    /// Number 9 in the second group.
    /// </summary>
    public class TMatrix : Tag
    {
        public static TMatrix singleton;
        public TMatrix() : base(9) { }
        public override string ToString() => "TMatrix";
        static TMatrix() { singleton = new TMatrix(); }
    }

    /// <summary>
    /// Number 10 in the second group.
    /// </summary>
    public class TImagUnit : Tag
    {
        public static TImagUnit singleton;
        public TImagUnit() : base(10) { }
        public override string ToString() => "TImagUnit";
        static TImagUnit() { singleton = new TImagUnit(); }
    }

    /// <summary>
    /// Number 11. From here onward the names mostly use the upper-case T_ form, which ToString
    /// returns verbatim.
    /// </summary>
    public class T_INFINITY : Tag
    {
        public static T_INFINITY singleton;
        public T_INFINITY() : base(11) { }
        public override string ToString() => "T_INFINITY";
        static T_INFINITY() { singleton = new T_INFINITY(); }
    }

    /// <summary>
    /// Number 12 in the second group.
    /// </summary>
    public class T_RD_NINF : Tag
    {
        public static T_RD_NINF singleton;
        public T_RD_NINF() : base(12) { }
        public override string ToString() => "T_RD_NINF";
        static T_RD_NINF() { singleton = new T_RD_NINF(); }
    }

    /// <summary>
    /// TPiecewise, T_OTHERWISE and TMcFloat take 13, 14 and 15 in that order.
    /// </summary>
    public class TPiecewise : Tag
    {
        public static TPiecewise singleton;
        public TPiecewise() : base(13) { }
        public override string ToString() => "TPiecewise";
        static TPiecewise() { singleton = new TPiecewise(); }
    }

    public class T_OTHERWISE : Tag
    {
        public static T_OTHERWISE singleton;
        public T_OTHERWISE() : base(14) { }
        public override string ToString() => "T_OTHERWISE";
        static T_OTHERWISE() { singleton = new T_OTHERWISE(); }
    }

    public class TMcFloat : Tag
    {
        public static TMcFloat singleton;
        public TMcFloat() : base(15) { }
        public override string ToString() => "TMcFloat";
        static TMcFloat() { singleton = new TMcFloat(); }
    }

    /// <summary>
    /// T_OP_ABS to T_MC_DET take 16 to 21, alternating the OP and MC forms of three names: ABS at
    /// 16 and 17, NORM at 18 and 19, DET at 20 and 21.
    /// </summary>
    public class T_OP_ABS : Tag
    {
        public static T_OP_ABS singleton;
        public T_OP_ABS() : base(16) { }
        public override string ToString() => "T_OP_ABS";
        static T_OP_ABS() { singleton = new T_OP_ABS(); }
    }

    public class T_MC_ABS : Tag
    {
        public static T_MC_ABS singleton;
        public T_MC_ABS() : base(17) { }
        public override string ToString() => "T_MC_ABS";
        static T_MC_ABS() { singleton = new T_MC_ABS(); }
    }

    public class T_OP_NORM : Tag
    {
        public static T_OP_NORM singleton;
        public T_OP_NORM() : base(18) { }
        public override string ToString() => "T_OP_NORM";
        static T_OP_NORM() { singleton = new T_OP_NORM(); }
    }

    public class T_MC_NORM : Tag
    {
        public static T_MC_NORM singleton;
        public T_MC_NORM() : base(19) { }
        public override string ToString() => "T_MC_NORM";
        static T_MC_NORM() { singleton = new T_MC_NORM(); }
    }

    public class T_OP_DET : Tag
    {
        public static T_OP_DET singleton;
        public T_OP_DET() : base(20) { }
        public override string ToString() => "T_OP_DET";
        static T_OP_DET() { singleton = new T_OP_DET(); }
    }

    public class T_MC_DET : Tag
    {
        public static T_MC_DET singleton;
        public T_MC_DET() : base(21) { }
        public override string ToString() => "T_MC_DET";
        static T_MC_DET() { singleton = new T_MC_DET(); }
    }

    /// <summary>
    /// T_VBAR and T_VBAR2 take 22 and 23; the trailing 2 is only part of the name and is not passed
    /// anywhere.
    /// </summary>
    public class T_VBAR : Tag
    {
        public static T_VBAR singleton;
        public T_VBAR() : base(22) { }
        public override string ToString() => "T_VBAR";
        static T_VBAR() { singleton = new T_VBAR(); }
    }

    public class T_VBAR2 : Tag
    {
        public static T_VBAR2 singleton;
        public T_VBAR2() : base(23) { }
        public override string ToString() => "T_VBAR2";
        static T_VBAR2() { singleton = new T_VBAR2(); }
    }

    /// <summary>
    /// T_MU_NORM and T_MU_FROBENIUS take 24 and 25, after the OP and MC NORM entries at 18 and 19.
    /// </summary>
    public class T_MU_NORM : Tag
    {
        public static T_MU_NORM singleton;
        public T_MU_NORM() : base(24) { }
        public override string ToString() => "T_MU_NORM";
        static T_MU_NORM() { singleton = new T_MU_NORM(); }
    }

    public class T_MU_FROBENIUS : Tag
    {
        public static T_MU_FROBENIUS singleton;
        public T_MU_FROBENIUS() : base(25) { }
        public override string ToString() => "T_MU_FROBENIUS";
        static T_MU_FROBENIUS() { singleton = new T_MU_FROBENIUS(); }
    }

    /// <summary>
    /// Number 26, a single entry between the VBAR/MU block and the RANGE block.
    /// </summary>
    public class T_EVAL : Tag
    {
        public static T_EVAL singleton;
        public T_EVAL() : base(26) { }
        public override string ToString() => "T_EVAL";
        static T_EVAL() { singleton = new T_EVAL(); }
    }

    /// <summary>
    /// T_RANGE, T_RANGE2 and T_RANGE3 take 27, 28 and 29.
    /// </summary>
    public class T_RANGE : Tag
    {
        public static T_RANGE singleton;
        public T_RANGE() : base(27) { }
        public override string ToString() => "T_RANGE";
        static T_RANGE() { singleton = new T_RANGE(); }
    }

    public class T_RANGE2 : Tag
    {
        public static T_RANGE2 singleton;
        public T_RANGE2() : base(28) { }
        public override string ToString() => "T_RANGE2";
        static T_RANGE2() { singleton = new T_RANGE2(); }
    }

    public class T_RANGE3 : Tag
    {
        public static T_RANGE3 singleton;
        public T_RANGE3() : base(29) { }
        public override string ToString() => "T_RANGE3";
        static T_RANGE3() { singleton = new T_RANGE3(); }
    }

    /// <summary>
    /// The integral entries run from T_INTEGRAL at 30 to T_INTEGRATE at 36, seven classes in
    /// declaration order, with T_OP_INTEGRAL_TAG at 34.
    /// </summary>
    public class T_INTEGRAL : Tag
    {
        public static T_INTEGRAL singleton;
        public T_INTEGRAL() : base(30) { }
        public override string ToString() => "T_INTEGRAL";
        static T_INTEGRAL() { singleton = new T_INTEGRAL(); }
    }

    public class T_MC_INTEGRAL : Tag
    {
        public static T_MC_INTEGRAL singleton;
        public T_MC_INTEGRAL() : base(31) { }
        public override string ToString() => "T_MC_INTEGRAL";
        static T_MC_INTEGRAL() { singleton = new T_MC_INTEGRAL(); }
    }

    public class T_MC_INDEF_INTEGRAL : Tag
    {
        public static T_MC_INDEF_INTEGRAL singleton;
        public T_MC_INDEF_INTEGRAL() : base(32) { }
        public override string ToString() => "T_MC_INDEF_INTEGRAL";
        static T_MC_INDEF_INTEGRAL() { singleton = new T_MC_INDEF_INTEGRAL(); }
    }

    public class T_OP_INTEGRAL : Tag
    {
        public static T_OP_INTEGRAL singleton;
        public T_OP_INTEGRAL() : base(33) { }
        public override string ToString() => "T_OP_INTEGRAL";
        static T_OP_INTEGRAL() { singleton = new T_OP_INTEGRAL(); }
    }

    public class T_OP_INTEGRAL_TAG : Tag
    {
        public static T_OP_INTEGRAL_TAG singleton;
        public T_OP_INTEGRAL_TAG() : base(34) { }
        public override string ToString() => "T_OP_INTEGRAL_TAG";
        static T_OP_INTEGRAL_TAG() { singleton = new T_OP_INTEGRAL_TAG(); }
    }

    public class T_INTEGRAL_CB : Tag
    {
        public static T_INTEGRAL_CB singleton;
        public T_INTEGRAL_CB() : base(35) { }
        public override string ToString() => "T_INTEGRAL_CB";
        static T_INTEGRAL_CB() { singleton = new T_INTEGRAL_CB(); }
    }

    public class T_INTEGRATE : Tag
    {
        public static T_INTEGRATE singleton;
        public T_INTEGRATE() : base(36) { }
        public override string ToString() => "T_INTEGRATE";
        static T_INTEGRATE() { singleton = new T_INTEGRATE(); }
    }

    /// <summary>
    /// Number 37, between the integral block and the sum block.
    /// </summary>
    public class T_MIXEDNUM : Tag
    {
        public static T_MIXEDNUM singleton;
        public T_MIXEDNUM() : base(37) { }
        public override string ToString() => "T_MIXEDNUM";
        static T_MIXEDNUM() { singleton = new T_MIXEDNUM(); }
    }

    /// <summary>
    /// T_SUM through T_SIGMAPRODUCT take 38 to 44. The sum names come in plain, RANGE and SIGMA
    /// forms at 38, 39 and 41, with T_RANGESUM_TAG at 40 as an extra entry. The product names take
    /// 42, 43 and 44 with no TAG entry.
    /// </summary>
    public class T_SUM : Tag
    {
        public static T_SUM singleton;
        public T_SUM() : base(38) { }
        public override string ToString() => "T_SUM";
        static T_SUM() { singleton = new T_SUM(); }
    }

    public class T_RANGESUM : Tag
    {
        public static T_RANGESUM singleton;
        public T_RANGESUM() : base(39) { }
        public override string ToString() => "T_RANGESUM";
        static T_RANGESUM() { singleton = new T_RANGESUM(); }
    }

    public class T_RANGESUM_TAG : Tag
    {
        public static T_RANGESUM_TAG singleton;
        public T_RANGESUM_TAG() : base(40) { }
        public override string ToString() => "T_RANGESUM_TAG";
        static T_RANGESUM_TAG() { singleton = new T_RANGESUM_TAG(); }
    }

    public class T_SIGMASUM : Tag
    {
        public static T_SIGMASUM singleton;
        public T_SIGMASUM() : base(41) { }
        public override string ToString() => "T_SIGMASUM";
        static T_SIGMASUM() { singleton = new T_SIGMASUM(); }
    }

    public class T_PRODUCT : Tag
    {
        public static T_PRODUCT singleton;
        public T_PRODUCT() : base(42) { }
        public override string ToString() => "T_PRODUCT";
        static T_PRODUCT() { singleton = new T_PRODUCT(); }
    }

    public class T_RANGEPRODUCT : Tag
    {
        public static T_RANGEPRODUCT singleton;
        public T_RANGEPRODUCT() : base(43) { }
        public override string ToString() => "T_RANGEPRODUCT";
        static T_RANGEPRODUCT() { singleton = new T_RANGEPRODUCT(); }
    }

    public class T_SIGMAPRODUCT : Tag
    {
        public static T_SIGMAPRODUCT singleton;
        public T_SIGMAPRODUCT() : base(44) { }
        public override string ToString() => "T_SIGMAPRODUCT";
        static T_SIGMAPRODUCT() { singleton = new T_SIGMAPRODUCT(); }
    }

    /// <summary>
    /// T_SIN to T_ACOT take 45 to 56: six names, then the same six with an A prefix in the same
    /// order, so T_SIN at 45 pairs with T_ASIN at 51.
    /// </summary>
    public class T_SIN : Tag
    {
        public static T_SIN singleton;
        public T_SIN() : base(45) { }
        public override string ToString() => "T_SIN";
        static T_SIN() { singleton = new T_SIN(); }
    }

    public class T_COS : Tag
    {
        public static T_COS singleton;
        public T_COS() : base(46) { }
        public override string ToString() => "T_COS";
        static T_COS() { singleton = new T_COS(); }
    }

    public class T_TAN : Tag
    {
        public static T_TAN singleton;
        public T_TAN() : base(47) { }
        public override string ToString() => "T_TAN";
        static T_TAN() { singleton = new T_TAN(); }
    }

    public class T_SEC : Tag
    {
        public static T_SEC singleton;
        public T_SEC() : base(48) { }
        public override string ToString() => "T_SEC";
        static T_SEC() { singleton = new T_SEC(); }
    }

    public class T_CSC : Tag
    {
        public static T_CSC singleton;
        public T_CSC() : base(49) { }
        public override string ToString() => "T_CSC";
        static T_CSC() { singleton = new T_CSC(); }
    }

    public class T_COT : Tag
    {
        public static T_COT singleton;
        public T_COT() : base(50) { }
        public override string ToString() => "T_COT";
        static T_COT() { singleton = new T_COT(); }
    }

    public class T_ASIN : Tag
    {
        public static T_ASIN singleton;
        public T_ASIN() : base(51) { }
        public override string ToString() => "T_ASIN";
        static T_ASIN() { singleton = new T_ASIN(); }
    }

    public class T_ACOS : Tag
    {
        public static T_ACOS singleton;
        public T_ACOS() : base(52) { }
        public override string ToString() => "T_ACOS";
        static T_ACOS() { singleton = new T_ACOS(); }
    }

    public class T_ATAN : Tag
    {
        public static T_ATAN singleton;
        public T_ATAN() : base(53) { }
        public override string ToString() => "T_ATAN";
        static T_ATAN() { singleton = new T_ATAN(); }
    }

    public class T_ASEC : Tag
    {
        public static T_ASEC singleton;
        public T_ASEC() : base(54) { }
        public override string ToString() => "T_ASEC";
        static T_ASEC() { singleton = new T_ASEC(); }
    }

    public class T_ACSC : Tag
    {
        public static T_ACSC singleton;
        public T_ACSC() : base(55) { }
        public override string ToString() => "T_ACSC";
        static T_ACSC() { singleton = new T_ACSC(); }
    }

    public class T_ACOT : Tag
    {
        public static T_ACOT singleton;
        public T_ACOT() : base(56) { }
        public override string ToString() => "T_ACOT";
        static T_ACOT() { singleton = new T_ACOT(); }
    }

    /// <summary>
    /// T_SINH to T_ACOTH repeat that pattern with an H suffix and take 57 to 68, so each A-prefixed
    /// name again sits six above its plain form, for example T_SINH at 57 and T_ASINH at 63.
    /// </summary>
    public class T_SINH : Tag
    {
        public static T_SINH singleton;
        public T_SINH() : base(57) { }
        public override string ToString() => "T_SINH";
        static T_SINH() { singleton = new T_SINH(); }
    }

    public class T_COSH : Tag
    {
        public static T_COSH singleton;
        public T_COSH() : base(58) { }
        public override string ToString() => "T_COSH";
        static T_COSH() { singleton = new T_COSH(); }
    }

    public class T_TANH : Tag
    {
        public static T_TANH singleton;
        public T_TANH() : base(59) { }
        public override string ToString() => "T_TANH";
        static T_TANH() { singleton = new T_TANH(); }
    }

    public class T_SECH : Tag
    {
        public static T_SECH singleton;
        public T_SECH() : base(60) { }
        public override string ToString() => "T_SECH";
        static T_SECH() { singleton = new T_SECH(); }
    }

    public class T_CSCH : Tag
    {
        public static T_CSCH singleton;
        public T_CSCH() : base(61) { }
        public override string ToString() => "T_CSCH";
        static T_CSCH() { singleton = new T_CSCH(); }
    }

    public class T_COTH : Tag
    {
        public static T_COTH singleton;
        public T_COTH() : base(62) { }
        public override string ToString() => "T_COTH";
        static T_COTH() { singleton = new T_COTH(); }
    }

    public class T_ASINH : Tag
    {
        public static T_ASINH singleton;
        public T_ASINH() : base(63) { }
        public override string ToString() => "T_ASINH";
        static T_ASINH() { singleton = new T_ASINH(); }
    }

    public class T_ACOSH : Tag
    {
        public static T_ACOSH singleton;
        public T_ACOSH() : base(64) { }
        public override string ToString() => "T_ACOSH";
        static T_ACOSH() { singleton = new T_ACOSH(); }
    }

    public class T_ATANH : Tag
    {
        public static T_ATANH singleton;
        public T_ATANH() : base(65) { }
        public override string ToString() => "T_ATANH";
        static T_ATANH() { singleton = new T_ATANH(); }
    }

    public class T_ASECH : Tag
    {
        public static T_ASECH singleton;
        public T_ASECH() : base(66) { }
        public override string ToString() => "T_ASECH";
        static T_ASECH() { singleton = new T_ASECH(); }
    }

    public class T_ACSCH : Tag
    {
        public static T_ACSCH singleton;
        public T_ACSCH() : base(67) { }
        public override string ToString() => "T_ACSCH";
        static T_ACSCH() { singleton = new T_ACSCH(); }
    }

    public class T_ACOTH : Tag
    {
        public static T_ACOTH singleton;
        public T_ACOTH() : base(68) { }
        public override string ToString() => "T_ACOTH";
        static T_ACOTH() { singleton = new T_ACOTH(); }
    }

    /// <summary>
    /// T_ERF through T_ARG take 69 to 74, six single entries in declaration order.
    /// </summary>
    public class T_ERF : Tag
    {
        public static T_ERF singleton;
        public T_ERF() : base(69) { }
        public override string ToString() => "T_ERF";
        static T_ERF() { singleton = new T_ERF(); }
    }

    /// <summary>
    /// Number 70, directly after T_ERF at 69.
    /// </summary>
    public class T_ERFC : Tag
    {
        public static T_ERFC singleton;
        public T_ERFC() : base(70) { }
        public override string ToString() => "T_ERFC";
        static T_ERFC() { singleton = new T_ERFC(); }
    }

    public class T_PSI : Tag
    {
        public static T_PSI singleton;
        public T_PSI() : base(71) { }
        public override string ToString() => "T_PSI";
        static T_PSI() { singleton = new T_PSI(); }
    }

    public class T_ZETA : Tag
    {
        public static T_ZETA singleton;
        public T_ZETA() : base(72) { }
        public override string ToString() => "T_ZETA";
        static T_ZETA() { singleton = new T_ZETA(); }
    }

    public class T_DILOG : Tag
    {
        public static T_DILOG singleton;
        public T_DILOG() : base(73) { }
        public override string ToString() => "T_DILOG";
        static T_DILOG() { singleton = new T_DILOG(); }
    }

    public class T_ARG : Tag
    {
        public static T_ARG singleton;
        public T_ARG() : base(74) { }
        public override string ToString() => "T_ARG";
        static T_ARG() { singleton = new T_ARG(); }
    }

    /// <summary>
    /// T_MOD through T_TRUNC take 75 to 83, with T_MIN and T_MAX at 78 and 79 and the four rounding
    /// names at 80 to 83.
    /// </summary>
    public class T_MOD : Tag
    {
        public static T_MOD singleton;
        public T_MOD() : base(75) { }
        public override string ToString() => "T_MOD";
        static T_MOD() { singleton = new T_MOD(); }
    }

    public class T_GCD : Tag
    {
        public static T_GCD singleton;
        public T_GCD() : base(76) { }
        public override string ToString() => "T_GCD";
        static T_GCD() { singleton = new T_GCD(); }
    }

    public class T_LCM : Tag
    {
        public static T_LCM singleton;
        public T_LCM() : base(77) { }
        public override string ToString() => "T_LCM";
        static T_LCM() { singleton = new T_LCM(); }
    }

    public class T_MIN : Tag
    {
        public static T_MIN singleton;
        public T_MIN() : base(78) { }
        public override string ToString() => "T_MIN";
        static T_MIN() { singleton = new T_MIN(); }
    }

    public class T_MAX : Tag
    {
        public static T_MAX singleton;
        public T_MAX() : base(79) { }
        public override string ToString() => "T_MAX";
        static T_MAX() { singleton = new T_MAX(); }
    }

    public class T_CEIL : Tag
    {
        public static T_CEIL singleton;
        public T_CEIL() : base(80) { }
        public override string ToString() => "T_CEIL";
        static T_CEIL() { singleton = new T_CEIL(); }
    }

    public class T_FLOOR : Tag
    {
        public static T_FLOOR singleton;
        public T_FLOOR() : base(81) { }
        public override string ToString() => "T_FLOOR";
        static T_FLOOR() { singleton = new T_FLOOR(); }
    }

    public class T_ROUND : Tag
    {
        public static T_ROUND singleton;
        public T_ROUND() : base(82) { }
        public override string ToString() => "T_ROUND";
        static T_ROUND() { singleton = new T_ROUND(); }
    }

    public class T_TRUNC : Tag
    {
        public static T_TRUNC singleton;
        public T_TRUNC() : base(83) { }
        public override string ToString() => "T_TRUNC";
        static T_TRUNC() { singleton = new T_TRUNC(); }
    }

    /// <summary>
    /// T_RANK through T_TRANSPOSE take 84 to 93, ten classes in declaration order.
    /// </summary>
    public class T_RANK : Tag
    {
        public static T_RANK singleton;
        public T_RANK() : base(84) { }
        public override string ToString() => "T_RANK";
        static T_RANK() { singleton = new T_RANK(); }
    }

    public class T_ROWS : Tag
    {
        public static T_ROWS singleton;
        public T_ROWS() : base(85) { }
        public override string ToString() => "T_ROWS";
        static T_ROWS() { singleton = new T_ROWS(); }
    }

    public class T_COLS : Tag
    {
        public static T_COLS singleton;
        public T_COLS() : base(86) { }
        public override string ToString() => "T_COLS";
        static T_COLS() { singleton = new T_COLS(); }
    }

    public class T_LENGTH : Tag
    {
        public static T_LENGTH singleton;
        public T_LENGTH() : base(87) { }
        public override string ToString() => "T_LENGTH";
        static T_LENGTH() { singleton = new T_LENGTH(); }
    }

    public class T_IDENTITY : Tag
    {
        public static T_IDENTITY singleton;
        public T_IDENTITY() : base(88) { }
        public override string ToString() => "T_IDENTITY";
        static T_IDENTITY() { singleton = new T_IDENTITY(); }
    }

    public class T_SUBMATRIX : Tag
    {
        public static T_SUBMATRIX singleton;
        public T_SUBMATRIX() : base(89) { }
        public override string ToString() => "T_SUBMATRIX";
        static T_SUBMATRIX() { singleton = new T_SUBMATRIX(); }
    }

    public class T_STACK : Tag
    {
        public static T_STACK singleton;
        public T_STACK() : base(90) { }
        public override string ToString() => "T_STACK";
        static T_STACK() { singleton = new T_STACK(); }
    }

    public class T_AUGMENT : Tag
    {
        public static T_AUGMENT singleton;
        public T_AUGMENT() : base(91) { }
        public override string ToString() => "T_AUGMENT";
        static T_AUGMENT() { singleton = new T_AUGMENT(); }
    }

    /// <summary>
    /// Number 92. It is a separate type from T_SUBMATRIX at 89 even though the names overlap.
    /// </summary>
    public class T_MUSUBMATRIX : Tag
    {
        public static T_MUSUBMATRIX singleton;
        public T_MUSUBMATRIX() : base(92) { }
        public override string ToString() => "T_MUSUBMATRIX";
        static T_MUSUBMATRIX() { singleton = new T_MUSUBMATRIX(); }
    }

    public class T_TRANSPOSE : Tag
    {
        public static T_TRANSPOSE singleton;
        public T_TRANSPOSE() : base(93) { }
        public override string ToString() => "T_TRANSPOSE";
        static T_TRANSPOSE() { singleton = new T_TRANSPOSE(); }
    }

    /// <summary>
    /// T_MATCH through T_RSORT take 94 to 100, with the four lookup names at 95 to 98.
    /// </summary>
    public class T_MATCH : Tag
    {
        public static T_MATCH singleton;
        public T_MATCH() : base(94) { }
        public override string ToString() => "T_MATCH";
        static T_MATCH() { singleton = new T_MATCH(); }
    }

    public class T_LOOKUP : Tag
    {
        public static T_LOOKUP singleton;
        public T_LOOKUP() : base(95) { }
        public override string ToString() => "T_LOOKUP";
        static T_LOOKUP() { singleton = new T_LOOKUP(); }
    }

    public class T_VLOOKUP : Tag
    {
        public static T_VLOOKUP singleton;
        public T_VLOOKUP() : base(96) { }
        public override string ToString() => "T_VLOOKUP";
        static T_VLOOKUP() { singleton = new T_VLOOKUP(); }
    }

    public class T_HLOOKUP : Tag
    {
        public static T_HLOOKUP singleton;
        public T_HLOOKUP() : base(97) { }
        public override string ToString() => "T_HLOOKUP";
        static T_HLOOKUP() { singleton = new T_HLOOKUP(); }
    }

    public class T_VHLOOKUP : Tag
    {
        public static T_VHLOOKUP singleton;
        public T_VHLOOKUP() : base(98) { }
        public override string ToString() => "T_VHLOOKUP";
        static T_VHLOOKUP() { singleton = new T_VHLOOKUP(); }
    }

    public class T_CSORT : Tag
    {
        public static T_CSORT singleton;
        public T_CSORT() : base(99) { }
        public override string ToString() => "T_CSORT";
        static T_CSORT() { singleton = new T_CSORT(); }
    }

    public class T_RSORT : Tag
    {
        public static T_RSORT singleton;
        public T_RSORT() : base(100) { }
        public override string ToString() => "T_RSORT";
        static T_RSORT() { singleton = new T_RSORT(); }
    }

    /// <summary>
    /// T_BESSEL_I, T_BESSEL_J, T_BESSEL_K and T_BESSEL_Y take 101 to 104, in the order their final
    /// letters appear.
    /// </summary>
    public class T_BESSEL_I : Tag
    {
        public static T_BESSEL_I singleton;
        public T_BESSEL_I() : base(101) { }
        public override string ToString() => "T_BESSEL_I";
        static T_BESSEL_I() { singleton = new T_BESSEL_I(); }
    }

    public class T_BESSEL_J : Tag
    {
        public static T_BESSEL_J singleton;
        public T_BESSEL_J() : base(102) { }
        public override string ToString() => "T_BESSEL_J";
        static T_BESSEL_J() { singleton = new T_BESSEL_J(); }
    }

    public class T_BESSEL_K : Tag
    {
        public static T_BESSEL_K singleton;
        public T_BESSEL_K() : base(103) { }
        public override string ToString() => "T_BESSEL_K";
        static T_BESSEL_K() { singleton = new T_BESSEL_K(); }
    }

    public class T_BESSEL_Y : Tag
    {
        public static T_BESSEL_Y singleton;
        public T_BESSEL_Y() : base(104) { }
        public override string ToString() => "T_BESSEL_Y";
        static T_BESSEL_Y() { singleton = new T_BESSEL_Y(); }
    }

    /// <summary>
    /// Number 105. The next class differs only by a doubled underscore but is a distinct type.
    /// </summary>
    public class T_AIRY_AI : Tag
    {
        public static T_AIRY_AI singleton;
        public T_AIRY_AI() : base(105) { }
        public override string ToString() => "T_AIRY_AI";
        static T_AIRY_AI() { singleton = new T_AIRY_AI(); }
    }

    /// <summary>
    /// With a double underscore, T__AIRY_AI is a separate class at 106, the highest number here. A
    /// class appended after it would take 107 to keep the second group's run unbroken.
    /// </summary>
    public class T__AIRY_AI : Tag
    {
        public static T__AIRY_AI singleton;
        public T__AIRY_AI() : base(106) { }
        public override string ToString() => "T__AIRY_AI";
        /// <summary>
        /// Like every marker's static constructor, this one runs once before the class is first
        /// used and leaves singleton holding the shared instance.
        /// </summary>
        static T__AIRY_AI() { singleton = new T__AIRY_AI(); }
    }
}
