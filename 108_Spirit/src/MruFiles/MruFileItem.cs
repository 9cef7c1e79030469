/*
 * Holds one recently used file as a WPF dependency object whose path, menu label and pin state can
 * be bound and XML-serialized. Constructors turn the given path into a full path. The caller then
 * sets the menu label by passing the item's list position to SetNumberedName. Changing IsPinned
 * raises onPinChangedEvent with the new value.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
namespace Spirit.MruFiles
{
    [Serializable]
    [XmlRoot]
    public class MruFileItem : DependencyObject
    {
        public static readonly DependencyProperty NumberedNameProperty =
        DependencyProperty.Register("NumberedName", typeof(string), typeof(MruFileItem));

        public static readonly DependencyProperty FilePathProperty =
                   DependencyProperty.Register("FilePath", typeof(string), typeof(MruFileItem));

        public static readonly DependencyProperty IsPinnedProperty =
                 DependencyProperty.Register("IsPinned", typeof(bool), typeof(MruFileItem),new PropertyMetadata(IsPinned_Changed));

        public static readonly DependencyProperty FullPathAndFileNameProperty =
           DependencyProperty.Register("FullPathAndFileName", typeof(string), typeof(MruFileItem));
        /// <summary>
        /// Only list positions 1 to 9 get a numbered prefix.
        /// </summary>
        internal const int NumberedItems = 9;
        internal const int MaximumMruFileNameToDisplay = 27;
        public event Valbeza.Delegate2<MruFileItem, bool> onPinChangedEvent;

        /// <summary>
        /// XmlSerializer uses this constructor; it leaves FullPathAndFileName null, so set the path
        /// before calling SetNumberedName.
        /// </summary>
        public MruFileItem()
        {
        }

        public MruFileItem(string fullPathAndName)
        {
            // Relative paths resolve against the current directory; an empty or invalid path
            // throws here.
            FullPathAndFileName = Path.GetFullPath(fullPathAndName);
        }

        public MruFileItem(string fullPathAndName, bool isPinned)
            :this(fullPathAndName)
        {
            // No handler can be attached yet, so the change callback raises no event from the
            // constructors.
            IsPinned = isPinned;
        }

        public MruFileItem(string fullPathAndName, MruFileTypes mruFileType)
            : this(fullPathAndName)
        {
            MruFileType = mruFileType;
        }

        /// <summary>
        /// WPF calls this only when IsPinned actually changes value, so setting the same value
        /// twice raises one event.
        /// </summary>
        static void IsPinned_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mruFileItem = d as MruFileItem;
            if (mruFileItem != null && mruFileItem.onPinChangedEvent != null)
            {
                mruFileItem.onPinChangedEvent(mruFileItem, (bool)e.NewValue);
            }
        }
        
        public string FullPathAndFileName
        {
            get { return (string)GetValue(FullPathAndFileNameProperty); }
            set { SetValue(FullPathAndFileNameProperty, value); }
        }

        public bool IsPinned
        {
            get { return (bool)GetValue(IsPinnedProperty); }
            set { SetValue(IsPinnedProperty, value); }
        }

        public string NumberedName
        {
            get { return (string)GetValue(NumberedNameProperty); }
            set { SetValue(NumberedNameProperty, value); }
        }

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        public bool HasAccessKey
        {
            get { return true; }
        }

        /// <summary>
        /// A plain property rather than a dependency property, so bindings get no change notice; it
        /// defaults to NoType.
        /// </summary>
        public MruFileTypes MruFileType
        {
            get;
            set;
        }

        public void SetNumberedName(int indexInList)
        {
            var filename = Path.GetFileName(FullPathAndFileName);
            var mruFileName = filename;
            if (filename.Length > MaximumMruFileNameToDisplay)
            {
                mruFileName = "..." + filename.Substring(filename.Length - MaximumMruFileNameToDisplay, MaximumMruFileNameToDisplay);
            }
                // Example: a 30-character name becomes "..." plus its last 27 characters. At index
                // 0 it reads "_1. " plus that name, and index 9 gets no prefix. The underscore
                // makes the digit a WPF access key.
                NumberedName = indexInList + 1 > NumberedItems ? mruFileName : string.Format("_{0}. ", indexInList + 1) + mruFileName;
        }    
    }
}
