/*
 * Wraps label-set and symbolic-setting queries as dynamically typed functions and turns tag
 * objects into interned label sets. Each predicate answers True.singleton for true and null for
 * false, so callers test for null rather than a bool. make_labels maps ltostr over its input
 * through the delegate ltostr1, collects the strings into a vector and passes them to
 * intern_labels. The static constructor builds the delegates before Update copies one into
 * label_list.
 */
using Mpl.Run;
using MplPrelude;
namespace VelriNix
{
public class values
{
  #region pseudoconstants: label_list
  /// <summary>
  /// Holds the one-argument delegate over b, which Update copies into label_list.
  /// </summary>
  public static object a;
  public static object label_list;
  /// <summary>
  /// Must run after a is assigned; called earlier it would leave label_list null.
  /// </summary>
  public static void Update()
  {
    label_list = a;
  }
  #endregion pseudoconstants: label_list
  public static object mangle_units_for_mupad(object arg)
  { 
    if (!Efi.Symbolics.GetMangleUnitsForMupad(0))
      {return null;}
    return True.singleton;
  }
  public static object constants_in_symbolics(object arg)
  {
    if (Efi.LabelUtils.GetConstantsInSymbolics(0) == 0)
      {return null;}
    return True.singleton;
  }
  public static object units_in_symbolics(object arg)
  {
    if (Efi.LabelUtils.GetUnitsInSymbolics(0) == 0) 
      {return null;}
    return True.singleton;
  }
  public static object labels_in_symbolics(object arg)
  {
    if (Efi.LabelUtils.GetLabelsInSymbolics(0) == 0)
      {return null;}
    return True.singleton;
  }
  public static object is_unit_symbol(object symbol)
  {
    if (!Efi.LabelUtils.IsUnitSymbol((string)symbol))
      {return null;}
    return True.singleton;
  }
  /// <summary>
  /// The argument must be a utl_mgd.LabelSet, or the cast throws.
  /// </summary>
  public static object lset_wild(object labels)
  {
    if (!((utl_mgd.LabelSet)labels).Wild())
      {return null;}
    return True.singleton;
  }
  public static object lset_empty(object labels)
  {
    if (!((utl_mgd.LabelSet)labels).Empty())
      {return null;}
    return True.singleton;
  }
  public static object has_label(object label, object labels)
  {
    if (!Efi.LabelUtils.HasLabel((string)label, (utl_mgd.LabelSet)labels))
      {return null;}
    return True.singleton;
  }
  public static object unify_labels(object left, object right)
  {
    if (!utl_mgd.LabelSet._unifies((utl_mgd.LabelSet)left, (utl_mgd.LabelSet)right))
      {return null;}
    return True.singleton;
  }
  public static object b(object labels)
  {
    return MplPrelude.values.VectorFromList(((utl_mgd.LabelSet)labels).ToVector());
  }
  public static object intern_labels(object names, object flag)
  {
    // Each name is cast to string, so a non-string element throws; the flag becomes true when
    // bi(flag) is nonzero, so 0 gives false.
    return utl_mgd.LabelTrie.InternLabels(System.Array.ConvertAll((object[])names, name => (string)name), McdRun.values.bi(flag) != 0);
  }
  public static object ltostr(object label)
  {
    object value = label;
    // For example, a VARIABLE tag (1) gives "VARIABLE"; tag 0 and any tag outside 1 to 4 fall
    // through to "FUNCTION".
    switch (((Tag)label).m_tag)
    {
      case 1:
        return "VARIABLE";
      case 2:
        return "CONSTANT";
      case 3:
        return "UNIT";
      case 4:
        // Only tag 4 is a Label; the named label returns its own Field1, so it must already be a
        // string for intern_labels' string cast to work.
        Label named = (Label)value;
        return named.Field1;
    }
    return "FUNCTION";
  }
  public static object ltostr1;
  public static object make_labels(object labels, object flag)
  {
    // Example: a list holding VARIABLE.singleton and a Label with Field1 "x" maps to the strings
    // "VARIABLE" and "x", which are then interned with flag.
    return intern_labels(MplPrelude.values.vector(MplPrelude.values.map(ltostr1, labels)), flag);
  }

  static values()
  {
    // Assigned before Update so label_list receives this delegate.
    a = DelegateFunction.make(new F<object, object>(b), 1);
    ltostr1 = DelegateFunction.make(new F<object, object>(ltostr), 1);
    Update();
  }
}

/// <summary>
/// Each tag class keeps one shared instance and passes its own number, 0 to 3, to the base
/// constructor.
/// </summary>
public class FUNCTION : Tag {
  public FUNCTION() : base(0) {}
  public override string ToString() { return "FUNCTION";}
  public static FUNCTION singleton = new FUNCTION();
    
}

public class VARIABLE : Tag {
  public VARIABLE() : base(1) {}
  public override string ToString() { return "VARIABLE";}
  public static VARIABLE singleton = new VARIABLE();
    
}

public class CONSTANT : Tag {
  public CONSTANT() : base(2) {}
  public override string ToString() { return "CONSTANT";}
  public static CONSTANT singleton = new CONSTANT();
    
}

public class UNIT : Tag {
  public UNIT() : base(3) {}
  public override string ToString() { return "UNIT";}
  public static UNIT singleton = new UNIT();
    
}

/// <summary>
/// Tag 4 also carries a payload in Field1, shown by ToString as "(Label " + Field1 + ")".
/// </summary>
public class Label : Tag {
  public object Field1;
  public Label(object f1) : base(4){
  Field1 = f1;
  }
  public override string ToString() {
  return DynamicType.MplConcat3("(Label ", Field1, ")");
  }
}
}
