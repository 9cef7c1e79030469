/*
 * Scalar show modes; VirtualEditor defaults to Multiple, the zero value.
 */
using System;

namespace Engine.Command
{
    public enum ShowScalarModeName
    {
        Multiple, Single
    }
}
