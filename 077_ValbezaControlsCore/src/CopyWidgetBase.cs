using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Valbeza.Controls.Core
{
	/// <summary>
	/// Base class that enables Copy/CopyReports functionality to interact with its surrounding world.
	/// It's confusing, but CopyWidget is the TEXT dialog while CopyImageWidget is the graphic dialog.
	/// </summary>
	public abstract class CopyWidgetBase : Popup, System.IDisposable
	{
		/// <summary>
		/// Implements the dialog's Close function.
		/// </summary>
		public void Dispose()
		{
			// Exceptions here are reported but never rethrown, so disposing never fails the
			// caller.
			try
			{
				IsOpen = false;
				// when the window is not active and the screen is locked
				// hwndSource is null
				// we don't need to dispose it
				var hwndSource = PresentationSource.FromVisual(Child) as HwndSource;
				// Only disposes the popup's window source when one exists and is still live.
				if (DebugTools.AssertNotNullDoNotThrow(hwndSource).Passed && !hwndSource.IsDisposed)
				{
					hwndSource.Dispose();
				}
			}
			catch (System.Exception ex)
			{
				DebugTools.FailAssertionDoNotThrow(ex);
			}
		}

		/// <summary>
		/// Enables binding between Flowsheet active view and copy window.
		/// </summary>
		public abstract double ParentWidth { get; set; }

		/// <summary>
		/// Enables resize to include/exclude widget ribbon.
		/// </summary>
		public abstract double IncludeWidth { get; set; }

		/// <summary>
		/// Gives access to the UI element that contains the entire dialog: ribbon + main child.
		/// </summary>
		public abstract Border ChildBorder { get; }
	}
}
