/*
 * Wraps a list of conversion annotation types in an ICollection that can be frozen. After Freeze,
 * the mutating calls Add, AddOnce, Clear and Remove trip a debug assertion and leave the list
 * unchanged, and IsReadOnly reports true. To change a frozen list, callers build an unfrozen copy
 * with the copying constructor and edit that copy instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Valbeza.PersistentDataObjects;
using IFreezable = Valbeza.Controls.Core.Serialization.IFreezable;

namespace Valbeza.Controls.Core.Serialization
{
   /// <summary>Class that represents collection of MC14 conversion annotations.</summary>
   public class AnnotationTypeList : ICollection<MC14ConversionAnnotationType>, IFreezable
   {
      private readonly List<MC14ConversionAnnotationType> _annotationsList;
      public AnnotationTypeList() 
      {
         _annotationsList = new List<MC14ConversionAnnotationType>();
      }
      public AnnotationTypeList(AnnotationTypeList source, bool isFrozen = false)
      {
         // ToList gives the copy its own list, so later adds never reach the source; isFrozen
         // defaults to false so the copy can be edited.
         _annotationsList = source._annotationsList.ToList();
         IsFrozen = isFrozen;      
      }

      public string[] ToStrings()
      {
         return this.Collect(item => item.ToString()).ToArray();
      }

      public MC14ConversionAnnotationType this[int idx] => _annotationsList[idx];

      /// <summary>
      /// Keeps entries unique, unlike Add, which appends duplicates; the Contains scan makes each
      /// call linear in Count.
      /// </summary>
      public void AddOnce(MC14ConversionAnnotationType type)
      {
         if (DebugTools.DevAssert(!IsFrozen).Failed)
         {
            return;
         }
         if (!_annotationsList.Contains(type))
         {
            _annotationsList.Add(type);
         }
      }

      public bool Contains(string typeString)
      {
         // Enum.Parse throws ArgumentException for text that names no member, so an unknown string
         // fails instead of returning false.
         var type = (MC14ConversionAnnotationType)System.Enum.Parse(typeof(MC14ConversionAnnotationType), typeString);
         return _annotationsList.Contains(type);
      }

      #region ICollection<MC14ConversionAnnotationType> implementation

      public void Add(MC14ConversionAnnotationType item)
      {
         if (DebugTools.DevAssert(!IsFrozen).Failed)
         {
            return;
         }
         _annotationsList.Add(item);
      }

      public void Clear()
      {
         if (DebugTools.DevAssert(!IsFrozen).Failed)
         {
            return;
         }
         _annotationsList.Clear();
      }

      public bool Contains(MC14ConversionAnnotationType item) => _annotationsList.Contains(item);
      public void CopyTo(MC14ConversionAnnotationType[] array, int arrayIndex)
      {
         _annotationsList.CopyTo(array, arrayIndex);
      }

      public bool Remove(MC14ConversionAnnotationType item) => 
         DebugTools.DevAssert(!IsFrozen).Passed && _annotationsList.Remove(item);
      public int Count => _annotationsList.Count;
      public bool IsReadOnly => IsFrozen;

      #endregion
      #region IFreezable implementation

      public void Freeze()
      {
         IsFrozen = true;
      }

      public bool IsFrozen { get; private set; }

      #endregion

      #region IEnumerable<MC14ConversionAnnotationType> implementation

      public IEnumerator<MC14ConversionAnnotationType> GetEnumerator()
      {
         return _annotationsList.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }
      #endregion
   }
}
