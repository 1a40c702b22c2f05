using System.ComponentModel;

namespace CytaVan.Editor.Adapters
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected internal ViewModelBase() { }

        public void NotifyPropertyChanged(params string[] propertyNames)
        {
            if (this.PropertyChanged != null)
            {
                // Raises one event per name, in the order given.
                propertyNames.ForEach(propertyName => this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName)));
            }
        }
    }
}
