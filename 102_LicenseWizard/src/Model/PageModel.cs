/*
 * Page model that keeps the CollectedData passed in at construction, starts with IsComplete false,
 * and gives subclasses FirePropertyChanged; setting IsComplete itself raises no notification.
 */
using System.ComponentModel;

namespace LicenseWizard.Model {
    public class PageModel : INotifyPropertyChanged {
        private readonly CollectedData _userData;

        public PageModel(CollectedData userData) {
            IsComplete = false;
            _userData = userData;
        }

        public bool IsComplete { get; set; }

        public CollectedData UserData { get { return _userData; } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
