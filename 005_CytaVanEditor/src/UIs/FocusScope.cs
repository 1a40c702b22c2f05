/*
 * Tracks every FocusScope control in a static list and reports which one holds the main window's
 * keyboard focus. Instances join the list when constructed or loaded again, and leave it when
 * unloaded. ActiveScope marks all listed controls as WPF focus scopes only for the lookup. It asks
 * FocusManager for the scope of the focused element, then unmarks them. The answer is cached for
 * the times when nothing is focused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// FocusScopeエリアを作ります
    /// </summary>
    public class FocusScope : UserControl
    {
        /// <summary>
        /// Static, so it keeps a reference to each listed control until that control's Unloaded
        /// handler runs.
        /// </summary>
        private static List<FocusScope> instances = new List<FocusScope>();

        /// <summary>
        /// Last answer from ActiveScope, returned when the main window has no focused element. It
        /// is null when the scope found was not a FocusScope.
        /// </summary>
        static FocusScope lastScope;

        /// <summary>
        /// 現在キー入力を受け付けている FocusScope を取得する。
        /// </summary>
        public static FocusScope ActiveScope
        {
            get
            {
                var o = System.Windows.Input.FocusManager.GetFocusedElement(Application.Current.MainWindow) as DependencyObject;
                if (o != null)
                {
                    // The marking holds only inside this block, so GetFocusScope sees the nearest
                    // listed control above the focused element as its scope.
                    using (new ScopingScope(instances))
                    {
                        lastScope = System.Windows.Input.FocusManager.GetFocusScope(o) as FocusScope;
                        return lastScope;
                    }
                }
                else
                {
                    if (lastScope == null)
                    {
                        // With nothing focused and no earlier answer, the first listed control is
                        // used, or null when the list is empty.
                        lastScope = instances.FirstOrDefault();
                    }
                    return lastScope;
                }
            }
        }

        /// <summary>
        /// この FocusScopeのインスタンスを作ります。
        /// </summary>
        public FocusScope()
        {
            instances.Add(this);

            // The unload handler unsubscribes itself; the load handler re-adds a control that is loaded again.
            this.Unloaded += this.FocusScope_Unloaded;
            this.Loaded += this.FocusScope_Loaded;
        }

        private void FocusScope_Unloaded(object sender, RoutedEventArgs e)
        {
            instances.Remove(this);

            this.Unloaded -= this.FocusScope_Unloaded;
        }

        private void FocusScope_Loaded(object sender, RoutedEventArgs e)
        {
            if (!instances.Contains(this))
            {
                instances.Add(this);
                this.Unloaded += this.FocusScope_Unloaded;
            }
        }

        /// <summary>
        /// Sets IsFocusScope on every given element for its lifetime and clears it on Dispose, so a
        /// using block limits the marking to one lookup. Dispose sets false rather than restoring
        /// earlier values.
        /// </summary>
        private sealed class ScopingScope : IDisposable
        {
            public ScopingScope(IEnumerable<DependencyObject> elements)
            {
                this.elements = elements;
                this.elements.ForEach(element => System.Windows.Input.FocusManager.SetIsFocusScope(element, true));
            }

            public void Dispose()
            {
                this.elements.ForEach(element => System.Windows.Input.FocusManager.SetIsFocusScope(element, false));
                this.elements = null;
            }

            IEnumerable<DependencyObject> elements;
        }
    }
}
