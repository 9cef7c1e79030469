/*
 * Describes a field being defined on a TypeBuilder as a FieldInfo that carries only name, type,
 * attributes, declaring type and module. Members that would need a loaded runtime field, such as
 * handles, values, reflected type and custom attributes, throw NotSupportedException, so instances
 * serve as descriptions and lookup keys.
 */
namespace System.Reflection.Emit.PTC.Mathcad.Mpl;

public class FieldBuilder : FieldInfo
{
    #region .ctor

    public FieldBuilder(
        Module module
        , Assembly assembly
        , string fieldName
        , Type type
        , FieldAttributes attributes
        , TypeBuilder declaringType)
    {
        Name = fieldName;
        Attributes = attributes;
        FieldType = type;
        _declaringType = declaringType;
        // Module is read from declaringType, so a null declaringType throws NullReferenceException
        // here.
        Module = declaringType.Module;
    }

    #endregion

    #region FieldInfo implementation

    public override FieldAttributes Attributes { get; }

    public override RuntimeFieldHandle FieldHandle { get => throw new NotSupportedException(); }

    public override Type FieldType { get; }

    /// <summary>
    /// Returns the TypeBuilder given to the constructor, so callers get the builder type itself.
    /// </summary>
    public override Type DeclaringType { get => _declaringType; }

    public override string Name { get; }

    public override Type ReflectedType { get => throw new NotSupportedException(); }

    public override Module Module { get; }

    public override object[] GetCustomAttributes(bool inherit)
    {
        throw new NotSupportedException();
    }

    public override object[] GetCustomAttributes(Type attributeType, bool inherit)
    {
        throw new NotSupportedException();
    }

    public override object GetValue(object obj)
    {
        throw new NotSupportedException();
    }

    public override bool IsDefined(Type attributeType, bool inherit)
    {
        throw new NotSupportedException();
    }

    public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    #endregion

    #region private fields

    Type _declaringType;
    #endregion
}
