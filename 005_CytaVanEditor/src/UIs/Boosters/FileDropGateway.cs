/*
 * Lets an element accept files dropped onto it and hands them to a bound command. Filter turns
 * wildcard patterns into one regular expression, and a drop goes through only if no filter is set
 * or at least one dropped path matches it. The drop handler then picks what to pass by the
 * command's type. Loaded and Unloaded handlers take the drop handler off while the element is out
 * of the tree and put it back when it returns.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class FileDropGateway : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty ReceiveFileCommandProperty =
            DependencyProperty.Register("ReceiveFileCommand", typeof(ICommand), typeof(FileDropGateway), new PropertyMetadata(null));
        /// <summary>
        /// Any of these characters splits the Filter text, so a single pattern cannot contain a
        /// space, comma, semicolon or bar.
        /// </summary>
        private static readonly char[] delimiters = new[] { ' ', ',', ';', '|' };
        private string filterPattern;

        public ICommand ReceiveFileCommand {
            get { return this.GetValue(ReceiveFileCommandProperty) as ICommand; }
            set { this.SetValue(FileDropGateway.ReceiveFileCommandProperty, value); }
        }
        public string Filter {
            set {
                // Each pattern is escaped, then the escaped * becomes .+ and the escaped ? becomes
                // a single-character dot, and $ anchors the end; "*.txt;*.wav" gives
                // (.+\.txt$)|(.+\.wav$). The start is not anchored and .+ needs one character, so
                // "C:\x\a.TXT" matches (the match ignores case) but ".txt" does not. A null or
                // empty value leaves an empty pattern, which accepts every drop.
                var patterns = string.IsNullOrEmpty(value)
                             ? Enumerable.Empty<string>()
                             : value.Split(delimiters, StringSplitOptions.RemoveEmptyEntries).Select(item => string.Format("({0}$)", Regex.Escape(item).Replace(@"\*", ".+").Replace(@"\?", ".")));
                this.filterPattern = string.Join("|", patterns);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.AllowDrop = true;
            this.AssociatedObject.PreviewDrop += this.AssociatedObject_PreviewDrop;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        /// <summary>
        /// Handlers are removed on Unloaded and added again when the element is loaded again, so
        /// it still accepts drops after a reload.
        /// </summary>
        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.PreviewDrop -= this.AssociatedObject_PreviewDrop;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            this.AssociatedObject.PreviewDrop += this.AssociatedObject_PreviewDrop;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }

        private void AssociatedObject_PreviewDrop(object sender, DragEventArgs e)
        {
            // The main window is activated before anything else, even when the drop is then
            // rejected.
            Application.Current.MainWindow.Activate();
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop) && this.ReceiveFileCommand != null) {
                var filePathes = e.Data.GetData(System.Windows.DataFormats.FileDrop) as string[];
                if (string.IsNullOrEmpty(this.filterPattern) || filePathes.Any(path => Regex.IsMatch(path, this.filterPattern, RegexOptions.IgnoreCase))) {
                    // The command's generic type picks the argument: the raw event args, the
                    // matching paths, the first matching path, or null.
                    if (this.ReceiveFileCommand is DelegateCommand<DragEventArgs>) {
                        this.ReceiveFileCommand.Execute(e);
                        // This branch returns before e.Handled is set, so the event stays
                        // unhandled for later handlers.
                        return;
                    }
                    else if (this.ReceiveFileCommand is DelegateCommand<string[]>)
                        this.ReceiveFileCommand.Execute(filePathes
                                                       .Where(path => string.IsNullOrEmpty(this.filterPattern) || Regex.IsMatch(path, this.filterPattern, RegexOptions.IgnoreCase))
                                                       .ToArray());
                    else if (this.ReceiveFileCommand is DelegateCommand<string>)
                        this.ReceiveFileCommand.Execute(filePathes.First(path => string.IsNullOrEmpty(this.filterPattern) || Regex.IsMatch(path, this.filterPattern, RegexOptions.IgnoreCase)));
                    else
                        this.ReceiveFileCommand.Execute(null);
                    e.Handled = true;
                }
            }
        }
    }
}
