/*
 * Shows each item of a MessageList as a NodeMessageAdorner on the element the decorator is
 * attached to. Attach builds adorners for the current items and subscribes to RangeChanged. Any
 * later change clears all adorners and builds them again. Detach clears the adorners and
 * unsubscribes. An item without message text gets it once from the element's resources, and the
 * text is stored back into the item.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public class MessagesDecorator : IAttachedBehavior
    {
        private readonly MessageList _messageList;
        private FrameworkElement _elem = null;
        private readonly List<NodeMessageAdorner> _adornerList = new List<NodeMessageAdorner>();

        public MessagesDecorator(MessageList list)
        {
            _messageList = list;
        }

        public IEnumerable<NodeMessageAdorner> AdornerList
        {
            get { return _adornerList; }
        }

        public void Attach(FrameworkElement elem)
        {
            if (DebugTools.AssertNotNull(elem).Failed)
            {
                return;
            }
            // If the decorator is still attached elsewhere, that element is detached first; Detach
            // is passed its own element, so its assertion holds.
            if (DebugTools.DevAssert(_elem == null).Failed)
            {
                Detach(_elem);
            }
            _elem = elem;

            CreateMessages();

            _messageList.RangeChanged += HandleMessageListChanged;
        }

        public void Detach(FrameworkElement elem)
        {
            DebugTools.DevAssert(_elem == elem);

            ClearMessages();

            _elem = null;

            _messageList.RangeChanged -= HandleMessageListChanged;
        }

        private void HandleMessageListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ClearMessages();
            CreateMessages();
        }

        private void CreateMessages()
        {
            foreach (var messageItem in _messageList)
            {
                //Resolve resource string.
                if (string.IsNullOrEmpty(messageItem.Message))
                {
                    // When the resource is missing or is not a string, the key itself becomes the
                    // shown text.
                    string message = _elem.TryFindResource(messageItem.MessageResourceKey) as string;
                    if (DebugTools.AssertNotNull(message).Failed)
                    {
                        message = messageItem.MessageResourceKey;
                    }
                    // The text is written back into the item, so later rebuilds skip the lookup,
                    // even on another element.
                    messageItem.Message = message;
                }

                _adornerList.Add(new NodeMessageAdorner(_elem, messageItem.Message, messageItem.MessageType));
            }
        }

        private void ClearMessages()
        {
            foreach (var adorner in _adornerList)
            {
                adorner.Remove();
            }
            _adornerList.Clear();
        }
    }

    /// <summary>
    /// One message: its text or a resource key for it, plus the adorner type used to show it.
    /// </summary>
    public class MessageItem
    {
        public NodeMessageAdornerType MessageType { get; set; }
        public MessageCategory MessageCategory { get; set; }
        public string MessageResourceKey { get; set; }
        public string Message { get; set; }
    }

    public class MessageList : Valbeza.Wpf.ObservableRangeCollection<MessageItem>
    {
    }
}
