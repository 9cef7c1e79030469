/*
 * Holds the tag text that the bookmark tag dialog edits, and raises a change notification on every
 * assignment, including the one the constructor makes.
 */
namespace Valbeza.Controls.Core.BookmarkTags
{
    public class BookmarkTagViewModel : ViewModelBase
    {
        private string _tag;

        public string Tag
        {
            get { return _tag; }
            set
            {
                if (value == null)
                {
                    DebugTools.FailAssertion();
                }
                _tag = value;
                OnPropertyChanged(nameof(Tag));
            }
        }

        public BookmarkTagViewModel(string currentTag)
        {
            Tag = currentTag;
        }
    }
}
