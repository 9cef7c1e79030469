/*
 * Attaches worksheet properties to WPF elements through two read-only attached dependency
 * properties. One holds the worksheet element's IWorksheetPropertiesSource; the other holds a
 * change-info object marked Inherits, so descendant elements see it too. Setting a source stores
 * both values and subscribes to the source's PropertyChanged. Each relevant change replaces the
 * change-info with one naming only the changed property, and the callback registered per target
 * type passes that change to the target's OnWorksheetPropertiesChanged. Removing a source
 * unsubscribes and clears both values, and the callback then gives descendants a cached snapshot.
 * Reads check the inherited change-info first, then the element's own source value, which defaults
 * to the dummy.
 */
using JetBrains.Annotations;
using Valbeza.Wpf;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valbeza.Controls.Core
{
  public static class WorksheetPropertiesManager
  {
    /// <summary>
    /// When the element has no local value this returns the metadata default, which is the dummy
    /// unless a type override supplies a mock.
    /// </summary>
    private static IWorksheetPropertiesSource GetWorksheetPropertiesSource(DependencyObject dObj)
    {
      return dObj.GetValue(_propertiesSourcePropertyKey.DependencyProperty) as IWorksheetPropertiesSource;
    }
    private static void SetWorksheetPropertiesSource(DependencyObject dObj, IWorksheetPropertiesSource propertiesSource)
    {
      dObj.SetValue(_propertiesSourcePropertyKey, propertiesSource);
    }
    private static WorksheetPropertiesChangeInfo GetWorksheetPropertiesChangeInfo(DependencyObject dObj)
    {
      return dObj.GetValue(_propertiesChangeInfoKey.DependencyProperty) as WorksheetPropertiesChangeInfo;
    }
    private static void SetWorksheetPropertiesChangeInfo(DependencyObject dObj, WorksheetPropertiesChangeInfo newInfo)
    {
      dObj.SetValue(_propertiesChangeInfoKey, newInfo);
    }

    /// <summary>
    /// Shortcut for an element that is itself the properties source.
    /// </summary>
    public static void SetOrRemoveWorksheetPropertiesSource<TSource>(TSource propertiesSourceElement, Boolean doSet)
      where TSource : FrameworkElement, IWorksheetPropertiesSource
    {
      SetOrRemoveWorksheetPropertiesSource(propertiesSourceElement, propertiesSourceElement, doSet);
    }
    public static void SetOrRemoveWorksheetPropertiesSource(FrameworkElement worksheetElement, 
      IWorksheetPropertiesSource propertiesSource, Boolean doSet)
    {
      if (DebugTools.DevAssert((worksheetElement != null) && (propertiesSource != null)) == AssertionE.Failed)
      {
        return;
      }
      // The source is stored before the change-info, because storing the change-info runs the
      // callback, and on a first attachment the callback reads the element's source value.
      if (doSet)
      {
        SetWorksheetPropertiesSource(worksheetElement, propertiesSource);
        // Registering with every name makes the first callback refresh all properties on each
        // target.
        WorksheetPropertiesChangeInfo newInfo 
          = new WorksheetPropertiesChangeInfo(WorksheetPropertyNames.GetNames(), propertiesSource, worksheetElement); // register to all the properties in propertyNames
        SetWorksheetPropertiesChangeInfo(worksheetElement, newInfo);
        // The subscription starts only after the full update, so later changes arrive one name at
        // a time.
        newInfo.RegisterToWorksheetPropertyChanges();
      }
      else
      {
        WorksheetPropertiesChangeInfo changeInfo = GetWorksheetPropertyChangeInfo(worksheetElement);
        if (changeInfo != null)
        {
          changeInfo.UnregisterFromWorksheetPropertyChanges();
        }
        else
        {
          // Removing a source that was never set trips this assertion, yet both values are still
          // cleared below.
          DebugTools.FailAssertion();
        }
        // Clearing the inherited change-info runs the callback on descendants with a null new
        // value; there, each one receives the cached snapshot of the old source.
        worksheetElement.ClearValue(_propertiesChangeInfoKey);
        DebugTools.DevAssert(GetWorksheetPropertiesSource(worksheetElement) == propertiesSource);
        worksheetElement.ClearValue(_propertiesSourcePropertyKey);
      }
    }
    /// <summary>
    /// Instances of this type that have no set source then read mockSource instead of the dummy.
    /// </summary>
    public static void RegisterMockWorksheetPropertiesSourcePropertyForType(Type type, IWorksheetPropertiesSource mockSource)
    {
      _propertiesSourcePropertyKey.OverrideMetadata(type, new FrameworkPropertyMetadata(mockSource));
    }
    /// <summary>
    /// Descendants resolve the source through the inherited change-info; only when there is none
    /// does the element's own value apply, which can be a cached snapshot, a mock or the dummy.
    /// </summary>
    public static IWorksheetProperties GetWorksheetProperties<TTargetVisual>(TTargetVisual visual) where TTargetVisual : Visual
    {
      WorksheetPropertiesChangeInfo changeInfo = GetWorksheetPropertyChangeInfo(visual);
      IWorksheetPropertiesSource result = changeInfo?.PropertiesSource;
      // For a null visual the helper asserts and returns null, and the result stays null.
      if ((result == null) && (visual != null))
      {
        DebugTools.DevAssert(changeInfo == null);
        result = GetWorksheetPropertiesSource(visual);
      }
      return result;
    }
    public static Boolean HasWorksheetProperties<TTargetVisual>(TTargetVisual visual) where TTargetVisual : Visual
    {
      // This is a reference comparison against the base default. An element with nothing set
      // resolves to the dummy and gives false; a type with a mock override resolves to the mock
      // and gives true.
      return (_propertiesSourcePropertyKey.DependencyProperty.DefaultMetadata.DefaultValue != GetWorksheetProperties(visual));
    }

    public static void RegisterToWorksheetPropertyNotifications(Type type)
    {
      // The type must derive from Visual and implement IWorksheetPropertiesTarget, which is looked
      // up by its simple name.
      if (DebugTools.DevAssert(type.IsSubclassOf(typeof(Visual)) && (type.GetInterface(typeof(IWorksheetPropertiesTarget).Name) != null)) == AssertionE.Failed)
      {
        return;
      }
      // The callback is attached only for this type and its subclasses, so only their instances
      // receive change notifications.
      _propertiesChangeInfoKey.OverrideMetadata(type, new FrameworkPropertyMetadata(
        new PropertyChangedCallback(OnWorksheetPropertyChangeInfoChanged)));
    }
    public static FrameworkElement GetWorksheetFrameworkElement<TTargetVisual>(TTargetVisual visual) where TTargetVisual : Visual
    {
      WorksheetPropertiesChangeInfo changeInfo = GetWorksheetPropertyChangeInfo(visual);
      return changeInfo?.WorksheetFrameworkElement;
    }
    /// <summary>
    /// Returns null when the worksheet element is not a ContentControl.
    /// </summary>
    public static ContentControl GetWorksheetContentControl<TTargetVisual>(TTargetVisual visual) where TTargetVisual : Visual
    {
      WorksheetPropertiesChangeInfo changeInfo = GetWorksheetPropertyChangeInfo(visual);
      return changeInfo?.WorksheetFrameworkElement as ContentControl;
    }
    private static void OnWorksheetPropertyChanged(WorksheetPropertiesChangeInfo oldInfo, PropertyChangedEventArgs eArgs)
    {
      // Names outside the list are ignored, and so are null and empty names, which never match.
      if (!WorksheetPropertyNames.Contains(eArgs.PropertyName)) // only when it is a real property
      {
        return;
      }
      IWorksheetPropertiesSource propertySource = oldInfo.PropertiesSource;
      FrameworkElement propertyElement = oldInfo.WorksheetFrameworkElement;
      // A new object carrying only the changed name is created rather than changing the old one,
      // so the dependency value really changes and WPF runs the callback.
      WorksheetPropertiesChangeInfo newInfo = new WorksheetPropertiesChangeInfo(eArgs.PropertyName, propertySource, propertyElement);
      if (newInfo.IsValid())
      {
        // The old handler is removed before the new one is added, so the source keeps exactly one
        // handler for this element.
        oldInfo.UnregisterFromWorksheetPropertyChanges();
        if (propertyElement != null)
        {
          SetWorksheetPropertiesChangeInfo(propertyElement, newInfo);
        }
        else
        {
          DebugTools.FailAssertion();
        }
        newInfo.RegisterToWorksheetPropertyChanges();
        // updating the property will cause handler to be invoked (OnWorksheetPropertyChangeInfoChanged), 
        // which will update visual and visualChildren
      }
      else
      {
        DebugTools.FailAssertion();
      }
    }
    private static WorksheetPropertiesChangeInfo GetWorksheetPropertyChangeInfo<TTargetVisual>([NotNull]TTargetVisual visual) where TTargetVisual : Visual
    {
      if (DebugTools.DevAssert(visual != null) == AssertionE.Failed)
      {
        return null;
      }
      return GetWorksheetPropertiesChangeInfo(visual);
    }
    /// <summary>
    /// On a first attachment (no old info) targets get all names and their previous source as the
    /// old values. On later changes they get only the changed names and null old values.
    /// </summary>
    private static void OnWorksheetPropertyChangeInfoChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs eArgs)
    {
      WorksheetPropertiesChangeInfo newInfo = eArgs.NewValue as WorksheetPropertiesChangeInfo;
      WorksheetPropertiesChangeInfo oldInfo = eArgs.OldValue as WorksheetPropertiesChangeInfo;
      if (newInfo != null)
      {
        String[] newPropertyNames;
        IWorksheetProperties oldProperties;
        if (oldInfo == null)
        {
          newPropertyNames = WorksheetPropertyNames.GetNames();
          oldProperties = GetWorksheetPropertiesSource(dObj);
        }
        else
        {
          newPropertyNames = newInfo.PropertyNames;
          oldProperties = null;
        }
        UpdateTarget(dObj as IWorksheetPropertiesTarget, newPropertyNames, oldProperties, newInfo.PropertiesSource);
      }
      else if (oldInfo != null)
      {
        // This branch is a detach: the inherited info went away.
        Boolean hasLocalValue = dObj.HasLocalValue(eArgs.Property);
        // An element that is itself the source, or that holds the change-info locally, does not
        // receive a snapshot.
        if (!hasLocalValue && (oldInfo.PropertiesSource != dObj))
        {
          // The snapshot belongs to the old info object, so every descendant losing the same info
          // shares one copy.
          SetWorksheetPropertiesSource(dObj, oldInfo.CachedWorksheetProperties);
        }
        else
        {
          DebugTools.FailAssertion();
        }
      }
      else
      {
        DebugTools.FailAssertion();
      }
    }
    private static void UpdateTarget(IWorksheetPropertiesTarget propertyTarget, String[] propertyNames, IWorksheetProperties oldProperties, IWorksheetProperties newProperties)
    {
      // A type whose instances do not implement IWorksheetPropertiesTarget gets a null target here
      // and stops at this assertion.
      if (DebugTools.DevAssert((propertyTarget != null) && (propertyNames != null) && (newProperties != null)) == AssertionE.Failed)
      {
        return;
      }
      propertyTarget.OnWorksheetPropertiesChanged(propertyNames, oldProperties, newProperties);
    }

    /// <summary>
    /// Owner type for both attached property registrations.
    /// </summary>
    private static readonly Type _typeOfThis = typeof(WorksheetPropertiesManager);

    // ReSharper disable StaticMemberInitializerReferesToMemberBelow
    // initialize default value to a dummy source
    private static readonly DependencyPropertyKey _propertiesSourcePropertyKey =
       DependencyProperty.RegisterAttachedReadOnly("WorksheetPropertiesSource", typeof(IWorksheetPropertiesSource), _typeOfThis,
                                                   new FrameworkPropertyMetadata(DummyWorksheetPropertiesSource.GetInstance()));
    /// <summary>
    /// Inherits lets a value set on the worksheet element reach every element below it in the tree,
    /// where registered types see changes through the callback.
    /// </summary>
    private static readonly DependencyPropertyKey _propertiesChangeInfoKey =
      DependencyProperty.RegisterAttachedReadOnly(nameof(WorksheetPropertiesChangeInfo), typeof(WorksheetPropertiesChangeInfo), _typeOfThis,
                                                  new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

    /// <summary>
    /// Adds to the base pair the worksheet element that owns the source, plus a handler bound to
    /// this instance, so subscribe and unsubscribe always match.
    /// </summary>
    private class WorksheetPropertiesChangeInfo : PropertiesChangeInfo<IWorksheetPropertiesSource>
    {
      public WorksheetPropertiesChangeInfo(String propertyName, IWorksheetPropertiesSource propertySource, FrameworkElement worksheetElement) : 
        this(new[] { propertyName }, propertySource, worksheetElement)
      {
      }
      public WorksheetPropertiesChangeInfo(String[] propertyNames, IWorksheetPropertiesSource propertySource, FrameworkElement worksheetElement) : base(propertyNames, propertySource)
      {
        WorksheetFrameworkElement = worksheetElement;
      }
      /// <summary>
      /// The snapshot is taken on the first request, so it copies the source's values as they are
      /// when a descendant is detached, not when this info was created.
      /// </summary>
      public IWorksheetPropertiesSource CachedWorksheetProperties => _cachedWorksheetProperties ?? 
        (_cachedWorksheetProperties = new CachedWorksheetPropertiesSource(PropertiesSource));

      public FrameworkElement WorksheetFrameworkElement { get; private set; }

      public void RegisterToWorksheetPropertyChanges()
      {
        if (PropertiesSource != null)
        {
          PropertiesSource.PropertyChanged += OnWorksheetPropertyChanged;
        }
        else
        {
          DebugTools.FailAssertion();
        }
      }
      public void UnregisterFromWorksheetPropertyChanges()
      {
        if (PropertiesSource != null)
        {
          PropertiesSource.PropertyChanged -= OnWorksheetPropertyChanged;
        }
        else
        {
          DebugTools.FailAssertion();
        }
      }
      /// <summary>
      /// Forwards to the manager with this instance as the old info, which the manager replaces
      /// with a new one.
      /// </summary>
      private void OnWorksheetPropertyChanged(Object sender, PropertyChangedEventArgs eArgs)
      {
        DebugTools.DevAssert(sender == PropertiesSource);
        WorksheetPropertiesManager.OnWorksheetPropertyChanged(this, eArgs);
      }
      private IWorksheetPropertiesSource _cachedWorksheetProperties;
    } // end of class WorksheetPropertiesChangeInfo
  } // end of class WorksheetPropertiesManager
}
