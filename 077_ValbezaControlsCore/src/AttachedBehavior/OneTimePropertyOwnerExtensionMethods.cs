using System;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public static class OneTimePropertyOwnerExtensionMethods
    {
        /// <summary>
        /// A field may be set once, to a non-null value, or a non-empty one for strings. Setting
        /// null over null does nothing. Anything else throws, including setting the same value
        /// again.
        /// </summary>
        public static void OneTimeSetExt<TProperty>(this IOneTimePropertyOwner owner, ref TProperty field, TProperty value, string propertyName)
            where TProperty : class
        {
            // IF "field" can be (re)set.
            // ELSEIF "value" is trying to remove the value correctly (no-op).
            // ELSE we have an error condition to handle.
            if (field == null && value == null)
            {
                // no-op: Trying to reset using null
                return;
            }
            // Confirm the new value is not null by checking for null or an empty string.
            bool newValueIsReallyEmpty = value is string ? string.IsNullOrEmpty(value as string) : (value == null);
            if (field == null && !newValueIsReallyEmpty)
            {
                // We can set the field to the appropriate value.
                field = value;
                return;
            }
            throw new InvalidOperationException(propertyName + " can be set only once, to a non-empty value.");
        }
    }
}
