using System.ComponentModel;

namespace Valbeza.Controls.Mathboard
{
    /// <summary>
    /// One labelled section band of an aggregate mathboard. Settable (and saved with the board), so
    /// the view model lays it out and a loaded board gets its bands back.
    /// </summary>
    public class SectionIndicatorInfo : ISectionIndicatorInfo
    {
        string _text;
        double _top;
        double _height;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text
        {
            get => _text;
            set
            {
                if (_text == value)
                    return;
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public double Top
        {
            get => _top;
            set
            {
                if (_top.Equals(value))
                    return;
                _top = value;
                OnPropertyChanged(nameof(Top));
            }
        }

        public double Height
        {
            get => _height;
            set
            {
                if (_height.Equals(value))
                    return;
                _height = value;
                OnPropertyChanged(nameof(Height));
            }
        }

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
