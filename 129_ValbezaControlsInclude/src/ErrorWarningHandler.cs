using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Internal;

namespace Valbeza.Controls.Include
{
    /// <summary>
    /// Tracks the error and warning messages reported for one include control and keeps its
    /// adorners in step with them. Messages from every source path are merged into one list per
    /// kind, and the adorners always reflect the whole merged list.
    /// </summary>
    public class ErrorWarningHandler
    {
        private readonly IncludeWorksheetControl _control;

        private readonly ErrorsList _errorsList = new ErrorsList();

        //list of adorners added to the IWS.
        internal List<NodeMessageAdorner> AdornersList;
        private readonly WarningsList _warningsList = new WarningsList();

        public ErrorWarningHandler(IncludeWorksheetControl control)
        {
            _control = control;
            AdornersList = new List<NodeMessageAdorner>();
        }

        /// <summary>
        /// Update the entire errors-list with the given list. Removes all previous
        /// errors and sets the highlight border.
        /// </summary>
        /// <param name="path">The unique path of this IncludeWorksheetControl for identifying
        /// and safely replacing this item in the error list.</param>
        /// <param name="list">The list of errors to be highlighted</param>
        public void ShowErrors(string path, ErrorsList list)
        {
            // Only this path's earlier entries are dropped, so messages from other paths stay. An
            // empty list from a path therefore clears just that path's share.
            this._errorsList.RemoveAll(item => item.PathIndexes.Equals(path));

            this._errorsList.AddRange(list);
            // The frame is removed only once no path has errors left, not when this one call
            // brings none.
            if (_errorsList == null || _errorsList.Count == 0)
            {
                RemoveAdorners(NodeMessageAdornerType.Error);
                return;
            }

            //Tell the Include (or the worksheet it is displayed on) to add the error adorners.
            AddErrorAdorners();
        }

        public void ShowWarnings(string path, WarningsList list)
        {
            this._warningsList.RemoveAll(item => item.PathIndexes.Equals(path));

            this._warningsList.AddRange(list);
            if (_warningsList == null || _warningsList.Count == 0)
            {
                RemoveAdorners(NodeMessageAdornerType.Warning);
                return;
            }

            //Tell the Include (or the worksheet it is displayed on) to add the warning adorners
            AddWarningAdorners();
        }

        /// <summary>
        /// Removes errors or warnings and exclamation points if there are any.
        /// </summary>
        /// <param name="type">Declares if errors or warnings are to be removed.</param>
        private void RemoveAdorners(NodeMessageAdornerType type)
        {
            // When the control is not loaded, nothing is removed, and AdornersList keeps its
            // entries of this type.
            if (_control == null || !_control.IsLoaded)
            {
                return;
            }

            var layer = AdornerLayer.GetAdornerLayer(_control);

            if (layer != null)
            {
                var adorners = layer.GetAdorners(_control);
                if (adorners != null)
                {
                    if (type == NodeMessageAdornerType.Error)
                    {
                        var rubberBand = adorners.OfType<RubberBandHighlighter>().FirstOrDefault();
                        rubberBand?.Remove();
                    }
                    else if (type == NodeMessageAdornerType.Warning)
                    {
                        // Only the first exclamation mark is removed. AddAdorners clears before
                        // adding, which normally leaves at most one.
                        var adorner = adorners.FirstOrDefault(adorner1 => adorner1 is ExclamationPointAdorner);
                        if (adorner != null)
                        {
                            layer.Remove(adorner);
                        }
                    }
                }

                RemoveNodeMessageAdorners(type);
            }
        }

        private void RemoveNodeMessageAdorners(NodeMessageAdornerType type)
        {
            // Each adorner is detached first, then its entries are dropped from the tracking list.
            AdornersList.Where(item => item.MessageType == type)
                .Each(item => item.Remove());

            AdornersList.RemoveAll(item => item.MessageType == type); // remove adorners from the Error/Warning list

        }

        /// <summary>
        /// Method used to add error or warning adornters.
        /// </summary>
        /// <param name="type">Declares if error or warnings are to be added.</param>
        private bool AddAdorners(NodeMessageAdornerType type)
        {
            if (_control == null || !_control.IsLoaded)
            {
                return false;
            }
            var layer = AdornerLayer.GetAdornerLayer(_control);
            if (layer != null)
            {
                // Any type other than Error uses the warnings list. The IList cast lets both list
                // types share the loop below.
                var messageList = type != NodeMessageAdornerType.Error ? (System.Collections.IList)_warningsList : _errorsList;

                // Existing adorners of this type are cleared first, so repeated calls replace the
                // frame, mark and messages instead of stacking them.
                RemoveAdorners(type);

                if (messageList != null && messageList.Count > 0)
                {
                    if (type == NodeMessageAdornerType.Error)
                    {
                        SetErrorFrame(_control);
                    }
                    else
                    {
                        layer.Add(new ExclamationPointAdorner(_control));
                    }

                    foreach (IncludeWorksheetErrorWarningData errorInfo in messageList)
                    {
                        // One message adorner is created per entry, so two entries with the same
                        // text show twice.
                        AdornersList.Add(new NodeMessageAdorner(_control, errorInfo.Text, type));
                    }
                }
                // This returns true even when the list was empty, because the layer was reached.
                // The Loaded handlers use that result to unsubscribe.
                return true;
            }
            // With no adorner layer yet, this returns false, so a pending Loaded handler stays
            // attached and tries again on the next Loaded.
            return false;
        }

