/*
 * Makes a detached copy of an element for printing by cloning it or copying its XAML, with the
 * source flagged as printing during the copy. The flag is cleared in finally even on failure. Any
 * exception yields null.
 */
using System;
using System.Windows;
using Valbeza.Xml;

namespace Valbeza.Controls.Core
{
	public class DefaultPageElementXamlHelper: IPageElementXamlHelper
	{
		public virtual UIElement GetPrintView(UIElement element)
		{
			UIElement printView; // new invisible control used for print-view only
			try
			{
				if (element is ISupportPrintViewport supportPrintViewportElement)
				{
					var printViewport = supportPrintViewportElement.PrintViewport;
					DebugTools.DevAssert(printViewport.HasValue);
				}

				DocumentAttachedProperties.SetIsInPrinting(element, true);

				if (element is ICloneable cloneable)
				{
					// A Clone result that isn't a UIElement becomes null here.
					printView = cloneable.Clone() as UIElement;
				}
				else
				{
					printView = (UIElement)XmlHelper.CreateXamlCopy(element);
				}
			}
			catch (System.Exception ex)
			{
				DebugTools.FailAssertionDoNotThrow(ex);
				// No Print preview
				printView = null;
			}
			finally
			{
				DocumentAttachedProperties.ClearIsInPrinting(element);
			}

			// The copy is expected not to carry the printing flag.
			DebugTools.DevAssert(printView == null || !DocumentAttachedProperties.GetIsInPrinting(printView));
			return printView;
		}
	}
}
