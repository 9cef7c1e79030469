/*
 * Adapts the shared deserialization flow to a whiteboard. Regions read from a document are placed
 * on the held WhiteboardControl at their stored points, the current region list is built from its
 * items, and deletions go back through it. Subclasses supply the rest of the format-specific work.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Include;
using Valbeza.Controls.Text;

namespace Valbeza.Controls.Whiteboard
{
	public abstract class WhiteBoardDeserializationStrategy : DeserializationStrategyWithMathFormat
	{
		private readonly WhiteboardControl _whiteboard;

		protected WhiteBoardDeserializationStrategy(WhiteboardControl control)
		{
			_whiteboard = control;
		}

		/// <summary>
		/// Marks an inclusion provider's item cache as valid before the base prolog handles the
		/// region.
		/// </summary>
		public override void DeserializeRegionProlog(UIElement region)
		{         
			if (region is IMultiLevelInclusionProvider provider)
				provider.MultiLevelInclusionItem.CacheValid = true;

			base.DeserializeRegionProlog(region);
		}

		public override void AddRegion(UIElement element, Point location)
		{
			_whiteboard.AddItemAtLocation((IWhiteboardItem)element, location, false);
        }

	    public override IList<UIElement> Regions
	    {
	        // Builds a new list on each read, casting every whiteboard item to UIElement and
	        // keeping the whiteboard's order.
	        get
	        {
	            var returnValue = new List<UIElement>();

                foreach (IWhiteboardItem item in _whiteboard.WhiteboardItems)
	            {
	                returnValue.Add((UIElement) item);
	            }

	            return returnValue;
	        }
	    }

        /// <summary>
        /// Only whiteboard items can be removed; any other element throws ArgumentException.
        /// </summary>
        public override void DeleteRegion(UIElement control)
        {
            if (control is IWhiteboardItem)
            {
                _whiteboard.RemoveItem(control as IWhiteboardItem);
            }
            else
            {
                throw new ArgumentException("should implement IWhiteboardItem", "control");
            }
        }

        /// <summary>
        /// Check if the element has no effect on calculation engine (i.e. For debug wpf control).
        /// </summary>
        /// <param name="element">UI element</param>
        /// <returns></returns>
        protected override bool IsRegionNotAffectingCalculation(UIElement element)
        {
            var eqControl = element as EquationControl;

            // True only for an EquationControl of the debug type; any other element, or null,
            // gives false.
            return eqControl != null && eqControl.EquationType == EquationTypes.debug;
        }
    }
}
