/*
 * Exception type for address errors. When an action run through the data exchange handler throws
 * it, the handler rethrows it as an engine exception carrying code 1 rather than the generic one.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace Valbeza.Calculation
{
  public class AddressErrorException : Exception
  {
    public AddressErrorException()
    {
    }

    public AddressErrorException(string message)
      : base(message)
    {
    }

    public AddressErrorException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Serialization constructor; info must be non-null and is passed straight to the base
    /// exception.
    /// </summary>
    protected AddressErrorException([NotNull] SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
