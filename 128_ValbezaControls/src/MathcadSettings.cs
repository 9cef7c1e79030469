/*
 * Exposes worksheet and equation editor preferences as properties that read and write shared
 * settings stores, and mirrors most of them into a static PropertyBag so a property grid can edit
 * them. The static constructor groups PropertySpec entries into categories, adds them to the bag
 * and wires its GetValue and SetValue events to two handlers. Those handlers find the spec by
 * reference and forward to the matching property on the most recently constructed instance. Most
 * setters write EquationProperties.Settings.Default, save it at once and then raise
 * PropertyChanged with the property's own name; two forward to other settings singletons instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using Flobbster.Windows.Forms;
using System.Drawing.Drawing2D;
using Valbeza.EquationEditor;

namespace Valbeza.Controls
{
	/// <summary>
	/// Global settings for the Mathcad worksheet.
	/// Provides access to Properties for display in a PropertyGrid
	/// </summary>
	[Serializable]
	public class MathcadSettings : INotifyPropertyChanged, IInspectable, IEquationEditorSettings
	{
		#region Singleton interface, which provides additional methods to alert listeners of changes

		/// <summary>
		/// Holds the last instance constructed; the instance constructor sets it and both bag
		/// handlers read it, doing nothing while it is null. Static field initializers run in
		/// textual order, so Instance's initializer has already assigned it before the static
		/// constructor wires the handlers. Any later construction replaces it, and grid edits then
		/// notify that newer object's listeners rather than those of Instance.
		/// </summary>
		private static MathcadSettings _instance;

		/// <summary>
		/// Global Settings instance
		/// </summary>
		public static readonly MathcadSettings Instance = new MathcadSettings();

		#endregion

		#region Auxilary property bag for easier manipulation within UI

		/// <summary>
		/// One bag shared by all instances and returned by Properties; it holds no specs and has no
		/// handlers until the static constructor fills it and hooks its events.
		/// </summary>
		private static readonly PropertyBag _properties = new PropertyBag();

		/// <summary>
		/// Each spec's first argument is the label the grid shows for it. The handlers tell specs
		/// apart by object identity, not by label, so matching never depends on these strings.
		/// </summary>
		public static readonly PropertySpec
			CaretColorSpec = new PropertySpec("Color", typeof (Color)),
			ReadOnlyCaretColorSpec = new PropertySpec("ReadOnly Color", typeof (Color)),
			CaretBlinkSpec = new PropertySpec("Blink", typeof(bool)),
			CaretBlinkPeriodSpec = new PropertySpec("Blink Period (ms)", typeof(int)),
			CaretHighlightOpacitySpec = new PropertySpec("Highlight Opacity", typeof(double)),

			ScopeOpacitySpec = new PropertySpec("Scope Highlight Opacity", typeof(double)),
			TypeoverColorSpec = new PropertySpec("Typeover Color", typeof(Color)),
			ScopeColorSpec = new PropertySpec("Scope Highlight Color", typeof(Color)),
			NearestNeighborColorSpec = new PropertySpec("Nearest Neighbor Color", typeof (Color)),
			NearestNeighborOpacitySpec = new PropertySpec("Nearest Neighbor Opacity", typeof (double)),
			DefaultZoomSpec = new PropertySpec("Default Zoom", typeof(double)),
			HighlightOperandsSpec = new PropertySpec("Highlight operands", typeof(bool)),
			ParenthesizeOperandsSpec = new PropertySpec("Parenthesize operands", typeof(bool)),
			AutoLabelIdsSpec = new PropertySpec("Auto labeling identifiers", typeof (bool)),
			ShowAlignmentPointSpec = new PropertySpec("Show alignment points", typeof(bool)),
			FractionBarVerticalMarginSpec = new PropertySpec("Fraction bar vertical margin", typeof(double)),
			FourCornersSpec = new PropertySpec("Four Corners region border style", typeof(bool)),
			SpaceBarScopingSpec = new PropertySpec("Spacebar scoping", typeof(bool)),
			ShowStandardToolBarSpec = new PropertySpec("Show Standard Toolbar", typeof(bool)),
			EvalPlaceholderSpec = new PropertySpec("Evaluation Placeholder", typeof(string)),
			LineWrappingSignSpec=new PropertySpec("Line Wrapping Sign", typeof(string)),
			LineWrappingSignOffsetSpec=new PropertySpec("Line Wrapping Sign Offset", typeof(double)),
			ShowResultMatrixFormatIndicesSpec=new PropertySpec("Show result matrix indices", typeof(bool)),
			FractionBarOverhangSpec = new PropertySpec("Overhang", typeof(double)),
			TextRegionDefaultWidthSpec = new PropertySpec("Text Region Default Width", typeof(int)),
			TextRegionDefaultFontSpec = new PropertySpec("Text Region Default Font", typeof(Font)),
			HandleFocusForImeSpec = new PropertySpec("Handle Focus For IME", typeof(bool)),
			ComboBoxColorSpec = new PropertySpec("ComboBox Color", typeof(Color));

		/// <summary>
		/// Each block sets a spec's category before adding it to the bag, and entries with the same
		/// category string are grouped together in a categorized grid. The handlers are hooked
		/// last, once the bag already holds its specs.
		/// </summary>
		static MathcadSettings()
		{
			const string applicationPropertiesCategory = "Application Properties";
			ShowStandardToolBarSpec.Category = applicationPropertiesCategory;
			_properties.Properties.Add(ShowStandardToolBarSpec);

			const string insertionMarkerCategory = "Insertion Marker Properties";
			CaretColorSpec.Category = insertionMarkerCategory;
			_properties.Properties.Add(CaretColorSpec);

			ReadOnlyCaretColorSpec.Category = insertionMarkerCategory;
			_properties.Properties.Add(ReadOnlyCaretColorSpec);

			CaretBlinkSpec.Category = insertionMarkerCategory;
			_properties.Properties.Add(CaretBlinkSpec);

			CaretBlinkPeriodSpec.Category = insertionMarkerCategory;
			_properties.Properties.Add(CaretBlinkPeriodSpec);

			CaretHighlightOpacitySpec.Category = insertionMarkerCategory;
			_properties.Properties.Add(CaretHighlightOpacitySpec);

			const string operatorPropertyGroup = "Operator Selection Properties";
			ParenthesizeOperandsSpec.Category = operatorPropertyGroup;
			_properties.Properties.Add(ParenthesizeOperandsSpec);

			HighlightOperandsSpec.Category = operatorPropertyGroup;
			_properties.Properties.Add(HighlightOperandsSpec);

			const string worksheetPropertyGroup = "Worksheet Properties";
			DefaultZoomSpec.Category = worksheetPropertyGroup;
			_properties.Properties.Add(DefaultZoomSpec);

			const string mathRegionPropertyGroup = "Math Normal Properties";
			TypeoverColorSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(TypeoverColorSpec);

			ScopeColorSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(ScopeColorSpec);

			ScopeOpacitySpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(ScopeOpacitySpec);

			NearestNeighborColorSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(NearestNeighborColorSpec);

			NearestNeighborOpacitySpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(NearestNeighborOpacitySpec);

			ShowAlignmentPointSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(ShowAlignmentPointSpec);

			FractionBarVerticalMarginSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(FractionBarVerticalMarginSpec);

			FourCornersSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(FourCornersSpec);

			EvalPlaceholderSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(EvalPlaceholderSpec);

			LineWrappingSignSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(LineWrappingSignSpec);

			LineWrappingSignOffsetSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(LineWrappingSignOffsetSpec);

			ShowResultMatrixFormatIndicesSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(ShowResultMatrixFormatIndicesSpec);

			ComboBoxColorSpec.Category = mathRegionPropertyGroup;
			_properties.Properties.Add(ComboBoxColorSpec);

			const string editingBehaviorPropertyGroup = "Edting Behavior";
			SpaceBarScopingSpec.Category = editingBehaviorPropertyGroup;
			_properties.Properties.Add(SpaceBarScopingSpec);

			AutoLabelIdsSpec.Category = editingBehaviorPropertyGroup;
			_properties.Properties.Add(AutoLabelIdsSpec);

			HandleFocusForImeSpec.Category = editingBehaviorPropertyGroup;
			_properties.Properties.Add(HandleFocusForImeSpec);

			const string textRegionPropertyGroup = @"Text Region";
			TextRegionDefaultWidthSpec.Category = textRegionPropertyGroup;
			_properties.Properties.Add(TextRegionDefaultWidthSpec);

			TextRegionDefaultFontSpec.Category = textRegionPropertyGroup;
			_properties.Properties.Add(TextRegionDefaultFontSpec);

			// The bag raises GetValue when the grid reads a value and SetValue when it writes one.
			// Both handlers go through _instance rather than the stores directly, so grid edits
			// also persist and raise PropertyChanged.
			_properties.GetValue += OnPropertiesGetValue;
			_properties.SetValue += OnPropertiesSetValue;
		}

		/// <summary>
		/// Compares the edited spec by reference against each known spec in turn, unboxes e.Value
		/// to that property's type, assigns it and returns at the first match. A spec with no
		/// branch here falls through and nothing is stored. A value of the wrong type throws
		/// InvalidCastException, and a null value throws when cast to Color, bool, int or double;
		/// the string casts accept null.
		/// </summary>
		private static void OnPropertiesSetValue(object sender, PropertySpecEventArgs e)
		{
			// Edits arriving before any instance exists are dropped rather than throwing;
			// Instance's initializer normally sets _instance before this can run.
			if (_instance==null) return;
			// Example: a grid edit of the "Color" entry arrives as CaretColorSpec, so the value is
			// cast to Color and passed to CaretColor, whose setter saves the store and raises
			// PropertyChanged with "CaretColor".
			if (ReferenceEquals(e.Property, CaretColorSpec)) {
				_instance.CaretColor = (Color) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, ReadOnlyCaretColorSpec)) {
				_instance.ReadOnlyCaretColor = (Color) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, CaretBlinkSpec)) {
				_instance.CaretBlink = (bool) e.Value;
				return;
			}

			// The spec is typed int and its label gives the unit as milliseconds, so the grid
			// hands over a boxed int that unboxes directly here.
			if (ReferenceEquals(e.Property, CaretBlinkPeriodSpec)) {
				_instance.CaretBlinkPeriod = (int) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, CaretHighlightOpacitySpec)) {
				_instance.CaretHighlightOpacity = (double) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, TypeoverColorSpec)) {
				_instance.TypeoverColor = (Color) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, ScopeOpacitySpec)) {
				_instance.ScopeOpacity = (double) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, ScopeColorSpec)) {
				_instance.ScopeColor = (Color) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, HighlightOperandsSpec)) {
				_instance.HighlightOperands = (bool) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, ParenthesizeOperandsSpec)) {
				_instance.ParenthesizeOperands = (bool) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, AutoLabelIdsSpec)) {
				_instance.AutoLabelIds = (bool) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, FractionBarVerticalMarginSpec)) {
				_instance.FractionBarVerticalMargin = (double) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, NearestNeighborColorSpec)) {
				_instance.NearestNeighborColor = (Color) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, NearestNeighborOpacitySpec)) {
				_instance.NearestNeighborOpacity = (double) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, EvalPlaceholderSpec)) {
				_instance.EvalPlaceholder = (string) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, LineWrappingSignSpec)) {
				_instance.LineWrappingSign = (string) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, LineWrappingSignOffsetSpec)) {
				_instance.LineWrappingSignOffset = (double) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, ShowResultMatrixFormatIndicesSpec)) {
				_instance.ShowResultMatrixFormatIndices = (bool) e.Value;
				return;
			}

			if (ReferenceEquals(e.Property, HandleFocusForImeSpec)) {
				_instance.HandleFocusForIme = (bool) e.Value;
				return;
			}
			if (ReferenceEquals(e.Property, ComboBoxColorSpec)) {
				_instance.ComboBoxColor = (Color) e.Value;
				return;
			}

		}

		/// <summary>
		/// Mirrors the setter handler: it finds the spec by reference and writes the current
		/// property value, boxed, into e.Value for the grid to display. When _instance is null or
		/// no branch matches, e.Value is left as the bag supplied it.
		/// </summary>
		private static void OnPropertiesGetValue(object sender, PropertySpecEventArgs e)
		{
			if (_instance==null) return;
			// These first four checks have no return, so the later comparisons still run after a
			// match; none of them can match again because each spec is a distinct object, so the
			// result is the same.
			if (ReferenceEquals(e.Property, CaretColorSpec))
				e.Value = _instance.CaretColor;

			if (ReferenceEquals(e.Property, ReadOnlyCaretColorSpec))
				e.Value = _instance.ReadOnlyCaretColor;

			if (ReferenceEquals(e.Property, CaretBlinkSpec))
				e.Value = _instance.CaretBlink;

			if (ReferenceEquals(e.Property, CaretBlinkPeriodSpec))
				e.Value = _instance.CaretBlinkPeriod;

			if (ReferenceEquals(e.Property, CaretHighlightOpacitySpec)) {
				e.Value = _instance.CaretHighlightOpacity;
				return;
			}

			if (ReferenceEquals(e.Property, TypeoverColorSpec)) {
				e.Value = _instance.TypeoverColor;
				return;
			}

			if (ReferenceEquals(e.Property, ScopeOpacitySpec)) {
				e.Value = _instance.ScopeOpacity;
				return;
			}

			if (ReferenceEquals(e.Property, ScopeColorSpec)) {
				e.Value = _instance.ScopeColor;
				return;
			}

			if (ReferenceEquals(e.Property, ParenthesizeOperandsSpec)) {
				e.Value = _instance.ParenthesizeOperands;
				return;
			}

			if (ReferenceEquals(e.Property, AutoLabelIdsSpec)) {
				e.Value = _instance.AutoLabelIds;
				return;
			}

			if (ReferenceEquals(e.Property, HighlightOperandsSpec)) {
				e.Value = _instance.HighlightOperands;
				return;
			}

			if (ReferenceEquals(e.Property, FractionBarVerticalMarginSpec)) {
				e.Value = _instance.FractionBarVerticalMargin;
				return;
			}

			if (ReferenceEquals(e.Property, NearestNeighborColorSpec)) {
				e.Value = _instance.NearestNeighborColor;
				return;
			}

			if (ReferenceEquals(e.Property, NearestNeighborOpacitySpec)) {
				e.Value = _instance.NearestNeighborOpacity;
				return;
			}

			if (ReferenceEquals(e.Property, EvalPlaceholderSpec)) {
				e.Value = _instance.EvalPlaceholder;
				return;
			}

			if (ReferenceEquals(e.Property, LineWrappingSignSpec)) {
				e.Value = _instance.LineWrappingSign;
				return;
			}
			
			if (ReferenceEquals(e.Property, LineWrappingSignOffsetSpec)) {
				e.Value = _instance.LineWrappingSignOffset;
				return;
			}

			if (ReferenceEquals(e.Property, ShowResultMatrixFormatIndicesSpec)) {
				e.Value = _instance.ShowResultMatrixFormatIndices;
				return;
			}

			if (ReferenceEquals(e.Property, HandleFocusForImeSpec)) {
				e.Value = _instance.HandleFocusForIme;
				return;
			}
			if (ReferenceEquals(e.Property, ComboBoxColorSpec)) {
				e.Value = _instance.ComboBoxColor;
				return;
			}

		}

		#endregion

		/// <summary>
		/// Every construction overwrites the static _instance, including the one made for Instance;
		/// it is the only link from the static bag handlers to an object.
		/// </summary>
		public MathcadSettings() { _instance = this; }

		#region All properties should raise PropertyChanged notification

		#region Operator Selection properties

		/// <summary>
		/// Typeover color
		/// </summary>
		public Color TypeoverColor
		{
			// The getter reads the shared store directly, so every instance reports the same
			// value.
			get { return EquationProperties.Settings.Default.TypeoverColor; }

			// Setter order: write to the store, persist it with Save, then notify. There is no
			// equality check, so assigning an unchanged value still saves and raises
			// PropertyChanged. The other store-backed setters below follow the same pattern.
			set
			{
				EquationProperties.Settings.Default.TypeoverColor = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Caret color
		/// </summary>
		public Color CaretColor
		{
			get { return EquationProperties.Settings.Default.CaretColor; }

			set
			{
				EquationProperties.Settings.Default.CaretColor = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// ReadOnlyCaretColor color
		/// </summary>
		public Color ReadOnlyCaretColor
		{
			get { return EquationProperties.Settings.Default.ReadOnlyCaretColor; }

			set
			{
				EquationProperties.Settings.Default.ReadOnlyCaretColor = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets whether or not the caret blinks.
		/// </summary>
		public bool CaretBlink
		{
			get { return EquationProperties.Settings.Default.CaretBlink; }

			set
			{
				EquationProperties.Settings.Default.CaretBlink = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the blink period of the caret.
		/// </summary>
		public int CaretBlinkPeriod
		{
			get { return EquationProperties.Settings.Default.CaretBlinkPeriod; }

			set
			{
				EquationProperties.Settings.Default.CaretBlinkPeriod = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the opacity of the operator selection markup.
		/// </summary>
		public double CaretHighlightOpacity
		{
			get { return EquationProperties.Settings.Default.CaretHighlightOpacity; }

			set
			{
				EquationProperties.Settings.Default.CaretHighlightOpacity = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Scope color
		/// </summary>
		public Color ScopeColor
		{
			get { return EquationProperties.Settings.Default.ScopeColor; }

			set
			{
				EquationProperties.Settings.Default.ScopeColor = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Scope opacity
		/// </summary>
		public double ScopeOpacity
		{
			get { return EquationProperties.Settings.Default.ScopeOpacity; }

			set
			{
				EquationProperties.Settings.Default.ScopeOpacity = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Nearest Neighbor color
		/// </summary>
		public Color NearestNeighborColor
		{
			get { return EquationProperties.Settings.Default.NearestNeighborColor; }

			set
			{
				EquationProperties.Settings.Default.NearestNeighborColor = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the opacity of the nearest neighbor trigger box.
		/// </summary>
		public double NearestNeighborOpacity
		{
			get { return EquationProperties.Settings.Default.NearestNeighborOpacity; }

			set
			{
				EquationProperties.Settings.Default.NearestNeighborOpacity = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Highlight operands
		/// </summary>
		public bool HighlightOperands
		{
			get { return EquationProperties.Settings.Default.HighlightOperands; }

			set
			{
				EquationProperties.Settings.Default.HighlightOperands = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Wrap what you type as inputs to operators in parentheses.
		/// </summary>
		public bool ParenthesizeOperands
		{
			get { return EquationProperties.Settings.Default.ParenthesizeOperands; }

			set
			{
				EquationProperties.Settings.Default.ParenthesizeOperands = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Permit/Deny automatic labeling of ids defined as dimensioned arrays
		/// </summary>
		public bool AutoLabelIds
		{
			// Backed by MathNodeSettings.Instance rather than EquationProperties, and this setter
			// calls no Save.
			get { return MathNodeSettings.Instance.AutoLabelIds; }

			set
			{
				MathNodeSettings.Instance.AutoLabelIds = value;
				FirePropertyChanged();
			}
		}

		#endregion

		/// <summary>
		/// Gets or sets the maximum displayed size of a result matrix.
		/// </summary>
		public TableSize ResultMatrixMaxDisplaySize
		{
			// Has no PropertySpec, so it does not appear in the bag and changes only through code
			// that sets it directly.
			get { return EquationProperties.Settings.Default.ResultMatrixMaxDisplaySize; }
			set
			{
				EquationProperties.Settings.Default.ResultMatrixMaxDisplaySize = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}


		/// <summary>
		/// Reachable from the grid through FractionBarVerticalMarginSpec, grouped under "Math
		/// Normal Properties".
		/// </summary>
		public double FractionBarVerticalMargin
		{
			get { return EquationProperties.Settings.Default.FractionBarVerticalMargin; }
			set
			{
				EquationProperties.Settings.Default.FractionBarVerticalMargin = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Typed string, so a null coming through the bag's SetValue handler reaches this setter
		/// where a value-type cast would have thrown first.
		/// </summary>
		public string EvalPlaceholder
		{
			get { return EquationProperties.Settings.Default.EvalPlaceholder; }
			set
			{
				EquationProperties.Settings.Default.EvalPlaceholder = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the string used to indicate line wrapping.
		/// </summary>
		public string LineWrappingSign
		{
			get { return EquationProperties.Settings.Default.LineWrappingSign; }
			set
			{
				EquationProperties.Settings.Default.LineWrappingSign = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the distance from the start of a line a wrapping sign should appear.
		/// </summary>
		public double LineWrappingSignOffset
		{
			// No range check is applied; any double, including a negative one, is stored and saved
			// as given.
			get { return EquationProperties.Settings.Default.LineWrappingSignOffset; }
			set
			{
				EquationProperties.Settings.Default.LineWrappingSignOffset = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets whether or not matrix results show their index lables.
		/// </summary>
		public bool ShowResultMatrixFormatIndices
		{
			get { return EquationProperties.Settings.Default.ShowResultMatrixFormatIndices; }
			set
			{
				EquationProperties.Settings.Default.ShowResultMatrixFormatIndices = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		#region EDIT BEHAVIOR
		public bool HandleFocusForIme
		{
			// Like AutoLabelIds, stored in another singleton, Core.ControlSettings.Instance, with
			// no Save call here.
			get { return Core.ControlSettings.Instance.HandleFocusForIme; }

			set
			{
				Core.ControlSettings.Instance.HandleFocusForIme = value;
				FirePropertyChanged();
			}
		}
		#endregion

		#region ComboBox
		/// <summary>
		/// Gets or sets the color of the ComboBox region background.
		/// </summary>
		public Color ComboBoxColor
		{
			get { return EquationProperties.Settings.Default.ComboBoxColor; }

			set
			{
				EquationProperties.Settings.Default.ComboBoxColor = value;
				EquationProperties.Settings.Default.Save();
				FirePropertyChanged();
			}
		}

		#endregion


		#endregion

		#region IInspectable

		/// <summary>
		/// IInspectable member; it returns the static bag, so every instance hands out the same
		/// object, and its values route through _instance whichever instance was asked.
		/// </summary>
		public PropertyBag Properties
		{
			get { return _properties; }
		}

		#endregion

		#region INotifyPropertyChanged

		/// <summary>
		/// Raised only by the setters through FirePropertyChanged; subscribers on one instance do
		/// not hear edits made through another instance, even though both read and write the same
		/// stores.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName fills in the calling member's name, so a call from inside the
		/// CaretColor setter sends "CaretColor" with no string literal, and renaming a property
		/// also renames its notification.
		/// </summary>
		private void FirePropertyChanged([CallerMemberName] string name=null)
		{
			// With no subscribers attached, the notification is skipped.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}

		#endregion
	}
}
