/*
 * A text box that stays read-only until it is clicked (SingleLock) or double-clicked (DoubleLock),
 * then accepts edits until Enter, Escape or loss of keyboard focus locks it again. Entering edit
 * mode, whether by a click or by code setting IsReadOnly to false, runs through the IsReadOnly
 * change callback. That callback takes keyboard focus, selects all the text and saves it in
 * textBeforeEditing so Escape can restore it. Enter raises ValueAsserted, and a handler can keep
 * the box in edit mode by leaving Acknowledged false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace CytaVan.Editor.UIs.Fragments
{
    public class LockableTextBox : TextBox
    {
        /// <summary>
        /// The brush is inherited down the element tree and marked AffectsRender, so changing it
        /// triggers a redraw.
        /// </summary>
        public static readonly DependencyProperty ForegroundWhenLockedProperty = DependencyProperty.Register(
            nameof(ForegroundWhenLocked), typeof(Brush), typeof(LockableTextBox),
            new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        /// <summary>
        /// Directions tried in order when leaving edit mode; the first MoveFocus that succeeds
        /// stops the loop, so Next is preferred and First is the last resort.
        /// </summary>
        private static readonly TraversalRequest[] traversalRequests = new TraversalRequest[]
        {
            new TraversalRequest(FocusNavigationDirection.Next),
            new TraversalRequest(FocusNavigationDirection.Previous),
            new TraversalRequest(FocusNavigationDirection.Right),
            new TraversalRequest(FocusNavigationDirection.Down),
            new TraversalRequest(FocusNavigationDirection.Left),
            new TraversalRequest(FocusNavigationDirection.Up),
            new TraversalRequest(FocusNavigationDirection.Last),
            new TraversalRequest(FocusNavigationDirection.First)
        };

        /// <summary>
        /// Text saved on entering edit mode and restored by Escape.
        /// </summary>
        private string textBeforeEditing;

        /// <summary>
        /// ロック時に使用される文字色を取得・設定します。 
        /// </summary>
        public Brush ForegroundWhenLocked
        {
            get => GetValue(ForegroundWhenLockedProperty) as Brush;
            set => SetValue(ForegroundWhenLockedProperty, value);
        }
        /// <summary>
        /// ロックの挙動を取得・設定します。
        /// </summary>
        public LockMode Mode { get; set; }

        public LockableTextBox()
        {
            Mode = LockMode.SingleLock;
        }

        static LockableTextBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LockableTextBox), new FrameworkPropertyMetadata(typeof(LockableTextBox)));
            // IsReadOnly keeps a default of false and binds two-way by default, so a bound source
            // follows each lock and unlock. The callback is what turns an unlock into edit mode.
            TextBoxBase.IsReadOnlyProperty.OverrideMetadata(typeof(LockableTextBox),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (PropertyChangedCallback)((DependencyObject o, DependencyPropertyChangedEventArgs e) =>
                        OnDependencyPropertyChanged(o, e))));
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // Leaving the box by any route, including the focus moves made by Enter and Escape,
            // locks it again, and any typed text is kept.
            IsReadOnly = true;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // SelectAll is queued so it runs after base.OnMouseDown has handled the click. The
            // text is saved here as well as in the IsReadOnly callback.
            if (IsReadOnly && (Mode == LockMode.SingleLock))
            {
                IsReadOnly = false;
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.SelectAll();
                }));
                textBeforeEditing = Text;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Double-click unlocks only in DoubleLock mode. In SingleLock mode the mouse-down
            // before it has already cleared IsReadOnly.
            if (IsReadOnly && (Mode == LockMode.DoubleLock))
            {
                IsReadOnly = false;
                SelectAll();
                textBeforeEditing = Text;
            }
            base.OnMouseDoubleClick(e);
        }

        #region 異常系終了処理

        /// <summary>
        /// Enterキーで編集を確定し、Escキーで編集前の文字列に戻して、どちらの場合もフォーカスを他へ移して編集モードを抜ける。
        /// Enterのときは<see cref="ValueAsserted"/>で確定が認められた場合に限る。
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // With no ValueAsserted handler the edit is accepted. With handlers, Acknowledged
            // stays false unless one sets it; the key is then left unhandled and the box stays in
            // edit mode.
            if (!IsReadOnly && (e.Key == Key.Return))
            {
                var e2 = new AssertionEventArgs();
                if (ValueAsserted != null)
                    ValueAsserted(this, e2);
                else
                    e2.Acknowledged = true;

                if (e2.Acknowledged)
                {
                    // Moving focus away fires OnLostKeyboardFocus, which sets IsReadOnly back to
                    // true.
                    foreach (var traversalRequest in traversalRequests)
                    {
                        if (MoveFocus(traversalRequest))
                            break;
                    }
                    e.Handled = true;
                }
            }
            else if (!IsReadOnly && (e.Key == Key.Escape))
            {
                // Escape puts back the saved text without raising ValueAsserted.
                Text = textBeforeEditing;

                foreach (var traversalRequest in traversalRequests)
                {
                    if (MoveFocus(traversalRequest))
                        break;
                }

                e.Handled = true;
            }
            base.OnPreviewKeyUp(e);
        }

        #endregion

        // デフォルトのD&Dを抑止
        protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
        {
            base.OnQueryContinueDrag(e);

            // Each drag started from the box is cancelled after the base handler runs.
            e.Action = DragAction.Cancel;
        }

        private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var element = o as LockableTextBox;

            // IsReadOnlyがfalseにされたら編集モードに入る
            if ((e.Property == IsReadOnlyProperty) && !(bool)e.NewValue)
            {
                element.編集モードにされたときの内部の振る舞い();
            }
        }

        /// <summary>
        /// Takes keyboard focus so typing goes here and a later loss of focus relocks the box.
        /// </summary>
        private void 編集モードにされたときの内部の振る舞い()
        {
            Keyboard.Focus(this);
            SelectAll();
            textBeforeEditing = Text;
        }

        public enum LockMode
        {
            SingleLock,
            DoubleLock,
        }

        /// <summary>
        /// Raised on Enter while editing; a handler sets Acknowledged to accept the text.
        /// </summary>
        public event EventHandler<AssertionEventArgs> ValueAsserted;
    }
}
