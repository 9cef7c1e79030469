/*
 * Builds record and tuple classes at run time with Reflection.Emit. Each record gets public fields
 * Field1 to FieldN, a constructor that calls the base constructor and then stores its arguments
 * into the fields in order, and a ToString that prints the values. The base is Object for a
 * negative tag, and Tag, given the tag, otherwise. Tuple classes are named from their field types
 * as a prefix plus one code per type, and such a name can be turned back into the type list.
 * DefineTuple finishes the type with CreateType, while DefineRecord and DefineNullaryRecord return
 * the builder unfinished so the caller can still add members.
 */
namespace Mpl.Run {
  using System;
  using System.Reflection;
  using System.Reflection.Emit;
  using System.Collections;

public class DynamicType
  {
    static String DelimiterString;
    static Hashtable NameToTypeTable;
    static Hashtable TypeToNameTable;
    /// <summary>
    /// Type names starting with this prefix print as comma-separated tuples without a type name.
    /// </summary>
    public static String TuplePrefix = "Mpl.Tuple";
    /// <summary>
    /// Cache of field-name arrays keyed by field count, filled by FieldNames.
    /// </summary>
    static Hashtable FieldNameTable = new Hashtable();


  static DynamicType()
  {
      DelimiterString = "_";
      NameToTypeTable = new Hashtable();
      // These three codes are the only ones NameToType accepts when demangling.
      NameToTypeTable.Add("I",typeof(Int32));
      NameToTypeTable.Add("F",typeof(Double));
      NameToTypeTable.Add("O",typeof(Object));

      TypeToNameTable = new Hashtable();
      // Mangling codes carry the delimiter, so a name is the prefix followed by one code per
      // field.
      TypeToNameTable.Add(typeof(Int32), "_I");
      TypeToNameTable.Add(typeof(Double), "_F");
      TypeToNameTable.Add(typeof(Object), "_O");
  }

  /// <summary>
  /// Recovers the field types from the mangled name, e.g. Mpl.Tuple_I_O gives Int32 and Object,
  /// then builds and finishes an untagged record.
  /// </summary>
  public
  static TypeBuilder DefineTuple(ModuleBuilder mod,String tyName)
  {
    TypeBuilder tb = DefineRecord(mod, tyName, TupleNameDemangle(tyName));
    tb.CreateType();
    return tb;
  }

  /// <summary>
  /// The reverse route: the field types give the name, e.g. Int32 and Double give Mpl.Tuple_I_F.
  /// </summary>
  public
  static TypeBuilder DefineTuple(ModuleBuilder mod,Type[] fieldTypes)
  {
    TypeBuilder tb = DefineRecord(mod, TupleNameMangle(fieldTypes), fieldTypes);
    tb.CreateType();
    return tb;
  }

  public
  static TypeBuilder DefineNullaryRecord(ModuleBuilder mod, String tyName,
                                         Int32 tag,
                                         out ConstructorInfo ctor,
                                         out FieldInfo[] fields) { 
    TypeBuilder tb = DefineRecord(mod, tyName, new Type[0],
                                  tag,
                                  out ctor, out fields);
    // define the singleton static field
    const FieldAttributes fatf_cs_fa_public 
      = FieldAttributes.FamANDAssem |  FieldAttributes.Family |  FieldAttributes.Static;

    
    // FamANDAssem (2) OR Family (4) sets the access bits to 6, which is Public, so this is a
    // public static field typed as the record itself.
    FieldInfo singleton = tb.DefineField("singleton", tb, fatf_cs_fa_public);

    // define the type intializer to set it
    ConstructorBuilder cb = tb.DefineTypeInitializer();
    ILGenerator cg = cb.GetILGenerator();
    // The type initializer runs the no-argument constructor once and stores the result, so every
    // use of singleton sees one shared instance.
    cg.Emit(OpCodes.Newobj, ctor);
    cg.Emit(OpCodes.Stsfld, singleton);
    cg.Emit(OpCodes.Ret);
    return tb;
  }

  public
  static TypeBuilder DefineRecord(ModuleBuilder mod, String tyName, 
                                  Type[] fieldTypes,
                                  Int32 tag,
                                  out ConstructorInfo ctor,
                                  out FieldInfo[] fields)
  {
    // A non-negative tag makes Tag the base class, and DefineConstructor then calls Tag's int
    // constructor with the tag.
    TypeBuilder tb = (tag < 0)
      ? mod.DefineType(tyName,TypeAttributes.Public)
      : mod.DefineType(tyName,TypeAttributes.Public,typeof(Tag));
    fields = DefineFields(tb,fieldTypes);
    ctor = DefineConstructor(tb,tag,fields,fieldTypes);
    DefinePrinter(tb,tyName,fields,fieldTypes);
    
    return tb;
  }

  public
  static TypeBuilder DefineRecord(ModuleBuilder mod, String tyName, 
                                  Type[] fieldTypes,
                                  Int32 tag)
  {
    FieldInfo[] fields;
    ConstructorInfo ctor;
    return DefineRecord(mod, tyName, fieldTypes, tag, out ctor, out fields);
  }

