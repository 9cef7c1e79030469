/*
 * Exposes enum types to convert and lists constants and enums for a type name.
 */
using System;

namespace Valbeza.FeLines
{
    public interface IFeLines
    {
        Type[] EnumsToConvert { get; }

        void ListConstantsAndEnums(string typeName);
    }
}
