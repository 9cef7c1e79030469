/*
 * Formats an optional IdLabels value as text in braces, using fallback text when the value is null
 * or None.
 */
namespace Valbeza.Controls.Core
{
	public static class IdLabelsExtensions
	{
		/// <summary>
		/// A null fallback reaches the empty-text branch, so this field holds string.Empty.
		/// </summary>
		public static readonly string EmptyLabelRl = GetRl(null, null);

		public static bool IsNullOrNone(this IdLabels? label)
		{
			return label == null || label == IdLabels.None;
		}

		public static string GetRl(this IdLabels? label, string labelForNoLabel = "*")
		{
			string labelText;

			if (label.IsNullOrNone())
			{
				labelText = labelForNoLabel;
			}
			else
			{
				labelText = (string)new IdLabelToStringConverter().Convert(label, typeof(string), null, null);
			}

			// A null or empty fallback gives string.Empty rather than "{}", while the default
			// fallback gives "{*}".
			if (string.IsNullOrEmpty(labelText))
			{
				return string.Empty;
			}
			return "{" + labelText + "}";
		}
	}
}
