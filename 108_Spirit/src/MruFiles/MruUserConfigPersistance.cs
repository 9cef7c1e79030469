/*
 * Keeps the most-recently-used file list in the application settings' MyMRUItems. Save and Reload
 * pass straight to the settings store, and the public constructor binds to Settings.Default.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Valbeza.Controls;
using Spirit.Properties;

namespace Spirit.MruFiles;

/// <summary>
/// Manages reading and writing the most recently used configurations as
/// persistant user settings.
/// </summary>
public class MruUserConfigPersistance : IMruFilePersistanceManager
{
  private readonly Settings _settings;

  public MruUserConfigPersistance()
    : this(Settings.Default)
  {
  }

  private MruUserConfigPersistance(Settings settings)
  {
    _settings = settings;
  }

  public void Clear()
  {
    // Nothing is persisted until Save is called.
    _settings.MyMRUItems = null;
  }

  public void Save()
  {
    _settings.Save();
  }

  public void Reload()
  {
    _settings.Reload();
  }

  public ObservableCollection<MruFileItem> MruFileItemsCollection
  {
    get => _settings.MyMRUItems;
    // The cast means the assigned collection must actually be a MruObservableCollection.
    set => _settings.MyMRUItems = (MruObservableCollection)value;
  }

  public ObservableCollection<MruFileItem> GetUIVisibleItems()
  {
    // Returns a new collection holding at most the first 15 items in stored order. Adding to or
    // removing from it leaves the settings list unchanged.
    return new ObservableCollection<MruFileItem>(_settings.MyMRUItems.Take(15));
  }

  public ObservableCollection<MruFileItem> GetAllItems()
  {
    return new ObservableCollection<MruFileItem>(_settings.MyMRUItems);
  }
}
