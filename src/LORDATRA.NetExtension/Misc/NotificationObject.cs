using System.ComponentModel;

namespace LORDATRA.NetExtension.Misc
{
    /// <summary>
    /// The base class for the objects that notify of their changed properties.
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // ?. reads the event field once, so a handler removed on another thread between the
            // check and the call cannot cause a null dereference.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
