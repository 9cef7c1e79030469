/* VoidAction is the functional type of procedures (functions with void return
   type) with various numbers of parameters.  B is the type of the first
   argument, C is the type of the second argument, etc. */

namespace Mpl.Run {
  /// <summary>
  /// Type letters start at B in both families because A is kept for ResultFunc's result, so
  /// argument k has the same letter in VoidAction and ResultFunc.
  /// </summary>
  public delegate void VoidAction<B>(B b);
  /// <summary>
  /// The ten- to eighteen-argument forms are declared before the two- to nine-argument ones; C#
  /// tells these same-named delegates apart only by how many type parameters they take, so
  /// declaration order changes nothing.
  /// </summary>
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II,JJ,KK>
                      (B b,C c,D d,E e,FF f,GG g,HH h,II i,JJ j,KK k);
  /// <summary>
  /// Eleven arguments: each doubled type letter pairs with its single lowercase parameter name,
  /// here LL with l.
  /// </summary>
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II,JJ,KK,LL>
                      (B b,C c,D d,E e,FF f,GG g,HH h,II i,JJ j, KK k, LL l);
  /// <summary>
  /// Twelve arguments, B through MM.
  /// </summary>
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM>
                      (B b,C c,D d,E e,FF f,GG g,HH h,II i,JJ j,KK k,LL l,
                       MM m);
  /// <summary>
  /// Thirteen arguments; VoidAction&lt;int,string,...&gt; with any other count of type arguments
  /// names a different delegate type.
  /// </summary>
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN>
                      (B b,C c,D d,E e,FF f,GG g,HH h,II i,JJ j,KK k,LL l,
                       MM m,NN n);
  /// <summary>
  /// Fourteen arguments, B through OO.
  /// </summary>
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN,OO>
                      (B b,C c,D d,E e,FF f,GG g,HH h,II i,JJ j,KK k,LL l,
                       MM m,NN n,OO o);
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN,OO,PP>
                      (B b,C c,D d,E e,FF f,GG g,HH h,II i,JJ j,KK k,LL l,
                       MM m,NN n,OO o,PP p);
  /// <summary>
  /// Sixteen arguments; each closed form is its own type, so VoidAction with int and string swapped
  /// in two positions is not assignable from the original.
  /// </summary>
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN,OO,PP,QQ>
                      (B b,C c,D d,E e,FF f,GG g,HH h,II i,JJ j,KK k, LL l,
                       MM m,NN n, OO o,PP p,QQ q);
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN,OO,PP,QQ,RR>
                      (B b,C c,D d,E e,FF f,GG g,HH h,II i,JJ j,KK k,LL l,
                       MM m,NN n,OO o,PP p,QQ q, RR r);
  /// <summary>
  /// Eighteen arguments is the widest VoidAction; a procedure with more parameters has no delegate
  /// type here.
  /// </summary>
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN,OO,PP,QQ,RR,SS>
                      (B b,C c,D d,E e,FF f,GG g,HH h,II i,JJ j,KK k,LL l,
                       MM m,NN n,OO o,PP p,QQ q,RR r,SS s);
  /// <summary>
  /// Two arguments: VoidAction&lt;int,string&gt; fits a method void M(int x, string y), type
  /// arguments listed in parameter order.
  /// </summary>
  public delegate void VoidAction<B,C>(B b,C c);
  public delegate void VoidAction<B,C,D>(B b,C c,D d);
  public delegate void VoidAction<B,C,D,E>(B b,C c,D d,E e);
  public delegate void VoidAction<B,C,D,E,FF>(B b,C c,D d,E e,FF f);
  /// <summary>
  /// Six arguments, B through GG.
  /// </summary>
  public delegate void VoidAction<B,C,D,E,FF,GG>(B b,C c,D d,E e,FF f,GG g);
  public delegate void VoidAction<B,C,D,E,FF,GG,HH>(B b,C c,D d,E e,FF f,GG g,HH h);
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II>(B b,C c,D d,E e,FF f,GG g,HH h,
                                               II i);
  /// <summary>
  /// Nine arguments, the last VoidAction form; with the others above it covers every count from 1
  /// to 18.
  /// </summary>
  public delegate void VoidAction<B,C,D,E,FF,GG,HH,II,JJ>(B b,C c,D d,E e,FF f,GG g,
                                                  HH h,II i,JJ j);
  /// <summary>
  /// The result type comes first, so ResultFunc&lt;int&gt; is a parameterless function returning
  /// int; System.Func puts its result type last instead.
  /// </summary>
  public delegate A ResultFunc<A>();
  /// <summary>
  /// Nine arguments B through JJ plus result A, ten type parameters in all; as with VoidAction, the
  /// nine- to eighteen-argument forms come before the one- to eight-argument ones.
  /// </summary>
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II,JJ>(B b,C c,D d,E e,FF f,GG g,HH h,
                                                II i,JJ j);
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II,JJ,KK>(B b,C c,D d,E e,FF f,GG g,
                                                   HH h,II i,JJ j,KK k);
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II,JJ,KK,LL>(B b,C c,D d,E e,FF f,
                                                      GG g,HH h,II i,JJ j,KK k,
                                                      LL l);
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM>(B b,C c,D d,E e,FF f,
                                                         GG g,HH h,II i,JJ j,
                                                         KK k,LL l,MM m);
  /// <summary>
  /// Thirteen arguments and a result, fourteen type parameters.
  /// </summary>
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN>(B b,C c,D d,E e,
                                                            FF f,GG g,HH h,II i,
                                                            JJ j,KK k,LL l,MM m,
                                                            NN n);
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN,OO>(B b,C c,D d,
                                                               E e,FF f,GG g,
                                                               HH h,II i,JJ j,
                                                               KK k,LL l,MM m,
                                                               NN n,OO o);
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN,OO,PP>(B b,C c,D d,
                                                                  E e,FF f,GG g,
                                                                  HH h,II i,JJ j,
                                                                  KK k,LL l,MM m,
                                                                  NN n,OO o,PP p);
  /// <summary>
  /// Sixteen arguments, B through QQ, and result A.
  /// </summary>
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN,OO,PP,QQ>(B b,C c,
                                                                     D d,E e,
                                                                     FF f,GG g,
                                                                     HH h,II i,
                                                                     JJ j,KK k,
                                                                     LL l,MM m,
                                                                     NN n,OO o,
                                                                     PP p,QQ q);
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN,OO,PP,QQ,RR>(B b,C c,
                                                                        D d,E e,
                                                                        FF f,
                                                                        GG g,
                                                                        HH h,
                                                                        II i,
                                                                        JJ j,
                                                                        KK k,
                                                                        LL l,
                                                                        MM m,
                                                                        NN n,
                                                                        OO o,
                                                                        PP p,
                                                                        QQ q,
                                                                        RR r);
  /// <summary>
  /// Eighteen arguments and result A, nineteen type parameters, the widest ResultFunc.
  /// </summary>
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II,JJ,KK,LL,MM,NN,OO,PP,QQ,RR,SS>(
                                                                        B b,C c,
                                                                        D d,E e,
                                                                        FF f,
                                                                        GG g,
                                                                        HH h,
                                                                        II i,
                                                                        JJ j,
                                                                        KK k,
                                                                        LL l,
                                                                        MM m,
                                                                        NN n,
                                                                        OO o,
                                                                        PP p,
                                                                        QQ q,
                                                                        RR r,
                                                                        SS s );
  /// <summary>
  /// One argument: ResultFunc&lt;double,int&gt; takes an int and returns a double, what System.Func
  /// writes as Func&lt;int,double&gt;; being distinct delegate types, the two do not convert to
  /// each other even with matching signatures.
  /// </summary>
  public delegate A ResultFunc<A,B>(B b);
  public delegate A ResultFunc<A,B,C>(B b,C c);
  public delegate A ResultFunc<A,B,C,D>(B b,C c,D d);
  public delegate A ResultFunc<A,B,C,D,E>(B b,C c,D d,E e);
  /// <summary>
  /// Five arguments, B through FF, and result A.
  /// </summary>
  public delegate A ResultFunc<A,B,C,D,E,FF>(B b,C c,D d,E e,FF f);
  public delegate A ResultFunc<A,B,C,D,E,FF,GG>(B b,C c,D d,E e,FF f,GG g);
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH>(B b,C c,D d,E e,FF f,GG g,HH h);
  /// <summary>
  /// Eight arguments, the last ResultFunc form; together the forms cover every count from 0 to 18.
  /// </summary>
  public delegate A ResultFunc<A,B,C,D,E,FF,GG,HH,II>(B b,C c,D d,E e,FF f,GG g,HH h,II i);
  /// <summary>
  /// Zero-argument procedure, the one count VoidAction lacks, since a generic delegate needs at
  /// least one type parameter.
  /// </summary>
  public delegate void VoidProcedure();
}
