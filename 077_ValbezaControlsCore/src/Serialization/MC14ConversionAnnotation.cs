/*
 * Keeps per-element conversion annotations in an attached dependency property and turns them into
 * adorners on screen. Setting a non-null AnnotationTypeList raises the change callback, which
 * freezes the list. Once the element is loaded and has an adorner layer, the callback attaches one
 * message adorner per type, a margin line and a single arrow adorner; clearing the property
 * removes them. Because a stored list is frozen, AddConversionAnnotation replaces it with an
 * edited copy, and that new instance is what raises the callback. Created adorners are remembered
 * in a read-only attached property on the original element so later passes can remove them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Valbeza.PersistentDataObjects;
using Valbeza.Wpf;
using Valbeza.Serialization;

namespace Valbeza.Controls.Core.Serialization
{
   public static class MC14ConversionAnnotation 
   {
      /// <summary>
      /// Must stay above the property registrations: static field initializers run in textual
      /// order, and the registrations read this field.
      /// </summary>
      private static readonly Type _typeOfThis = typeof(MC14ConversionAnnotation);

      public static readonly DependencyProperty ConversionAnnotationsProperty = DependencyProperty.RegisterAttached("ConversionAnnotations", typeof(AnnotationTypeList), _typeOfThis);

      /// <summary>
      /// The read-only key keeps outside code from setting the adorner list; only this class writes
      /// it.
      /// </summary>
      private static readonly DependencyPropertyKey TopLevelAnnotationAdornersPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
          "TopLevelAnnotationAdorners",
          typeof(IList<VisualAdornerBase>),
          _typeOfThis,
          new FrameworkPropertyMetadata(null));

      public static AnnotationTypeList GetConversionAnnotations(UIElement element) => (AnnotationTypeList)element.GetValue(ConversionAnnotationsProperty);
      public static void SetConversionAnnotations(UIElement element, AnnotationTypeList value)
      { 
         // Null is ignored, so removing annotations has to go through ClearConversionAnnotations,
         // which is what raises the callback with a null NewValue.
         if (value != null)
         {
            element.SetValue(ConversionAnnotationsProperty, value);
         }
      }

      public static void ClearConversionAnnotations(UIElement element) => element?.ClearValue(ConversionAnnotationsProperty);

      public static bool HasConversionAnnotations(UIElement element) => GetConversionAnnotations(element) != null;

      // Adds conversion annotation type to the element.
      public static void AddConversionAnnotation(UIElement element, MC14ConversionAnnotationType type)
      {
         var annotationTypes = GetConversionAnnotations(element);
         if (annotationTypes == null)
         {
            annotationTypes = new AnnotationTypeList();
            annotationTypes.AddOnce(type);
            SetConversionAnnotations(element, annotationTypes);
         }
         else  // making copy for thread safety.
         {
            // A stored list is expected to have been frozen by SetAnnotations, so it is copied and
            // the unfrozen copy receives the new type.
            DebugTools.DevAssert(annotationTypes.IsFrozen);
            var updatedAnnotationTypes = new AnnotationTypeList(annotationTypes);
            updatedAnnotationTypes.AddOnce(type);
            SetConversionAnnotations(element, updatedAnnotationTypes);
         }
      }

      // Single specialized helper: typed as "needs-conversion"
      public static void SetOldConversionAnnotation(UIElement element)
      {
         // Both Set helpers expect no annotations yet; they create a one-entry list rather than
         // merging with an existing one.
         DebugTools.DevAssert(GetConversionAnnotations(element) == null);
         var annotationTypes = new AnnotationTypeList();
         annotationTypes.AddOnce(MC14ConversionAnnotationType.OldFileFormat);
         SetConversionAnnotations(element, annotationTypes);
      }

      public static void SetConversionFailedAnnotation(UIElement element)
      {
         DebugTools.DevAssert(GetConversionAnnotations(element) == null);
         var annotationTypes = new AnnotationTypeList();
         annotationTypes.AddOnce(MC14ConversionAnnotationType.Error);
         SetConversionAnnotations(element, annotationTypes);
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public static IList<VisualAdornerBase> GetTopLevelAnnotationAdorners(UIElement element) => (IList<VisualAdornerBase>)element.GetValue(TopLevelAnnotationAdornersPropertyKey.DependencyProperty);
      private static void SetTopLevelAnnotationAdorners(UIElement element, IList<VisualAdornerBase> value) => element.SetValue(TopLevelAnnotationAdornersPropertyKey, value);
      private static void ClearTopLevelAnnotationAdorners(UIElement element) => element.ClearValue(TopLevelAnnotationAdornersPropertyKey);

      private static void HandleChangedByConversionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         if (!(d is FrameworkElement element))
         {
            DebugTools.DevAssert(false);
            return;
         }

         // Null means the property was cleared; any other value is a new list, and SetAnnotations
         // rebuilds the adorners for it.
         if (e.NewValue == null)
         {
            RemoveAnnotations(element);
         }
         else
         {
            SetAnnotations(element);
         }
      }

      static MC14ConversionAnnotation()
      {
         // Overriding for FrameworkElement attaches the change callback for that type and its
         // subclasses; the registration itself has no callback.
         ConversionAnnotationsProperty.OverrideMetadata(typeof(FrameworkElement), new PropertyMetadata(null, new  PropertyChangedCallback(HandleChangedByConversionChanged)));
      }


      // The messages are uniquely keyed in a custom resource dictionary
      private static readonly ResourceDictionary _resourceDictionary = new ResourceDictionary {
         Source = new Uri("pack://application:,,,/Valbeza.Controls.Core;component/Serialization/MC14ConversionDictionary.xaml")
      };

      /// <summary>
      /// Entries are keyed by enum value; the descriptor overloads cast the same entry to
      /// ConversionAnnotationMessage, the string overload parsing the member name first, while
      /// category text is keyed by a plain string.
      /// </summary>
      public static string GetMC14ConversionAnnotationByType(MC14ConversionAnnotationType type) => _resourceDictionary[type].ToString();
      public static ConversionAnnotationMessage GetConversionAnnotationDescriptor(MC14ConversionAnnotationType type) => (ConversionAnnotationMessage)_resourceDictionary[type];
      public static ConversionAnnotationMessage GetConversionAnnotationDescriptor(string typeName) => GetConversionAnnotationDescriptor((MC14ConversionAnnotationType)Enum.Parse(typeof(MC14ConversionAnnotationType), typeName));
      public static string GetCategoryDesription(string categoryKey) => (string)_resourceDictionary[categoryKey];

      public const string AnnotatedTooltipResourceKey = "AnnotatedTooltip";


      private static void SetAnnotations(FrameworkElement element)
      {
         // Freezing here is what makes AddConversionAnnotation copy the list instead of editing it
         // in place.
         GetConversionAnnotations(element).Freeze();

         // Owners that report readiness themselves get adorners at once if already ready, and the
         // handler stays subscribed so each later ready event rebuilds them.
         if (element is IIndirectMessageAdornerOwner adorderOwner)
         {
            if (( element as IIndirectMessageAdornerOwner).IsAdornedElementReady)
            {
               ElementIsLoadedSetAnnotations(element, null);
            }
            adorderOwner.OnAdornedElementReady += ElementIsLoadedSetAnnotations;
         }
         else
         {
            // Other elements must be loaded and inside an adorner layer; the Loaded subscription
            // repeats the work each time the element loads again, which is harmless because every
            // pass first removes its previous adorners.
            if (element.IsLoaded && AdornerLayer.GetAdornerLayer(element) != null)
            {
               ElementIsLoadedSetAnnotations(element, null);
            }
            element.Loaded += ElementIsLoadedSetAnnotations;
         }
      }
      
      private static void RemoveAnnotations(FrameworkElement element)
      {
         // The original element is kept because the adorner list property lives on it, while the
         // arrow sits on the element that NodeMessageAdorner.GetAdornedElement resolves.
         var origElement = element;

         if (element is IIndirectMessageAdornerOwner)
         {
            (element as IIndirectMessageAdornerOwner).OnAdornedElementReady -= ElementIsLoadedSetAnnotations;
         }
         else
         {
            element.Loaded -= ElementIsLoadedSetAnnotations;
         }

         // An element that is not loaded returns here after unsubscribing, before any adorner is
         // removed.
         if (!element.IsLoaded)
         {
            return;
         }

         element = NodeMessageAdorner.GetAdornedElement(element);
         var adornerLayer = AdornerLayer.GetAdornerLayer(element);
         if (adornerLayer != null)
         {
            var adorners = adornerLayer.GetAdorners(element);
            if (adorners != null)
            {
               var arrowAdorner = adorners.FirstOrDefault(adorner => adorner is AnnotationArrowAdorner);
               if (arrowAdorner != null)
               {
                  adornerLayer.Remove(arrowAdorner);
               }
            }
         }

         var adorners2 = GetTopLevelAnnotationAdorners(origElement);
         if (adorners2 != null)
         {
            adorners2.Each(item=> item.Remove());
            ClearTopLevelAnnotationAdorners(origElement);
         }
      }

      private static void ElementIsLoadedSetAnnotations(object sender, RoutedEventArgs e)
      {
         if (!(sender is FrameworkElement element))
         {
            return;
         }
         ElementTrySetAnnotations(element);
      }

      private static void ElementTrySetAnnotations(FrameworkElement origElement)
      {
         // Adorners go on the resolved element, but annotations and the adorner list are read from
         // and stored on origElement, so every retry passes origElement again.
         var element = NodeMessageAdorner.GetAdornedElement(origElement);

         if (!element.IsLoaded)
         {
            element.ExecuteOnLoad(() => ElementTrySetAnnotations(origElement));
            return;
         }

         var adornerLayer = AdornerLayer.GetAdornerLayer(element);
         if (adornerLayer == null)
         {
            // Prevent crash because of failed by any reason assert on adornerLayer == null
            if (!element.IsArrangeValid)
            {
               // The delegate variable is declared before the lambda so the handler can
               // unsubscribe itself, making each wait a one-shot retry after the next layout or
               // visibility change.
               EventHandler layoutUpdatedDelegate = null;
               layoutUpdatedDelegate = (d, e) =>
               {
                  ElementTrySetAnnotations(origElement);
                  element.LayoutUpdated -= layoutUpdatedDelegate;
               };
               element.LayoutUpdated += layoutUpdatedDelegate;
               return;
            }

            if (!element.IsVisible)
            {
               DependencyPropertyChangedEventHandler isVisibleChangedDelegate = null;
               isVisibleChangedDelegate = (d, e) =>
               {
                  ElementTrySetAnnotations(origElement);
                  element.IsVisibleChanged -= isVisibleChangedDelegate;
               };
               element.IsVisibleChanged += isVisibleChangedDelegate;
               return;
            }
         }

         // The layer can be null here only when the element is loaded, arranged and visible yet
         // still has no adorner layer.
         if (DebugTools.AssertNotNull(adornerLayer, "No adorner layer found on annotated element").Failed)
         {
            return;
         }

         Adorner arrowAdorner = null;
         var adorners = adornerLayer.GetAdorners(element);
         if (adorners != null)
         {
            arrowAdorner = adorners.FirstOrDefault(adorner => adorner is AnnotationArrowAdorner);
         }

         // Adorners from an earlier pass are removed and the same list reused, so repeated Loaded
         // or ready events never stack duplicates.
         var adorners2 = GetTopLevelAnnotationAdorners(origElement);
         if (adorners2 != null)
         {
            adorners2.Each(item => item.Remove());
            adorners2.Clear();
         }
         else
         {
            adorners2 = new List<VisualAdornerBase>();
         }

         if (HasConversionAnnotations(origElement))
         {
            var types = GetConversionAnnotations(origElement);
            foreach (var annotationType in types)
            {
               var nodeMessageAdorner = new NodeMessageAdorner(element, MC14ConversionAnnotation.GetMC14ConversionAnnotationByType(annotationType), NodeMessageAdornerType.Notification);
               // do not add arrow adorner here, it will be added once if not exist. We must to have single arrow adorner per element event if element has more than 1 type of annotation
               adorners2.Add(nodeMessageAdorner);
            }
            // One margin line follows the message adorners; with types OldFileFormat and Error the
            // list holds three entries: two message adorners, then the margin line.
            adorners2.Add(MarginLineAdorner.Create(element));
         }

         // An element without annotations ends with an empty list, so its arrow adorner is removed
         // and the property cleared; otherwise an arrow is added only if none was found.
         if (adorners2.Count > 0)
         {
            if (arrowAdorner == null)
            {
               adornerLayer.Add(new AnnotationArrowAdorner(element));
            }
            SetTopLevelAnnotationAdorners(origElement, adorners2);
         }
         else
         {
            if (arrowAdorner != null)
            {
               adornerLayer.Remove(arrowAdorner);
            }
            ClearTopLevelAnnotationAdorners(origElement);
         }
      }
   }
}