        /// <summary>
        /// Method used to wait for the Include to be loaded before
        /// adding the error adorners to it.
        /// </summary>
        private void AddErrorAdorners()
        {
            // If the control is already loaded, the adorners are added at once. Otherwise they
            // wait for the control's Loaded event.
            if (_control.IsLoaded)
            {
                ElementIsLoadedAddErrorAdorners(_control, null);
                return;
            }

            //This object attempts to add its child potentially before it is loaded,
            //in this case we need to wait until the parent is loaded before adding the child.
            _control.Loaded += ElementIsLoadedAddErrorAdorners;
        }

        /// <summary>
        /// Method used by AddErrorAdorners to add the adorners once the
        /// Include is loaded.
        /// </summary>
        private static void ElementIsLoadedAddErrorAdorners(object sender, RoutedEventArgs e)
        {
            // The handler is static and resolves the handler through the sender. This makes the
            // same delegate both subscribe and unsubscribe, whichever instance registered it.
            var includeWorksheetInterface = sender as IErrorWarningOwner;
            var element = sender as FrameworkElement;
            if (includeWorksheetInterface != null && element != null)
            {
                if (includeWorksheetInterface.ErrorWarningHandler.AddAdorners(NodeMessageAdornerType.Error))
                {
                    // It detaches only after a successful add, so a failed attempt is retried on a
                    // later Loaded.
                    element.Loaded -= ElementIsLoadedAddErrorAdorners;
                }
            }
        }

        /// <summary>
        /// Method that sets the frame around an element, adding it.
        /// </summary>
        private static void SetErrorFrame(UIElement element)
        {
            var rubberBand =
                new RubberBandHighlighter(element, new List<UIElement>())
                {
                    Color = Colors.Transparent,
                    CornerStyle = HighlightCornerStyle.LargerFrame
                };
        }

        /// <summary>
        /// Method used to wait for the Include to be loaded before
        /// adding the warning adorners to it.
        /// </summary>
        private void AddWarningAdorners()
        {
            if (_control.IsLoaded)
            {
                ElementIsLoadedAddWarningAdorners(_control, null);
                return;
            }

            //This object attempts to add its child potentially before it is loaded,
            //in this case we need to wait until the parent is loaded before adding the child.
            _control.Loaded += ElementIsLoadedAddWarningAdorners;
        }

        /// <summary>
        /// Method used by AddWarningAdorners to add the adorners once the
        /// Include is loaded.
        /// </summary>
        private static void ElementIsLoadedAddWarningAdorners(object sender, RoutedEventArgs e)
        {
            var includeWorksheetInterface = sender as IErrorWarningOwner;
            var element = sender as FrameworkElement;
            if (includeWorksheetInterface != null && element != null)
            {
                if (includeWorksheetInterface.ErrorWarningHandler.AddAdorners(NodeMessageAdornerType.Warning))
                {
                    element.Loaded -= ElementIsLoadedAddWarningAdorners;
                }
            }
        }

        public WarningsList GetMergedWarningsList()
        {
            // This returns the live internal list, not a copy. Changes made by callers alter what
            // later adorner updates show.
            return ( _warningsList );
        }

        public ErrorsList GetMergedErrorsList()
        {
            return ( _errorsList );
        }

        /// <summary>
        /// Class that adds the exclamation point to the corner of the Include
        /// when warnings are generated.
        /// </summary>
        public class ExclamationPointAdorner : Adorner
        {
            private readonly double _height;

            private readonly Pen _pen = new Pen(Brushes.Green, 2.0);

            public ExclamationPointAdorner(FrameworkElement element) : base(element)
            {
                // The height is read once, when the adorner is built. Because it is added only
                // after the control is loaded, ActualHeight is set by then, but later resizes do
                // not move the mark.
                _height = element.ActualHeight;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                base.OnRender(drawingContext);

                // The mark is drawn 10 units left of the element. The stroke runs from the top to
                // 7 above the bottom, and the dot sits 5 lower. For a height of 40, the line spans
                // 0 to 33 and the dot is centred at 38.
                drawingContext.DrawLine(_pen, new Point(0 - 10, 0), new Point(0 - 10, _height - 7));
                drawingContext.DrawEllipse(Brushes.Green, _pen, new Point(0 - 10, _height - 7 + 5), 1, 1);
            }
        }
    }
}
