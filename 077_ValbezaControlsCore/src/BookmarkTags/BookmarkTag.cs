/*
 * Attaches a string bookmark tag to any WPF element through an attached dependency property that
 * defaults to the empty string, with helpers to set, clear, read and test it.
 */
using System.Windows;

namespace Valbeza.Controls.Core.BookmarkTags
{
    public static class BookmarkTag
    {
        public static readonly DependencyProperty BookmarkTagProperty =
            DependencyProperty.RegisterAttached(
                "BookmarkTag",
                typeof(string),
                typeof(BookmarkTag),
                new PropertyMetadata(string.Empty)
            );

        public static void SetBookmarkTag(DependencyObject element, string tag)
        {
            element.SetValue(BookmarkTagProperty, tag);
        }

        public static void ClearBookmarkTag(this DependencyObject element)
        {
            element.ClearValue(BookmarkTagProperty);
        }

        public static string GetBookmarkTag(DependencyObject element)
        {
            return (string)element.GetValue(BookmarkTagProperty);
        }

        public static bool HasBookmarkTag(DependencyObject element, string tagValue)
        {
            // The tag only counts as a match when tagValue passes IsNotEmpty, so an empty query
            // never matches an untagged element whose value is the default.
            return tagValue.IsNotEmpty() && tagValue == GetBookmarkTag(element);
        }

        public static bool HasBookmarkTag(DependencyObject element)
        {
            return GetBookmarkTag(element).IsNotEmpty();
        }
    }
}
