using Spirit.MruFiles;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// One entry of the recent files list, as the application menu shows it.
    /// </summary>
    public class MruFileApi : IPrimeApi
    {
        private readonly MruFileItem _item;

        public MruFileApi(MruFileItem item)
        {
            _item = item;
        }

        /// <summary>
        /// The label of the entry, with its access key ("_1. name.mcdx").
        /// </summary>
        [SerializableMember]
        public string NumberedName => _item.NumberedName;

        [SerializableMember]
        public string FullPathAndFileName => _item.FullPathAndFileName;

        public string FilePath => _item.FilePath;

        [SerializableMember]
        public bool IsPinned => _item.IsPinned;

        /// <summary>
        /// Pins or unpins the entry as its pin button does; the list persists the change.
        /// </summary>
        public void SetIsPinned(bool isPinned)
        {
            _item.IsPinned = isPinned;
        }

        public object WrappedObject => _item;
    }
}
