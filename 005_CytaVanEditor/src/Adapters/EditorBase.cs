/*
 * Base for editors that can be switched on and off. Activate and Deactivate act only on an actual
 * change: they update IsActive, notify it and then call the matching hook, so overrides already
 * see the new state.
 */
using System;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// エディタの基本サーキットです。
    /// </summary>
    public abstract class EditorBase : ViewModelBase, IDisposable
    {
        public bool IsActive
        {
            get;
            protected set;
        }

        public virtual void Dispose() { }

        public void Activate()
        {
            if (!this.IsActive)
            {
                this.IsActive = true;
                this.NotifyPropertyChanged(nameof(IsActive));

                this.OnActivated();
            }
        }
        public void Deactivate()
        {
            if (this.IsActive)
            {
                this.IsActive = false;
                this.NotifyPropertyChanged(nameof(IsActive));

                this.OnDeactivated();
            }
        }

        protected virtual void OnActivated() { }
        protected virtual void OnDeactivated() { }
    }
}
