namespace Valbeza.Wpf.Text
{
    /// <summary>
    /// What a progress dialog shows: the message format of its progress text (the percentage as
    /// {0}) and the task whose progress it follows.
    /// </summary>
    public class ProgressBarData
    {
        public ProgressBarData(string messageFormat, INotifyProgress progressNotifier)
        {
            MessageFormat = messageFormat;
            ProgressNotifier = progressNotifier;
        }

        public string MessageFormat { get; }

        public INotifyProgress ProgressNotifier { get; }
    }
}
