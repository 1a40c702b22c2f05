namespace CytaVan.Editor
{
    /// <summary>
    /// A view's DataContext that carries one value, e.g. the purchase-page command shown by
    /// TrialExpiredDialog.
    /// </summary>
    public sealed class ViewModel<T>
    {
        public ViewModel(T value)
        {
            this.Value = value;
        }

        public T Value { get; }
    }
}
