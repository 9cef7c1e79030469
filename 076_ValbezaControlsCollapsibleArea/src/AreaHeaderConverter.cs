/*
 * Builds the header text for a collapsed area from its ProtectionData, reading the wording from a
 * dictionary that the binding passes as the converter parameter. A null value selects the default
 * wording. A protected value selects the password or plain protected wording. When a timestamp is
 * requested and present, the date is appended. The conversion runs one way only.
 */
namespace Valbeza.Controls.CollapsibleArea
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    using Valbeza.Core;
    using Valbeza.Controls.Core.Protection;

    /// <summary>
    /// These are the lookup keys that the parameter dictionary must contain; Convert picks exactly
    /// one of them.
    /// </summary>
    public class AreaHeaderKeys
    {
        public const string DefaultAreaHeaderKey = "DefaultAreaHeaderKey";
        public const string ProtectedAreaHeaderKey = "ProtectedAreaHeaderKey";
        public const string PasswordProtectedAreaHeaderKey = "PasswordProtectedAreaHeaderKey";
    }

    /// <summary>
    /// Resolves header string and tool tip for collapsed areas.
    /// </summary>
    [ValueConversion(typeof(ProtectionData), typeof(bool))]
    public class AreaHeaderConverter : IValueConverter
    {
        /// <summary>
        /// The converter keeps no instance fields, so one shared instance can serve every binding.
        /// </summary>
        public static AreaHeaderConverter Instance = new AreaHeaderConverter();

        #region Converting ProtectionData to area header and tool tip

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string areaHeader = null;
            DateTime? timestampProtected = null;
            var protectionData = value as ProtectionData;

            var text = parameter as IDictionary;
            // Without a dictionary there is no wording to look up, so the header becomes null.
            if (DebugTools.DevAssert(text != null).Failed) {
                return null;
            }

            string key = AreaHeaderKeys.DefaultAreaHeaderKey;
            if (protectionData != null) {
                if (protectionData.ProtectionLevel().IsProtected()) {
                    key = protectionData.HasPassword ? AreaHeaderKeys.PasswordProtectedAreaHeaderKey
                        :                              AreaHeaderKeys.ProtectedAreaHeaderKey;
                }
                else {
                    // A ProtectionData that is not protected is not expected here; the default key
                    // is kept.
                    DebugTools.DevAssert(false);
                }

                if (protectionData.ShowTimestamp && DebugTools.DevAssert(protectionData.Timestamp.HasValue).Passed) {
                    timestampProtected = protectionData.Timestamp;
                }
            }

            // A missing key leaves areaHeader null; when a timestamp is present, string.Format
            // prints null as empty text, giving two spaces followed by the date.
            if (DebugTools.DevAssert(text.Contains(key)).Passed) {
                areaHeader = text[key] as string;
            }

            // Example: header "Locked" with a timestamp gives "Locked", then two spaces, then the
            // timestamp in the current culture's "f" pattern (long date and short time).
            return timestampProtected == null ? areaHeader : string.Format(CultureInfo.CurrentCulture, "{0}  {1:f}", areaHeader, timestampProtected.Value);
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