  public
  static TypeBuilder DefineRecord(ModuleBuilder mod, String tyName, 
                                  Type[] fieldTypes)
  {
    // Tag -1 selects the untagged, Object-based form.
    return DefineRecord(mod, tyName, fieldTypes, -1);
  }

  public
  static ConstructorInfo DefineConstructor(TypeBuilder tb,Int32 tag,
                                           FieldInfo[] fields,
                                           Type[] types)
  {
    Int32 n = fields.Length;
    // The constructor's parameters are the field types in order, so argument i+1 belongs to field
    // i, with argument 0 being this.
    ConstructorBuilder cb = tb.DefineConstructor(
                                MethodAttributes.Public, 
                                CallingConventions.Standard,
                                types);
    ILGenerator cg = cb.GetILGenerator();
    // Call the base constructor first
    if(tag < 0) {
      cg.Emit(OpCodes.Ldarg_0);
      cg.Emit(OpCodes.Call, tb.BaseType.GetConstructor(new Type[0]));
    } else {
      cg.Emit(OpCodes.Ldarg_0);
      cg.Emit(OpCodes.Ldc_I4,tag);
      cg.Emit(OpCodes.Call, tb.BaseType.GetConstructor(new Type[] { typeof(int) }));
    }
    // then set the fields

    for(Int32 i = 0; i<n; i++)
      {
        cg.Emit(OpCodes.Ldarg_0);
        Ldarg(cg,i+1);
        cg.Emit(OpCodes.Stfld,fields[i]);
      }
    cg.Emit(OpCodes.Ret);
    return cb;
  }

 /// <summary>
 /// Null parts print as null; o2 and o3 are joined through string concatenation, which calls their
 /// ToString.
 /// </summary>
 public static String MplConcat3(Object o1, Object o2, Object o3){
  return 
      (o1 == null? "null" : o1.ToString()) +
      (o2 == null? "null" : o2) +
      (o3 == null? "null" : o3);
 }

 /// <summary>
 /// Generated ToString code calls MplConcat3 through this MethodInfo, passing the text so far, a
 /// field value and a separator.
 /// </summary>
 private static MethodInfo Concat3Mi(){
     return typeof(DynamicType).GetMethod("MplConcat3");
 }

 /// <summary>
 /// String.Concat(object, object), used to append a marker after boxed value-type fields.
 /// </summary>
 private static MethodInfo Concat2Mi(){
     return typeof(String).GetMethod("Concat",
                                     new Type[] { typeof(Object),
                                                  typeof(Object)});
 }


  public
  static MethodInfo DefinePrinter(TypeBuilder tb, 
                                  FieldInfo[] fields,
                                  Type[] types)
  {
    return DefinePrinter(tb,tb.Name,fields,types);
  }

 /// <summary>
 /// Chops off text before ":" or "."
 /// </summary>
 /// <param name="nm"></param>
 /// <returns></returns>
 static String GetShortName(String nm) {
     // Examples: a:b keeps the colon and gives :b, a name starting with a colon is returned whole,
     // and Mpl.Foo.Bar gives Bar.
     Int32 ind = nm.IndexOf(":");
     if (ind > 0)
         nm = nm.Substring(ind);
     else
         if (ind == 0)
             return nm;
         else {
             ind = nm.LastIndexOf(".");
             if (ind > 0)
                 nm = nm.Substring(ind + 1);
         }
     return nm;
 }
  public
  static MethodInfo DefinePrinter(TypeBuilder tb, String tyName,
                                  FieldInfo[] fields,
                                  Type[] types)
  {
    Int32 n = fields.Length;
    // FamANDAssem OR Family is Public in the access bits, so this is a public virtual method that
    // overrides Object.ToString.
    MethodBuilder mb = tb.DefineMethod(
                            "ToString",
                            MethodAttributes.FamANDAssem | 
                            MethodAttributes.Family | 
                            MethodAttributes.Virtual,
                            CallingConventions.Standard,
                            typeof(String), 
                            new Type[0] // no parameters
                            );
    ILGenerator cg = mb.GetILGenerator();

    // A record with no fields prints just its short name, e.g. Mpl.Nil prints Nil.
    if(n == 0) {
      cg.Emit(OpCodes.Ldstr,GetShortName(tyName));  // don't show "Mpl.UUID_GUID"; show "UUID_GUID"
      cg.Emit(OpCodes.Ret);
      return mb;
    }
        
    // Compares only the first TuplePrefix.Length characters of the name with the prefix.
    Boolean isTuple  = 
      (String.Compare(tyName,0,TuplePrefix,0,TuplePrefix.Length) == 0);
        
    if(isTuple) {
      cg.Emit(OpCodes.Ldstr,"(");
    }
    else {
      cg.Emit(OpCodes.Ldstr,"(" + GetShortName(tyName)  + " ");
    }
    // The evaluation stack holds the text built so far; each pass pushes a field and a separator,
    // and MplConcat3 folds all three into the new text. Example: a record Mpl.Point with int
    // fields 1 and 2 prints (Point 1$ 2$), and a tuple of int 1 and string x prints (1$,x).
    for(Int32 i = 0; i < n; i++)
      {
        cg.Emit(OpCodes.Ldarg_0);
        cg.Emit(OpCodes.Ldfld,fields[i]);
        // Value-type fields are boxed so they can pass through the object-typed concat, and each
        // gets a $ marker appended.
        if(types[i].IsValueType) {
          cg.Emit(OpCodes.Box,types[i]);
          cg.Emit(OpCodes.Ldstr,"$");
          cg.Emit(OpCodes.Call,Concat2Mi());
        }
        // Between fields the separator is a comma for tuples and a space otherwise; after the last
        // field it closes the parenthesis.
        cg.Emit(OpCodes.Ldstr, 
                (i < n-1) ?
                (isTuple ? "," : " ") : 
                ")");
        cg.Emit(OpCodes.Call,Concat3Mi());
      }
    cg.Emit(OpCodes.Ret);
    return mb;
  }

