/*
 * Exception for content lost during conversion that keeps its message texts as an array; the
 * single-message constructors wrap the text in a one-element array.
 */
using System;
using Valbeza.Serialization;

namespace Valbeza.Controls.Core.Serialization
{
   public class MC14ConversionLossException : Exception
   {
      [JetBrains.Annotations.UsedImplicitly]
      public string[] Messages { get; private set; }

      public MC14ConversionLossException(string message, Exception innerEx)
         : base(message, innerEx)
      {
         Messages = new[] { message };
      }

      public MC14ConversionLossException(string message)
         : this(message, null)
      {
      }

      [JetBrains.Annotations.UsedImplicitly]
      public MC14ConversionLossException(string[] messages)
      {
         // A null array becomes empty, so Messages is never null.
         Messages = messages ?? new string[] { };
      }
   }
}
