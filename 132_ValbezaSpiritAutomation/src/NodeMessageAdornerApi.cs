using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// One message (error, warning or notification) shown beside a region.
    /// </summary>
    public class NodeMessageAdornerApi : IPrimeApi
    {
        private readonly NodeMessageAdorner _adorner;

        public NodeMessageAdornerApi(NodeMessageAdorner adorner)
        {
            _adorner = adorner;
        }

        [SerializableMember]
        public string Message => _adorner.Message;

        [SerializableMember]
        public string MessageType => _adorner.MessageType.ToString();

        /// <summary>
        /// Where the message sits, relative to the element it is drawn on.
        /// </summary>
        public Point RelativeLocation => _adorner.RelativeLocation;

        public Size Size => _adorner.Size;

        public bool IsVisible => _adorner.IsVisible;

        public object WrappedObject => _adorner;
    }
}
