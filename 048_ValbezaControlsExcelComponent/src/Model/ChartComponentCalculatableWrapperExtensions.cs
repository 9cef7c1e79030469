using Valbeza.Controls.Core;
using System.Diagnostics.CodeAnalysis;

namespace Valbeza.Controls.ExcelComponent.Model
{
   //This is not currently used to define a static type (like NonBlankCalculatable)
   //But would be easy to rework
   internal static class ChartComponentCalculatableWrapperExtensions
   {
      [ExcludeFromCodeCoverage] //Extensions only called in integration tests only that can't run on Jenkins
      public static bool IsLimitExpression(this IChartComponentCalculatableWrapper wrapper)
      {
         return IsLimitType(wrapper.ChartWrapperType);
      }
      [ExcludeFromCodeCoverage] //Extensions only called in integration tests only that can't run on Jenkins
      public static bool IsTraceOrCommonExpression(this IChartComponentCalculatableWrapper wrapper)
      {
         return IsTraceOrCommonType(wrapper.ChartWrapperType);
      }

      public static bool IsValidType(this ChartWrapperType type)
      {
         // The default enum value counts as not valid, the same as Invalid.
         return type != default(ChartWrapperType) && type != ChartWrapperType.Invalid;
      }

      public static bool IsUnknownType(this ChartWrapperType type)
      {
         return type == ChartWrapperType.Unknown;
      }

      [ExcludeFromCodeCoverage] //Extensions only called in integration tests only that can't run on Jenkins
      public static bool IsValidOrUnknownType(this ChartWrapperType type)
      {
         // Unknown is accepted here even though IsValidType alone is false for it.
         return type.IsValidType() || type.IsUnknownType();
      }

      public static bool IsTraceOrCommonType(this ChartWrapperType type)
      {
         // Limit types such as XMin are never trace or common types, because IsCommonTraceType
         // lists only the three common types and their TypeToIdentifier flag is false.
         return type.IsCommonTraceType() || type.IsIndexedTraceType();
      }

      public static bool IsCommonTraceType(this ChartWrapperType type)
      {
         return type == ChartWrapperType.XCommon
          || type == ChartWrapperType.YCommon
          || type == ChartWrapperType.ZCommon;
      }

      /// <summary>
      /// True only for types whose entry in TypeToIdentifier is marked as a trace; common and limit
      /// types, and types with no entry, give false.
      /// </summary>
      public static bool IsIndexedTraceType(this ChartWrapperType type)
      {
         if (ChartComponentConstants.TypeToIdentifier.TryGetValue(type, out var axis))
         {
            return axis.Second; //variable is non-zero (isTrace) 
         }
         return false;
      }

      /// <summary>
      /// Covers exactly the eight types that hold a limit wrapper: a min and a max for X, Y, Y2 and
      /// Z.
      /// </summary>
      public static bool IsLimitType(this ChartWrapperType type)
      {
         return type == ChartWrapperType.XMin
          || type == ChartWrapperType.XMax
          || type == ChartWrapperType.YMin
          || type == ChartWrapperType.YMax
          || type == ChartWrapperType.Y2Min
          || type == ChartWrapperType.Y2Max
          || type == ChartWrapperType.ZMin
          || type == ChartWrapperType.ZMax
            ;
      }
   }
}
