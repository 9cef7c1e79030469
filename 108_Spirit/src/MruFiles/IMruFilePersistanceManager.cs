using System.Collections.ObjectModel;

namespace Spirit.MruFiles
{
    /// <summary>
    /// Where the list of recently used files is kept between sessions.
    /// </summary>
    public interface IMruFilePersistanceManager
    {
        ObservableCollection<MruFileItem> MruFileItemsCollection { get; set; }

        void Clear();

        void Save();

        void Reload();

        ObservableCollection<MruFileItem> GetUIVisibleItems();

        ObservableCollection<MruFileItem> GetAllItems();
    }
}
