using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace Spirit.MruFiles
{
  using System;


  using Valbeza;
  using Valbeza.Controls;
  using Valbeza.FunctionalitiesLimitation;
  using Valbeza.Wpf;
  using Spirit.Properties;

  /// <summary>
  /// This class is an implementation to App ModelData without Windchill notion
  /// </summary>
  public class MruFileManager : DependencyObject
  {
    /// <summary>
    /// The MRU List dependency property which automatically fires back events to our WPF MRU Controls
    /// </summary>
    public static readonly DependencyProperty MruListProperty =
        DependencyProperty.Register("MruList", typeof(ObservableCollection<MruFileItem>), typeof(MruFileManager), new PropertyMetadata(new ObservableCollection<MruFileItem>()));

    /// <summary>
    /// The MRU List dependency property which automatically fires back events to our WPF MRU Controls
    /// </summary>
    public static readonly DependencyProperty RegularMruListProperty =
        DependencyProperty.Register("RegularMruList", typeof(ObservableCollection<MruFileItem>), typeof(MruFileManager), new PropertyMetadata(new ObservableCollection<MruFileItem>()));

    /// <summary>
    /// The MRU List dependency property which automatically fires back events to our WPF MRU Controls
    /// </summary>
    public static readonly DependencyProperty TemplateMruListProperty =
        DependencyProperty.Register("TemplateMruList", typeof(ObservableCollection<MruFileItem>), typeof(MruFileManager), new PropertyMetadata(new ObservableCollection<MruFileItem>()));

    /// <summary>
    /// The MRU List dependency property which automatically fires back events to our WPF MRU Controls
    /// </summary>
    public static readonly DependencyProperty MixedMruListProperty =
        DependencyProperty.Register("MixedMruList", typeof(ObservableCollection<MruFileItem>), typeof(MruFileManager), new PropertyMetadata(new ObservableCollection<MruFileItem>()));

    /// <summary>
    /// Total maximum number of items in list
    /// </summary>
    public const int TotalInList = 25;

    /// <summary>
    /// The items to display.
    /// </summary>
    public const int ItemsToDisplay = 15;

    /// <summary>
    /// The number of templates to display
    /// </summary>
    public const int TemplatesToDisplay = 9;

    /// <summary>
    /// The number of Mixed Document to display
    /// </summary>
    public const int NumberOfMixedDocumentsToDisplayWithNoWindchill = 10;

    /// <summary>
    /// The number of Mixed Document to display
    /// </summary>
    public const int NumberOfMixedDocumentsToDisplayWithWindchill = 9;
    /// <summary>
    /// Size of the mixed view: 10 when IntegrationCommands.Instance is null or WcEnable is false,
    /// otherwise 9.
    /// </summary>
    public static int MixedDocumentsToDisplay
    {
      get
      {
        //if Wc is not enable then 10 mxcd, if wc is enable then 9.
        if (IntegrationCommands.Instance == null || !IntegrationCommands.Instance.WcEnable)
        {
          return NumberOfMixedDocumentsToDisplayWithNoWindchill;
        }
        else
        {
          return NumberOfMixedDocumentsToDisplayWithWindchill;
        }
      }
    }

    /// <summary>
    /// Read once, when the object is built. The result is 9 either way: min(15, min(9, 10)) = 9
    /// when WcEnable is off, and min(15, min(9, 9)) = 9 when it is on.
    /// </summary>
    public int MaxNumberOfPinnedItems = Math.Min(ItemsToDisplay, Math.Min(TemplatesToDisplay, MixedDocumentsToDisplay));

    /// <summary>
    /// The recent-file commands key their limited functionalities by extension (".mctx"): an
    /// entry's path matches the key of its extension, in any letter case.
    /// </summary>
    public static readonly IEqualityComparer<object> ExtensionComparer = new FileExtensionComparer();

    private sealed class FileExtensionComparer : IEqualityComparer<object>
    {
      public new bool Equals(object x, object y) => StringComparer.OrdinalIgnoreCase.Equals(Extension(x), Extension(y));

      public int GetHashCode(object obj) => StringComparer.OrdinalIgnoreCase.GetHashCode(Extension(obj));

      private static string Extension(object pathOrExtension) => Path.GetExtension(pathOrExtension as string) ?? string.Empty;
    }

    private IMruFilePersistanceManager userConfigPersistance;

    public MruFileManager()
    {
      //reads and write configuration settings in a separated file than user.config. We could not write settings in user.config as a prior released version of Prime was installed.
      this.userConfigPersistance = new MruUserConfigPersistance();

      //used to determine which command extender function to use depending on this command parameter
      SetMruCommandsFunctionalityParameters();
    }

    private static void SetMruCommandsFunctionalityParameters()
    {
      ((RoutedUICommandWithFunctionalityParameterKey)AppCommands.MruOpenEngineeringDocWithoutCommandExtender).AddFunctionalityKeyAccordingParameter(".mctx", EnumFunctionalityKey.OpenApcxFile_ButtonInRibbon_MRU);
      ((RoutedUICommandWithFunctionalityParameterKey)AppCommands.MruOpenEngineeringDocWithoutCommandExtender).AddFunctionalityKeyAccordingParameter(".*", EnumFunctionalityKey.OpenAnyWorksheetFileFormat_ButtonInRibbon_MRU);
      ((RoutedUICommandWithFunctionalityParameterKey)AppCommands.MruNewEngineeringDocWithoutCommandExtender).AddFunctionalityKeyAccordingParameter(".mctx", EnumFunctionalityKey.OpenApcxTemplateAsNew_ButtonInRibbon_MRU);
      ((RoutedUICommandWithFunctionalityParameterKey)AppCommands.MruNewEngineeringDocWithoutCommandExtender).AddFunctionalityKeyAccordingParameter(".*", EnumFunctionalityKey.OpenAnyWorksheetFileFormat_ButtonInRibbon_MRU);
    }

    /// <summary>
    /// Moves the toggled item to just after the remaining pinned items. Because it is removed
    /// before the index is taken, a newly pinned item lands at the bottom of the pinned block and a
    /// newly unpinned one at the top of the unpinned block.
    /// </summary>
    public void onPinChanged(MruFileItem mruFileItem, bool pinned)
    {
      this.userConfigPersistance.Reload();

      //removes the item we want to toggle pin
      this.RemoveMruItem(mruFileItem);

      //Inserts the item at the top after pinned items or beginning of lst for unpinned item
      int indexOfLastPinnedItem = this.GetIndexOfLastPinnedItem();
      int indexWhereTobeAdded = indexOfLastPinnedItem + 1;
      this.InsertMruItemAtSpecificSpot(indexWhereTobeAdded, mruFileItem);

      this.UpdateMruSubLists();
    }

    /// <summary>
    ///Gets or sets the serializable MRU List.
    /// </summary>
    public ObservableCollection<MruFileItem> MruList
    {
      get
      {
        return (ObservableCollection<MruFileItem>)this.GetValue(MruListProperty);
      }

      set
      {
        this.SetValue(MruListProperty, value);
      }
    }

    /// <summary>
    ///Gets or sets the serializable MRU List.
    /// </summary>
    public ObservableCollection<MruFileItem> RegularMruList
    {
      get
      {
        return (ObservableCollection<MruFileItem>)this.GetValue(RegularMruListProperty);
      }

      set
      {
        this.SetValue(RegularMruListProperty, value);
      }
    }

    /// <summary>
    ///Gets or sets the serializable MRU List.
    /// </summary>
    public ObservableCollection<MruFileItem> TemplateMruList
    {
      get
      {
        return (ObservableCollection<MruFileItem>)this.GetValue(TemplateMruListProperty);
      }

      set
      {
        this.SetValue(TemplateMruListProperty, value);
      }
    }

    /// <summary>
    ///Gets or sets the serializable MRU List.
    /// </summary>
    public ObservableCollection<MruFileItem> MixedMruList
    {
      get
      {
        return (ObservableCollection<MruFileItem>)this.GetValue(MixedMruListProperty);
      }

      set
      {
        this.SetValue(MixedMruListProperty, value);
      }
    }

    public int NumberedItems
    {
      get
      {
        return TemplatesToDisplay;
      }
    }

    /// <summary>
    /// Only .mcdx, .xmcd and .mctx files are recorded. A new file goes first among the unpinned
    /// items, an existing unpinned one is moved there, and a pinned one stays where it is.
    /// </summary>
    internal void AddMRUFileItemIfNeeded(string fullPathAndName)
    {
      //refresh data from user.config - initial call is about parsing when user.config is empty and user default.config contains item/s
      //if we don't call reload then we don't see default values
      this.userConfigPersistance.Reload();
      if (this.userConfigPersistance.MruFileItemsCollection == null)
      {
        this.userConfigPersistance.MruFileItemsCollection = new MruObservableCollection();
      }

      //verify extension in list of files Spirit does not support - do  not add to MRU List
      string fileExtension = Path.GetExtension(fullPathAndName).ToLower();

      MruFileItem itemAlreadyExisting = this.GetMruFileItem(fullPathAndName);

      if (fileExtension != ".mcdx" && fileExtension != ".xmcd" && fileExtension != ".mctx")
      {
        return; //no need to add them to MRU.
      }

      // Only a new path can grow the list, so eviction happens only when the list is full at 25
      // entries. If every entry is pinned, nothing can be evicted and the file is not recorded.
      if (itemAlreadyExisting == null && this.userConfigPersistance.MruFileItemsCollection.Count == MruFileManager.TotalInList)
      {
        MruFileItem notPinnedItemToRemove = this.RemoveLastNotPinnedItem();
        if (notPinnedItemToRemove == null)
          return; //nothing to remove, only pinned items - do not add
      }

      // Flags values: worksheets get MXCD, and templates get both MCTX and Template so that the
      // template and mixed filters both match them.
      MruFileTypes type = MruFileTypes.MXCD;
      if (fileExtension.Equals(".mctx", StringComparison.OrdinalIgnoreCase))
      {
        type = MruFileTypes.MCTX | MruFileTypes.Template;
      }

      //user config and mru list (dependent list) might be out of date
      if (this.MruList.Count != this.userConfigPersistance.MruFileItemsCollection.Count)
      {
        this.MruList = this.userConfigPersistance.GetAllItems();
      }

      this.InsertMruItem(fullPathAndName, itemAlreadyExisting, type);
    }

    private void InsertMruItem(string fullPathAndName, MruFileItem item, MruFileTypes type)
    {
      // Reusing the existing item keeps its pinned state. Pinned items are never moved by opening
      // them.
      MruFileItem toAdd = item ?? new MruFileItem(fullPathAndName, type);

      if (toAdd.IsPinned)
        return;

      //add at end of pinned indexes or at beginning if no pinned items
      int indexWhereTobeAdded = this.GetIndexOfLastPinnedItem() + 1; //-1 when no pinned items -> +1 = 0 -> insert first index

      //when item already present in the list, remove it
      if (this.userConfigPersistance.MruFileItemsCollection.Contains(toAdd))
      {
        int indexFound = this.userConfigPersistance.MruFileItemsCollection.IndexOf(toAdd);
        // The index is taken before the removal below. That is still correct because the removed
        // item is unpinned and sits below the pinned block.
        if (indexFound == indexWhereTobeAdded) //equel to indexOfLastPinnedItem + 1
          return; //no changes

        //if item is already present in the list, let's move it to the top (after pinned items)
        this.RemoveItem(toAdd);
      }

      // Worked case: with 2 pinned items at 0 and 1, the last pinned index is 1, so the file is
      // inserted at 2.
      this.InsertMruItemAtSpecificSpot(indexWhereTobeAdded, toAdd);
    }

    /// <summary>
    /// Saves after every insert, so the file on disk follows each change.
    /// </summary>
    private void InsertMruItemAtSpecificSpot(int indexWhereTobeAdded, MruFileItem mruFileItem)
    {
      this.MruList.Insert(indexWhereTobeAdded, mruFileItem);
      this.userConfigPersistance.MruFileItemsCollection.Insert(indexWhereTobeAdded, mruFileItem);
      this.userConfigPersistance.Save();
    }

    private int GetIndexOfLastPinnedItem()
    {
      MruFileItem lastPinned = this.userConfigPersistance.MruFileItemsCollection.LastOrDefault(item => item.IsPinned);
      if (lastPinned != null)
      {
        return this.userConfigPersistance.MruFileItemsCollection.IndexOf(lastPinned);
      }

      // With no pinned items this gives -1, so callers insert at index 0.
      return -1;
    }

    private void RemoveMruItem(MruFileItem mruItem)
    {
      //check in persistance as MRU List might be not reliable at this time
      MruFileItem fileItem = this.userConfigPersistance.MruFileItemsCollection.First(item => string.Equals(item.FullPathAndFileName, mruItem.FullPathAndFileName, StringComparison.OrdinalIgnoreCase));

      //when unpined we want the item to be first add of the unpinned items.
      this.MruList.Remove(mruItem);

      //keep MRU List as the source of truth.
      this.RemoveItem(fileItem);
    }

    public void FixAccessKey(IEnumerable<MruFileItem> list)
    {
      list.EachWithIndex((index, item) => item.SetNumberedName(index));
    }

    public void ClearPersistence(MruFileTypes type)
    {
      if (this.userConfigPersistance.MruFileItemsCollection != null)
      {
        //we want to keep items dpendind of the filter.
        var filterItemThatShouldStayInSettings = new ObservableCollection<MruFileItem>(this.userConfigPersistance.MruFileItemsCollection.Where(item => (item.MruFileType & type) == 0));

        this.userConfigPersistance.MruFileItemsCollection.Clear();
        filterItemThatShouldStayInSettings.Each(item => this.userConfigPersistance.MruFileItemsCollection.Add(item));

        this.userConfigPersistance.Save(); //persist to the file.
      }
      else
      {
        // With no collection loaded, an empty one is written, so the persisted list exists
        // afterwards.
        this.userConfigPersistance.MruFileItemsCollection = new MruObservableCollection();
        this.userConfigPersistance.Save(); //persist to the file.
      }
    }

    /// <summary>
    /// Removes the item from the persisted list and saves it.
    /// </summary>
    /// <param name="fileItem"></param>
    private void RemoveItem(MruFileItem fileItem)
    {
      this.userConfigPersistance.MruFileItemsCollection.Remove(fileItem);
      this.userConfigPersistance.Save(); //persist to the file.
    }

    /// <summary>
    /// Gets the MRU file item.
    /// </summary>
    /// <param name="fullPathAndName">Full path and name of the file.</param>
    /// <returns></returns>
    private MruFileItem GetMruFileItem(string fullPathAndName)
    {
      // Relative paths are made absolute before matching; case is ignored, as in RemoveMruItem.
      fullPathAndName = System.IO.Path.GetFullPath(fullPathAndName);
      return this.userConfigPersistance.MruFileItemsCollection.FirstOrDefault(item => string.Equals(item.FullPathAndFileName, fullPathAndName, StringComparison.OrdinalIgnoreCase));
    }

    private MruFileItem RemoveLastNotPinnedItem()
    {
      // New items go to the top of the unpinned block, so the last unpinned item is the oldest
      // one.
      MruFileItem lastNotPinned = this.userConfigPersistance.MruFileItemsCollection.LastOrDefault(item => !item.IsPinned);
      if (lastNotPinned != null)
      {
        this.RemoveItem(lastNotPinned); //persist to the file.
        return lastNotPinned;
      }

      return null;
    }

    public void Menu_Opened(object sender, RoutedEventArgs e)
    {
      this.LoadMruItemsAndRegisterToPinChanged();
    }

    public void LoadMruItemsAndRegisterToPinChanged()
    {
      //refresh data from user.config - initial call is about parsing when user.config is empty and user default.config contains item/s
      //if we don't call reload then we don't see default values
      this.userConfigPersistance.Reload();
      if (this.userConfigPersistance.MruFileItemsCollection == null)
      {
        this.userConfigPersistance.MruFileItemsCollection = new MruObservableCollection();
      }

      //creating a new collection to have change notification and fill the list with serialized MRU Items.
      this.MruList = this.userConfigPersistance.GetAllItems();

      this.UpdateMruSubLists();

      foreach (var item in this.MruList)
      {
                item.onPinChangedEvent += this.onPinChanged;
      }

      this.userConfigPersistance.Clear();
      this.userConfigPersistance.Reload();
    }

    private void UpdateMruSubLists()
    {
      // The views are cut from MruList in order, so pinned items come first. Regular takes up to
      // 15 MXCD items, mixed takes any of the three flags, and templates take up to 9 MCTX items.
      // New collections are assigned so the dependency properties notify bindings.
      this.RegularMruList = new ObservableCollection<MruFileItem>(this.MruList.Where(item => (item.MruFileType & MruFileTypes.MXCD) != 0).Take(ItemsToDisplay));
      this.MixedMruList = new ObservableCollection<MruFileItem>(this.MruList.Where(item => (item.MruFileType & (MruFileTypes.MXCD | MruFileTypes.MCTX | MruFileTypes.Template)) != 0).Take(MixedDocumentsToDisplay));
      this.TemplateMruList = new ObservableCollection<MruFileItem>(this.MruList.Where(item => (item.MruFileType & MruFileTypes.MCTX) != 0).Take(TemplatesToDisplay));
    }
  }
}
