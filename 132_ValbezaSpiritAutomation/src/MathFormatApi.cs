/*
 * Presents an equation math format to automation through two layers. The first is a read-only view
 * whose serializable properties mirror the format's font and color values. The second is a
 * subclass that changes them. Font family, size and style setters write straight onto the
 * MathFormat object. Color changes, size steps and clearing are instead sent as MathFormat routed
 * commands to the command target through RegionCommands.ExecuteCommandWithAssertion.
 */
using System.Windows;
using System.Windows.Media;

using Valbeza.Controls.Core;

namespace Valbeza.SpiritAutomation
{
	public class MathFormatPropertiesApi : IPrimeApi
	{
		/// <summary>
		/// The same object the subclass also holds as a concrete MathFormat; all reads go through
		/// this interface.
		/// </summary>
		private IMathFormat _mathFormat;

		public MathFormatPropertiesApi(IMathFormat mathFormat)
		{
			_mathFormat = mathFormat;
		}

		[SerializableMember]
		public string FontFamily => _mathFormat.FontFamilyName;

		[SerializableMember]
		public double? FontSize => _mathFormat.FontSize;

		[SerializableMember]
		public bool? Italic => _mathFormat.IsItalic;

		[SerializableMember]
		public bool? Bold => _mathFormat.IsBold;

		[SerializableMember]
		public bool? Underline => _mathFormat.IsUnderline;

		/// <summary>
		/// Colors come out as their ToString text, or null when the format has no color set.
		/// </summary>
		[SerializableMember]
		public string FontColor => _mathFormat.FontColor?.ToString();

		[SerializableMember]
		public string HighlightColor => _mathFormat.HighlightColor?.ToString();

		public object WrappedObject => _mathFormat;
	}

	public class MathFormatApi : MathFormatPropertiesApi
	{
		private readonly MathFormat _mathFormat;
		private readonly IInputElement _cmdTarget;

		public MathFormatApi(MathFormat mathFormat, IInputElement cmdTarget) : base(mathFormat)
		{
			_mathFormat = mathFormat;
			_cmdTarget = cmdTarget;
		}

		public void SetFontFamily(string fontFamilyName)
		{
			_mathFormat.FontFamilyName = fontFamilyName;
		}

		public void SetFontSize(double fontSize)
		{
			_mathFormat.FontSize = fontSize;
		}

		public void SetItalic(bool italic)
		{
			_mathFormat.IsItalic = italic;
		}

		public void SetBold(bool bold)
		{
			_mathFormat.IsBold = bold;
		}

		public void SetUnderline(bool underline)
		{
			_mathFormat.IsUnderline = underline;
		}

		public void SetFontColor(string fontColor)
		{
			RegionCommands.ExecuteCommandWithAssertion(MathFormat.ChangeFontColorCommand, Valbeza.Wpf.WpfUtils.WpfColorFromName(fontColor), _cmdTarget, false);
		}

		public void SetHighlightColor(string highlightColor)
		{
			// A null name is sent as an empty Color? without being converted, so the command
			// receives no color; SetFontColor has no such branch.
			Color? color = highlightColor != null ? new Color?(Valbeza.Wpf.WpfUtils.WpfColorFromName(highlightColor)) : new Color?();
			RegionCommands.ExecuteCommandWithAssertion(MathFormat.ChangeHighlightColorCommand, color, _cmdTarget, false);
		}

		public void IncreaseFontSize()
		{
			// Steps the size through the command rather than writing FontSize, so the size of each
			// step is decided by the command.
			RegionCommands.ExecuteCommandWithAssertion(MathFormat.IncreaseFontSizeCommand, null, _cmdTarget, false);
		}

		public void DecreaseFontSize()
		{
			RegionCommands.ExecuteCommandWithAssertion(MathFormat.DecreaseFontSizeCommand, null, _cmdTarget, false);
		}

		public void ClearFormat()
		{
			RegionCommands.ExecuteCommandWithAssertion(MathFormat.ClearMathFormatCommand, null, _cmdTarget, false);
		}
	}

}
