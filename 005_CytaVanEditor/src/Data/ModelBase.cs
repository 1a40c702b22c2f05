using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CytaVan.Editor.Data
{
    /// <summary>
    /// Base of the data models: raises PropertyChanged for the caller or for the names given.
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged(string propertyName, params string[] propertyNames)
        {
            this.NotifyPropertyChanged(propertyName);
            foreach (var name in propertyNames)
                this.NotifyPropertyChanged(name);
        }
    }
}
