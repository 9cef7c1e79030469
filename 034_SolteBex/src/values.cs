/*
 * Builds parser combinators in which a parser is a function object that takes the rest of an
 * operation stream and returns a stream with its own operations consed on the front. pusher wraps
 * one operation in a closure. pempty uses it to push a result, and getToken and pFail are built
 * with it in Update. pAlt and pBind run a parser with handler or bind operations placed ahead of
 * the input. pZeroOrMore, pDelimited and pMatchIf are composed from these. Update fills the shared
 * static fields, so it must run before any combinator that reads getToken or pFail.
 */
using System;
using Cons=Mpl.Run.Cons;

namespace SolteBex {
public partial class values {
  /// <summary>
  /// Assignments run top to bottom. is_op66, parseString68, parseAxiomTop67 and parseLiteralToken73
  /// are cast and called here, so each must already hold a Function or Call_1 throws a
  /// NullReferenceException.
  /// </summary>
  public static void Update() {
     getToken=pusher(OP_GET_TOKEN.singleton);
     pFail=pusher(OP_ERROR.singleton);
     // is_op66 is partially applied to a dialect singleton, leaving a one-argument predicate in
     // is_mc_op.
     is_mc_op=((Mpl.Run.Function)is_op66).Call_1<object,object>(DorroNia.Mathcad.singleton);
     // parseAxiomTop67 is mapped over a one-element list holding a multi-line sample, and the
     // mapped result is stored as is.
     testAxiom=MplPrelude.values.map(parseAxiomTop67,new Cons("Compiling function op_add with type (PositiveInteger,PositiveInteger\n                 ) -> PositiveInteger\n                  Compiling function keyword_axiomTagged with type (NonNegativeInteger\n                 ,PositiveInteger) -> PositiveInteger\n                  (3)  \"2013\"\n     Type: PositiveInteger",null));
     // The samples grow from a single name through sums, calls, explicit grouping and an argument
     // list up to a multi-line proc, and each one is parsed separately by the same partially
     // applied parser.
     testMuPAD=MplPrelude.values.map(((Mpl.Run.Function)parseString68).Call_1<object,object>(DorroNia.MuPad.singleton),new Cons("a",new Cons("a+b",new Cons("a+b+c",new Cons("1,2",new Cons("1+2,3",new Cons("1+2*f(2)",new Cons("(1)+((2)*f(2))",new Cons("g(x,y)",new Cons("mcad_add(1, 1)",new Cons("proc(mc_x, mc_y) begin\n                       eval(op_add(mc_x, mc_y))\n                     end_proc",null)))))))))));
     // Two partial applications are chained: the dialect's number token lexer is built first and
     // then handed to parseLiteralToken73.
     parseMathcadNumber=((Mpl.Run.Function)parseLiteralToken73).Call_1<object,object>(DorroNia.values.lexNumTok(DorroNia.Mathcad.singleton));
     parseMathcadString=((Mpl.Run.Function)parseString68).Call_1<object,object>(DorroNia.Mathcad.singleton);
     parseMuPadString=((Mpl.Run.Function)parseString68).Call_1<object,object>(DorroNia.MuPad.singleton);
     parseAxiomString=((Mpl.Run.Function)parseString68).Call_1<object,object>(DorroNia.Axiom.singleton);
     // These message fields are plain strings assigned only here, so code that reads them before
     // Update sees null.
     errmsgBadHold="soltebex: ill-formed hold";
     errmsgBadMcFloat="soltebex: ill-formed mcfloat";
     errmsgBadXproc1="soltebex: ill-formed xproc1";
     errmsgBadMatrix="soltebex: bad matrix";
     errmsgParseError="bad_syntax";
  }
  public static Delegate a;
  public static Delegate b;
  public static Delegate c;
  public static Delegate d;
  public static Delegate e;
  public static Delegate f;
  public static Delegate g;
  public static Delegate h;
  public static Delegate i;
  public static object getToken;
  /// <summary>
  /// The operation is captured in an arity-2 closure over delegate a, so the resulting parser is
  /// called later with the continuation.
  /// </summary>
  public static object pusher(object Xop) {
    object op=Xop;
    return Mpl.Run.Function.closure(a,op,2);
  }
  /// <summary>
  /// Xop goes in front and k becomes the tail as is, so the continuation is shared rather than
  /// rebuilt.
  /// </summary>
  public static object bd(object Xop,object k) {
    return new Cons(Xop,k);
  }
  public static object pFail;
  public static object pempty(object Xvalue) {
    return pusher(new OP_RESULT(Xvalue));
  }
  public static Delegate j;
  public static object  tok_eq10;
  public static Delegate k;
  public static Delegate l;
  public static object  anonymous1314;
  public static Delegate m;
  public static Delegate n;
  public static object  build_subscript17;
  public static Delegate o;
  public static object  anonymous1920;
  public static Delegate p;
  public static object  anonymous2223;
  public static Delegate q;
  public static Delegate r;
  public static Delegate s;
  public static Delegate t;
  public static object  anonymous2829;
  public static object  build_matrix30;
  public static object  build_hold31;
  public static object  build_mcfloat32;
  public static Delegate u;
  public static Delegate v;
  public static Delegate w;
  public static object  build_xproc136;
  public static Delegate x;
  public static Delegate y;
  public static Delegate z;
  public static Delegate aa;
  public static Delegate ab;
  public static Delegate ac;
  public static Delegate ad;
  public static Delegate ae;
  public static Delegate af;
  public static Delegate ag;
  public static Delegate ah;
  public static Delegate ai;
  public static Delegate aj;
  public static object ak;
  public static Delegate al;
  public static object  anonymous5253;
  public static object pfunc54;
  public static object  anonymous5556;
  public static object set_constructor57;
  /// <summary>
  /// Xop is not read. For example, a literal "-" with v = x pushes App(Literal("-"), (x)) as the
  /// result.
  /// </summary>
  public static object parse_unary_led(object Xop,object v,object literal) {
    object op=Xop;object right=v;object lit=literal;
    return pempty(new App(new Literal(lit),new Cons(right,null)));
  }
  public static object am;
  public static object an;
  public static Delegate ao;
  public static object  ap;
  public static object  aq;
  public static object  ar;
  public static object  at;
  /// <summary>
  /// alt2 is stored before alt1, so the delegate receiving this array finds the fallback at index
  /// 0.
  /// </summary>
  public static object pAlt(object Xalt1,object Xalt2) {
    object alt1=Xalt1;object alt2=Xalt2;
    object[] args=new object[]{alt2,alt1};
    return Mpl.Run.Function.closure(b,args,2);
  }
  /// <summary>
  /// args[0] runs on the bare input and is wrapped as an OP_ON_ERROR operation placed first.
  /// args[1] runs on the input with OP_POP_HANDLER in front of it.
  /// </summary>
  public static object be(object[] Xargs,object inp) {
    object[] args=Xargs;object input=inp;
    OP_ON_ERROR r1=new OP_ON_ERROR(((Mpl.Run.Function)(args[0])).Call_1<object,object>(input));
    return new Cons(r1,((Mpl.Run.Function)(args[1])).Call_1<object,object>(new Cons(OP_POP_HANDLER.singleton,input)));
  }
  /// <summary>
  /// Returns its argument unchanged, and bg uses it as a pass-through on x's output.
  /// </summary>
  public static object pfunc(object Xx) {
    object x=Xx;
    return x;
  }
  /// <summary>
  /// f is stored before x, and bf reads them back in that order.
  /// </summary>
  public static object pBind(object Xx,object Xf) {
    object x=Xx;object f=Xf;
    return Mpl.Run.Function.closure(d,new object[]{f,x},2);
  }
  /// <summary>
  /// x runs with an OP_BIND ahead of the input. That operation carries f inside a closure over
  /// delegate c, so f is reached only through the bind operation.
  /// </summary>
  public static object bf(object[] Xargs,object inp) {
    object[] args=Xargs;object input=inp;
    object f=args[0];object x=args[1];
    return ((Mpl.Run.Function)x).Call_1<object,object>(new Cons(new OP_BIND(Mpl.Run.Function.closure(c,f,2)),input));
  }
  public static object bg(object Xx,object inp) {
    object x=Xx;object input=inp;
    return pfunc(((Mpl.Run.Function)x).Call_1<object,object>(input));
  }
  /// <summary>
  /// The first alternative parses one x and continues through a closure over x. The fallback pushes
  /// null, the empty Cons list, so zero matches yield null.
  /// </summary>
  public static object pZeroOrMore(object Xx) {
    object x=Xx;
    return pAlt(pBind(x,Mpl.Run.Function.closure(f,x,2)),pempty(null));
  }
  /// <summary>
  /// After one head value, the rest is parsed again with pZeroOrMore and bi conses head on the
  /// front, so matches 1, 2, 3 give (1 2 3) in input order.
  /// </summary>
  public static object bh(object Xx,object res) {
    object x=Xx;object head=res;
    return pBind(pZeroOrMore(x),Mpl.Run.Function.closure(e,head,2));
  }
  public static object bi(object Xhead,object list) {
    object head=Xhead;object rest=list;
    return pempty(new Cons(head,rest));
  }
  /// <summary>
  /// acc holds values newest first, and every exit pushes reverse(acc). For example, acc (c b a) is
  /// pushed as (a b c).
  /// </summary>
  public static object pDelimited(object Xitem,object Xacc,object Xdelim) {
    object item=Xitem;object acc=Xacc;object delim=Xdelim;
    return pAlt(pBind(item,Mpl.Run.Function.closure(i,new object[]{item,acc,delim},2)),pempty(((Mpl.Run.Function)MplPrelude.values.reverse).Call_1<object,object>(acc)));
  }
  /// <summary>
  /// After an item, either a delimiter follows and parsing continues through a closure over the
  /// same three values, or the list ends here with reverse(acc).
  /// </summary>
  public static object bj(object Xitem,object Xacc,object Xdelim) {
    object item=Xitem;object acc=Xacc;object delim=Xdelim;
    return pAlt(pBind(delim,Mpl.Run.Function.closure(h,new object[]{item,acc,delim},2)),pempty(((Mpl.Run.Function)MplPrelude.values.reverse).Call_1<object,object>(acc)));
  }
  public static object bk(object[] Xargs,object headx) {
    object[] args=Xargs;object head=headx;
    return pBind(args[0],Mpl.Run.Function.closure(g,new object[]{args[0],args[1],args[2]},2));
  }
  /// <summary>
  /// Like bm, this conses its bound value onto args[1] and returns to bj with item and delim
  /// unchanged.
  /// </summary>
  public static object bl(object[] Xargs,object more) {
    object[] args=Xargs;object tail=more;
    return bj(args[0],new Cons(tail,args[1]),args[2]);
  }
  public static object bm(object[] Xargs,object ignore) {
    object[] args=Xargs;object ignore5=ignore;
    return bj(args[0],new Cons(ignore5,args[1]),args[2]);
  }
  /// <summary>
  /// getToken is read at call time, so Update must have run first or null is bound.
  /// </summary>
  public static object pMatchIf(object Xpred) {
    object pred=Xpred;
    return pBind(getToken,Mpl.Run.Function.closure(j,pred,2));
  }
  /// <summary>
  /// Any non-null return from pred counts as a match and pushes the token itself. A null return
  /// yields pFail.
  /// </summary>
  public static object bn(object Xpred,object res) {
    object pred=Xpred;object result=res;
    if(((Mpl.Run.Function)pred).Call_1<object,object>(result)!=null) {
      return pempty(result);}
    else {
      return pFail;}
  }
  public static object  is_op66;
  public static object  is_mc_op;
  public static object parseAxiomTop67;
  public static object testAxiom;
  public static object parseString68;
  public static object testMuPAD;
  public static Delegate au;
  public static Delegate av;
  public static object  aw;
  public static Delegate ax;
  public static object parseLiteralToken73;
  public static object parseMathcadNumber;
  public static object parseMathcadString;
  public static object parseMuPadString;
  public static object parseAxiomString;
  public static Delegate ay;
  public static Delegate az;
  public static Delegate ba;
  public static Delegate bb;
  public static object freeOf78;
  public static Delegate bc;
  public static object errmsgBadHold;
  public static object errmsgBadMcFloat;
  public static object errmsgBadXproc1;
  public static object errmsgBadMatrix;
  public static object errmsgParseError;
}
}
