/*
 * Turns a bound MessageList into a new MessagesDecorator on each conversion. The cast throws for
 * any other value, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Valbeza.Controls.Core.AttachedBehavior
{
    public class MessageListToMessagesDecoratorConverter : IValueConverter
    {
        public static readonly MessageListToMessagesDecoratorConverter Instance = new MessageListToMessagesDecoratorConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new MessagesDecorator((MessageList)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
