/*
 * Declares two families of generic delegate types that share names and differ by arity, plus one
 * plain delegate, giving signatures for functions of up to eighteen arguments. FV forms return
 * nothing and take one to eighteen arguments, while F forms return their first type argument and
 * take zero to eighteen. Io covers the remaining shape of no arguments and no result. Callers pick
 * a form by how many type arguments they supply.
 */
namespace Mpl.Run {
    #region Halfbaked
    /// <summary>
    /// Each type argument becomes one parameter in the same order, so FV&lt;int, string&gt; takes
    /// an int then a string. These are distinct delegate types: an FV&lt;int&gt; cannot be assigned
    /// to a System.Action&lt;int&gt; variable, or the reverse, even though the signatures match.
    /// </summary>
    public delegate void FV<B>(B b);
    public delegate void FV<B, C>(B b, C c);
    public delegate void FV<B, C, D>(B b, C c, D d);
    public delegate void FV<B, C, D, E>(B b, C c, D d, E e);
    public delegate void FV<B, C, D, E, FF>(B b, C c, D d, E e, FF f);
    public delegate void FV<B, C, D, E, FF, GG>(B b, C c, D d, E e, FF f, GG g);
    public delegate void FV<B, C, D, E, FF, GG, HH>(B b, C c, D d, E e, FF f, GG g, HH h);
    public delegate void FV<B, C, D, E, FF, GG, HH, II>(B b, C c, D d, E e, FF f, GG g, HH h, II i);
    public delegate void FV<B, C, D, E, FF, GG, HH, II, JJ>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j);
    public delegate void FV<B, C, D, E, FF, GG, HH, II, JJ, KK>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k);

    public delegate void FV<B, C, D, E, FF, GG, HH, II, JJ, KK, LL>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l);

    public delegate void FV<B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m);

    public delegate void FV<B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n);

    public delegate void FV<B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n, OO o);

    public delegate void FV<B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n, OO o, PP p);

    public delegate void FV<B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP, QQ>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n, OO o, PP p, QQ q);

    public delegate void FV<B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP, QQ, RR>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n, OO o, PP p, QQ q, RR r);

    /// <summary>
    /// Widest FV form, with eighteen type arguments and eighteen parameters.
    /// </summary>
    public delegate void FV<B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP, QQ, RR, SS>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n, OO o, PP p, QQ q, RR r, SS s);



    /// <summary>
    /// In every F form the first type argument A is the return type and the rest are parameter
    /// types, so F&lt;A&gt; alone takes no arguments.
    /// </summary>
    public delegate A F<A>();
    /// <summary>
    /// For example, F&lt;double, int&gt; maps an int to a double, and F&lt;bool, string, string&gt;
    /// takes two strings and returns a bool.
    /// </summary>
    public delegate A F<A, B>(B b);
    public delegate A F<A, B, C>(B b, C c);
    public delegate A F<A, B, C, D>(B b, C c, D d);
    public delegate A F<A, B, C, D, E>(B b, C c, D d, E e);
    /// <summary>
    /// From FF on the type parameters use doubled letters, because a parameter named F would share
    /// the delegate's own name, which C# rejects.
    /// </summary>
    public delegate A F<A, B, C, D, E, FF>(B b, C c, D d, E e, FF f);
    public delegate A F<A, B, C, D, E, FF, GG>(B b, C c, D d, E e, FF f, GG g);
    public delegate A F<A, B, C, D, E, FF, GG, HH>(B b, C c, D d, E e, FF f, GG g, HH h);
    public delegate A F<A, B, C, D, E, FF, GG, HH, II>(B b, C c, D d, E e, FF f, GG g, HH h, II i);
    public delegate A F<A, B, C, D, E, FF, GG, HH, II, JJ>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j);
    public delegate A F<A, B, C, D, E, FF, GG, HH, II, JJ, KK>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k);

    public delegate A F<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l);

    public delegate A F<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m);

    public delegate A F<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n);

    public delegate A F<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n, OO o);

    public delegate A F<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n, OO o, PP p);

    public delegate A F<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP, QQ>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n, OO o, PP p, QQ q);

    public delegate A F<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP, QQ, RR>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n, OO o, PP p, QQ q, RR r);

    /// <summary>
    /// Widest F form, with nineteen type arguments: one result and eighteen parameters.
    /// </summary>
    public delegate A F<A, B, C, D, E, FF, GG, HH, II, JJ, KK, LL, MM, NN, OO, PP, QQ, RR, SS>(B b, C c, D d, E e, FF f, GG g, HH h, II i, JJ j, KK k, LL l, MM m, NN n, OO o, PP p, QQ q, RR r, SS s);

    /// <summary>
    /// The only delegate here with neither parameters nor a result, filling the slot that FV's lack
    /// of a zero-argument form leaves open.
    /// </summary>
    public delegate void Io();

    #endregion
}
