using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using Valbeza.Controls.Help;
using Valbeza.License;

namespace Spirit
{
    /// <summary>
    /// Finds the help pages: the help folder of the installation (one per culture, falling back to
    /// English), the page of a topic, of the control whose tooltip is open, or of the worksheet item
    /// that is active, and the tutorial.
    /// </summary>
    public class HelpManager : INotifyPropertyChanged
    {
        private const string HelpFolderName = "Help";
        private const string DefaultCulture = "en";
        private const string TopicExtension = ".htm";
        private const string IndexTopic = "index";
        private const string TutorialTopic = "tutorial";

        private readonly ApplicationVariant.ApplicationType _applicationType;
        private readonly Properties.Settings _settings;
        private readonly HelpIdDictionary _helpIds = new HelpIdDictionary();
        private string _helpServerPath;

        public HelpManager(ApplicationVariant.ApplicationType applicationType, Properties.Settings settings, string installDirectory)
        {
            _applicationType = applicationType;
            _settings = settings;
            var helpRoot = Path.Combine(installDirectory ?? AppDomain.CurrentDomain.BaseDirectory, HelpFolderName);
            var cultureFolder = Path.Combine(helpRoot, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            HelpServerPath = Directory.Exists(cultureFolder) ? cultureFolder : Path.Combine(helpRoot, DefaultCulture);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The folder (or address) the help pages are read from; the open documents get it too.
        /// </summary>
        public string HelpServerPath
        {
            get => _helpServerPath;
            set
            {
                if (_helpServerPath == value)
                {
                    return;
                }
                _helpServerPath = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HelpServerPath)));
            }
        }

        /// <summary>
        /// The Uid of the tooltip on screen, whose help F1 then opens; null when none is.
        /// </summary>
        public string ActiveToolTipUid { get; set; }

        public string GetTutorialPath()
        {
            return TopicPath(TutorialTopic);
        }

        /// <summary>
        /// The page for a help request: the topic given; else the one of the open tooltip or of the
        /// source element (by Uid, through the help id table); else the one named after the active
        /// worksheet item's kind; else the index.
        /// </summary>
        public string ConstructTopicPath(string topic, object activeItem, UIElement source)
        {
            if (string.IsNullOrEmpty(topic))
            {
                var uid = ActiveToolTipUid ?? source?.Uid;
                topic = (!string.IsNullOrEmpty(uid) ? _helpIds[uid] as string : null)
                        ?? activeItem?.GetType().Name
                        ?? IndexTopic;
            }
            return TopicPath(topic);
        }

        private string TopicPath(string topic)
        {
            var prefix = _applicationType == ApplicationVariant.ApplicationType.Standard ? string.Empty : _applicationType + "_";
            return Path.Combine(HelpServerPath, prefix + topic + TopicExtension);
        }
    }
}
