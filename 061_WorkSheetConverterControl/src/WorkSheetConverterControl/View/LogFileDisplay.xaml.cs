/*
 * Shows a conversion log through an XML-bound view and keeps it current. Setting
 * DestinationFilePath derives the log path (destination plus ".xml") and points the XAML
 * "log.file" XmlDataProvider at it. It also aims a FileSystemWatcher at that one file, so a
 * change, creation, deletion or rename of the log reloads it. TextWithBoldParametersConverter
 * renders each message template with its two attribute values in bold.
 */
using ConverterShared;
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;
using Valbeza;

namespace WorkSheetConverterControl.View
{
    /// <summary>
    /// Expects values[0] as a template containing "{0}" and "{1}", and values[1] and values[2] as
    /// the XmlAttributes that fill them.
    /// </summary>
    public class TextWithBoldParametersConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string textWithParams = values[0] as string;
            XmlAttribute paramOne = values[1] as XmlAttribute;
            XmlAttribute paramTwo = values[2] as XmlAttribute;

            try
            {
                // Create TextBlocks initial Text, parameter 0, text between parameters, parameter 1, remainder Text so that the XML message parameters are in Bold 

                // Keep track of how long the parameters are they will be replaced with their values.
                const int paramsStringLength = 3;

                int indexOfParamOne = textWithParams.IndexOf("{0}");
                int indexOfParamTwo = textWithParams.IndexOf("{1}");

                // Whichever placeholder appears first is passed first with its attribute, so
                // substrings are cut left to right; for "{1} came from {0}" the second attribute
                // is shown first.
                if (indexOfParamOne < indexOfParamTwo)
                {
                    return CreateMessageStackPanel(textWithParams, paramsStringLength, indexOfParamOne, indexOfParamTwo, paramOne, paramTwo);
                }
                else
                {
                    return CreateMessageStackPanel(textWithParams, paramsStringLength, indexOfParamTwo, indexOfParamOne, paramTwo, paramOne);
                }
            }
            catch (Exception)
            {
                DebugTools.DevAssert(false, "Error encountered in a parsing of a log file message.");
                return new StackPanel();
            }
        }

        /// <summary>
        /// Splits around two 3-character placeholders. Example: "Saved {0} as {1}." has indexes 6
        /// and 13, giving "Saved ", " as " and "." around the bold values. Empty outer pieces are
        /// omitted, but the middle piece is always added.
        /// </summary>
        private static StackPanel CreateMessageStackPanel(string textWithParams, int paramsStringLength, int indexOfParamOne, int indexOfParamTwo, XmlAttribute parameterOne, XmlAttribute parameterTwo)
        {
            string textBeforeParamOne = textWithParams.Substring(0, indexOfParamOne);
            string textBetweenParams = textWithParams.Substring(indexOfParamOne + paramsStringLength, indexOfParamTwo - indexOfParamOne - paramsStringLength);
            string textAfterParamTwo = textWithParams.Substring(indexOfParamTwo + paramsStringLength);

            StackPanel messageInline = new StackPanel { Orientation = Orientation.Horizontal };

            if (!string.IsNullOrEmpty(textBeforeParamOne))
            {
                messageInline.Children.Add(new TextBlock { Text = textBeforeParamOne });
            }
            messageInline.Children.Add(new TextBlock { Text = parameterOne.Value, FontWeight = FontWeights.Bold });
            messageInline.Children.Add(new TextBlock { Text = textBetweenParams });
            messageInline.Children.Add(new TextBlock { Text = parameterTwo.Value, FontWeight = FontWeights.Bold });
            if (!string.IsNullOrEmpty(textAfterParamTwo))
            {
                messageInline.Children.Add(new TextBlock { Text = textAfterParamTwo });
            }

            return messageInline;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Interaction logic for LogFileDisplay.xaml
    /// </summary>
    public partial class LogFileDisplay : UserControl
    {
        /// <summary>
        /// Every watcher event just reloads the provider. Watching stays off until
        /// OnDestinationFilePathChanged finds an existing log directory.
        /// </summary>
        public LogFileDisplay()
        {
            InitializeComponent();
            _fileSystemWatcher.Changed += (o, e) => Refresh();
            _fileSystemWatcher.Created += (o, e) => Refresh();
            _fileSystemWatcher.Deleted += (o, e) => Refresh();
            _fileSystemWatcher.Renamed += (o, e) => Refresh();
            _fileSystemWatcher.EnableRaisingEvents = false;

        }
        #region Dependency Properties

        /// <summary>
        /// The default is null, so nothing is loaded or watched until a path is set.
        /// </summary>
        public static readonly DependencyProperty DestinationFilePathProperty =
            DependencyProperty.Register("DestinationFilePath", typeof(string), typeof(LogFileDisplay),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsParentArrange, OnDestinationFilePathChanged));

        #endregion Dependency Properties
        #region Properties
        /// <summary>
        /// A null destination would give just ".xml", which is why the change handler checks
        /// DestinationFilePath first.
        /// </summary>
        private string LogFilePath
        {
            get
            {
                return ConverterShared.LogUtilities.GetLogFile(DestinationFilePath);
            }
        }

        public string DestinationFilePath
        {
            get
            {
                return (string)GetValue(DestinationFilePathProperty);
            }
            set
            {
                SetValue(DestinationFilePathProperty, value);
            }
        }
        #endregion Properties

        #region Events

        /// <summary>
        /// Null carries forward through each step. An empty destination, a path with no directory
        /// part, or a missing directory all end with a null Source and the watcher off. Example:
        /// "C:\out\a.mcdx" is watched in "C:\out" with filter "a.mcdx.xml". The log itself need not
        /// exist yet; its creation later raises Created.
        /// </summary>
        static void OnDestinationFilePathChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            LogFileDisplay logFileDisplay = o as LogFileDisplay;

            string newLogfilepath = null;
            if (!string.IsNullOrEmpty(logFileDisplay.DestinationFilePath))
            {
                newLogfilepath = logFileDisplay.LogFilePath;
            }

            string newLogfileDirectoryPath = null;
            if (!string.IsNullOrEmpty(newLogfilepath))
            {
                newLogfileDirectoryPath = Path.GetDirectoryName(newLogfilepath);
            }

            Uri newLogfileUri = null;
            if (!string.IsNullOrEmpty(newLogfileDirectoryPath) && Directory.Exists(newLogfileDirectoryPath))
            {
                newLogfileUri = new Uri(newLogfilepath);
            }
            (logFileDisplay.Resources["log.file"] as XmlDataProvider).Source = newLogfileUri;

            if (newLogfileUri != null)
            {
                // Path and Filter are set before raising is enabled so the watcher starts on the
                // new file.
                logFileDisplay._fileSystemWatcher.Path = newLogfileDirectoryPath;
                logFileDisplay._fileSystemWatcher.Filter = Path.GetFileName(newLogfilepath);
                logFileDisplay._fileSystemWatcher.EnableRaisingEvents = true;
            }
            else
            {
                logFileDisplay._fileSystemWatcher.EnableRaisingEvents = false;
            }
        }

        #endregion Events

        private readonly FileSystemWatcher _fileSystemWatcher = new FileSystemWatcher();
        /// <summary>
        /// Reload failures are printed to standard error instead of propagating out of the watcher
        /// callback.
        /// </summary>
        public void Refresh()
        {
            try
            {
                (Resources["log.file"] as XmlDataProvider).Refresh();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
    }
}
