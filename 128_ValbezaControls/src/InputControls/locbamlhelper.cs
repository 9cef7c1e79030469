/*
 * Returns the values of an enum type, and throws ArgumentException for a null or non-enum type.
 */
using System;

namespace Valbeza.Controls.InputControls
{
    public static class LocBamlHelper
    {
        public static Array GetValues(Type enumType) {
            if (enumType == null || !enumType.IsEnum) {
                throw new ArgumentException("Type must be an enum.");
            }
            return Enum.GetValues(enumType);
        }
    }
}
