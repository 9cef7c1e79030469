/*
 * Positions and suspends the Windows input method (IME) for WPF controls, acting only when
 * WpfUtils.ShouldSuspendInputMethod returns true. One method suspends IME input on an element, one
 * clears Text Services Framework focus on the thread, and one moves the IME composition window to
 * a point supplied by an IImeClient. No state is kept between calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    public class ImeHandler
    {
        public static void SetIsInputMethodSuspended(DependencyObject target)
        {
            if (Valbeza.Wpf.WpfUtils.ShouldSuspendInputMethod())
            {
                InputMethod.SetIsInputMethodSuspended(target, true);
            }
        }

        public static void HandleImeFocus()
        {
            // Nothing happens unless the HandleFocusForIme setting is on and the suspension check
            // also passes.
            if (!ControlSettings.Instance.HandleFocusForIme || !Valbeza.Wpf.WpfUtils.ShouldSuspendInputMethod())
            {
                return;
            }

            // A thread manager is obtained and its focus set to null, so no TSF document keeps
            // focus; the COM reference is released at once because it is not stored.
            UnsafeNativeMethods.TF_CreateThreadMgr(out var pThreadMgr);
            if (pThreadMgr != null)
            {
                pThreadMgr.SetFocus(null);
                Marshal.ReleaseComObject(pThreadMgr);
            }
        }

        /// <summary>
        /// If IME is enabled, this places it at the input position.
        /// </summary>
        public static void PositioningIme(IImeClient client)
        {
            FrameworkElement clientControl = client as FrameworkElement;
            if(clientControl == null)
            {
                return;
            }
            if (Valbeza.Wpf.WpfUtils.ShouldSuspendInputMethod())
            {
                // Points are mapped relative to the application's main window, so the client
                // control must lie in that window's visual tree or TransformToAncestor throws.
                Window window = Application.Current.MainWindow;
                WindowInteropHelper helper = new WindowInteropHelper(window);
                IntPtr hIMC = UnsafeNativeMethods.ImmGetContext(helper.Handle);

                // The composition window is moved only while the IME is open; the context is
                // released below in either case.
                if (UnsafeNativeMethods.ImmGetOpenStatus(hIMC))
                {
                    Point position = client.GetImeWindowPosition();

                    // Make sure that position is in view.
                    clientControl.BringIntoView(new Rect(position, position));

                    // Calc position in screen coordinates
                    Point outPoint = clientControl.TransformToAncestor(window).Transform(position);
                    PresentationSource src = PresentationSource.FromVisual(window);
                    // Apply dpi scaling.
                    outPoint = src.CompositionTarget.TransformToDevice.Transform(outPoint);

#pragma warning disable IDE1006 // Naming styles
                    UnsafeNativeMethods.COMPOSITIONFORM compositionForm = new UnsafeNativeMethods.COMPOSITIONFORM();
#pragma warning restore IDE1006 // Naming styles
                    compositionForm.dwStyle = 0x0002; // CFS_POINT; See COMPOSITIONFORM.dwStyle
                    // The casts truncate, so a device coordinate of 120.7 becomes 120.
                    compositionForm.ptCurrentPos.x = (int)outPoint.X;
                    compositionForm.ptCurrentPos.y = (int)outPoint.Y;

                    bool Success = UnsafeNativeMethods.ImmSetCompositionWindow(hIMC, ref compositionForm);
                }

                // Cleanup
                UnsafeNativeMethods.ImmReleaseContext(helper.Handle, hIMC);
            }
        }
    }
}
