/*
 * Runtime value classes: a shared True object, singly linked Cons cells with Field1 as the item
 * and Field2 as the rest of the list, and VecBuilder, which fills a fixed-size array while
 * counting the items pushed.
 */
namespace Mpl.Run {
  using System;

  public class True
  {
    public static True singleton;

    public override String ToString() { return "True"; }

    static True()
    {
      singleton = new True();
    }
  }

  public class Cons {
    public Object Field1;
    public Object Field2;

    public Cons(Object item, Object list) {
      Field1 = item;
      Field2 = list;
    }

    public Object head { get { return Field1; } }
    /// <summary>
    /// null when Field2 is null or is not a Cons.
    /// </summary>
    public Cons tail { get { return Field2 as Cons; } }

    /// <summary>
    /// Counts cells by following tail, so a null list has length 0.
    /// </summary>
    public static int Length(Cons x) {
      int n = 0;
      for(; x!=null; x=x.tail)
        n += 1;
      return n;
    }

    string FormatItems() {
      return (Field2 == null) ? Convert.ToString(Field1) :
        (Convert.ToString(Field1) + ", " + (Field2 as Cons).FormatItems());
    }

    /// <summary>
    /// Prints the items separated by commas inside brackets, e.g. a two-cell list of 1 and 2 prints
    /// [1, 2].
    /// </summary>
    public override String ToString() {
      string s = "[" + FormatItems() + "]";
      return s;
    }

    /// <summary>
    /// Changes xs in place: its last cell is made to point at ys, so ys is shared rather than
    /// copied, and the first cell of xs is returned; with xs null the result is ys.
    /// </summary>
    public static Cons destructive_append(Cons xs, Cons ys) {
      if(xs != null) {
        Cons result = xs;
        for(Object tmp = xs.Field2; tmp != null; tmp = xs.Field2)
          xs = tmp as Cons;
        xs.Field2 = ys;
        return result;
      }
      return ys;
    }
  }

  public class VecBuilder {
    public int Field1;
    /// <summary>
    /// Field1 is both the number of items pushed so far and the next free index into Field2.
    /// </summary>
    public Object[] Field2;

    public VecBuilder(int i, Object[] v) {
      Field1 = i;
      Field2 = v;
    }

    public static VecBuilder make(int n) {
      return new VecBuilder(0,new Object[n]);
    }

    public Object vector { get { return Field2; } }
    public int   cnt    { get { return Field1; } }


    /// <summary>
    /// Builds from the last pushed item back to the first so the list keeps push order; slots past
    /// the count are left out.
    /// </summary>
    public Cons AsList() {
      Cons result = null;
      for(int i = Field1; i > 0; )
        result = new Cons(Field2[--i],result);
      return result;
    }

    /// <summary>
    /// Returns the array itself at full capacity, including empty slots past the count.
    /// </summary>
    public Object[] AsVector() {
      return Field2;
    }

    /// <summary>
    /// Pushing past the capacity given to make throws, as any out-of-range array index does.
    /// </summary>
    public VecBuilder Push1(Object a) {
      Field2[Field1++] = a;
      return this;
    }
    public VecBuilder Push2(Object a, Object b) {
      Field2[Field1++] = a;
      Field2[Field1++] = b;
      return this;
    }
    public VecBuilder Push3(Object a, Object b, Object c) {
      Field2[Field1++] = a;
      Field2[Field1++] = b;
      Field2[Field1++] = c;
      return this;
    }
    public VecBuilder Push4(Object a, Object b, Object c, Object d) {
      Field2[Field1++] = a;
      Field2[Field1++] = b;
      Field2[Field1++] = c;
      Field2[Field1++] = d;
      return this;
    }
  }
}
