/*
 * Holds one column's settings: a name fixed at construction, a title, an availability flag and a
 * displayed flag. Only changes to the displayed flag raise a property-changed notification through
 * the base view model.
 */
namespace CytaVan.Editor.Adapters
{
    public sealed class ColumnData : ViewModelBase
    {
        public string Name { get; private set; }
        public string DisplayTitle { get; set; }
        public bool allowsDisplayed;
        public bool AllowsDisplayed
        {
            get { return this.allowsDisplayed; }
            set
            {
                // Assigning the current value again raises no notification.
                if (this.allowsDisplayed != value)
                {
                    this.allowsDisplayed = value;
                    this.NotifyPropertyChanged("AllowsDisplayed");
                }
            }
        }
        public bool IsAvailable { get; set; }

        public ColumnData(string name, string displayTitle, bool allowsDisplayed = true)
        {
            this.Name = name;
            this.DisplayTitle = displayTitle;
            // The field is set directly, so construction fires no change notification.
            this.allowsDisplayed = allowsDisplayed;
            this.IsAvailable = true;
        }
    }
}
