using System.Windows.Controls;
using Valbeza.Controls;
using Valbeza.Controls.Core;

namespace Spirit.Controls
{
    /// <summary>
    /// The content of a document tab: the engineering document in a document scroll viewer. The
    /// document can be swapped (a document that replaces the one in the active tab); once updates
    /// are stopped (the tab is closing) the document is taken out and no new one is taken in.
    /// </summary>
    public class ScrollViewerGrid : Grid
    {
        private readonly DocumentScrollViewer _scrollViewer = new DocumentScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
        };

        private bool _updatesStopped;

        public ScrollViewerGrid(EngineeringDocument engineeringDocument)
        {
            Children.Add(_scrollViewer);
            _scrollViewer.Content = engineeringDocument;
        }

        public IEngineeringDocument EngineeringDocumentInstance => _scrollViewer.Content as IEngineeringDocument;

        public DocumentScrollViewer ScrollViewer => _scrollViewer;

        public void UpdateEngineeringDocument(EngineeringDocument engineeringDocument)
        {
            if (_updatesStopped)
            {
                return;
            }
            _scrollViewer.Content = engineeringDocument;
            _scrollViewer.ScrollToHome();
        }

        public void StopUpdates()
        {
            _updatesStopped = true;
            _scrollViewer.Content = null;
        }
    }
}
