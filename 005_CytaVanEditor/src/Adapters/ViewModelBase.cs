using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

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

        /// <summary>
        /// Names the properties by expressions, as () => this.Name; one event each, in order.
        /// </summary>
        public void NotifyPropertyChanged(params Expression<Func<object>>[] properties)
        {
            this.NotifyPropertyChanged(properties.Select(property => ((MemberExpression)(property.Body is UnaryExpression unary ? unary.Operand : property.Body)).Member.Name).ToArray());
        }
    }
}
