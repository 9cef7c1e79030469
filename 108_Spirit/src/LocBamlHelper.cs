/*
 * Exposes the current thread, the two sort directions and one unit-system enum type as static
 * properties, and wraps Enum.GetValues, so callers reach them through plain static member access.
 */
namespace Spirit;

using System;
using System.Threading;
using System.ComponentModel;

public static class LocBamlHelper {
    public static Thread CurrentThreadProperty {
        get { return Thread.CurrentThread; }
    }

    public static ListSortDirection Ascending {
        get { return ListSortDirection.Ascending; }
    }

    public static ListSortDirection Descending {
        get { return ListSortDirection.Descending; }
    }

    public static Type UnitSystemsEnumType {
        get { return typeof(Valbeza.Calculation.Core.UnitSystems); }
    }

    /// <summary>
    /// Enum.GetValues throws ArgumentException for a non-enum type and returns the values sorted by
    /// their underlying numeric values.
    /// </summary>
    public static Array GetEnumValues(Type enumType) {
        return Enum.GetValues(enumType);
    }
}
