/*
 * Connects a rich-text control that holds embedded items to the math-format deserialization base.
 * The control's whiteboard items are reported as the regions, and each restored region replaces a
 * placeholder at its saved caret position. Deleting a region removes the item from the control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using System.Linq;
using Valbeza.Controls.Core.Whiteboard;

namespace Valbeza.Controls.Text
{
	internal class RichTextDeserializationStrategy : DeserializationStrategyWithMathFormat
	{
        public RichTextDeserializationStrategy(IRichTextWithEmbeddedItem richTextBase)
        {
            _richText = richTextBase;
        }


        #region Public
		
        public override IList<UIElement> Regions
        {
	        // A new list is built on each read, so changing the returned list does not change the
	        // control.
	        get { return _richText.WhiteboardItems.Cast<UIElement>().ToList(); }
        }
        #endregion

        #region Private

        protected override void AddRegion(IRegionPersistentData regionPersistentData)
        {
            // The caret position is stored as text. A non-numeric value makes int.Parse throw, and
            // region data of another type makes the cast throw.
            int textCaretPosition = int.Parse(((IRegionInTextType)regionPersistentData.RegionData).textcaretposition);
            var whiteboardItemInText = (IWhiteboardItemInText)regionPersistentData.Control;
            _richText.ReplacePlaceholderWithEmbeddedItem(whiteboardItemInText, textCaretPosition);
        }
        #endregion

        public override void AddRegion(UIElement element, Point location)
        {
            throw new NotImplementedException();
        }
        public override void DeleteRegion(UIElement control)
        {
	        var iWhiteboardItemInText = control as IWhiteboardItemInText;
	        // Only embedded text items can be removed; any other control is rejected with an
	        // ArgumentException.
	        if (iWhiteboardItemInText != null)
	        {
		        _richText.RemoveItem(iWhiteboardItemInText);
	        }
	        else
		        throw new ArgumentException("should implement IWhiteboardItemInText", "control");
        }

        public override IRegionFactory RegionFactory { get { return _richText.RegionFactory; } }

        readonly IRichTextWithEmbeddedItem _richText;

		/// <summary>
		/// Anything that is not an EquationControl counts as not affecting calculation, as do
		/// disabled and inline-text equations. Only other equation types count.
		/// </summary>
		protected override bool IsRegionNotAffectingCalculation(UIElement element)
		{
			var equation = element as EquationControl;
			return equation == null || equation.EquationType == EquationTypes.DisabledEquation || equation.EquationType == EquationTypes.InLineText;
		}
	}
}
