/*
 * Base for API wrappers, giving access to the object an implementation wraps.
 */
using System;

namespace Valbeza.SpiritAutomation
{
    public interface IPrimeApi
    {
        Object WrappedObject { get; }
    }
}
