/*
 * Marks WPF elements as input and/or output regions through an attached IOTagType property whose
 * values the code treats as bit flags, and announces changes through two static events. When the
 * value changes, the callback compares the old and new flags bit by bit. It raises IOTagSet or
 * IOTagUnSet once for each flag that switched, passing true for the input flag and false for the
 * output flag. The query helpers test for any tag or for a given flag.
 */
using System;
using System.Windows;

namespace Valbeza.Controls.Core.IORegions
{
    public static class IOTag
    {
        /// <summary>
        /// The bool argument is true when the input flag changed and false when the output flag
        /// changed.
        /// </summary>
        public static event Action<DependencyObject, bool> IOTagSet;
        public static event Action<DependencyObject, bool> IOTagUnSet;

        public static readonly DependencyProperty IOTagProperty =
            DependencyProperty.RegisterAttached(
                "IOTag",
                typeof(IOTagType),
                typeof(IOTag),
                new PropertyMetadata(IOTagType.None, HandleIOTagPropertyChanged)
            );

        private static void HandleIOTagPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // For example, changing Input to Output sets isOutputSet and isInputUnset, so
            // IOTagSet(d, false) is raised first and then IOTagUnSet(d, true). Flags that are the
            // same in the old and new values raise nothing, and set events always come before
            // unset events.
            var isInputSet = IOTagType.Input == ((IOTagType)e.NewValue & IOTagType.Input) && IOTagType.Input != ((IOTagType)e.OldValue & IOTagType.Input);
            var isInputUnset = IOTagType.Input != ((IOTagType)e.NewValue & IOTagType.Input) && IOTagType.Input == ((IOTagType)e.OldValue & IOTagType.Input);
            var isOutputSet = IOTagType.Output == ((IOTagType)e.NewValue & IOTagType.Output) && IOTagType.Output != ((IOTagType)e.OldValue & IOTagType.Output);
            var isOutputUnset = IOTagType.Output != ((IOTagType)e.NewValue & IOTagType.Output) && IOTagType.Output == ((IOTagType)e.OldValue & IOTagType.Output);

            if (isInputSet && IOTagSet != null)
            {
                IOTagSet(d, true);
            }

            if (isOutputSet && IOTagSet != null)
            {
                IOTagSet(d, false);
            }

            if (isInputUnset && IOTagUnSet != null)
            {
                IOTagUnSet(d, true);
            }

            if (isOutputUnset && IOTagUnSet != null)
            {
                IOTagUnSet(d, false);
            }
        }

        public static void SetIOTag(DependencyObject element, IOTagType tagType)
        {
            element.SetValue(IOTagProperty, tagType);
        }

        public static void ClearIOTag(DependencyObject element)
        {
            element.ClearValue(IOTagProperty);
        }

        public static IOTagType GetIOTag(this DependencyObject element)
        {
            return (IOTagType)element.GetValue(IOTagProperty);
        }

        public static bool IsIOTagged(this DependencyObject element)
        {
            return (GetIOTag(element) != IOTagType.None);
        }

        private static bool IsRegionOfType(DependencyObject element, IOTagType type)
        {
            // True only when every bit of type is present in the element's tag, so a value holding
            // both bits answers true to both the input and the output query.
            return type == (GetIOTag(element) & type);
        }

        public static bool HasInputTag(DependencyObject element)
        {
            return IsRegionOfType(element, IOTagType.Input);
        }

        public static bool HasOutputTag(DependencyObject element)
        {
            return IsRegionOfType(element, IOTagType.Output);
        }
    }
}