  public
  static FieldInfo[] DefineFields(TypeBuilder tb, Type[] types)
  {
    Int32 n = types.Length;
    FieldInfo[] fields = new FieldInfo[n];
    // Field i is named Field(i+1), so field order matches constructor argument order.
    for(Int32 i = 0; i < n; i++) {
      FieldBuilder fb = tb.DefineField(FieldName(i), types[i], 
                                       FieldAttributes.Public);
      fields[i] = fb;
    }
    return fields;
  }

  public
  static String TypeParameterName(int i)
  {
    return TypeParameterName("T",i);
  }

  public
  static String TypeParameterName(string prefix, int i)
  {
    // Numbering is 1-based: index 0 gives T1.
    return prefix + (i+1).ToString();
  }

  private
  static String[] Explode(String Name)
  {
    return Name.Split(DelimiterString.ToCharArray());
  }

  private
  static String RemovePrefix(String tyName,String prefix)
  {
    // The prefix may appear anywhere; the character after it, the delimiter, is skipped as well. A
    // name without the prefix raises demangle error.
    int i = tyName.IndexOf(prefix);
    if(i<0) AppException.Raise("demangle error");
    return tyName.Substring(i + prefix.Length + 1);
  }

  private
  static Type NameToType(String tyName)
  {
    Type ty = (Type)NameToTypeTable[tyName];
    if(ty == null) AppException.Raise("demangle error");
    return ty;
  }

  private
  static String TypeToName(Type ty)
  {
    String s = (String)TypeToNameTable[ty];
    // Types with no code get .ref, which contains no delimiter and has no entry in
    // NameToTypeTable.
    return s ?? ".ref";  // default for default representation
  }

  private
  static Type[] NameDemangle(String tyName,String prefix)
  {
    // Example: Mpl.Tuple_I_F_O loses the prefix and delimiter, leaving I_F_O, which splits into I,
    // F and O.
    String[] names = Explode(RemovePrefix(tyName,prefix));
    Int32        n = names.Length;
    Type[] result = new Type[n];
    for(int i=0; i<n; i++) {
      result[i] = NameToType(names[i]);
    }
    return result;
  }

  private
  static String NameMangle(String prefix,Type[] types)
  {
    String result = prefix;
    foreach(Type ty in types)
      {
        result += TypeToName(ty);
      }
    return result;
  }

  public
  static Type[] TupleNameDemangle(String tyName)
  {
    
    return NameDemangle(tyName,TuplePrefix);
  }

  public
  static String TupleNameMangle(Type[] types)
  {
    return NameMangle(TuplePrefix,types);
  }

  public
  static String TupleNameMangle(Int32 n)
  {
    // Uses n Object fields, so 2 gives Mpl.Tuple_O_O and 0 gives just the prefix.
    Type[] tys = new Type[n];
    Type ty = typeof(Object);
    for(int i = 0; i < n; i++) tys[i] = ty;
    return TupleNameMangle(tys);
  }

  public
    static String FieldName(Int32 i) {
      return "Field" + (i+1).ToString();
    }

  public static String[] FieldNames(Int32 n) {
    // Arrays are cached per count and the same array is returned on later calls, so all callers
    // share it.
    Object o = FieldNameTable[n];
    if(o != null) return (String[])o;
    String[] result = new String[n];
    for(int i = 0; i < n; i++) 
      result[i] = FieldName(i);
    FieldNameTable[n] = result;
    return result;
  }

  public static
  void Ldarg(ILGenerator m_il, Int32 index)
  {
    // Arguments 0 to 3 have one-byte opcodes. Indexes 4 to 126 use the short form with a byte
    // operand, and larger ones use the long form with a 16-bit operand.
    switch(index) {
    case 0:
      m_il.Emit(OpCodes.Ldarg_0);
      break;
    case 1:
      m_il.Emit(OpCodes.Ldarg_1);
      break;
    case 2:
      m_il.Emit(OpCodes.Ldarg_2);
      break;
    case 3:
      m_il.Emit(OpCodes.Ldarg_3);
      break;
    default:
      if(index > -128 && index < 127)
        m_il.Emit(OpCodes.Ldarg_S,(byte)index);
      else
        m_il.Emit(OpCodes.Ldarg,(Int16)index);
      break;
    }
  }
}

}
