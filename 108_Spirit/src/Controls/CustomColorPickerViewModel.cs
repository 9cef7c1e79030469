/*
 * Backs a colour picker: it keeps the starting colour and an edited ColorInfo, and raises change
 * notifications so that bindings follow the edits. Init sets CurrentColor from the context brush,
 * and that setter also seeds NewColor. Edits replace NewColor, Reset copies CurrentColor back into
 * it, and SelectedColor reads the result as an opaque Color. CurrentColor keeps its alpha, but
 * alpha never reaches NewColor or SelectedColor.
 */
using System.Windows.Media;
using Valbeza.Controls.Core;
using System.Diagnostics.CodeAnalysis;

namespace Spirit.Controls
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class CustomColorPickerViewModel : ViewModelBase
    {
        #region Private fields

        private bool _okIsEnabled = true; //New colors are enabled by default

        private ColorInfo _newColorInfo;
        private Color _currentColor;

        public Color CurrentColor
        {
            get { return _currentColor; }
            set
            {
                _currentColor = value;
                // The (double) on blue selects the RGB constructor rather than the HSL one; alpha
                // is dropped here.
                NewColor = new ColorInfo(value.R, value.G, (double)value.B);
                OnPropertyChanged("CurrentColor");
            }
        }

        public Color SelectedColor
        {
            get
            {
                // Computed on each read and raises no change notification of its own; fractional
                // channels are truncated.
                return Color.FromRgb((byte)_newColorInfo.Red, (byte)_newColorInfo.Green, (byte)_newColorInfo.Blue);
            }
        }

        #endregion

        #region Public properties

        public ColorInfo NewColor
        {
            get
            {
                return _newColorInfo;
            }
            set
            {
                _newColorInfo = value;
                OnPropertyChanged("NewColor");
            }
        }

        public bool OkIsEnabled
        {
            get { return _okIsEnabled; }
            set
            {
                _okIsEnabled = value;
                OnPropertyChanged("OkIsEnabled");
            }
        }

        #endregion

        #region Public methods

        //Called from Custom color picker factory grid to init all properties
        public void Init(object context)
        {
            SolidColorBrush sBrush = context as SolidColorBrush;
            // Anything that is not a SolidColorBrush, including null, falls back to Transparent,
            // whose RGB channels are white, so NewColor starts out white.
            CurrentColor = sBrush != null
                           ? Color.FromArgb(sBrush.Color.A, sBrush.Color.R, sBrush.Color.G, sBrush.Color.B)
                           : Colors.Transparent;
        }

        //Called from Custom color picker factory grid to update selected colors
        public void Refresh()
        {
            OnPropertyChanged("NewColor");
        }

        //Called from custom color picker factory grid to init reset button
        public void Reset()
        {
            NewColor = new ColorInfo(_currentColor.R, _currentColor.G, (double)_currentColor.B);
        }
        #endregion
    }
}
