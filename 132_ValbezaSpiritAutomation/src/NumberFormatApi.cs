using System;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.SpiritAutomation
{
	/// <summary>
	/// Read-only view of a number format, with the styles in the API's own enumerations. A null
	/// property means the value is not set, or differs across the selection.
	/// </summary>
	public class NumberFormatProperties : IPrimeApi
	{
		private readonly NumberFormat _numberFormat;

		public NumberFormatProperties(NumberFormat numberFormat)
		{
			_numberFormat = numberFormat;
		}

		/// <summary>
		/// Null also for a style the API has no name for.
		/// </summary>
		[SerializableMember]
		public NumberStyles? NumberStyle =>
			_numberFormat.NumberStyle.HasValue && Enum.TryParse(_numberFormat.NumberStyle.Value.ToString(), out NumberStyles style)
				? style
				: null;

		[SerializableMember]
		public int? DecimalPlaces => _numberFormat.DecimalPlaces;

		[SerializableMember]
		public int? ZeroThreshold => _numberFormat.ZeroThreshold;

		[SerializableMember]
		public int? ExponentialThreshold => _numberFormat.ExponentialThreshold;

		[SerializableMember]
		public int? ComplexThreshold => _numberFormat.ComplexThreshold;

		[SerializableMember]
		public bool ShowTrailingDecimalZeros => _numberFormat.ShowTrailingDecimalZeros;

		/// <summary>
		/// The API's exponent and complex styles are in the order of the format's own.
		/// </summary>
		[SerializableMember]
		public ExponentStyles? ExponentStyle => (ExponentStyles?)_numberFormat.ExponentStyle;

		[SerializableMember]
		public ComplexStyles? ComplexStyle => (ComplexStyles?)_numberFormat.ComplexStyle;

		public object WrappedObject => _numberFormat;
	}

	/// <summary>
	/// Getters read the format directly. Setters go through SetNumberFormatFieldCommand routed to
	/// the owner, so the change goes through the command path (undoable, and the owner shows the
	/// result again).
	/// </summary>
	public class NumberFormatApi : NumberFormatProperties
	{
		/// <summary>
		/// Kept beside the base field because the setters need the format itself.
		/// </summary>
		private readonly NumberFormat _numberFormat;
		private readonly IInputElement _owner;

		public NumberFormatApi(NumberFormat numberFormat, IInputElement owner) : base(numberFormat)
		{
			_numberFormat = numberFormat;
			_owner = owner;
		}

		public void SetNumberStyle(NumberStyles numberStyle)
		{
			SetField(NumberFormatPropertyNames.NumberStyle,
				(NumberFormat.NumberStyles?)Enum.Parse(typeof(NumberFormat.NumberStyles), numberStyle.ToString()));
		}

		public void SetDecimalPlaces(int decimalPlaces)
		{
			SetField(NumberFormatPropertyNames.DecimalPlaces, (int?)decimalPlaces);
		}

		public void SetZeroThreshold(int zeroThreshold)
		{
			SetField(NumberFormatPropertyNames.ZeroThreshold, (int?)zeroThreshold);
		}

		public void SetExponentialThreshold(int exponentialThreshold)
		{
			SetField(NumberFormatPropertyNames.ExponentialThreshold, (int?)exponentialThreshold);
		}

		public void SetComplexThreshold(int complexThreshold)
		{
			SetField(NumberFormatPropertyNames.ComplexThreshold, (int?)complexThreshold);
		}

		public void SetShowTrailingDecimalZeros(bool show)
		{
			SetField(NumberFormatPropertyNames.ShowTrailingDecimalZeros, show);
		}

		public void SetExponentStyle(ExponentStyles exponentStyle)
		{
			SetField(NumberFormatPropertyNames.ExponentStyle, (NumberFormat.ExponentStyles?)exponentStyle);
		}

		public void SetComplexStyle(ComplexStyles complexStyle)
		{
			SetField(NumberFormatPropertyNames.ComplexStyle, (NumberFormat.ComplexStyles?)complexStyle);
		}

		private void SetField(string propertyName, object value)
		{
			NumberFormat.SetNumberFormatFieldCommand.Execute(
				new SetPropertyValueCommandParameter(_numberFormat, propertyName, value), _owner);
		}
	}
}
