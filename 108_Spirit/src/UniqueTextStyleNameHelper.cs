using System.Windows;

namespace Spirit
{
	/// <summary>
	/// This class is used for unique style name checking in the validation rule.
	/// The object of this class stores the comma-separated style names for uniqueness checking, thus the validation rule can easily achieve this.
	/// </summary>
	public class UniqueTextStyleNameHelper : Freezable
    {
		/// <summary>
		/// Holding the names in a dependency property lets them be bound from XAML, which a
		/// ValidationRule cannot do itself.
		/// </summary>
		public static readonly DependencyProperty TextStyleNamesProperty = DependencyProperty.Register("TextStyleNames", typeof(string), typeof(UniqueTextStyleNameHelper));

		public void SetValidator(UniqueTextStyleNameRule validator)
        {
			Validator = validator;
        }

		public string TextStyleNames
        {
			get => (string)GetValue(TextStyleNamesProperty);
			set => SetValue(TextStyleNamesProperty, value);
		}

		private UniqueTextStyleNameRule Validator
		{
			get;
			set;
		}

		/// <summary>
		/// Freezable requires this factory for cloning; it returns a fresh instance without copied
		/// values.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new UniqueTextStyleNameHelper();
		}
	}
}
