using System.Linq;
using System.Reflection;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl;

internal static class AssemblyNameResolver
{
    /// <summary>
    /// Matched by the type's simple name only, so a generic name such as "Nullable`1" never
    /// matches.
    /// </summary>
    private static readonly string[] _systemRuntimeTypes =
    {
        "Object", "String", "ValueType", "Enum", "Delegate", "Array",
        "Void", "Boolean", "Char", "SByte", "Byte", "Int16", "UInt16", "Int32",
        "UInt32", "Int64", "UInt64", "IntPtr", "UIntPtr", "Single", "Double",
        "Type", "TargetFrameworkAttribute"
    };

    public static AssemblyName GetResolvedAssemblyName(Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(nameof(type));
        }

        var originalAssemblyName = type.Assembly.GetName();

        // All three checks must hold, e.g. System.Int32 is remapped, while
        // System.Collections.Generic.List`1 passes the namespace check but fails the name check
        // and keeps CoreLib.
        if (
            originalAssemblyName.Name == "System.Private.CoreLib"
            && IsSystemNamespace(type.Namespace)
            && _systemRuntimeTypes.Contains(type.Name)
        )
        {
            // Replace with System.Runtime 8.0.0.0
            return new AssemblyName
            {
                Name = "System.Runtime",
                Version = new Version(8, 0, 0, 0),
                CultureInfo = System.Globalization.CultureInfo.InvariantCulture
            }.WithPublicKeyToken("b03f5f7f11d50a3a");
        }

        return originalAssemblyName;
    }

    /// <summary>
    /// Changes and returns the same instance, so it can be chained straight after an object
    /// initializer.
    /// </summary>
    public static AssemblyName WithPublicKeyToken(this AssemblyName assemblyName, string publicKeyToken)
    {
        assemblyName.SetPublicKeyToken(HexStringToByteArray(publicKeyToken));
        return assemblyName;
    }

    /// <summary>
    /// Each pair of characters becomes one base-16 byte, e.g. "0aff" gives {0x0A, 0xFF}.
    /// </summary>
    private static byte[] HexStringToByteArray(string hex)
    {
        var output = new byte[hex.Length / 2];
        for (var i = 0; i < hex.Length; i += 2)
        {
            output[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
        }
        return output;
    }

    private static bool IsSystemNamespace(string? @namespace)
    {
        // Accepts exactly "System" or a "System." prefix, so a namespace such as "SystemX" is
        // rejected.
        return @namespace is not null && (@namespace == "System" || @namespace.StartsWith("System."));
    }
}
