/*
 * Carries one flag that ValueAsserted handlers set to true to accept the entered text.
 */
using System;

namespace CytaVan.Editor.UIs.Fragments
{
    public sealed class AssertionEventArgs : EventArgs
    {
        private bool acknowledge;
        public bool Acknowledged
        {
            get => acknowledge;
            set => acknowledge = value;
        }
    }
}
