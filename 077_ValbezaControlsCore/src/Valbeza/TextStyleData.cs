using System.ComponentModel;
using System.Windows;

namespace Valbeza
{
    /// <summary>
    /// One named text style of a worksheet: its display name, its key (the identity other styles
    /// and text refer to), the WPF style and the key of the style it is based on.
    /// </summary>
    public class TextStyleData : INotifyPropertyChanged
    {
        private string _styleName;
        private Style _style;

        public TextStyleData(string styleName, string styleKey, Style style, string baseOnKey)
        {
            _styleName = styleName;
            StyleKey = styleKey;
            _style = style;
            BaseOnKey = baseOnKey;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string StyleName
        {
            get { return _styleName; }
            set
            {
                _styleName = value;
                OnPropertyChanged(nameof(StyleName));
            }
        }

        public string StyleKey { get; private set; }

        public string BaseOnKey { get; private set; }

        public Style Style
        {
            get { return _style; }
            set
            {
                _style = value;
                OnPropertyChanged(nameof(Style));
            }
        }

        /// <summary>
        /// The base style as it was before the last update, kept for the styles based on this one.
        /// </summary>
        public Style OldStyle { get; private set; }

        public void UpdateStyle(string styleName, Style style, string baseOnKey, Style oldStyle)
        {
            OldStyle = oldStyle;
            BaseOnKey = baseOnKey;
            StyleName = styleName;
            Style = style;
            OnPropertyChanged(nameof(BaseOnKey));
        }

        public override string ToString()
        {
            return StyleName;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
