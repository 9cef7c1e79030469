/*
 * Lays out a row of text items from left to right, placing subscript items below the main
 * baseline. Callers fill in each TextLayoutItem's size and font metrics, and then Arrange computes
 * a shared main baseline and subscript baseline. Arrange writes each item's position into its
 * Rect, after which DesiredSize reports the union of the placed rectangles.
 */
using System;
using System.Windows;

namespace Valbeza.Controls.Internal
{
	#region TextLayoutItem

	public class TextLayoutItem
	{
		#region public enums, classes, structs...

		public enum ItemTypes
		{
			Normal,
			Subscript
		}

		#endregion

		public ItemTypes ItemType { get; set; }
		/// <summary>
		/// A public field, so Arrange can set Rect.X and Rect.Y on the stored value directly.
		/// </summary>
		public Rect Rect = new Rect(0, 0, 0, 0);
		public Size Size
		{
			get { return Rect.Size; }
			// Setting Size moves the rectangle back to the origin, so it belongs before Arrange.
			set { Rect = new Rect(0, 0, value.Width, value.Height); }
		}
		public double TextBaselineOffset { get; set; }
		public double CapsHeight { get; set; }
		public double XHeight { get; set; }

		public override string ToString()
		{
			return String.Format("{0}; BL:{1} CH:{2} XH:{3}", Rect, TextBaselineOffset, CapsHeight, XHeight);
		}
	}

	#endregion

	#region ScriptedTextLayoutManager

	public class ScriptedTextLayoutManager
	{
		protected TextLayoutItem[] _childItems;
		protected TextLayoutItem _defaultSubscriptItem;


        /// <summary>
        /// The default subscript item supplies baseline and caps height when no child is a
        /// subscript, so both must be non-zero.
        /// </summary>
        public ScriptedTextLayoutManager(TextLayoutItem[] childItems, TextLayoutItem defaultSubscriptItem)
		{
			if (defaultSubscriptItem == null)
				throw new ArgumentNullException("defaultSubscriptItem");
			if (defaultSubscriptItem.ItemType != TextLayoutItem.ItemTypes.Subscript)
				throw new ArgumentException("item was not a subscript item", "defaultSubscriptItem");
			if (defaultSubscriptItem.TextBaselineOffset == 0 || defaultSubscriptItem.CapsHeight == 0)
				throw new ArgumentException("default subscript item must contain values for both TextBaselineOffset & CapsHeight", "defaultSubscriptItem");
			_childItems = childItems;
			_defaultSubscriptItem = defaultSubscriptItem;
		}

		public TextLayoutItem[] ChildItems
		{
			get { return _childItems; }
		}

		/// <summary>
		/// Unions from a zero rectangle at the origin, so the size is always measured from (0,0);
		/// it is only meaningful after Arrange.
		/// </summary>
		public Size DesiredSize
		{
			get
			{
				Rect itemRect = new Rect(0, 0, 0, 0);
				foreach (TextLayoutItem child in ChildItems)
					itemRect.Union(child.Rect);

                return itemRect.Size;
			}
		}

		/// <summary>
		/// Both baselines stay zero until Arrange runs SetBaselines.
		/// </summary>
		public double TextBaselineOffset { get; private set; }
		public double SubscriptBaseline { get; private set; }

		public TextLayoutItem this[int i]
		{
			get { return ChildItems[i]; }
		}

		/// <summary>
		/// Example: normal baselines 12 and 14 with one subscript of baseline 8 and caps height 6
		/// give main baseline 14 and subscript baseline 17. The subscript's Y is 17 - 8 = 9, and a
		/// normal item with baseline 12 gets Y 2.
		/// </summary>
		public void Arrange()
		{
			SetBaselines();

			double x = 0.0;

			for (var i = 0; i < ChildItems.Length; i++)
			{
				var item = ChildItems[i];

				item.Rect.X = x;

				switch (item.ItemType)
				{
					case TextLayoutItem.ItemTypes.Normal:
						item.Rect.Y = TextBaselineOffset - item.TextBaselineOffset;
						break;
					case TextLayoutItem.ItemTypes.Subscript:
						item.Rect.Y = SubscriptBaseline - item.TextBaselineOffset;
						break;
				}

				x += item.Rect.Width;
			}
		}

		/// <summary>
		/// A value of -1 marks that no item of that kind was seen. With only subscripts of baseline
		/// 8 and caps 6, the main baseline is 5 and the subscript baseline 8, so the subscripts sit
		/// at Y 0.
		/// </summary>
		private void SetBaselines()
		{
			// Find the largest text baseline above the main line & use it as the baseline for the main line.
			double max_non_script = -1, script_bl = -1, script_ch = -1;
			foreach (var item in ChildItems)
			{
				switch (item.ItemType)
				{
					case TextLayoutItem.ItemTypes.Normal:
						if (item.TextBaselineOffset > max_non_script)
							max_non_script = item.TextBaselineOffset;
						break;
					case TextLayoutItem.ItemTypes.Subscript:
						// Use the largest baseline and caps height among the sub-script children
						if (item.TextBaselineOffset > script_bl)
							script_bl = item.TextBaselineOffset;
						if (item.CapsHeight > script_ch)
							script_ch = item.CapsHeight;
						break;
				}
			}

			// If no script children were found, use the default
			if (script_bl == -1)
			{
				script_bl = _defaultSubscriptItem.TextBaselineOffset;
				script_ch = _defaultSubscriptItem.CapsHeight;
			}

			// Caculate the position of the baselines
			// If no normal items were found, drop the text toggle so that the script text is vertically centered
			if (max_non_script == -1)
				TextBaselineOffset = script_bl - (script_ch / 2);
			else
				TextBaselineOffset = max_non_script;

			// The subscript baseline sits half the script caps height below the main baseline.
			SubscriptBaseline = TextBaselineOffset + (script_ch / 2);
		}
	}

	#endregion
}
