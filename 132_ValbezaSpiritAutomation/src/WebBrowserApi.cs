/*
 * Hosts a Windows Forms WebBrowser inside a WPF window so pages can be loaded, waited for and
 * worked on with document commands. A single flag, _pageLoaded, is cleared by Navigate. The flag
 * is set by the browser's DocumentCompleted event or by the window closing, and
 * WaitForContentLoaded polls it. Content commands act on the browser's current Document, so they
 * follow a navigation and a wait.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Api for a web browser window.
    /// </summary>
    public class WebBrowserApi
    {
        readonly WebBrowser _webBrowser;
        readonly Window _browserWindow;

        private bool _pageLoaded;

        public WebBrowserApi()
        {
            // Script errors on the page raise no dialog that would stall automation.
            _webBrowser = new WebBrowser { ScriptErrorsSuppressed = true };
            _webBrowser.DocumentCompleted += (s, x) => { _pageLoaded = true; };

            _browserWindow = new Window { Content = new WindowsFormsHost { Child = _webBrowser } };
            _browserWindow.Closed += (s, x) =>
            {
                _pageLoaded = true; // To interrupt WaitForContentLoaded
                IsBrowserWindowAlive = false;
            };

            IsBrowserWindowAlive = true;
        }

        /// <summary>
        /// Made false when the browser window is closed
        /// </summary>
        public bool IsBrowserWindowAlive { get; private set; }
        public void Navigate(string url)
        {
            if (!_browserWindow.IsVisible)
                _browserWindow.Show();

            // Cleared before navigating so a completion left over from an earlier page cannot
            // satisfy the next wait.
            _pageLoaded = false;
            _webBrowser.Navigate(new Uri(url));
        }

        public void Refresh()
        {
            _webBrowser.Refresh();
        }

        public void HideWindow()
        {
            _browserWindow.Hide();
        }

        public void WaitForContentLoaded(int seconds)
        {
            // Elapsed time is truncated to whole seconds. With seconds = 0 the loop never runs,
            // and the method throws unless a load has already completed or the window was closed.
            var startTime = DateTime.Now;
            var elapsedSeconds = 0;

            while (elapsedSeconds < seconds)
            {
                if (_pageLoaded) break;

                // Each pass calls WpfUtils.WaitForIdle on the current thread with a one-second
                // span before the flag is checked again.
                WpfUtils.WaitForIdle(Thread.CurrentThread, TimeSpan.FromSeconds(1));
                elapsedSeconds = (int)(DateTime.Now - startTime).TotalSeconds;
            }

            // The window's Closed handler also sets the flag, so closing the window ends the wait
            // without this exception.
            if (!_pageLoaded)
                throw new TimeoutException("The wait for browser content load has timed out after " + seconds + " seconds");
        }

        public void SelectAllContent()
        {
            Document.Body.Focus();  // In .NET the Body must get the keyboard focus to execute the following command
            ExecCommand("SelectAll");
        }

        public void CopySelectedContent()
        {
            ExecCommand("Copy");
        }

        private HtmlDocument Document => _webBrowser.Document;

        public void ExecCommand(string command)
        {
            Document.ExecCommand(command, false, null);
        }
    }
}
